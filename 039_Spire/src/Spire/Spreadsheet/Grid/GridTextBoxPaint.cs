/*
 * Draws and measures a grid cell's text with WPF FormattedText, built from the style's culture,
 * flow direction, typeface, font size and brush. PaintText rotates the cell rectangle about its
 * centre when the font has an orientation. It then caps line count and text size, aligns the text
 * inside the resulting box, and clips only when the text overflows. Each push onto the
 * DrawingContext is undone by a Pop in reverse order. MeasureText builds the same text and reports
 * its size. A static flag chooses how the drawing origin is placed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
  internal class GridTextBoxPaint
  {
    /// <summary>
    /// Read by both drawing branches of PaintText: true rounds the origin up to whole units, false
    /// keeps it fractional with a half-unit downward offset.
    /// </summary>
    private static bool allowRoundDrawTextOrigin = false;

    public static bool AllowRoundDrawTextOrigin
    {
      get
      {
        return GridTextBoxPaint.allowRoundDrawTextOrigin;
      }
      set
      {
        GridTextBoxPaint.allowRoundDrawTextOrigin = value;
      }
    }

    static GridTextBoxPaint()
    {
      GridTextBoxPaint.AllowRoundDrawTextOrigin = false;
    }

    public static void PaintText(
      DrawingContext drawingContext,
      Rect bounds,
      string text,
      GridStyleInfo style)
    {
      // Null or empty text draws nothing, so nothing is pushed onto the drawing context.
      if (text == null || text.Length == 0)
        return;
      CultureInfo cultureInfo = style.q(true);
      FlowDirection flowDirection = style.FlowDirection;
      Typeface typeface = style.Typeface;
      double fontSize = style.ReadOnlyFont.FontSize;
      double lineHeight = style.ReadOnlyFont.ad();
      Brush foreground = style.Foreground;
      FormattedText formattedText = new FormattedText(text, cultureInfo, flowDirection, typeface, fontSize, foreground);
      formattedText.Trimming = style.TextTrimming;
      formattedText.TextAlignment = GridTextBoxPaint.ToTextAlignment(style.HorizontalAlignment);
      if (style.Font != null && style.Font.TextDecorations != null)
        formattedText.SetTextDecorations(style.Font.TextDecorations);
      Rect cellBounds = bounds;
      // Orientation is normalised into [0, 360): -90 % 360 is -90, plus 360 gives 270, which
      // counts as vertical. cellBounds keeps the unrotated rectangle for later limits and
      // clipping.
      double angle = style.Font.Orientation % 360.0;
      double minSize = 4.0;
      if (angle < 0.0)
        angle += 360.0;
      bool isVertical = angle == 90.0 || angle == 270.0;
      RotateTransform rotateTransform = null;
      if (angle != 0.0)
      {
        // The rotation pivots on the cell's centre, and bounds becomes the axis-aligned box of the
        // rotated rectangle; at 90 degrees a 100x20 cell yields a 20x100 box with the same centre.
        rotateTransform = new RotateTransform(angle, bounds.X + bounds.Width / 2.0, bounds.Y + bounds.Height / 2.0);
        bounds = rotateTransform.TransformBounds(bounds);
      }
      bool clipped = false;
      bool wrap = style.TextWrapping != TextWrapping.NoWrap;
      if (wrap)
      {
        // Wrapping needs room for two lines; height 50 with line height 20 gives MaxLineCount
        // (int)2.5 + 1 = 3, while height 30 turns wrapping off and forces one line.
        if (bounds.Height >= lineHeight * 2.0)
          formattedText.MaxLineCount = (int) (bounds.Height / lineHeight) + 1;
        else
          wrap = false;
      }
      if (!wrap)
        formattedText.MaxLineCount = 1;
      // At 90 or 270 the text runs along the cell's height, so the width and height limits swap;
      // other skewed angles use the shorter side as a square limit. Every limit set here is at
      // least 4. Unrotated text gets only a width limit, and only when it wraps or trims.
      if (isVertical)
      {
        formattedText.MaxTextWidth = Math.Max(minSize, cellBounds.Height);
        formattedText.MaxTextHeight = Math.Max(minSize, cellBounds.Width);
      }
      else if (angle == 180.0)
      {
        formattedText.MaxTextWidth = Math.Max(minSize, cellBounds.Width);
        formattedText.MaxTextHeight = Math.Max(minSize, cellBounds.Height);
      }
      else if (angle != 0.0)
      {
        formattedText.MaxTextWidth = Math.Max(minSize, Math.Min(cellBounds.Height, cellBounds.Width));
        formattedText.MaxTextHeight = Math.Max(minSize, formattedText.MaxTextWidth);
      }
      else if (style.TextWrapping != TextWrapping.NoWrap)
        formattedText.MaxTextWidth = Math.Max(minSize, bounds.Width);
      else if (formattedText.Trimming != TextTrimming.None)
        formattedText.MaxTextWidth = Math.Max(minSize, bounds.Width);
      // For skewed angles the box shrinks to the text width and shifts by the spare space; box
      // width 80 and text 50 moves Center right by 15. No spare space marks the text as clipped.
      if (angle != 0.0 && angle != 90.0 && angle != 180.0 && angle != 270.0)
      {
        double textWidth = formattedText.Width;
        double horizontalSpace = bounds.Width - textWidth;
        if (horizontalSpace < 0.0)
        {
          clipped = true;
          horizontalSpace = 0.0;
        }
        if (textWidth < bounds.Width)
          bounds.Width = textWidth;
        else
          clipped = true;
        switch (style.HorizontalAlignment)
        {
          case HorizontalAlignment.Center:
            bounds.X += horizontalSpace / 2.0;
            break;
          case HorizontalAlignment.Right:
            bounds.X += horizontalSpace;
            break;
        }
      }
      // Vertical alignment applies at every angle: box height 40 and text height 16 shifts Bottom
      // by 24 and Center by 12, and the box height becomes 16.
      double textHeight = formattedText.Height;
      double verticalSpace = bounds.Height - textHeight;
      if (verticalSpace < 0.0)
      {
        clipped = true;
        verticalSpace = 0.0;
      }
      if (textHeight < bounds.Height)
        bounds.Height = textHeight;
      else
        clipped = true;
      switch (style.VerticalAlignment)
      {
        case VerticalAlignment.Center:
          bounds.Y += verticalSpace / 2.0;
          break;
        case VerticalAlignment.Bottom:
          bounds.Y += verticalSpace;
          break;
      }
      // Clipping is needed when alignment overflowed or the text exceeds the cell; for any
      // rotation except 180 the text is compared against the swapped cell sides.
      if (clipped || formattedText.Width > (angle != 0.0 && angle != 180.0 ? cellBounds.Height : cellBounds.Width) || formattedText.Height > (angle != 0.0 && angle != 180.0 ? cellBounds.Width : cellBounds.Height))
      {
        Rect clipBounds = bounds;
        // The clip is pushed before the rotation, so for right-angle turns it is cut to the cell
        // and then rotated into drawing space; rotateTransform is set here because these angles
        // are non-zero.
        if (angle == 90.0 || angle == 180.0 || angle == 270.0)
        {
          clipBounds.Intersect(cellBounds);
          clipBounds = rotateTransform.TransformBounds(clipBounds);
        }
        RectangleGeometry rectangleGeometry = new RectangleGeometry(clipBounds);
        rectangleGeometry.Freeze();
        drawingContext.PushClip(rectangleGeometry);
        if (rotateTransform != null)
          drawingContext.PushTransform(rotateTransform);
        Point origin;
        if (GridTextBoxPaint.AllowRoundDrawTextOrigin)
          origin = new Point(Math.Ceiling(bounds.Location.X), Math.Ceiling(bounds.Location.Y));
        else
          origin = new Point(bounds.Location.X, bounds.Location.Y + 0.5);
        bool mirrored;
        // Right-to-left text is drawn through a horizontal mirror that maps x to (text width +
        // cell width) - x, with origin.X first replaced by text width minus origin.X.
        if (flowDirection == FlowDirection.RightToLeft)
        {
          double scaleX = -1.0;
          double scaleY = 1.0;
          Transform mirrorTransform = new MatrixTransform(scaleX, 0.0, 0.0, scaleY, formattedText.Width + cellBounds.Width, 0.0);
          drawingContext.PushTransform(mirrorTransform);
          origin.X = formattedText.Width - origin.X;
          mirrored = true;
        }
        else
          mirrored = false;
        // Pops run in reverse push order: mirror, then rotation, then the clip.
        drawingContext.DrawText(formattedText, origin);
        if (mirrored)
          drawingContext.Pop();
        if (rotateTransform != null)
          drawingContext.Pop();
        drawingContext.Pop();
      }
      else
      {
        if (rotateTransform != null)
          drawingContext.PushTransform(rotateTransform);
        Point origin;
        if (GridTextBoxPaint.AllowRoundDrawTextOrigin)
          origin = new Point(Math.Ceiling(bounds.Location.X), Math.Ceiling(bounds.Location.Y));
        else
          origin = new Point(bounds.Location.X, bounds.Location.Y + 0.5);
        bool mirrored;
        if (flowDirection == FlowDirection.RightToLeft)
        {
          double scaleX = -1.0;
          double scaleY = 1.0;
          Transform mirrorTransform = new MatrixTransform(scaleX, 0.0, 0.0, scaleY, formattedText.Width + cellBounds.Width, 0.0);
          drawingContext.PushTransform(mirrorTransform);
          origin.X = formattedText.Width - origin.X;
          mirrored = true;
        }
        else
          mirrored = false;
        drawingContext.DrawText(formattedText, origin);
        if (mirrored)
          drawingContext.Pop();
        // Without a rotation the mirror was the only possible push, so nothing remains to pop.
        if (rotateTransform == null)
          return;
        drawingContext.Pop();
      }
    }

    /// <summary>
    /// Returns the width including trailing whitespace, plus the height. The given size limits the
    /// text unless only the height is queried, in which case the text is measured unconstrained.
    /// </summary>
    public static Size MeasureText(Size size, string text, GridStyleInfo style, GridQueryBounds queryBounds)
    {
      CultureInfo cultureInfo = style.q(true);
      FlowDirection flowDirection = style.FlowDirection;
      Typeface typeface = style.Typeface;
      double fontSize = style.ReadOnlyFont.FontSize;
      style.ReadOnlyFont.ad();
      Brush foreground = style.Foreground;
      FormattedText formattedText = new FormattedText(text, cultureInfo, flowDirection, typeface, fontSize, foreground);
      if (queryBounds != GridQueryBounds.Height)
      {
        formattedText.MaxTextHeight = size.Height;
        formattedText.MaxTextWidth = size.Width;
      }
      formattedText.Trimming = style.TextTrimming;
      return new Size(formattedText.WidthIncludingTrailingWhitespace, formattedText.Height);
    }

    /// <summary>
    /// Stretch maps to Justify, and any value not listed falls back to Left.
    /// </summary>
    private static TextAlignment ToTextAlignment(HorizontalAlignment horizontalAlignment)
    {
      TextAlignment textAlignment;
      switch (horizontalAlignment)
      {
        case HorizontalAlignment.Left:
          textAlignment = TextAlignment.Left;
          break;
        case HorizontalAlignment.Center:
          textAlignment = TextAlignment.Center;
          break;
        case HorizontalAlignment.Right:
          textAlignment = TextAlignment.Right;
          break;
        case HorizontalAlignment.Stretch:
          textAlignment = TextAlignment.Justify;
          break;
        default:
          textAlignment = TextAlignment.Left;
          break;
      }
      return textAlignment;
    }
  }
}
