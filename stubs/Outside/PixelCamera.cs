// Stand-in for the SubjectNerd PixelCamera that PixelCamDrawer reads: a small working replacement.
using UnityEngine;

namespace SubjectNerd.Utilities
{
    /// <summary>
    /// Renders at a fixed pixel size; the quad that shows it keeps that aspect inside the camera's view.
    /// </summary>
    public class PixelCamera : MonoBehaviour
    {
        public int width = 320, height = 180;

        public Material CameraMaterial { get; private set; }
        public Vector2 QuadMin { get; private set; }
        public Vector2 QuadMax { get; private set; }

        // Hands itself to the drawer beside it, which draws the quad after the camera renders.
        void Start()
        {
            foreach (var c in gameObject.components)
                c.GetType().GetProperty("SourceCamera")?.SetValue(c, this);
            CheckCamera();
        }

        public void CheckCamera()
        {
            if (!CameraMaterial) CameraMaterial = new Material { name = "PixelCamera" };
            float content = (float)width / height, view = GetComponent<Camera>().aspect;
            var half = view > content ? new Vector2(content / view / 2, 0.5f) : new Vector2(0.5f, view / content / 2);
            QuadMin = new Vector2(0.5f - half.x, 0.5f - half.y);
            QuadMax = new Vector2(0.5f + half.x, 0.5f + half.y);
        }
    }
}
