/*
 * Draws a rectangle as a filled, stroked box and then lays the shape's text out inside it.
 * DrawShape first calls DrawFrame for the background and border. It then shrinks the shape bounds
 * by half the line width, a font padding on one side and the margins. The result goes to
 * CapRenderer.DrawRotatedText.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ContentArranger : ShapeRenderer7
{
  internal ContentArranger(Canvas canvas, float left, float top, ShapeStyle5 shape)
    : base(canvas, left, top, shape)
  {
  }

  private static void DrawFrame(Canvas canvas, ShapeStyle5 shape)
  {
    if (!shape.GetFill().IsEmpty())
    {
      GraphicsPath graphicsPath = new GraphicsPath();
      graphicsPath.AddRectangle(shape.GetBounds());
      Brush brush = CapRenderer.CreatePathBrush(shape.GetFill(), graphicsPath);
      canvas.FillRectangle(brush, shape.GetBounds());
      // Texture and hatch brushes from CreatePathBrush are left undisposed here; any other brush
      // is released after the fill.
      if (!(brush is TextureBrush) && !(brush is HatchBrush))
        brush.Dispose();
      graphicsPath.Dispose();
    }
    if (shape.GetLine().IsEmpty())
      return;
    // Head and tail kinds are saved and cleared so the pen is built without them, then put back;
    // the restore must stay after CreatePen, or the pen would carry them.
    StateKind headKind = shape.GetLine().GetHeadKind();
    StateKind tailKind = shape.GetLine().GetTailKind();
    shape.GetLine().SetHeadKind(StateKind.None);
    shape.GetLine().SetTailKind(StateKind.None);
    Pen pen = CapRenderer.CreatePen(shape.GetLine());
    // Lines wider than one unit are placed at GetLeft/GetTop, thinner ones at the frame origin.
    if (!(shape.GetLine().GetWidth() <= 1f))
      canvas.DrawRectangle(pen, shape.GetLeft(), shape.GetTop(), shape.GetWidth(), shape.GetHeight());
    else
      canvas.DrawRectangle(pen, shape.GetFrame().X, shape.GetFrame().Y, shape.GetWidth(), shape.GetHeight());
    pen.Dispose();
    shape.GetLine().SetHeadKind(headKind);
    shape.GetLine().SetTailKind(tailKind);
  }

  internal override void DrawShape()
  {
    ContentArranger.DrawFrame(this.Canvas, this.Shape);
    if (this.Shape.FlipMode == 1)
      this.Canvas.ResetTransform();
    RectangleF rect = this.Shape.GetBounds();
    if (!this.Shape.GetLine().IsEmpty())
      rect.Inflate(-(this.Shape.GetLine().GetWidth() / 2f), -(this.Shape.GetLine().GetWidth() / 2f));
    float padding = CapRenderer.MeasureFontPadding(this.Shape.GetFont());
    ShapeStyleKind alignment = this.Shape.GetHorizontalAlignment();
    // VerticalNear and Far put the padding on the left, Near and VerticalFar on the right; other
    // alignments get none.
    if (alignment == ShapeStyleKind.VerticalNear || alignment == ShapeStyleKind.Far)
      rect.X += padding;
    else if (alignment == ShapeStyleKind.Near || alignment == ShapeStyleKind.VerticalFar)
      rect.Width -= padding;
    rect.X += (float) this.Shape.GetMargins().GetLeft();
    rect.Y += (float) this.Shape.GetMargins().GetTop();
    rect.Width -= (float) this.Shape.GetMargins().GetRight();
    rect.Height -= (float) this.Shape.GetMargins().GetBottom();
    // A rectangle shorter than one text line is grown to the font height and centred on the old
    // one: height 10 with a 16-unit font moves Y up by 3.
    if (rect.Height < this.Shape.GetFont().Height)
    {
      float offset = (this.Shape.GetFont().Height - rect.Height) / 2f;
      rect = new RectangleF(rect.X, rect.Y - offset, rect.Width, this.Shape.GetFont().Height);
    }
    CapRenderer.DrawRotatedText(this.Canvas, this.Shape, rect, this.Shape.GetText(), this.Shape.GetTextFormat(), this.Shape.GetFont(), this.Shape.GetFontColor(), this.Shape.GetHorizontalAlignment(), this.Shape.GetVerticalAlignment());
  }
}
