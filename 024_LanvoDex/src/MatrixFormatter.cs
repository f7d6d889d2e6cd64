/*
 * Converts between the library's six-value transform and the GDI+ Matrix, and turns matrices,
 * points and single numbers into strings. Each number's raw BitConverter bytes go to
 * StreamUtil.aaws, and the matrix and point texts insert those results into a format string.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing;
/// <summary>
/// 表示一个在变换矩阵与其文本表示之间进行转换的功能模块。
/// </summary>
internal static class MatrixFormatter
{
    /// <summary>
    /// 将变换矩阵数据转换为3x3的转换矩阵。
    /// </summary>
    /// <param name="matrix">要转换的矩阵数据。</param>
    /// <returns>3x3的转换矩阵。</returns>
    public static System.Drawing.Drawing2D.Matrix ToMatrix(TransformMatrix matrix)
    {
    // The values go in Matrix constructor order m11, m12, m21, m22, dx, dy, so akoo through akot
    // map to these in turn.
    return new System.Drawing.Drawing2D.Matrix(matrix.akoo, matrix.akop, matrix.akoq, matrix.akor, matrix.akos, matrix.akot);
    }
    /// <summary>
    /// 将3x3的转换矩阵转换为变换矩阵数据。
    /// </summary>
    /// <param name="matrix">3x3的转换矩阵。</param>
    /// <returns>变换矩阵数据。</returns>
    public static TransformMatrix FromMatrix(System.Drawing.Drawing2D.Matrix matrix)
    {
    // Elements returns the same six values in the same order, so ToMatrix followed by FromMatrix
    // gives back the original six fields.
    float[] elements=matrix.Elements;
    return new TransformMatrix(elements[0],elements[1],elements[2],elements[3],elements[4],elements[5]);
    }
    public static string FormatMatrix(TransformMatrix matrix)
    {
    // The six arguments follow the field order akoo to akot, and each is the four bytes of a float
    // in the machine's byte order.
    return string.Format(PdfNamedAction.b("\0\u0001\0\u0002™½™™¾§ÄÓãÃõõ…‚ŒÌ¯â¯âìäÅÅÿ¼ãÏÛûÆÚܸ",3),new object[6]
    {
    StreamUtil.aaws(System.BitConverter.GetBytes(matrix.akoo),0,4,true),
    StreamUtil.aaws(System.BitConverter.GetBytes(matrix.akop),0,4,true),
    StreamUtil.aaws(System.BitConverter.GetBytes(matrix.akoq),0,4,true),
    StreamUtil.aaws(System.BitConverter.GetBytes(matrix.akor),0,4,true),
    StreamUtil.aaws(System.BitConverter.GetBytes(matrix.akos),0,4,true),
    StreamUtil.aaws(System.BitConverter.GetBytes(matrix.akot),0,4,true)});
    }
    public static string FormatPoint(System.Drawing.PointF point)
    {
    return string.Format(PdfNamedAction.b("\0\u0001\0\u0004΢ŧ­«ƒ–ŒÃüåÇÄ‡ˆŠÄůŽ‚ŠÈùßý·ë÷",10),StreamUtil.aaws(System.BitConverter.GetBytes(point.X),0,4,true),StreamUtil.aaws(System.BitConverter.GetBytes(point.Y),0,4,true));
    }
    public static string FormatFloat(float value)
    {
    return StreamUtil.aaws(System.BitConverter.GetBytes(value),0,4,true);
    }
    public static string FormatDouble(double value)
    {
    // A double gives eight bytes, so the length passed here is 8 rather than 4.
    return StreamUtil.aaws(System.BitConverter.GetBytes(value),0,8,true);
    }
}
