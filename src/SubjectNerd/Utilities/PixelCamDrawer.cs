/*
 * Draws a full-material quad over the viewport after this camera renders, spanning the source
 * camera's QuadMin to QuadMax, then calls the source camera's CheckCamera.
 */
namespace SubjectNerd.Utilities
{
    using UnityEngine;

    [AddComponentMenu("")]
    [ExecuteInEditMode]
    public class PixelCamDrawer : MonoBehaviour
    {
        public PixelCamera SourceCamera
        {
            get;
            set;
        }

        void OnPostRender()
        {
            // With no source camera set, nothing is drawn or checked.
            if (SourceCamera == null)
                return;

            DrawQuad();
            SourceCamera.CheckCamera();
        }

        public void DrawQuad()
        {
            if (SourceCamera == null || SourceCamera.CameraMaterial == null)
                return;

            Vector2 quadMin = SourceCamera.QuadMin;
            Vector2 quadMax = SourceCamera.QuadMax;
            float depth = -0.1f;
            Material postRenderMaterial = SourceCamera.CameraMaterial;

            GL.PushMatrix();
            // LoadOrtho maps (0,0)-(1,1) to the screen corners, so QuadMin and QuadMax are
            // viewport fractions; PopMatrix restores the prior matrices.
            GL.LoadOrtho();

            // One quad per shader pass, so every pass applies.
            for (int i = 0; i < postRenderMaterial.passCount; i++)
            {
                postRenderMaterial.SetPass(i);

                GL.Begin(GL.QUADS);

                // The corners run clockwise from bottom-left, with UVs covering the whole texture.
                GL.TexCoord2(0f, 0f);
                GL.Vertex3(quadMin.x, quadMin.y, depth);

                GL.TexCoord2(0f, 1f);
                GL.Vertex3(quadMin.x, quadMax.y, depth);

                GL.TexCoord2(1f, 1f);
                GL.Vertex3(quadMax.x, quadMax.y, depth);

                GL.TexCoord2(1f, 0f);
                GL.Vertex3(quadMax.x, quadMin.y, depth);

                GL.End();
            }

            GL.PopMatrix();
        }
    }
}
