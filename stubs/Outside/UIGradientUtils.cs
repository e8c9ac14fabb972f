// Stand-in for the UIGradientUtils helpers that UITextGradient calls: a small working replacement.
using UnityEngine;

public static class UIGradientUtils
{
    /// <summary>A 2x3 matrix: a linear part and a translation.</summary>
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public static Vector2 operator *(Matrix2x3 m, Vector2 v)
        {
            return new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
        }
    }

    /// <summary>The corners of a unit quad in a glyph's vertex order: top left, top right, bottom right, bottom left.</summary>
    public static readonly Vector2[] VerticePositions = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };

    public static Vector2 RotationDir(float angle)
    {
        float radians = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(radians), Mathf.Sin(radians));
    }

    /// <summary>
    /// Maps a point of rect to its place along dir (y, 0 to 1 across the rect's middle) and across it (x).
    /// </summary>
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        float sx = 1 / rect.width, sy = 1 / rect.height;
        float cx = rect.x + rect.width / 2, cy = rect.y + rect.height / 2;
        return new Matrix2x3
        {
            m00 = dir.y * sx, m01 = -dir.x * sy, m02 = 0.5f - (dir.y * sx * cx - dir.x * sy * cy),
            m10 = dir.x * sx, m11 = dir.y * sy, m12 = 0.5f - (dir.x * sx * cx + dir.y * sy * cy),
        };
    }
}
