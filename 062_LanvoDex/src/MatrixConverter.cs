/*
 * Builds a GDI+ Matrix from the six TransformMatrix element accessors and builds a TransformMatrix
 * back from Matrix.Elements. It also formats matrices, points and numbers as hex strings of their
 * raw bytes, which it gets from BitConverter.GetBytes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class MatrixConverter
{
    private MatrixConverter()
    {
    }

    public static Matrix ToMatrix(TransformMatrix matrix)
    {
        return new Matrix(matrix.ᜐ(), matrix.lvq(), matrix.lvr(),
            matrix.ᜌ(), matrix.ᜊ(), matrix.ᜍ());
    }

    public static TransformMatrix FromMatrix(Matrix matrix)
    {
        // Elements returns a new six-value array ordered m11, m12, m21, m22, dx, dy.
        float[] elements = matrix.Elements;
        return new TransformMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public static string FormatMatrix(TransformMatrix matrix)
    {
        // Each of the six elements becomes the hex of its four float bytes and fills the format
        // string in accessor order.
        return string.Format(PdfNamedAction.DecryptString("", 8),
            sprᾘ.ToHexString(BitConverter.GetBytes(matrix.ᜐ()), 0, 4, true),
            sprᾘ.ToHexString(BitConverter.GetBytes(matrix.lvq()), 0, 4, true),
            sprᾘ.ToHexString(BitConverter.GetBytes(matrix.lvr()), 0, 4, true),
            sprᾘ.ToHexString(BitConverter.GetBytes(matrix.ᜌ()), 0, 4, true),
            sprᾘ.ToHexString(BitConverter.GetBytes(matrix.ᜊ()), 0, 4, true),
            sprᾘ.ToHexString(BitConverter.GetBytes(matrix.ᜍ()), 0, 4, true));
    }

    public static string FormatPoint(PointF pointF)
    {
        return string.Format(PdfNamedAction.DecryptString("", 8),
            sprᾘ.ToHexString(BitConverter.GetBytes(pointF.X), 0, 4, true),
            sprᾘ.ToHexString(BitConverter.GetBytes(pointF.Y), 0, 4, true));
    }

    public static string FormatSingle(float num)
    {
        // Hex-encodes the four bytes of the float in machine byte order; FormatDouble does the
        // same for all eight bytes of a double.
        return sprᾘ.ToHexString(BitConverter.GetBytes(num), 0, 4, true);
    }

    public static string FormatDouble(double num)
    {
        return sprᾘ.ToHexString(BitConverter.GetBytes(num), 0, 8, true);
    }
}
