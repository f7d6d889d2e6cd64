// Written from its callers: two border helpers of the page renderer that the built halves call and no built
// file holds. DrawBorderLine with a colour: FontResolver.DrawParagraphBorder draws a paragraph border's shadow with it (Color.Black, one
// line width further out); the other renderings call it DrawColoredBorderLine (FontResolver.18.3, FontResolver.20.2,
// DocumentPainter.15): the border's pen in that colour; a cleared border, and a border of no style marked as given none,
// draws nothing. DrawBorders: FontResolver.RenderPicture draws a picture's four borders round its box with it, as the twins
// DrawRectangleBorders (FontResolver.18.3, FontResolver.9.3), DrawBordersInRect (FontResolver.20.2) and DrawBordersForRect
// (DocumentPainter.15) do. Both draw on the page Graphics as DrawBorderLine does.
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class FontResolver
{
    internal void DrawBorderLine(Border border, PointF start, PointF end, Color color)
    {
        if (border.BorderType == BorderStyle.Cleared)
            return;
        if (border.BorderType == BorderStyle.None && border.HasNoneStyle)
            return;
        Pen pen = CreateBorderPen(border);
        pen.Color = color;
        this.eml().DrawLine(pen, start, end);
    }

    private void DrawBorders(Borders borders, RectangleF bounds)
    {
        DrawBorderLine(borders.Left, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
        DrawBorderLine(borders.Top, new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top));
        DrawBorderLine(borders.Right, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
        DrawBorderLine(borders.Bottom, new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Bottom));
    }
}
