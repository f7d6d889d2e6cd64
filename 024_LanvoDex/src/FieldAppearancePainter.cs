/*
 * Paints the appearance of PDF form fields onto a PdfCanvas from a FieldAppearance, which supplies
 * bounds, brushes, pen, border style and width. The public entry points cover text boxes, rotated
 * text, list boxes, square check boxes and round radio-style buttons. Most of them first paint a
 * shared background of fill, border and bevel or inset shadow bands, then draw the field content
 * on top. Static brushes, a centred string format and a pen cache are created lazily and shared
 * across calls, all guarded by a lock on the pen cache dictionary.
 */
using LanvoDex.Graphics;
using LanvoDex.Fields;
using System;
using System.Drawing;
using System.Collections.Generic;
class FieldAppearancePainter
{
  static PdfBrush whiteBrush;
  static PdfBrush blackBrush;
  static PdfBrush silverBrush;
  static PdfBrush grayBrush;
  /// <summary>
  /// Pens keyed by colour and width so that repeated shadow arcs reuse one PdfPen per combination;
  /// reads and writes happen only inside GetPen under a lock on this same dictionary.
  /// </summary>
  static Dictionary<string, PdfPen> penCache = new Dictionary<string, PdfPen>();
  static PdfStringFormat centerFormat;

  /// <summary>
  /// Lazily fetched and cached on first use; every lazy getter in this class locks on penCache, so
  /// they serialize with each other and with GetPen.
  /// </summary>
  static PdfBrush WhiteBrush
  {
    get
    {
            var tempVar = penCache;
      lock (tempVar)
      {
        if (whiteBrush == null)
        {
          whiteBrush = PdfBrushes.White;
        }

        return whiteBrush;
      }
    }
  }

  static PdfBrush BlackBrush
  {
    get
    {
            var tempVar = penCache;
      lock (tempVar)
      {
        if (blackBrush == null)
        {
          blackBrush = PdfBrushes.Black;
        }

        return blackBrush;
      }
    }
  }

  static PdfBrush GrayBrush
  {
    get
    {
            var tempVar = penCache;
      lock (tempVar)
      {
        if (grayBrush == null)
        {
          grayBrush = PdfBrushes.Gray;
        }

        return grayBrush;
      }
    }
  }

  static PdfBrush SilverBrush
  {
    get
    {
            var tempVar = penCache;
      lock (tempVar)
      {
        if (silverBrush == null)
        {
          silverBrush = PdfBrushes.Silver;
        }

        return silverBrush;
      }
    }
  }

  /// <summary>
  /// Centred both ways; used to place the check glyph in the middle of a check field's bounds.
  /// </summary>
  static PdfStringFormat CenterFormat
  {
    get
    {
            var tempVar = penCache;
      lock (tempVar)
      {
        if (centerFormat == null)
        {
          centerFormat = new PdfStringFormat(PdfTextAlignment.Center , PdfVerticalAlignment.Middle);
        }

        return centerFormat;
      }
    }
  }

  /// <summary>
  /// Paints the standard field background and border, then lays the text out over the full field
  /// bounds with the caller's format, which may be null.
  /// </summary>
  public static void DrawFieldText(PdfCanvas canvas , FieldAppearance appearance , string text , PdfFontBase font , PdfStringFormat format)
  {
    if (canvas == null)
      throw new ArgumentNullException("");

    if (appearance == null)
      throw new ArgumentNullException("");

    if (text == null)
      throw new ArgumentNullException("");

    if (font == null)
      throw new ArgumentNullException("");

    DrawFieldBackground(canvas , appearance);
    canvas.DrawString(text , font , appearance.ForeBrush , new RectangleF(new PointF(appearance.Bounds.X , appearance.Bounds.Y) , appearance.Bounds.Size) , format);
  }

