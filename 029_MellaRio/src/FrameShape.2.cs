/*
 * Draws a figure made of five separately filled and outlined parts: a body, two end pieces and two
 * fold pieces. The constructor mirrors the canvas according to the element's flip mode, so all
 * later drawing happens in the mirrored space. DrawShape asks CreatePartPath for each part by
 * index 0 to 4. Each of those calls recomputes the two fields from the element's adjustment list
 * before building the geometry. Fills run only when element.Handles() is not empty, outlines only
 * when element.Spacing() is not none, and the base RenderShape runs last.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
internal class FrameShape : ElementRenderer
{
  /// <summary>
  /// Half the width of the central body; overwritten by every CreatePartPath call.
  /// </summary>
  private float bodyHalfWidth;
  /// <summary>
  /// Height of the lower strip; overwritten by every CreatePartPath call.
  /// </summary>
  private float bandHeight;
  internal FrameShape(Canvas context, float offsetX, float offsetY, DiagramShape shape) : base(context, offsetX, offsetY, shape)
  {
    switch (element.FlipMode)
    {
      // This matrix maps (px, py) to (W - px, H - py), where W and H are the current frame size,
      // so both axes are mirrored; with W = 100 a point at x 10 lands at x 90. Case 1 keeps x and
      // maps y to H - y, case 4 maps x to W - x and keeps y, and any other value leaves the
      // transform unchanged.
      case 3:
        Matrix flipBoth = new Matrix(-1f, 0f, 0f, -1f, element.CurrentFrame().Width, element.CurrentFrame().Height);
        canvas.MultiplyTransform(flipBoth);
        flipBoth.Dispose();
        break;
      case 1:
        Matrix flipVertical = new Matrix(1f, 0f, 0f, -1f, 0f, element.CurrentFrame().Height);
        canvas.MultiplyTransform(flipVertical);
        flipVertical.Dispose();
        break;
      case 4:
        Matrix flipHorizontal = new Matrix(-1f, 0f, 0f, 1f, element.CurrentFrame().Width, 0f);
        canvas.MultiplyTransform(flipHorizontal);
        flipHorizontal.Dispose();
        break;
    }
  }
  internal override void DrawShape()
  {
    float x = element.X();
    float y = element.Y();
    float width = element.Width();
    float height = element.Height();
    RectangleF bounds = new RectangleF(x, y, width, height);
    GraphicsPath boundsPath = new GraphicsPath();
    boundsPath.AddRectangle(bounds);
    // This brush is made from the whole bounding rectangle and then disposed; only the part brushes
    // below are used to fill.
    ChartPainter3.CreatePathBrush(element.Handles(), boundsPath)?.Dispose();
    Pen pen = ChartPainter3.CreateLinePen(element.Spacing());
    // Each part gets its own path and its own brush, so every brush is built from the path it
    // fills.
    GraphicsPath bodyPath = CreatePartPath(x, y, width, height, 0);
    Brush bodyBrush = ChartPainter3.CreatePathBrush(element.Handles(), bodyPath);
    GraphicsPath leftEndPath = CreatePartPath(x, y, width, height, 1);
    Brush leftEndBrush = ChartPainter3.CreatePathBrush(element.Handles(), leftEndPath);
    GraphicsPath rightEndPath = CreatePartPath(x, y, width, height, 2);
    Brush rightEndBrush = ChartPainter3.CreatePathBrush(element.Handles(), rightEndPath);
    GraphicsPath leftFoldPath = CreatePartPath(x, y, width, height, 3);
    // Unlike the other parts, the folds use CreateSizedPathBrush with the fixed arguments 0.8 and
    // 0.
    Brush leftFoldBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), leftFoldPath, 0.8f, 0f);
    GraphicsPath rightFoldPath = CreatePartPath(x, y, width, height, 4);
    Brush rightFoldBrush = ChartPainter3.CreateSizedPathBrush(element.Handles(), rightFoldPath, 0.8f, 0f);
    // Fills go body, ends, then folds, so a later part paints over any overlap with an earlier
    // one.
    if (!element.Handles().IsEmpty())
    {
      canvas.FillPath(bodyBrush, bodyPath);
      canvas.FillPath(leftEndBrush, leftEndPath);
      canvas.FillPath(rightEndBrush, rightEndPath);
      canvas.FillPath(leftFoldBrush, leftFoldPath);
      canvas.FillPath(rightFoldBrush, rightFoldPath);
    }
    // Outlines are drawn after all fills, so no fill covers an outline.
    if (!element.Spacing().IsNone())
    {
      canvas.DrawPath(pen, bodyPath);
      canvas.DrawPath(pen, leftEndPath);
      canvas.DrawPath(pen, rightEndPath);
      canvas.DrawPath(pen, leftFoldPath);
      canvas.DrawPath(pen, rightFoldPath);
    }
    pen?.Dispose();
    bodyBrush?.Dispose();
    leftEndBrush?.Dispose();
    rightEndBrush?.Dispose();
    leftFoldBrush?.Dispose();
    rightFoldBrush?.Dispose();
    boundsPath.Dispose();
    bodyPath.Dispose();
    leftEndPath.Dispose();
    rightEndPath.Dispose();
    leftFoldPath.Dispose();
    rightFoldPath.Dispose();
    // The base RenderShape runs after both passes, so anything it draws sits above the shape.
    base.RenderShape();
  }
  /// <summary>
  /// Besides returning the path, this sets bandHeight and bodyHalfWidth. Any part value other than
  /// 0 to 3 falls to the final branch and yields the second fold. The fields come from
  /// element.Width() and Height(), while the geometry uses the arguments; DrawShape passes the same
  /// values for both.
  /// </summary>
  internal GraphicsPath CreatePartPath(float x, float y, float width, float height, int part)
  {
    GraphicsPath path = new GraphicsPath();
    // With two adjustments, the first gives the band as value / 21600 of the height, and the
    // second gives the body half width as (21600 - value) / 21600 of a third of the width. For
    // example, a height of 216 and a first value of 5400 give a band of 54.
    if (element.Geometry.Adjustments.Count == 2)
    {
      bandHeight = element.Height() * Convert.ToSingle(((ShapeProperty)element.Geometry.Adjustments[0]).Value()) / 21600f;
      bodyHalfWidth = element.Width() / 3f * Convert.ToSingle(21600f - ((ShapeProperty)element.Geometry.Adjustments[1]).Value()) / 21600f;
    }
    else if (element.Geometry.Adjustments.Count == 1)
    {
      // With one adjustment, its Id decides which field it sets: 327 sets the band, 328 sets the
      // body half width, and the other field takes its default.
      if (((ShapeProperty)element.Geometry.Adjustments[0]).Id() == 327)
      {
        bandHeight = element.Height() * Convert.ToSingle(((ShapeProperty)element.Geometry.Adjustments[0]).Value()) / 21600f;
      }
      else
      {
        bandHeight = element.Height() * 5452f / 21600f;
      }
      if (((ShapeProperty)element.Geometry.Adjustments[0]).Id() == 328)
      {
        bodyHalfWidth = element.Width() / 3f * Convert.ToSingle(21600f - ((ShapeProperty)element.Geometry.Adjustments[0]).Value()) / 21600f;
      }
      else
      {
        bodyHalfWidth = element.Width() / 3f * 18753f / 21600f;
      }
    }
    else
    {
      // Defaults for width 300 and height 216: band = 216 * 5452 / 21600 = 54.52, and body half
      // width = 100 * 18753 / 21600 ≈ 86.82.
      bandHeight = element.Height() * 5452f / 21600f;
      bodyHalfWidth = element.Width() / 3f * 18753f / 21600f;
    }
    // Inset is the gap between each outer side and the body. With the numbers above, inset = 150 -
    // 86.82 = 63.18 and offset = 161.48, so y + offset lies one band above the bottom, and band
    // comes back to 54.52.
    float inset = width / 2f - bodyHalfWidth;
    float offset = height - bandHeight;
    float band = height - offset;
    if (part == 0)
    {
      // The first figure runs across the top of the lower strip between two corner arcs.
      // StartFigure then begins the outer outline, so the two are not joined by a line. Arc boxes
      // are 0.0555 of the width by half a band, and 0.0277 is half that arc width, so each
      // straight line starts where an arc ends.
      path.AddArc(x + inset, y + offset, 0.0555f * width, band / 2f, 180f, 90f);
      path.AddLine(x + inset + 0.0277f * width, y + offset, x + width - 0.0277f * width - inset, y + offset);
      path.AddArc(x + width - 0.0555f * width - inset, y + offset, 0.0555f * width, band / 2f, -90f, 90f);
      path.StartFigure();
      path.AddLine(x + width - inset, y + height - 3f * band / 4f, x + width - inset, y + band / 4f);
      path.AddArc(x + width - 0.0555f * width - inset, y, 0.0555f * width, band / 2f, 0f, -90f);
      path.AddLine(x + width - inset - 0.0277f * width, y, x + inset + 0.0277f * width, y);
      path.AddArc(x + inset, y, 0.0555f * width, band / 2f, 270f, -90f);
      path.AddLine(x + inset, y + band / 4f, x + inset, y + height - 3f * band / 4f);
    }
    else if (part == 1)
    {
      // The path runs from the outer edge at y + band in to the body, down its side, and round the
      // small bottom arcs. It then goes diagonally to a point at 0.125 of the width, halfway down
      // the remaining height, and back to the start; CloseFigure seals it.
      path.AddLine(x, y + band, x + inset, y + band);
      path.AddLine(x + inset, y + band, x + inset, y + height - 3f * band / 4f);
      path.AddArc(x + inset, y + offset, 0.0555f * width, band / 2f, 180f, -90f);
      path.AddLine(x + inset + 0.0277f * width, y + height - band / 2f, x + inset + 0.1f * width, y + height - band / 2f);
      path.AddArc(x + inset + 0.0722f * width, y + offset + band / 2f, 0.0555f * width, band / 2f, 270f, 180f);
      path.AddLine(x, y + height, x + 0.125f * width, y + band + offset / 2f);
      path.AddLine(x + 0.125f * width, y + band + offset / 2f, x, y + band);
      path.CloseFigure();
    }
    else if (part == 2)
    {
      // Mirror of part 1 about the vertical centre, using x + width - inset and a point at 0.875
      // of the width.
      path.AddLine(x + width, y + band, x + width - inset, y + band);
      path.AddLine(x + width - inset, y + band, x + width - inset, y + height - 3f * band / 4f);
      path.AddArc(x + width - 0.0555f * width - inset, y + offset, 0.0555f * width, band / 2f, 0f, 90f);
      path.AddArc(x + width - inset - 0.1277f * width, y + offset + band / 2f, 0.0555f * width, band / 2f, 270f, -180f);
      path.AddLine(x + width, y + height, x + 0.875f * width, y + band + offset / 2f);
      path.AddLine(x + 0.875f * width, y + band + offset / 2f, x + width, y + band);
      path.CloseFigure();
    }
    else if (part == 3)
    {
      // Two arcs form the first figure, and StartFigure adds an open two-segment line. A fill
      // treats the open figure as closed, while the outline shows only its two segments.
      path.AddArc(x + inset, y + offset, 0.0555f * width, band / 2f, 270f, -180f);
      path.AddArc(x + inset + 0.0722f * width, y + offset + band / 2f, 0.0555f * width, band / 2f, 270f, 90f);
      path.StartFigure();
      path.AddLine(x + inset + 0.1277f * width, y + height - band / 4f, x + inset + 0.1277f * width, y + offset);
      path.AddLine(x + inset + 0.1277f * width, y + offset, x + inset + 0.0277f * width, y + offset);
    }
    else
    {
      // Mirror of part 3 about the vertical centre.
      path.AddArc(x + width - 0.0555f * width - inset, y + offset, 0.0555f * width, band / 2f, 270f, 180f);
      path.AddArc(x + width - inset - 0.1277f * width, y + offset + band / 2f, 0.0555f * width, band / 2f, 270f, -90f);
      path.StartFigure();
      path.AddLine(x + width - inset - 0.1277f * width, y + height - band / 4f, x + width - inset - 0.1277f * width, y + offset);
      path.AddLine(x + width - inset - 0.1277f * width, y + offset, x + width - inset - 0.0277f * width, y + offset);
    }
    // The caller owns the path and disposes it.
    return path;
  }
}
