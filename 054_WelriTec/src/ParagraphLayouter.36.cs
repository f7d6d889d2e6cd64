/*
 * Turns font names and character formats into font descriptors for text runs and keeps them in a
 * cache, so repeated requests for the same name, size and style reuse one descriptor.
 * CreateStyledRun is the entry point: it handles names that carry "<b>" or "<i>" markers, and
 * passes the rest through CreateRunForFormat. Both paths reach ResolveCachedFont, which builds the
 * font, retries with an alternate name and loads a matching font entry when the result does not
 * match. The same partial class also maps paragraph alignment to GDI+ alignment, builds border
 * pens and computes the width left for content inside a table cell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ParagraphLayouter : RendererBase, IDisposable
{
    #region Private methods
    private FontDescriptor CreateStyledRun(
      string text,
      float fontSize,
      FontStyle fontStyle,
      CharacterFormat charFormat)
    {
      string newLower = text.ToLower();
      if (newLower == BookmarkStart.b("", 3))
        return this.CreateRunForFormat(BookmarkStart.b("", 3), fontSize, fontStyle, charFormat);
      if (newLower == BookmarkStart.b("", 3))
        return this.CreateRunForFormat(BookmarkStart.b("", 3), fontSize, fontStyle, charFormat);
      // The text before the marker becomes the font name and the full text is the fallback name.
      // For example "Arial,<b>" trims to "Arial,", loses its trailing comma and resolves "Arial"
      // in bold. At most one punctuation character is stripped from each end.
      if (newLower.Contains("<b>"))
      {
        fontStyle |= FontStyle.Bold;
        string str1 = text.Substring(0, newLower.IndexOf("<b>")).Trim();
        if (str1.Length > 0 && char.IsPunctuation(str1[str1.Length - 1]))
          str1 = str1.Substring(0, str1.Length - 1);
        if (str1.Length > 0 && char.IsPunctuation(str1[0]))
          str1 = str1.Substring(1, str1.Length - 1);
        return this.ResolveCachedFont(str1, text, fontSize, fontStyle);
      }
      if (newLower.Contains("<i>"))
      {
        fontStyle |= FontStyle.Italic;
        string str2 = text.Substring(0, newLower.IndexOf("<i>")).Trim();
        if (str2.Length > 0 && char.IsPunctuation(str2[str2.Length - 1]))
          str2 = str2.Substring(0, str2.Length - 1);
        if (str2.Length > 0 && char.IsPunctuation(str2[0]))
          str2 = str2.Substring(1, str2.Length - 1);
        return this.ResolveCachedFont(str2, text, fontSize, fontStyle);
      }
      FontDescriptor font;
      if (!string.IsNullOrEmpty(text))
        font = this.CreateRunForFormat(text, fontSize, fontStyle, charFormat);
      else
        font = this.CreateRunForFormat(BookmarkStart.b("", 3), fontSize, fontStyle, charFormat);
      // Substitution runs only on this plain path, after the font has been resolved; the marker
      // paths above return without it.
      this.ApplyFontSubstitution(charFormat, text, ref font);
      return font;
    }

    private void ApplyFontSubstitution(
      CharacterFormat charFormat,
      string fontName,
      ref FontDescriptor font)
    {
      // Substitution needs an owning document, a table entry for the name, and a name that differs
      // from the font already resolved; otherwise font is left unchanged.
      if (charFormat.Document != null && charFormat.Document.FontSubstitutionTable.ContainsKey(fontName) && fontName != font.FontName)
        font = this.CreateRunForFormat(charFormat.Document.FontSubstitutionTable[fontName], font.Size, font.Style, charFormat);
    }

    private FontDescriptor CreateRunForFormat(
      string text,
      float fontSize,
      FontStyle fontStyle,
      CharacterFormat charFormat)
    {
      return this.ResolveCachedFont(text, text, fontSize, fontStyle);
    }

    private FontDescriptor ResolveCachedFont(
      string fontName,
      string actualText,
      float fontSize,
      FontStyle fontStyle)
    {
      // The lookup key comes from the requested name, but the entry is stored at the end under the
      // resolved font's name. When the two differ, a repeat request under the requested name
      // misses here and resolves again.
      string key = this.BuildFontKey(fontName, fontSize, fontStyle);
      if (this.GetFontCache().ContainsKey(key))
        return this.GetFontCache()[key];
      FontDescriptor font = this.CreateFontRun(fontName, fontSize, fontStyle);
      string lowerName = fontName.ToLower();
      // If the created font's name does not match the requested one (ignoring case), it retries
      // with actualText. This only happens when actualText is non-empty and not the same string,
      // so the retry never repeats the first attempt.
      if ((font.FontName.ToLower() == "<i>" || !font.FontName.ToLower().Equals(lowerName))
        && !string.IsNullOrEmpty(actualText) && !fontName.Equals(actualText))
      {
        font = this.CreateFontRun(actualText, fontSize, fontStyle);
        lowerName = actualText.ToLower();
      }
      // A mismatch that remains after the retry triggers loading of a registered font entry. The
      // style-specific key (name plus style keyword) is tried before the bare name. Loading does
      // not change the font returned by this call.
      if (font.FontName.ToLower() != "<i>" && !font.FontName.ToLower().Equals(lowerName) && this.GetFontEntries().Count > 0)
      {
        string name = !string.IsNullOrEmpty(actualText) ? actualText : fontName;
        string entryKey = name.ToLower() + this.GetStyleKeyword(fontStyle);
        if (this.GetFontEntries().ContainsKey(entryKey))
        {
          FontEntry entry = this.GetFontEntries()[entryKey];
          entry.Load();
        }
        else if (this.GetFontEntries().ContainsKey(name.ToLower()))
        {
          FontEntry entry = this.GetFontEntries()[name.ToLower()];
          entry.Load();
        }
      }
      // The cache is never overwritten: an existing entry under the resolved name's key is kept
      // and the new descriptor is still returned.
      key = this.BuildFontKey(font.FontName, fontSize, fontStyle);
      if (!this.GetFontCache().ContainsKey(key))
        this.GetFontCache().Add(key, font);
      return font;
    }

    private FontDescriptor CreateFontRun(
      string text,
      float fontSize,
      FontStyle fontStyle)
    {
      return new CachedFont(text, fontSize, fontStyle).ToDescriptor();
    }

    private FontDescriptor CreateFromFont(Font font)
    {
      // A System.Drawing.Font goes through the same cache, with its own name as both the requested
      // and the fallback name.
      return this.ResolveCachedFont(font.Name, font.Name, font.Size, font.Style);
    }

    private string GetFontNameForHint(
      CharacterFormat charFormat,
      FontTypeHint fontTypeHint)
    {
      // With no format, a fixed default name is returned instead of throwing.
      if (charFormat == null)
        return BookmarkStart.b("", 12);
      string str1 = charFormat.FontName;
      // EastAsia selects the far-east font, ComplexScript the bidi font, and every other hint
      // keeps the ordinary FontName.
      switch (fontTypeHint)
      {
        case FontTypeHint.EastAsia:
          str1 = charFormat.FontNameFarEast;
          break;
        case FontTypeHint.ComplexScript:
          str1 = charFormat.FontNameBidi;
          break;
      }
      return str1;
    }

    private string GetFontNameFromStyle(CharacterFormatInfo style, FontTypeHint fontTypeHint)
    {
      if (style == null)
        return style.Name;
      string str1 = style.FontName;
      switch (fontTypeHint)
      {
        case FontTypeHint.EastAsia:
          str1 = style.FontNameFarEast;
          break;
        case FontTypeHint.ComplexScript:
          str1 = style.FontNameBidi;
          break;
      }
      return str1;
    }

    private StringAlignment ToStringAlignment(ParagraphFormat format)
    {
      StringAlignment stringAlignment;
      // Only Left, Center and Right have their own mapping; any other alignment, justified
      // included, falls back to Near.
      switch (format.HorizontalAlignment)
      {
        case WelriTec.Documents.HorizontalAlignment.Left:
          stringAlignment = StringAlignment.Near;
          break;
        case WelriTec.Documents.HorizontalAlignment.Center:
          stringAlignment = StringAlignment.Center;
          break;
        case WelriTec.Documents.HorizontalAlignment.Right:
          stringAlignment = StringAlignment.Far;
          break;
        default:
          stringAlignment = StringAlignment.Near;
          break;
      }
      return stringAlignment;
    }

    private Pen CreateBorderPen(Border border)
    {
      // Black is used when the border colour is empty or its ARGB value is zero.
      Color color = Color.Black;
      Color borderColor = border.Color;
      if (!borderColor.IsEmpty && border.Color.ToArgb() != 0)
        color = border.Color;
      // The caller owns the returned Pen and must dispose it.
      Pen defautBorderPen = new Pen(color, border.LineWidth);
      switch (border.BorderType)
      {
        // CompoundArray positions are fractions of the pen width: 0–0.3 and 0.7–1 draw two lines
        // with a gap. The width is raised to at least 1.5 so the gap stays visible.
        case BorderStyle.Double:
          if (defautBorderPen.Width < 1.5f)
            defautBorderPen.Width = 1.5f;
          defautBorderPen.CompoundArray = new float[4]
          {
            0.0f,
            0.3f,
            0.7f,
            1f
          };
          break;
        case BorderStyle.Triple:
          // Unlike Double, Triple forces the width to exactly 1.5, with thin outer bands 0–0.1 and
          // 0.9–1.
          defautBorderPen.Width = 1.5f;
          defautBorderPen.CompoundArray = new float[4]
          {
            0.0f,
            0.1f,
            0.9f,
            1f
          };
          break;
        case BorderStyle.Dot:
          // GDI+ dash lengths are multiples of the pen width, so 1 on and 2 off at width 2 gives
          // 2-unit dots with 4-unit gaps.
          defautBorderPen.DashPattern = new float[2]
          {
            1f,
            2f
          };
          break;
        case BorderStyle.DashLargeGap:
          defautBorderPen.DashPattern = new float[2]
          {
            3f,
            5f
          };
          break;
        case BorderStyle.DotDash:
          defautBorderPen.DashPattern = new float[4]
          {
            4f,
            3f,
            1f,
            3f
          };
          break;
        case BorderStyle.DashSmallGap:
          defautBorderPen.DashPattern = new float[2]
          {
            3f,
            3f
          };
          break;
        case BorderStyle.DotDotDash:
          defautBorderPen.DashPattern = new float[6]
          {
            8f,
            3f,
            1f,
            3f,
            1f,
            3f
          };
          break;
        case BorderStyle.Outset:
          defautBorderPen.Alignment = PenAlignment.Outset;
          break;
        case BorderStyle.Inset:
          defautBorderPen.Alignment = PenAlignment.Inset;
          break;
      }
      // Square caps extend each end by half the pen width, which closes the corners where border
      // segments meet.
      defautBorderPen.StartCap = LineCap.Square;
      defautBorderPen.EndCap = LineCap.Square;
      return defautBorderPen;
    }

    /// <summary>
    /// Expects dObj to sit in a paragraph, directly or through inline content controls, inside a
    /// table cell. The casts leave null, and the later member access throws, when that chain is
    /// absent.
    /// </summary>
    internal float GetAvailableWidth(DocumentObject dObj)
    {
      Paragraph para;
      if (dObj.Owner is SDTInlineContent)
        para = (dObj.Owner as SDTInlineContent).OwnerParagraph;
      else
        para = dObj.Owner as Paragraph;
      TableCell tableCell;
      if (para.Owner is SDTContent)
        tableCell = (para.Owner as SDTContent).GetOwnerTableCell();
      else
        tableCell = para.OwnerTextBody as TableCell;
      CellLayout cellLayout = ((LayoutElement2) tableCell).GetLayoutInfo() as CellLayout;
      float cellSpacing = 0.0f;
      if (tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
        cellSpacing = tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx;
      float num1 = cellLayout.LayoutHeight;
      LayoutInfo layoutInfo = ((LayoutElement2) tableCell).GetLayoutInfo() as LayoutInfo;
      // Cell spacing is subtracted from each side's margin-plus-padding. For example, margin 5,
      // padding 2 and spacing 1 give 6; with the same on the right, a LayoutHeight of 100 leaves
      // 88.
      float left = (float) (layoutInfo.Margins.Left + layoutInfo.Paddings.Left - cellSpacing);
      float right = (float) (layoutInfo.Margins.Right + layoutInfo.Paddings.Right - cellSpacing);
      float top = (float) (layoutInfo.Margins.Top + layoutInfo.Paddings.Top - cellSpacing);
      float bottom = (float) (layoutInfo.Margins.Bottom + layoutInfo.Paddings.Bottom - cellSpacing);
      num1 = num1 - left - right;
      // For a TextRange in a cell whose direction is not TopToBottom, the horizontal result is
      // discarded. It is replaced by the cell's offset minus the top and bottom amounts.
      if (tableCell.CellFormat.TextDirection != TextDirection.TopToBottom && dObj is TextRange)
        num1 = (float) (((LayoutElement2) tableCell).GetLayoutInfo() as CellBorderState).Offset() - top - bottom;
      ParagraphLayoutInfo paraLayout = ((LayoutElement2) para).GetLayoutInfo() as ParagraphLayoutInfo;
      // Paragraph indents are removed last. A split paragraph also subtracts its IndentOffset.
      if (!paraLayout.IsSplit())
        num1 -= (float) (paraLayout.EndRange().GetLeft() + paraLayout.EndRange().GetRight() + paraLayout.GetFirstLineIndent());
      else
        num1 -= (float) (paraLayout.EndRange().GetLeft() + paraLayout.EndRange().GetRight() + paraLayout.IndentOffset + paraLayout.GetFirstLineIndent());
      return num1;
    }
    #endregion
}