  public static void DrawFieldTextWithBorder(PdfCanvas canvas , FieldAppearance appearance , string text , PdfFontBase font , PdfStringFormat format)
  {
    if (canvas == null)
      throw new ArgumentNullException("");

    if (appearance == null)
      throw new ArgumentNullException("");

    if (text == null)
      throw new ArgumentNullException("");

    if (font == null)
      throw new ArgumentNullException("");

    // Inset fields are filled with the shadow brush so the whole box looks sunken; every other
    // style uses the normal background.
    if (appearance.BorderStyle != PdfBorderStyle.Inset)
      canvas.DrawRectangle(appearance.BackBrush , appearance.Bounds);
    else
      canvas.DrawRectangle(appearance.ShadowBrush , appearance.Bounds);

    DrawBorder(canvas , appearance.Bounds , appearance.BorderPen , appearance.BorderStyle , appearance.BorderWidth);
    // The text rectangle starts at BorderWidth on both axes and loses one BorderWidth from width
    // and height.
    RectangleF textRect = new RectangleF(appearance.BorderWidth , appearance.BorderWidth , appearance.Bounds.Width - appearance.BorderWidth , appearance.Bounds.Height - appearance.BorderWidth);
    canvas.DrawString(text , font , appearance.ForeBrush , textRect , format);
    // Shadows are painted after the text, so where the bands overlap text they cover it. For
    // Beveled the dark band is top-left and the light band bottom-right, the reverse of
    // DrawFieldBackground; styles other than Beveled and Inset get only a top-left band in the
    // shadow brush.
    switch (appearance.BorderStyle)
    {
      case PdfBorderStyle.Beveled:
        DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , appearance.ShadowBrush);
        DrawRightBottomShadow(canvas , appearance.Bounds , appearance.BorderWidth , WhiteBrush);
        break;
      case PdfBorderStyle.Inset:
        DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , GrayBrush);
        DrawRightBottomShadow(canvas , appearance.Bounds , appearance.BorderWidth , SilverBrush);
        break;
      default:
        DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , appearance.ShadowBrush);
        break;
    }
  }

  /// <summary>
  /// Draws text inside the field's padded bounds, optionally moving it up by the font's baseline
  /// offset and rotating it to match a rotated page. The drawing transform is saved and restored
  /// around the rotation, so later drawing on the canvas is unaffected.
  /// </summary>
  public static void DrawRotatedFieldText(PdfCanvas canvas , FieldAppearance appearance , string text , PdfFontBase font , PdfStringFormat format , bool adjustBaseline , bool reserved)
  {
    if (canvas == null)
      throw new ArgumentNullException("");

    if (appearance == null)
      throw new ArgumentNullException("");

    if (text == null)
      throw new ArgumentNullException("");

    if (font == null)
      throw new ArgumentNullException("");

    DrawFieldBackground(canvas , appearance);
    RectangleF layoutRect = appearance.Bounds;
    // Horizontal padding scales with border width: bevel and inset styles reserve four widths per
    // side, others two. With BorderWidth 1 and Bounds.X 0, Width 100, a beveled field lays out at
    // X 4 with width 92; a solid one at X 2 with width 96.
    if (appearance.BorderStyle == PdfBorderStyle.Beveled || appearance.BorderStyle == PdfBorderStyle.Inset)
    {
      layoutRect.X += 4 * appearance.BorderWidth;
      layoutRect.Width -= 8 * appearance.BorderWidth;
    }
    else
    {
      layoutRect.X += 2 * appearance.BorderWidth;
      layoutRect.Width -= 4 * appearance.BorderWidth;
    }

    if (adjustBaseline)
    {
      // Line height falls back to font.Height when there is no format or its LineSpacing is zero.
      float lineHeight = format == null ? font.Height : format.LineSpacing == 0f ? font.Height : format.LineSpacing;
      bool isSub = format == null ? false : format.SubSuperScript == PdfSubSuperScript.SubScript;
      float ascent = font.Metrics.GetAscent(format);
      float descent = font.Metrics.GetDescent(format);
      // Subscript text is offset by the space below the font's full height, other text by the
      // space above the ascent. Example: lineHeight 12 and ascent 9 give an offset of 3.
      float offset = isSub ? lineHeight - (font.Height + descent) : lineHeight - ascent;
      // When the rectangle sits at the origin, Y becomes the offset itself; otherwise it moves up.
      // With offset 3, Y 20 becomes 17, while Y 0 becomes 3.
      if (layoutRect.Location != PointF.Empty)
        layoutRect.Y -= offset;
      else
        layoutRect.Y = -(layoutRect.Y - offset);
    }

    bool isRotatedPage = false;
    PdfDictionary parent = null;
    // The page counts as rotated if its own dictionary contains the checked name, or else if the
    // dictionary reached through the referenced entry does. parent stays null when the page itself
    // had the name, and the angle-specific remapping below runs only in that case.
    if (canvas.Layer != null && canvas.Page != null)
    {
      if (canvas.Page.Dictionary.ContainsName(""))
        isRotatedPage = true;
      else
      {
        parent = (canvas.Page.Dictionary.GetEntry("") as PdfReference).Resolve() as PdfDictionary;
        if (parent != null && parent.ContainsName(""))
          isRotatedPage = true;
      }
    }

    if (appearance.RotationAngle > 0 && isRotatedPage)
    {
      PdfGraphicsState state = canvas.Save();
      // At 90 degrees the rectangle's axes are swapped into the rotated frame. With canvas height
      // 800 and a rect at X 10, Y 20, W 100, H 30, the result is X 750, Y 10, W 30, H 100, after
      // translating the origin to the canvas bottom.
      if (appearance.RotationAngle == 90 && parent == null)
      {
        float x = layoutRect.X;
        layoutRect.X = canvas.Size.Height - (layoutRect.Y + layoutRect.Height);
        layoutRect.Y = x;
        float height = layoutRect.Height;
        layoutRect.Height = layoutRect.Width;
        layoutRect.Width = height;
        canvas.TranslateTransform(0f , canvas.Size.Height);
      }
      else if (appearance.RotationAngle == 180 && parent == null)
      {
        // At 180 degrees the rectangle is mirrored across both axes. With canvas 600 by 800 and
        // the same rect, X becomes 490 and Y becomes 750, and the origin moves to the far corner.
        layoutRect.X = canvas.Size.Width - (layoutRect.X + layoutRect.Width);
        layoutRect.Y = canvas.Size.Height - (layoutRect.Y + layoutRect.Height);
        canvas.TranslateTransform(canvas.Size.Width , canvas.Size.Height);
      }
      else if (appearance.RotationAngle == 270 && parent == null)
      {
        // At 270 degrees X takes the old Y, and Y is measured back from the canvas width. With
        // width 600 the same rect becomes X 20, Y 490, W 30, H 100.
        float x = layoutRect.X;
        float y = layoutRect.Y;
        layoutRect.X = y;
        layoutRect.Y = canvas.Size.Width - (x + layoutRect.Width);
        float height = layoutRect.Height;
        layoutRect.Height = layoutRect.Width;
        layoutRect.Width = height;
        canvas.TranslateTransform(canvas.Size.Width , 0f);
      }

      // The angle is negated so the text turns against the page rotation; angles other than 90,
      // 180 and 270, or pages flagged only through the parent, are rotated without any remapping
      // or translation.
      canvas.RotateTransform(-appearance.RotationAngle);
      canvas.DrawString(text , font , appearance.ForeBrush , layoutRect , format);
      canvas.Restore(state);
      return;
    }

    canvas.DrawString(text , font , appearance.ForeBrush , layoutRect , format);
  }

  /// <summary>
  /// Paints a list box: the background once, then each item on its own line, highlighting the rows
  /// whose index appears in selectedIndexes. Duplicate indexes have the same effect as one, and
  /// indexes outside the item range are ignored.
  /// </summary>
  public static void DrawListItems(PdfCanvas canvas , FieldAppearance appearance , PdfListFieldItemCollection items , int[]  selectedIndexes , PdfFontBase font , PdfStringFormat format)
  {
    if (canvas == null)
      throw new ArgumentNullException("");

    if (appearance == null)
      throw new ArgumentNullException("");

    if (items == null)
      throw new ArgumentNullException("");

    if (font == null)
      throw new ArgumentNullException("");

    DrawFieldBackground(canvas , appearance);
    int i = 0, Count = items.Count;
    for (; i < Count; i++)
    {
      PdfListFieldItem Item = items[i];
      PointF pointF = PointF.Empty;
      float vBorder = appearance.BorderWidth, hBorder = vBorder*2;
      bool bBevel = false;
      if (appearance.BorderStyle == PdfBorderStyle.Inset)
        bBevel = true;
      else
        bBevel = appearance.BorderStyle == PdfBorderStyle.Beveled;

      // Rows are stacked one font size apart, separated by border widths. With BorderWidth 1 and
      // font size 10, item 2 sits at X 4, Y 24 under bevel or inset styles, and at X 2, Y 23
      // otherwise.
      if (bBevel)
      {
        pointF.X = 2 * hBorder;
        pointF.Y = (i + 2) * vBorder + font.Size * i;
      }
      else
      {
        pointF.X = hBorder;
        pointF.Y = (i + 1) * vBorder + font.Size * i;
      }
      
      PdfBrush brs = appearance.ForeBrush;
      RectangleF clip = appearance.Bounds;
      float width = clip.Width - hBorder;
      RectangleF next = clip;
      
      // The clip keeps rows from spilling past the bottom border; it is set on the canvas each
      // pass and stays in force for whatever the canvas draws next.
      if (bBevel)
        next.Height -= hBorder;
      else
        next.Height -= vBorder;

      canvas.SetClip(next , PdfFillMode.Winding);
      
      bool hClipped = false;
      int[]  arrSelectedIndex = selectedIndexes;

      for (int j = 0; j < arrSelectedIndex.Length; j++)
      {
        if (arrSelectedIndex[j] == i)
          hClipped = true;
      }

      // A selected row gets a filled bar one font height tall. It is inset one border width from
      // the left, or two under bevel styles, and narrowed further under bevel styles, and its text
      // is drawn with a separate solid brush instead of ForeBrush.
      if (hClipped)
      {
        float highlightX = clip.X + vBorder;
        if (bBevel)
        {
          highlightX += vBorder;
          width -= hBorder;
        }

        canvas.DrawRectangle(new PdfSolidBrush(new PdfRGBColor((byte)(255) , (byte)(51) , (byte)(153) , (byte)(255))) , highlightX , pointF.Y , width , font.Height);

        brs = new PdfSolidBrush(new PdfRGBColor((byte)(255) , (byte) 255 , (byte) 255 , (byte)(255)));
      }

      string sItem =null;
      // An item without display text shows its value instead.
      if (Item.Text != null)
        sItem = Item.Text;
      else
        sItem = Item.Value;
      
      string str = sItem;
      // The text rectangle's width subtracts the X offset from the row width, so the text stays
      // inside the highlight area.
      RectangleF layoutRect = new RectangleF(pointF.X, pointF.Y , width - pointF.X , font.Height);

      canvas.DrawString(str , font , brs , layoutRect , format);
    }
  }

  public static void DrawCheckField(PdfCanvas canvas , FieldAppearance appearance , string text , PdfCheckFieldState state)
  {
    DrawCheckFieldWithFont(canvas , appearance , text , state , null);
  }

  /// <summary>
  /// Paints a square check box for one of four states. Pressed states may use the shadow fill, the
  /// bevel bands swap light and dark when pressed, and the glyph text is drawn only in checked
  /// states.
  /// </summary>
  public static void DrawCheckFieldWithFont(PdfCanvas canvas , FieldAppearance appearance , string text , PdfCheckFieldState state , PdfFontBase font)
  {
    if (canvas == null)
      throw new ArgumentNullException("");

    if (appearance == null)
      throw new ArgumentNullException("");

    if (text == null)
      throw new ArgumentNullException("");

    switch (state)
    {
      case PdfCheckFieldState.Unchecked:
      case PdfCheckFieldState.Checked:
        canvas.DrawRectangle(appearance.BackBrush , appearance.Bounds);
        break;
      case PdfCheckFieldState.PressedUnchecked:
      case PdfCheckFieldState.PressedChecked:
        // Pressed beveled and underline fields keep the normal background; other styles look
        // pushed in by using the shadow brush.
        if (appearance.BorderStyle == PdfBorderStyle.Beveled || appearance.BorderStyle == PdfBorderStyle.Underline)
          canvas.DrawRectangle(appearance.BackBrush , appearance.Bounds);
        else
          canvas.DrawRectangle(appearance.ShadowBrush , appearance.Bounds);

        break;
    }

    DrawBorder(canvas , appearance.Bounds , appearance.BorderPen , appearance.BorderStyle , appearance.BorderWidth);

    // Pressed states flip the bevel so the box looks pushed in, and pressed inset uses black and
    // white bands instead of gray and silver. Styles other than Beveled and Inset get no bands.
    if (state == PdfCheckFieldState.PressedChecked || state == PdfCheckFieldState.PressedUnchecked)
    {
      switch (appearance.BorderStyle)
      {
        case PdfBorderStyle.Beveled:
          DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , appearance.ShadowBrush);
          DrawRightBottomShadow(canvas , appearance.Bounds , appearance.BorderWidth , WhiteBrush);
          break;
        case PdfBorderStyle.Inset:
          DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , BlackBrush);
          DrawRightBottomShadow(canvas , appearance.Bounds , appearance.BorderWidth , WhiteBrush);
          break;
        default:
          break;
      }
    }
    else
    {
      switch (appearance.BorderStyle)
      {
        case PdfBorderStyle.Beveled:
          DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , WhiteBrush);
          DrawRightBottomShadow(canvas , appearance.Bounds , appearance.BorderWidth , appearance.ShadowBrush);
          break;
        case PdfBorderStyle.Inset:
          DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , GrayBrush);
          DrawRightBottomShadow(canvas , appearance.Bounds , appearance.BorderWidth , SilverBrush);
          break;
        default:
          break;
      }
    }

    switch (state)
    {
      case PdfCheckFieldState.Checked:
      case PdfCheckFieldState.PressedChecked:
        // Without a caller font, a ZapfDingbats font sized to 40 percent of the height is used,
        // truncated to a whole number: a 20-point-high field gives 8, and a 17-point-high field
        // gives 6.
        if (font == null)
        {
          int size = (int)(appearance.Bounds.Height * 0.4);
          font = new PdfFont(PdfFontFamily.ZapfDingbats , (float)size);
        }

        canvas.DrawString(text , font , appearance.ForeBrush , appearance.Bounds , CenterFormat);
        break;
    }
  }

  public static void DrawFieldBody(PdfCanvas canvas , FieldAppearance appearance)
  {
    if (canvas == null)
      throw new ArgumentNullException("");

    if (appearance == null)
      throw new ArgumentNullException("");

    DrawFieldBackground(canvas , appearance);
  }

  /// <summary>
  /// Paints a round button: an elliptical fill chosen by state, a round border, two-tone shadow
  /// arcs, and a centred ZapfDingbats glyph in checked states. Unlike the square check box, it
  /// performs no null checks.
  /// </summary>
  public static void DrawCheckFieldBody(PdfCanvas canvas , FieldAppearance appearance , string text , PdfCheckFieldState state)
  {
    switch (state)
    {
      case PdfCheckFieldState.Unchecked:
      case PdfCheckFieldState.Checked:
        canvas.DrawEllipse(appearance.BackBrush , appearance.Bounds);
        break;
      case PdfCheckFieldState.PressedUnchecked:
      case PdfCheckFieldState.PressedChecked:
        if (appearance.BorderStyle == PdfBorderStyle.Beveled || appearance.BorderStyle == PdfBorderStyle.Underline)
          canvas.DrawEllipse(appearance.BackBrush , appearance.Bounds);
        else
          canvas.DrawEllipse(appearance.ShadowBrush , appearance.Bounds);

        break;
    }

    DrawRoundBorder(canvas , appearance.Bounds , appearance.BorderPen , appearance.BorderWidth);
    DrawRoundShadow(canvas , appearance , state);

    float height;
    switch (state)
    {
      case PdfCheckFieldState.Checked:
      case PdfCheckFieldState.PressedChecked:
        // The glyph size is the inner height divided by 1.5. A 20-high field with BorderWidth 1
        // gives (20 - 4) / 1.5, about 10.67, when beveled or inset, and (20 - 2) / 1.5 = 12
        // otherwise.
        switch (appearance.BorderStyle)
        {
          case PdfBorderStyle.Beveled:
          case PdfBorderStyle.Inset:
            height = (appearance.Bounds.Height - 4 * appearance.BorderWidth) / 1.5f;
            break;
          default:
            height = (appearance.Bounds.Height - 2 * appearance.BorderWidth) / 1.5f;
            break;
        }

        if (appearance.Bounds == RectangleF.Empty)
          height = 0f;

        PdfFontBase font = new PdfFont(PdfFontFamily.ZapfDingbats , height);
        canvas.DrawString(text , font , appearance.ForeBrush , appearance.Bounds , CenterFormat);
        break;
    }
  }

  public static void InsetFieldContent(PdfCanvas canvas , FieldAppearance appearance)
  {
    if (canvas == null)
      throw new ArgumentNullException("");

    if (appearance == null)
      throw new ArgumentNullException("");

    DrawFieldBackground(canvas , appearance);
  }

  /// <summary>
  /// Draws nothing when there is no pen, the width is not positive, or the pen colour is empty. The
  /// rectangle is inset by half the pen width so the stroke lies inside the bounds: bounds
  /// 0,0,100,20 with width 2 give 1,1,98,18. Underline style draws only a bottom line, centred half
  /// a width above the bottom edge.
  /// </summary>
  static void DrawBorder(PdfCanvas canvas , RectangleF bounds , PdfPen pen , PdfBorderStyle style , float width)
  {
    if (pen != null && width > 0 && !pen.Color.IsEmpty)
    {
      if (style != PdfBorderStyle.Underline)
        canvas.DrawRectangle(pen , new RectangleF(bounds.X + width / 2 , bounds.Y + width / 2 , bounds.Width - width , bounds.Height - width));
      else
        canvas.DrawLine(pen , bounds.X , bounds.Y + bounds.Height - width / 2 , bounds.X + bounds.Width , bounds.Y + bounds.Height - width / 2);
    }
  }

  /// <summary>
  /// Uses the same half-width inset as DrawBorder, but as an ellipse, and skips empty bounds.
  /// </summary>
  static void DrawRoundBorder(PdfCanvas canvas , RectangleF bounds , PdfPen pen , float width)
  {
    if (bounds != RectangleF.Empty)
      canvas.DrawEllipse(pen , new RectangleF(bounds.X + width / 2 , bounds.Y + width / 2 , bounds.Width - width , bounds.Height - width));
  }

  /// <summary>
  /// Shared first step for most field types: fill, border, then light bands top-left and dark bands
  /// bottom-right for beveled fields, or gray over silver for inset fields, so the field looks
  /// raised or sunken.
  /// </summary>
  static void DrawFieldBackground(PdfCanvas canvas , FieldAppearance appearance)
  {
    canvas.DrawRectangle(appearance.BackBrush , appearance.Bounds);
    DrawBorder(canvas , appearance.Bounds , appearance.BorderPen , appearance.BorderStyle , appearance.BorderWidth);

    switch (appearance.BorderStyle)
    {
      case PdfBorderStyle.Beveled:
        DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , WhiteBrush);
        DrawRightBottomShadow(canvas , appearance.Bounds , appearance.BorderWidth , appearance.ShadowBrush);
        break;
      case PdfBorderStyle.Inset:
        DrawLeftTopShadow(canvas , appearance.Bounds , appearance.BorderWidth , GrayBrush);
        DrawRightBottomShadow(canvas , appearance.Bounds , appearance.BorderWidth , SilverBrush);
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Fills an L-shaped band between one and two border widths inside the left and top edges. For
  /// bounds 0,0,100,20 and width 1 the points are (1,1), (1,19), (2,18), (2,2), (98,2), (99,1).
  /// </summary>
  static void DrawLeftTopShadow(PdfCanvas canvas , RectangleF bounds , float width , PdfBrush brush)
  {
    PdfPath path = new PdfPath();
    PointF[] polygon = new PointF[6];
    polygon[0] = new PointF(bounds.X + width , bounds.Y + width);
    polygon[1] = new PointF(bounds.X + width , bounds.Bottom - width);
    polygon[2] = new PointF(bounds.X + 2 * width , bounds.Bottom - 2 * width);
    polygon[3] = new PointF(bounds.X + 2 * width , bounds.Y + 2 * width);
    polygon[4] = new PointF(bounds.Right - 2 * width , bounds.Y + 2 * width);
    polygon[5] = new PointF(bounds.Right - width , bounds.Y + width);
    path.AddPolygon(polygon);
    canvas.DrawPath(brush , path);
  }

  /// <summary>
  /// Fills the mirror band along the bottom and right edges. For the same bounds the points are
  /// (1,19), (2,18), (98,18), (98,2), (99,1), (99,19), so the two bands meet on the diagonal
  /// corners.
  /// </summary>
  static void DrawRightBottomShadow(PdfCanvas canvas , RectangleF bounds , float width , PdfBrush brush)
  {
    PdfPath path = new PdfPath();
    PointF[] polygon = new PointF[6];
    polygon[0] = new PointF(bounds.X + width , bounds.Bottom - width);
    polygon[1] = new PointF(bounds.X + 2 * width , bounds.Bottom - 2 * width);
    polygon[2] = new PointF(bounds.Right - 2 * width , bounds.Bottom - 2 * width);
    polygon[3] = new PointF(bounds.Right - 2 * width , bounds.Y + 2 * width);
    polygon[4] = new PointF(bounds.X + bounds.Width - width , bounds.Y + width);
    polygon[5] = new PointF(bounds.Right - width , bounds.Bottom - width);
    path.AddPolygon(polygon);
    canvas.DrawPath(brush , path);
  }

  /// <summary>
  /// Draws two half-circle arcs inside the round border, shrunk by 1.5 border widths per side, so a
  /// 20 by 20 field with width 1 gets a 17 by 17 circle. ShadowBrush must be a PdfSolidBrush or the
  /// cast throws.
  /// </summary>
  static void DrawRoundShadow(PdfCanvas canvas , FieldAppearance appearance , PdfCheckFieldState state)
  {
    float diamBorder = appearance.BorderWidth;
    RectangleF rect = appearance.Bounds;
    rect.Inflate(-1.5f * diamBorder , -1.5f * diamBorder);
    PdfPen penBevelPressed = null;
    PdfPen penBevelBg = null;
    PdfSolidBrush bg = (PdfSolidBrush)appearance.ShadowBrush;
    PdfRGBColor bgcol = bg.Color;
    PdfBorderStyle bstyle = appearance.BorderStyle;

    // Pressed states swap which half gets the darker colour, and pressed inset uses black for both
    // halves. Styles other than Beveled and Inset leave both pens null, so no arcs are drawn.
    switch (bstyle)
    {
      case PdfBorderStyle.Beveled:
        switch (state)
        {
          case PdfCheckFieldState.Unchecked:
          case PdfCheckFieldState.Checked:
            penBevelPressed = GetPen(new PdfRGBColor((byte)(255) , (byte) 255 , (byte) 255) , diamBorder);
            penBevelBg = GetPen(bgcol , diamBorder);
            break;
          case PdfCheckFieldState.PressedUnchecked:
          case PdfCheckFieldState.PressedChecked:
            penBevelPressed = GetPen(bgcol , diamBorder);
            penBevelBg = GetPen(new PdfRGBColor((byte)(255) , (byte) 255 , (byte) 255) , diamBorder);
            break;
        }

        break;
      case PdfBorderStyle.Inset:
        switch (state)
        {
          case PdfCheckFieldState.Unchecked:
          case PdfCheckFieldState.Checked:
            penBevelPressed = GetPen(new PdfRGBColor((byte)(255) , (byte)(128) , (byte)(128) , (byte)(128)) , diamBorder);
            penBevelBg = GetPen(new PdfRGBColor((byte)(255) , (byte)(192) , (byte)(192) , (byte)(192)) , diamBorder);
            break;
          case PdfCheckFieldState.PressedUnchecked:
          case PdfCheckFieldState.PressedChecked:
            penBevelPressed = GetPen(new PdfRGBColor((byte)0 , (byte)0 , (byte)0) , diamBorder);
            penBevelBg = GetPen(new PdfRGBColor((byte)0 , (byte)0 , (byte)0) , diamBorder);
            break;
        }

        break;
    }

    if (penBevelPressed != null && penBevelBg != null)
    {
      // The first arc starts at 135 degrees and the second at -45 degrees, each sweeping 180, so
      // together they cover the full circle split along the diagonal.
      canvas.DrawArc(penBevelPressed , rect , 135f , 180f);
      canvas.DrawArc(penBevelBg , rect , -45f , 180f);
    }
  }

  /// <summary>
  /// Returns the cached pen for this colour and width, or creates and stores one. The lookup and
  /// insert happen under one lock, so concurrent callers with the same key get the same instance.
  /// </summary>
  static PdfPen GetPen(PdfRGBColor color , float width)
  {
    PdfPen pen;

    var tempVar = penCache;
    lock (tempVar)
    {
      string key = string.Format("" , color , width);
      PdfPen cached = null;
      if (penCache.ContainsKey(key))
        cached = penCache[key];

      pen = cached;
      if (pen == null)
      {
        pen = new PdfPen(color , width);
        penCache[key] = pen;
      }
    }

    return pen;
  }
}
