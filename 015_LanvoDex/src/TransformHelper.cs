/*
 * Converts between TransformMatrix and the System.Drawing.Drawing2D Matrix, and renders float and
 * double values as hexadecimal strings of their raw bytes.
 */
using System;
using System.Drawing.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

class TransformHelper
{
    private TransformHelper()
    {
    }

    public static Matrix ToSystemMatrix(TransformMatrix matrix)
    {
        // Components go in the order M11, M12, M21, M22, OffsetX, OffsetY. FromSystemMatrix reads
        // Elements back in that same order, so a round trip keeps every value.
        return new Matrix(matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.OffsetX(), matrix.OffsetY());
    }

    public static TransformMatrix FromSystemMatrix(Matrix matrix)
    {
        float[] elements = matrix.Elements;
        return new TransformMatrix(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
    }

    public static string FormatMatrix(TransformMatrix matrix)
    {
        return string.Format("RangeBytesConverter", new object[]
        {
            DataUtilities.ToHexString(BitConverter.GetBytes(matrix.M11()), 0, 4, true),
            DataUtilities.ToHexString(BitConverter.GetBytes(matrix.M12()), 0, 4, true),
            DataUtilities.ToHexString(BitConverter.GetBytes(matrix.M21()), 0, 4, true),
            DataUtilities.ToHexString(BitConverter.GetBytes(matrix.M22()), 0, 4, true),
            DataUtilities.ToHexString(BitConverter.GetBytes(matrix.OffsetX()), 0, 4, true),
            DataUtilities.ToHexString(BitConverter.GetBytes(matrix.OffsetY()), 0, 4, true)
        });
    }

    public static string FormatPoint(PointF point)
    {
        return string.Format("RangeBytesConverter", DataUtilities.ToHexString(BitConverter.GetBytes(point.X), 0, 4, true), DataUtilities.ToHexString(BitConverter.GetBytes(point.Y), 0, 4, true));
    }

    public static string FormatSingle(float value)
    {
        // BitConverter gives the float's four bytes in the machine's byte order, and all four are
        // passed to ToHexString.
        return DataUtilities.ToHexString(BitConverter.GetBytes(value), 0, 4, true);
    }

    public static string FormatDouble(double value)
    {
        // Same as FormatSingle, but over all eight bytes of the double.
        return DataUtilities.ToHexString(BitConverter.GetBytes(value), 0, 8, true);
    }
}
