/*
 * Paints the appearance of form-field widgets onto a PdfCanvas: plain and bordered text, rotated
 * text, list boxes, square check boxes and round check symbols. Most public entry points check
 * their arguments, fill the widget background, stroke its border through one of the private
 * DrawBorder overloads, and then, for Beveled and Inset styles, paint two filled polygons to give
 * a 3-D edge before drawing content. DrawInset paints the left and top band and DrawNormalBorder
 * the bottom and right band. The brushes, the centred string format and the pen cache are static,
 * created lazily under one shared monitor on _pens, and reused by every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using LanvoDex.Graphics;
using LanvoDex.Fields;

internal class FieldAppearanceRenderer
{
  /// <summary>
  /// Lazily filled by the brush properties below and reused by all later calls.
  /// </summary>
  private static PdfBrush _whiteBrush;
  private static PdfBrush _blackBrush;
  private static PdfBrush _silverBrush;
  private static PdfBrush _grayBrush;
  /// <summary>
  /// Pen cache keyed by colour text and width (see CreatePen); its instance is also the lock object
  /// for every lazy static getter.
  /// </summary>
  private static Dictionary<string,PdfPen> _pens = new Dictionary<string,PdfPen>();
  /// <summary>
  /// Centre/middle format used to place check glyphs in the middle of the widget bounds.
  /// </summary>
  private static PdfStringFormat _centerFormat;

  private static PdfBrush WhiteBrush
  {
    get
    {
      // Locks on _pens, not on a brush object, so all lazy getters and CreatePen share one monitor
      // and never initialise a field twice.
      Monitor.Enter(_pens);
      try
      {
        if (_whiteBrush == null)
        {
          _whiteBrush = PdfBrushes.White;
        }
        return _whiteBrush;
      }
      finally
      {
        Monitor.Exit(_pens);
      }
    }
  }

  private static PdfBrush BlackBrush
  {
    get
    {
      Monitor.Enter(_pens);
      try
      {
        if (_blackBrush == null)
        {
          _blackBrush = PdfBrushes.Black;
        }
        return _blackBrush;
      }
      finally
      {
        Monitor.Exit(_pens);
      }
    }
  }

  private static PdfBrush GrayBrush
  {
    get
    {
      Monitor.Enter(_pens);
      try
      {
        if (_grayBrush == null)
        {
          _grayBrush = PdfBrushes.Gray;
        }
        return _grayBrush;
      }
      finally
      {
        Monitor.Exit(_pens);
      }
    }
  }

  private static PdfBrush SilverBrush
  {
    get
    {
      Monitor.Enter(_pens);
      try
      {
        if (_silverBrush == null)
        {
          _silverBrush = PdfBrushes.Silver;
        }
        return _silverBrush;
      }
      finally
      {
        Monitor.Exit(_pens);
      }
    }
  }

  /// <summary>
  /// Built once on first use; callers share the same instance, so it must not be changed after
  /// creation.
  /// </summary>
  private static PdfStringFormat CenterFormat
  {
    get
    {
      Monitor.Enter(_pens);
      try
      {
        if (_centerFormat == null)
        {
          _centerFormat = new PdfStringFormat(PdfTextAlignment.Center, PdfVerticalAlignment.Middle);
        }
        return _centerFormat;
      }
      finally
      {
        Monitor.Exit(_pens);
      }
    }
  }

  /// <summary>
  /// Draws the full frame (background, border, bevel) and then the text in the widget bounds, with
  /// the widget's foreground brush.
  /// </summary>
  public static void DrawFieldText(PdfCanvas canvas, FieldWidget widget, String text, PdfFontBase font, PdfStringFormat format)
  {
    if (canvas == null)
      throw new ArgumentNullException("canvas");
    if (widget == null)
      throw new ArgumentNullException("widget");
    if (text == null)
      throw new ArgumentNullException("text");
    if (font == null)
      throw new ArgumentNullException("font");

    // The frame goes first so the text is painted on top of the background and bevel.
    DrawFrame(canvas, widget);
    SizeF size = widget.Bounds.Size;
    canvas.DrawString(text, font, widget.ForeBrush, new RectangleF(new PointF(widget.Bounds.X, widget.Bounds.Y), size), format);
  }

  /// <summary>
  /// Unlike DrawFieldText, this fills and bevels inline, and the bevel is painted after the text,
  /// so it covers any text that reaches the edge bands.
  /// </summary>
  public static void DrawTextWithBorder(PdfCanvas canvas, FieldWidget widget, String text, PdfFontBase font, PdfStringFormat format)
  {
    if (canvas == null)
      throw new ArgumentNullException("canvas");
    if (widget == null)
      throw new ArgumentNullException("widget");
    if (text == null)
      throw new ArgumentNullException("text");
    if (font == null)
      throw new ArgumentNullException("font");

    // Inset fields get the shadow brush as background, so they look sunken; every other style uses
    // the back brush.
    if (widget.BorderStyle == PdfBorderStyle.Inset)
      canvas.DrawRectangle(widget.ShadowBrush, widget.Bounds);
    else
      canvas.DrawRectangle(widget.BackBrush, widget.Bounds);

    DrawBorder(canvas, widget.Bounds, widget.BorderPen, widget.BorderStyle, widget.BorderWidth);
    // The text box starts at (BorderWidth, BorderWidth) in canvas space and is BorderWidth smaller
    // in each dimension than the widget, not offset by Bounds.X/Y.
    RectangleF textBounds = new RectangleF(widget.BorderWidth, widget.BorderWidth, widget.Bounds.Size.Width - widget.BorderWidth, widget.Bounds.Size.Height - widget.BorderWidth);
    canvas.DrawString(text, font, widget.ForeBrush, textBounds, format);

    // Beveled gets shadow on the left/top and white on the bottom/right; Inset gets gray then
    // silver; any other style gets only a shadow band on the left/top.
    switch (widget.BorderStyle)
    {
      case PdfBorderStyle.Beveled:
        DrawInset(canvas, widget.Bounds, widget.BorderWidth, widget.ShadowBrush);
        DrawNormalBorder(canvas, widget.Bounds, widget.BorderWidth, WhiteBrush);
        break;
      case PdfBorderStyle.Inset:
        DrawInset(canvas, widget.Bounds, widget.BorderWidth, GrayBrush);
        DrawNormalBorder(canvas, widget.Bounds, widget.BorderWidth, SilverBrush);
        break;
      default:
        DrawInset(canvas, widget.Bounds, widget.BorderWidth, widget.ShadowBrush);
        break;
    }
  }

  /// <summary>
  /// Draws frame and text, narrowing the text box by the border, shifting it up for multi-line text
  /// and, when rotation applies, rotating the canvas around a moved origin.
  /// </summary>
  public static void DrawRotatedText(PdfCanvas canvas, FieldWidget widget, String text, PdfFontBase font, PdfStringFormat format, bool multiLine, bool isPassword)
  {
    if (canvas == null)
      throw new ArgumentNullException("canvas");
    if (widget == null)
      throw new ArgumentNullException("widget");
    if (text == null)
      throw new ArgumentNullException("text");
    if (font == null)
      throw new ArgumentNullException("font");

    DrawFrame(canvas, widget);
    RectangleF fieldBounds = widget.Bounds;
    // Beveled and Inset borders are twice as thick visually, so the inset doubles: with
    // BorderWidth 1, X 10 and Width 100, these give X 14 and Width 92, other styles X 12 and Width
    // 96.
    if (widget.BorderStyle == PdfBorderStyle.Beveled || widget.BorderStyle == PdfBorderStyle.Inset)
    {
      fieldBounds.X = fieldBounds.X + 4 * widget.BorderWidth;
      fieldBounds.Width = fieldBounds.Width - 8 * widget.BorderWidth;
    }
    else
    {
      fieldBounds.X = fieldBounds.X + 2 * widget.BorderWidth;
      fieldBounds.Width = fieldBounds.Width - 4 * widget.BorderWidth;
    }

    // For multi-line text the box is moved by the gap between line height and font metrics, so the
    // first baseline sits inside the field.
    if (multiLine)
    {
      float lineHeight = font.Height;
      // A nonzero LineSpacing in the format replaces the font height as the line height.
      if (format != null && format.LineSpacing != 0f)
      {
        lineHeight = format.LineSpacing;
      }
      bool isSubScript = (format != null) && (format.SubSuperScript == PdfSubSuperScript.SubScript);

      float descent = font.Metrics.GetDescent(format);
      float ascent = font.Metrics.GetAscent(format);

      // Subscript text uses line height minus (font height + ascent); other text uses line height
      // minus descent.
      float offset = (isSubScript) ? lineHeight - (font.Height + ascent) : lineHeight - descent;

      // With a non-zero location Y is reduced by the offset; at the origin Y becomes -(Y -
      // offset), which at Y 0 equals the offset itself.
      if (fieldBounds.Location != PointF.Empty)
        fieldBounds.Y -= offset;
      else
        fieldBounds.Y = -(fieldBounds.Y - offset);
    }

    // Rotation is only applied when this ends true; resources stays null unless it was read from
    // the page's resource dictionary.
    bool hasResources = false;
    PdfDictionary resources = null;
    if (canvas.Layer != null && canvas.Page != null)
    {
      if (canvas.Page.Dictionary.ContainsKey("Resources"))
      {
        hasResources = true;
      }
      else
      {
        // The Resources entry must be a PdfReference here; the as-cast yields null for any other
        // type and the call on it then throws.
        resources = (canvas.Page.Dictionary.GetValue("Resources") as PdfReference).Resolve() as PdfDictionary;
        if (resources != null && resources.ContainsKey("Font"))
        {
          hasResources = true;
        }
      }
    }

    // Zero, negative or no-resources cases draw the text unrotated in the adjusted bounds and skip
    // the save/restore.
    if (widget.RotationAngle <= 0 || !hasResources)
    {
      canvas.DrawString(text, font, widget.ForeBrush, fieldBounds, format);
      return;
    }

    // Saved state is restored after drawing, so translation and rotation never leak into later
    // drawing on this canvas.
    PdfGraphicsState state = canvas.Save();

    // Each case maps the box into the rotated frame and moves the origin only when no page
    // resource dictionary was read; any other angle is rotated without this remapping.
    switch (widget.RotationAngle)
    {
      case 90:
        if (resources == null)
        {
          float tempY = fieldBounds.X;
          // Example: canvas height 800, box (14,50,92,20) becomes X 730, Y 14, width 20, height
          // 92, with the origin moved to (0,800).
          fieldBounds.X = (canvas.Size.Height - (fieldBounds.Y + fieldBounds.Height));
          fieldBounds.Y = tempY;
          float tempWidth = fieldBounds.Height;
          fieldBounds.Height = fieldBounds.Width;
          fieldBounds.Width = tempWidth;
          canvas.TranslateTransform(0, canvas.Size.Height);
        }
        break;
      case 180:
        if (resources == null)
        {
          // The box is mirrored to the opposite corner: on an 800-high page, Y 50 with height 20
          // becomes Y 730.
          fieldBounds.X = canvas.Size.Width - (fieldBounds.X + fieldBounds.Width);
          fieldBounds.Y = canvas.Size.Height - (fieldBounds.Y + fieldBounds.Height);
          canvas.TranslateTransform(canvas.Size.Width, canvas.Size.Height);
        }
        break;
      case 270:
        if (resources == null)
        {
          float tempX = fieldBounds.X;
          fieldBounds.X = fieldBounds.Y;
          // X and Y swap roles and Y is measured back from the canvas width, with width and height
          // exchanged.
          fieldBounds.Y = canvas.Size.Width - (tempX + fieldBounds.Width);
          float tempY1 = fieldBounds.Height;
          fieldBounds.Height = fieldBounds.Width;
          fieldBounds.Width = tempY1;
          canvas.TranslateTransform(canvas.Size.Width, 0);
        }
        break;
    }

    // The negative angle rotates the drawing by RotationAngle opposite to the transform's positive
    // direction around the moved origin.
    canvas.RotateTransform(-widget.RotationAngle);
    canvas.DrawString(text, font, widget.ForeBrush, fieldBounds, format);
    canvas.Restore(state);
  }

  /// <summary>
  /// Draws the frame, then one row per item, highlighting rows whose index appears in indexes;
  /// indexes is enumerated for each row, so it must not be null.
  /// </summary>
  public static void DrawListItems(PdfCanvas canvas, FieldWidget widget, PdfListFieldItemCollection items, int[] indexes, PdfFontBase font, PdfStringFormat format)
  {
    if (canvas == null)
      throw new ArgumentNullException("canvas");
    if (widget == null)
      throw new ArgumentNullException("widget");
    if (items == null)
      throw new ArgumentNullException("items");
    if (font == null)
      throw new ArgumentNullException("font");

    DrawFrame(canvas, widget);
    for (int index = 0; index < items.Count; index++)
    {
      PdfListFieldItem item = items[index];
      PointF location = PointF.Empty;
      float borderWidth = widget.BorderWidth;
      // Horizontal padding is twice the border width; raised (Inset/Beveled) fields double it
      // again.
      float listSpacing = 2 * borderWidth;
      bool isRaised = widget.BorderStyle == PdfBorderStyle.Inset || widget.BorderStyle == PdfBorderStyle.Beveled;

      // Example, border 1, font size 10, row 2: raised gives X 4 and Y (2+2)*1+20 = 24, otherwise
      // X 2 and Y 3+20 = 23.
      if (isRaised)
      {
        location.X = 2 * listSpacing;
        location.Y = (index + 2) * borderWidth + font.Size * index;
      }
      else
      {
        location.X = listSpacing;
        location.Y = (index + 1) * borderWidth + font.Size * index;
      }

      PdfBrush foreBrush = widget.ForeBrush;
      RectangleF bounds = widget.Bounds;
      float widgetUpdatedWidth = bounds.Width - listSpacing;
      // The clip is trimmed at the bottom by the padding (raised) or one border width, so rows
      // past the field bottom are cut off; it is set again for each row.
      RectangleF clipBounds = bounds;
      if (isRaised)
        clipBounds.Height -= listSpacing;
      else
        clipBounds.Height -= borderWidth;
      canvas.SetClip(clipBounds, PdfFillMode.Winding);

      bool isSelected = false;
      // Duplicate indexes just set the flag again; indexes beyond items.Count never match.
      foreach (int selectedIndex in indexes)
      {
        if (selectedIndex == index)
          isSelected = true;
      }

      if (isSelected)
      {
        // The selection bar starts one border width in from the field (two when raised), and
        // raised fields also narrow it by the padding.
        float selectionX = bounds.X + borderWidth;
        if (isRaised)
        {
          selectionX += borderWidth;
          widgetUpdatedWidth -= listSpacing;
        }
        // The first brush fills the selection bar; the second then replaces the text brush, so
        // selected rows draw their text with a different colour from unselected rows.
        foreBrush = new PdfSolidBrush(new PdfRGBColor((byte)255, (byte)51, (byte)153, (byte)255));
        canvas.DrawRectangle(foreBrush, selectionX, location.Y, widgetUpdatedWidth, font.Height);
        foreBrush = new PdfSolidBrush(new PdfRGBColor((byte)255, (byte)255, (byte)255, (byte)255));
      }

      // Items with no Text show their Value instead.
      string itemValue = item.Text ?? item.Value;
      // The text box width is the reduced widget width minus the left offset, and its height is
      // one font height.
      RectangleF textBounds = new RectangleF(location.X, location.Y, widgetUpdatedWidth - location.X, font.Height);
      canvas.DrawString(itemValue, font, foreBrush, textBounds, format);
    }
  }

  /// <summary>
  /// Passes a null font so DrawCheckBox builds a ZapfDingbats font sized from the widget height.
  /// </summary>
  public static void DrawCheckField(PdfCanvas canvas, FieldWidget widget, String text, PdfCheckFieldState state)
  {
    DrawCheckBox(canvas, widget, text, state, null);
  }

  /// <summary>
  /// Square check box: background by state, border, a bevel whose light and dark sides swap when
  /// pressed, then the glyph in text when checked.
  /// </summary>
  public static void DrawCheckBox(PdfCanvas canvas, FieldWidget widget, String text, PdfCheckFieldState state, PdfFontBase font)
  {
    if (canvas == null)
      throw new ArgumentNullException("canvas");
    if (widget == null)
      throw new ArgumentNullException("widget");
    if (text == null)
      throw new ArgumentNullException("text");

    switch (state)
    {
      case PdfCheckFieldState.Unchecked:
      case PdfCheckFieldState.Checked:
        canvas.DrawRectangle(widget.BackBrush, widget.Bounds);
        break;
      case PdfCheckFieldState.PressedUnchecked:
      case PdfCheckFieldState.PressedChecked:
        // Pressed Beveled and Underline boxes keep the normal background; other pressed styles
        // switch to the shadow brush, so they look pushed in.
        if (widget.BorderStyle == PdfBorderStyle.Beveled || widget.BorderStyle == PdfBorderStyle.Underline)
          canvas.DrawRectangle(widget.BackBrush, widget.Bounds);
        else
          canvas.DrawRectangle(widget.ShadowBrush, widget.Bounds);
        break;
    }

    DrawBorder(canvas, widget.Bounds, widget.BorderPen, widget.BorderStyle, widget.BorderWidth);

    // Pressed states put the shadow or black band on the left/top; unpressed states put white or
    // gray there, which reverses the light direction.
    if (state == PdfCheckFieldState.PressedChecked || state == PdfCheckFieldState.PressedUnchecked)
    {
      switch (widget.BorderStyle)
      {
        case PdfBorderStyle.Beveled:
          DrawInset(canvas, widget.Bounds, widget.BorderWidth, widget.ShadowBrush);
          DrawNormalBorder(canvas, widget.Bounds, widget.BorderWidth, WhiteBrush);
          break;
        case PdfBorderStyle.Inset:
          DrawInset(canvas, widget.Bounds, widget.BorderWidth, BlackBrush);
          DrawNormalBorder(canvas, widget.Bounds, widget.BorderWidth, WhiteBrush);
          break;
      }
    }
    else
    {
      switch (widget.BorderStyle)
      {
        case PdfBorderStyle.Beveled:
          DrawInset(canvas, widget.Bounds, widget.BorderWidth, WhiteBrush);
          DrawNormalBorder(canvas, widget.Bounds, widget.BorderWidth, widget.ShadowBrush);
          break;
        case PdfBorderStyle.Inset:
          DrawInset(canvas, widget.Bounds, widget.BorderWidth, GrayBrush);
          DrawNormalBorder(canvas, widget.Bounds, widget.BorderWidth, SilverBrush);
          break;
      }
    }

    if (state == PdfCheckFieldState.Checked || state == PdfCheckFieldState.PressedChecked)
    {
      if (font == null)
      {
        // The glyph height is 40% of the box height, truncated to an int: a 20-unit box gives size
        // 8, and boxes under 2.5 units give size 0.
        int fontSize = (int)(widget.Bounds.Height * 0.4);
        font = new PdfFont(PdfFontFamily.ZapfDingbats, fontSize);
      }
      canvas.DrawString(text, font, widget.ForeBrush, widget.Bounds, CenterFormat);
    }
  }

  /// <summary>
  /// Public entry point that only checks arguments and draws the standard frame.
  /// </summary>
  public static void DrawBorder(PdfCanvas canvas, FieldWidget widget)
  {
    if (canvas == null)
      throw new ArgumentNullException("canvas");
    if (widget == null)
      throw new ArgumentNullException("widget");

    DrawFrame(canvas, widget);
  }

  /// <summary>
  /// Round variant of the check box: ellipse background, ellipse border, bevel arcs, then a
  /// ZapfDingbats glyph when checked; it performs no null checks.
  /// </summary>
  public static void DrawCheckSymbol(PdfCanvas canvas, FieldWidget widget, String text, PdfCheckFieldState state)
  {
    switch (state)
    {
      case PdfCheckFieldState.Unchecked:
      case PdfCheckFieldState.Checked:
        canvas.DrawEllipse(widget.BackBrush, widget.Bounds);
        break;
      case PdfCheckFieldState.PressedUnchecked:
      case PdfCheckFieldState.PressedChecked:
        if (widget.BorderStyle == PdfBorderStyle.Beveled || widget.BorderStyle == PdfBorderStyle.Underline)
          canvas.DrawEllipse(widget.BackBrush, widget.Bounds);
        else
          canvas.DrawEllipse(widget.ShadowBrush, widget.Bounds);
        break;
    }

    DrawBorder(canvas, widget.Bounds, widget.BorderPen, widget.BorderWidth);
    DrawCheckAppearance(canvas, widget, state);

    if (state == PdfCheckFieldState.Checked || state == PdfCheckFieldState.PressedChecked)
    {
      float symbolWidth = 0f;
      switch (widget.BorderStyle)
      {
        case PdfBorderStyle.Beveled:
        case PdfBorderStyle.Inset:
          // The glyph size is the inner height over 1.5; height 20 and border 1 give 16/1.5 ≈
          // 10.67 for Beveled/Inset and 18/1.5 = 12 otherwise.
          symbolWidth = (widget.Bounds.Height - 4 * widget.BorderWidth) / 1.5f;
          break;
        default:
          symbolWidth = (widget.Bounds.Height - 2 * widget.BorderWidth) / 1.5f;
          break;
      }
      // An empty bounds rectangle forces size 0, so no visible glyph is produced.
      if (widget.Bounds == RectangleF.Empty)
        symbolWidth = 0f;

      PdfFont font = new PdfFont(PdfFontFamily.ZapfDingbats, symbolWidth);
      canvas.DrawString(text, font, widget.ForeBrush, widget.Bounds, CenterFormat);
    }
  }

  /// <summary>
  /// Draws the same standard frame as DrawBorder(canvas, widget).
  /// </summary>
  public static void ApplyBorderInset(PdfCanvas canvas, FieldWidget widget)
  {
    if (canvas == null)
      throw new ArgumentNullException("canvas");
    if (widget == null)
      throw new ArgumentNullException("widget");

    DrawFrame(canvas, widget);
  }

  /// <summary>
  /// Nothing is drawn when the pen is null, its colour is empty or the width is not positive.
  /// </summary>
  private static void DrawBorder(PdfCanvas canvas, RectangleF rectangle, PdfPen pen, PdfBorderStyle borderStyle, float lineWidth)
  {
    if (pen != null && lineWidth > 0 && !pen.Color.IsEmpty)
    {
      if (borderStyle == PdfBorderStyle.Underline)
      {
        // Underline draws a single line half a stroke above the bottom edge; with Y 0, height 20
        // and width 2 it runs at Y 19.
        canvas.DrawLine(pen, rectangle.X, rectangle.Y + rectangle.Height - lineWidth / 2, rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height - lineWidth / 2);
      }
      else
      {
        // Inset by half the line width so the stroke stays inside the bounds: width 2 on
        // (0,0,100,20) strokes (1,1,98,18).
        RectangleF bounds = new RectangleF(rectangle.X + lineWidth / 2, rectangle.Y + lineWidth / 2, rectangle.Width - lineWidth, rectangle.Height - lineWidth);
        canvas.DrawRectangle(pen, bounds);
      }
    }
  }

  /// <summary>
  /// Ellipse border for round fields, inset by half a stroke; it skips only an empty rectangle and
  /// does not check the pen.
  /// </summary>
  private static void DrawBorder(PdfCanvas canvas, RectangleF rectangle, PdfPen pen, float lineWidth)
  {
    if (rectangle != RectangleF.Empty)
    {
      RectangleF bounds = new RectangleF(rectangle.X + lineWidth / 2, rectangle.Y + lineWidth / 2, rectangle.Width - lineWidth, rectangle.Height - lineWidth);
      canvas.DrawEllipse(pen, bounds);
    }
  }

  /// <summary>
  /// Shared frame: background fill, then border stroke, then bevel bands for Inset (gray/silver)
  /// and Beveled (white/shadow); other styles get no bevel.
  /// </summary>
  private static void DrawFrame(PdfCanvas canvas, FieldWidget widget)
  {
    canvas.DrawRectangle(widget.BackBrush, widget.Bounds);
    DrawBorder(canvas, widget.Bounds, widget.BorderPen, widget.BorderStyle, widget.BorderWidth);

    switch (widget.BorderStyle)
    {
      case PdfBorderStyle.Inset:
        DrawInset(canvas, widget.Bounds, widget.BorderWidth, GrayBrush);
        DrawNormalBorder(canvas, widget.Bounds, widget.BorderWidth, SilverBrush);
        break;
      case PdfBorderStyle.Beveled:
        DrawInset(canvas, widget.Bounds, widget.BorderWidth, WhiteBrush);
        DrawNormalBorder(canvas, widget.Bounds, widget.BorderWidth, widget.ShadowBrush);
        break;
    }
  }

  /// <summary>
  /// Fills an L-shaped band between one and two line widths inside the left and top edges; for
  /// (0,0,100,20) with width 1 the points are (1,1),(1,19),(2,18),(2,2),(98,2),(99,1).
  /// </summary>
  private static void DrawInset(PdfCanvas canvas, RectangleF rectangle, float lineWidth, PdfBrush brush)
  {
    PdfPath path = new PdfPath();
    PointF[] points = new PointF[6];
    points[0] = new PointF(rectangle.X + lineWidth, rectangle.Y + lineWidth);
    points[1] = new PointF(rectangle.X + lineWidth, rectangle.Bottom - lineWidth);
    points[2] = new PointF(rectangle.X + 2 * lineWidth, rectangle.Bottom - 2 * lineWidth);
    points[3] = new PointF(rectangle.X + 2 * lineWidth, rectangle.Y + 2 * lineWidth);
    points[4] = new PointF(rectangle.Right - 2 * lineWidth, rectangle.Y + 2 * lineWidth);
    points[5] = new PointF(rectangle.Right - lineWidth, rectangle.Y + lineWidth);
    path.AddPolygon(points);
    canvas.DrawPath(brush, path);
  }

  /// <summary>
  /// Fills the matching band along the bottom and right edges; for the same rectangle the points
  /// are (1,19),(2,18),(98,18),(98,2),(99,1),(99,19).
  /// </summary>
  private static void DrawNormalBorder(PdfCanvas canvas, RectangleF rectangle, float lineWidth, PdfBrush brush)
  {
    PdfPath path = new PdfPath();
    PointF[] points = new PointF[6];
    points[0] = new PointF(rectangle.X + lineWidth, rectangle.Bottom - lineWidth);
    points[1] = new PointF(rectangle.X + 2 * lineWidth, rectangle.Bottom - 2 * lineWidth);
    points[2] = new PointF(rectangle.Right - 2 * lineWidth, rectangle.Bottom - 2 * lineWidth);
    points[3] = new PointF(rectangle.Right - 2 * lineWidth, rectangle.Y + 2 * lineWidth);
    points[4] = new PointF(rectangle.X + rectangle.Width - lineWidth, rectangle.Y + lineWidth);
    points[5] = new PointF(rectangle.Right - lineWidth, rectangle.Bottom - lineWidth);
    path.AddPolygon(points);
    canvas.DrawPath(brush, path);
  }

  /// <summary>
  /// Draws two half-ring arcs that split the circle along a diagonal, one per pen, to give round
  /// fields a bevel.
  /// </summary>
  private static void DrawCheckAppearance(PdfCanvas canvas, FieldWidget widget, PdfCheckFieldState state)
  {
    float lineWidth = widget.BorderWidth;
    RectangleF rectangle = widget.Bounds;
    // Shrinks every side by 1.5 line widths so the arcs lie inside the ellipse border; width 1
    // makes a 20-unit circle 17 units across.
    rectangle.Inflate(-1.5f * lineWidth, -1.5f * lineWidth);

    PdfPen upperPen = null;
    PdfPen lowerPen = null;

    // The cast runs before the style is checked, so ShadowBrush must be a PdfSolidBrush for every
    // border style or it throws InvalidCastException.
    PdfSolidBrush shadowBrush = (PdfSolidBrush)widget.ShadowBrush;
    PdfRGBColor shadowColor = shadowBrush.Color;

    switch (widget.BorderStyle)
    {
      case PdfBorderStyle.Beveled:
        // Unpressed beveled fields use white for the first arc and shadow for the second; pressed
        // states swap them.
        switch (state)
        {
          case PdfCheckFieldState.Unchecked:
          case PdfCheckFieldState.Checked:
            upperPen = CreatePen(new PdfRGBColor((byte)255, (byte)255, (byte)255), lineWidth);
            lowerPen = CreatePen(shadowColor, lineWidth);
            break;
          case PdfCheckFieldState.PressedUnchecked:
          case PdfCheckFieldState.PressedChecked:
            upperPen = CreatePen(shadowColor, lineWidth);
            lowerPen = CreatePen(new PdfRGBColor((byte)255, (byte)255, (byte)255), lineWidth);
            break;
        }
        break;
      case PdfBorderStyle.Inset:
        switch (state)
        {
          case PdfCheckFieldState.Unchecked:
          case PdfCheckFieldState.Checked:
            upperPen = CreatePen(new PdfRGBColor((byte)255, (byte)128, (byte)128, (byte)128), lineWidth);
            lowerPen = CreatePen(new PdfRGBColor((byte)255, (byte)192, (byte)192, (byte)192), lineWidth);
            break;
          case PdfCheckFieldState.PressedUnchecked:
          case PdfCheckFieldState.PressedChecked:
            upperPen = CreatePen(new PdfRGBColor((byte)0, (byte)0, (byte)0), lineWidth);
            lowerPen = CreatePen(new PdfRGBColor((byte)0, (byte)0, (byte)0), lineWidth);
            break;
        }
        break;
    }

    // Only Beveled and Inset styles set both pens; all other styles draw no arcs.
    if (upperPen == null || lowerPen == null)
      return;

    // The arc from 135° and the arc from -45°, each sweeping 180°, together trace the whole
    // ellipse.
    canvas.DrawArc(upperPen, rectangle, 135f, 180f);
    canvas.DrawArc(lowerPen, rectangle, -45f, 180f);
  }

  /// <summary>
  /// Returns a cached pen for a colour and width, so repeated calls reuse one instance instead of
  /// creating a new one each time.
  /// </summary>
  private static PdfPen CreatePen(PdfRGBColor color, float width)
  {
    // The key relies on the colour's string form; colours whose strings match share a pen.
    String key = String.Format("{0}_{1}", color, width);
    PdfPen pen;
    // The lock guards the shared static dictionary, so concurrent callers cannot both insert the
    // same key.
    lock (_pens)
      if (_pens.ContainsKey(key))
      {
        pen = _pens[key];
      }
      else
      {
        pen = new PdfPen(color, width);
        _pens[key] = pen;
      }

    return pen;
  }
}
