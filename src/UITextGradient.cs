/*
 * Tints each vertex of a UI graphic's mesh with a two-color gradient along the direction given by
 * m_angle, multiplying the colors the vertices already have.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Text Gradient")]
public class UITextGradient : BaseMeshEffect
{
	[Range(-180f, 180f)]
	public float m_angle;
	public Color m_color1 = Color.white;
	public Color m_color2 = Color.white;

	public override void ModifyMesh(VertexHelper vh)
	{
		if (base.enabled)
		{
			Rect rect = base.graphic.rectTransform.rect;
			var rotationDir = UIGradientUtils.RotationDir(m_angle);
			var localPositionMatrix = UIGradientUtils.LocalPositionMatrix(new Rect(0, 0, 1, 1), rotationDir); // unit rect, so the whole gradient is stretched instead of only a piece of it
			UIVertex uiv = new UIVertex();
			for (int i = 0; i < vh.currentVertCount; i++)
			{
				vh.PopulateUIVertex(ref uiv, i);
				// Vertex i takes corner i % 4 from UIGradientUtils.VerticePositions, so every
				// group of four vertices is treated as one quad. The Lerp yields m_color2 where
				// gradientPosition.y is 0 and m_color1 where it is 1.
				Vector2 position = UIGradientUtils.VerticePositions[i % 4];
				Vector2 gradientPosition = localPositionMatrix * position;
				uiv.color *= Color.Lerp(m_color2, m_color1, gradientPosition.y);
				vh.SetUIVertex(uiv, i);
			}
		}
	}
}
