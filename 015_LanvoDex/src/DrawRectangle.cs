/*
 * Adds the outline of a rectangle, stroked in a chosen color, to a PDF command list, and keeps a
 * few named System.Drawing colors as static fields.
 */
using System.Drawing;

internal class DrawRectangle
{
    internal static Color LightGreen = System.Drawing.Color.LightGreen;

    internal static Color DarkSeaGreen = System.Drawing.Color.DarkSeaGreen;

    internal static Color LightSeaGreen = System.Drawing.Color.LightSeaGreen;

    internal static Color Blue = System.Drawing.Color.Blue;

    internal static Color Red = System.Drawing.Color.Red;

    internal static Color Green = System.Drawing.Color.Green;

    /// <summary>
    /// Converts the rectangle, gives it a pen made from a brush of lineColor and queues it on
    /// command; no fill is set here.
    /// </summary>
    internal static void DrawRectangleAddCommand(PdfCommandConfig command, RectangleF rect, Color lineColor)
    {
        PdfRectangle rec = PdfRectangle.FromRectangle(rect);
        rec.Pen = new PdfPen(PdfBrushes.FromColor(lineColor));
        command.AddCommand(rec);
    }
}
