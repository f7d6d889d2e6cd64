/*
 * Resolves fonts for rendering and turns document formatting into GDI+ drawing settings. Requested
 * font names pass through marker detection, a cache held in the dictionary returned by ᜃ(), a
 * fallback name, the private font list from GetPdfParameters() and the document's
 * FontSubstitutionTable. Helpers pick a font name by script hint, map paragraph alignment to
 * StringAlignment, build a Pen from a Border, measure the usable text width inside a table cell
 * and shrink oversized images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class spr᪺ : RendererBase, IDisposable
{
  /// <summary>
  /// Two exact lowercase matches map to fixed names. If the name contains a marker, the style gains
  /// Bold, or Italic for a second marker. The text before the marker, trimmed and stripped of one
  /// trailing and one leading punctuation character, becomes the primary name, and the full name is
  /// the fallback. For example " (Foo," becomes "(Foo," then "(Foo" then "Foo". These marker
  /// branches return before any document substitution is applied.
  /// </summary>
  private __ndf9c5f253ebabc29df565b46 ᜁ(string A_0, float A_1, System.Drawing.FontStyle A_2, CharacterFormat A_3)
  {
    int num = 15;
    string lowerTrim = A_0.ToLower();
    __ndf9c5f253ebabc29df565b46 underlinedFont;
    if (lowerTrim == BookmarkStart.b("", num))
    {
      return this.ᜀ(BookmarkStart.b("", num), A_1, A_2, A_3);
    }
    if (lowerTrim == BookmarkStart.b("", num))
    {
      return this.ᜀ(BookmarkStart.b("", num), A_1, A_2, A_3);
    }
    if (lowerTrim.Contains(BookmarkStart.b("", num)))
    {
      A_2 |= System.Drawing.FontStyle.Bold;
      // The index is found in the lowercased copy but the substring is cut from A_0, so the
      // original casing is kept.
      string prefix = A_0.Substring(0, lowerTrim.IndexOf(BookmarkStart.b("", num))).Trim();
      if (prefix.Length > 0)
      {
        if (char.IsPunctuation(prefix[prefix.Length - 1]))
        {
          prefix = prefix.Substring(0, prefix.Length - 1);
        }
      }
      if (prefix.Length > 0)
      {
        if (char.IsPunctuation(prefix[0]))
        {
          prefix = prefix.Substring(1, prefix.Length - 1);
        }
      }
      return this.ᜀ(prefix, A_0, A_1, A_2);
    }
    if (lowerTrim.Contains(BookmarkStart.b("", num)))
    {
      A_2 |= System.Drawing.FontStyle.Italic;
      string pre = A_0.Substring(0, lowerTrim.IndexOf(BookmarkStart.b("", num))).Trim();
      if (pre.Length > 0)
      {
        if (char.IsPunctuation(pre[pre.Length - 1]))
        {
          pre = pre.Substring(0, pre.Length - 1);
        }
      }
      if (pre.Length > 0)
      {
        if (char.IsPunctuation(pre[0]))
        {
          pre = pre.Substring(1, pre.Length - 1);
        }
      }
      return this.ᜀ(pre, A_0, A_1, A_2);
    }
    // A_0 is already non-null here because ToLower above needs it, so only an empty name takes the
    // fixed default.
    if (!string.IsNullOrEmpty(A_0))
    {
      underlinedFont = this.ᜀ(A_0, A_1, A_2, A_3);
    }
    else
    {
      underlinedFont = this.ᜀ(BookmarkStart.b("", num), A_1, A_2, A_3);
    }
    // Only this path passes the result through the document's substitution table.
    this.ᜀ(A_3, A_0, ref underlinedFont);
    return underlinedFont;
  }
  /// <summary>
  /// Replaces A_2 only when the document has a substitution entry for A_1 and A_2's ᜀ() value
  /// differs from A_1. The new font is resolved from the substitute name, and A_2's ᜑ() and ᜂ()
  /// values are passed as its size and style.
  /// </summary>
  private void ᜀ(CharacterFormat A_0, string A_1, ref __ndf9c5f253ebabc29df565b46 A_2)
  {
    if (A_0.Document != null && A_0.Document.FontSubstitutionTable.ContainsKey(A_1) && A_1 != A_2.ᜀ())
    {
      A_2 = this.ᜀ(A_0.Document.FontSubstitutionTable[A_1], A_2.ᜑ(), A_2.ᜂ(), A_0);
    }
  }
  /// <summary>
  /// Uses the same name as both primary and fallback, so no second lookup can differ.
  /// </summary>
  private __ndf9c5f253ebabc29df565b46 ᜀ(string A_0, float A_1, System.Drawing.FontStyle A_2, CharacterFormat A_3)
  {
    return this.ᜀ(A_0, A_0, A_1, A_2);
  }
  /// <summary>
  /// A cache hit on the requested name, size and style returns at once. On a miss, the font is
  /// built from A_0. If its ᜀ() value is a fixed literal or differs from the lowercase name, A_1 is
  /// tried instead. The private font list is then checked with a style-suffixed key first and the
  /// plain lowercase name second.
  /// </summary>
  private __ndf9c5f253ebabc29df565b46 ᜀ(string A_0, string A_1, float A_2, System.Drawing.FontStyle A_3)
  {
    int num = 3;
    string cacheKey = this.ᜁ(A_0, A_2, A_3);
    if (ᜃ().ContainsKey(cacheKey))
    {
      return ᜃ()[cacheKey];
    }
    __ndf9c5f253ebabc29df565b46 font = this.ᜀ(A_0, A_2, A_3);
    string lower = A_0.ToLower();
    if (font.ᜀ().ToLower() == BookmarkStart.b("", num) || !font.ᜀ().ToLower().Equals(lower))
    {
      if (!string.IsNullOrEmpty(A_1) && !A_0.Equals(A_1))
      {
        font = this.ᜀ(A_1, A_2, A_3);
        lower = A_1.ToLower();
      }
    }
    if (font.ᜀ().ToLower() == BookmarkStart.b("", num) || !font.ᜀ().ToLower().Equals(lower))
    {
      if (GetPdfParameters().PrivateFontList.Count > 0)
      {
        string name;
        if (!string.IsNullOrEmpty(A_1))
        {
          name = A_1;
        }
        else
        {
          name = A_0;
        }
        // Key is the lowercase name followed by the string that ᜀ(FontStyle) yields for the style.
        string styledKey = string.Concat(name.ToLower(), this.ᜀ(A_3));
        if (GetPdfParameters().PrivateFontList.ContainsKey(styledKey))
        {
          EmbeddedFontSource substitution = GetPdfParameters().PrivateFontList[styledKey];
          substitution.FontCollection();
        }
        else if (GetPdfParameters().PrivateFontList.ContainsKey(name.ToLower()))
        {
          EmbeddedFontSource substitution = GetPdfParameters().PrivateFontList[name.ToLower()];
          substitution.FontCollection();
        }
      }
    }
    // The entry is stored under the resolved font's ᜀ() value, not the requested name. A later
    // request for a name that fell back therefore misses the cache and resolves again.
    cacheKey = this.ᜁ(font.ᜀ(), A_2, A_3);
    if (!ᜃ().ContainsKey(cacheKey))
    {
      ᜃ().Add(cacheKey, font);
    }
    return font;
  }
  /// <summary>
  /// Builds an eu each call and returns its ᜊ() result, with no caching at this level.
  /// </summary>
  private __ndf9c5f253ebabc29df565b46 ᜀ(string A_0, float A_1, System.Drawing.FontStyle A_2)
  {
    return new eu(A_0, A_1, A_2).ᜊ();
  }
  private __ndf9c5f253ebabc29df565b46 ᜀ(Font A_0)
  {
    return this.ᜀ(A_0.Name, A_0.Name, A_0.Size, A_0.Style);
  }
  /// <summary>
  /// Picks the name for the script hint: EastAsia gives FontNameFarEast, ComplexScript gives
  /// FontNameBidi, and any other hint gives FontName. A null format yields a fixed literal.
  /// </summary>
  private string ᜀ(CharacterFormat A_0, FontTypeHint A_1)
  {
    if (A_0 != null)
    {
      switch (A_1)
      {
        case FontTypeHint.EastAsia:
          return A_0.FontNameFarEast;
        case FontTypeHint.ComplexScript:
          return A_0.FontNameBidi;
        default:
          return A_0.FontName;
      }
    }
    return BookmarkStart.b("", 16);
  }
  private string ᜀ(sprᲆ A_0, FontTypeHint A_1)
  {
    if (A_0 != null)
    {
      switch (A_1)
      {
        case FontTypeHint.EastAsia:
          return A_0.GetFontNameFarEast();
        case FontTypeHint.ComplexScript:
          return A_0.GetFontNameBidi();
        default:
          return A_0.GetFontName();
      }
    }
    return BookmarkStart.b("", 16);
  }
  /// <summary>
  /// Right maps to Far and Center to Center. Any other alignment stays Near.
  /// </summary>
  private StringAlignment ᜀ(ParagraphFormat A_0)
  {
    StringAlignment alignment = StringAlignment.Near;
    if (A_0.HorizontalAlignment == HorizontalAlignment.Right)
    {
      alignment = StringAlignment.Far;
    }
    else if (A_0.HorizontalAlignment == HorizontalAlignment.Center)
    {
      alignment = StringAlignment.Center;
    }
    return alignment;
  }
  /// <summary>
  /// A color that is empty or has ARGB 0 falls back to Black. Double widens the pen to at least 1.5
  /// and draws bands over 0–0.3 and 0.7–1 of the width. Triple forces width 1.5 with bands 0–0.1
  /// and 0.9–1. Dash values scale with pen width, so DotDash at width 2 draws an 8 dash, 6 gap, 2
  /// dot and 6 gap. The caller must dispose the returned Pen.
  /// </summary>
  private Pen ᜀ(Border A_0)
  {
    System.Drawing.Color color = System.Drawing.Color.Black;
    System.Drawing.Color borderColor = A_0.Color;
    if (!borderColor.IsEmpty && A_0.Color.ToArgb() != 0)
    {
      color = A_0.Color;
    }
    Pen pen = new Pen(color, A_0.LineWidth);
    float width;
    switch (A_0.BorderType)
    {
      case BorderStyle.Double:
        if (pen.Width < 1.5f)
        {
          width = 1.5f;
        }
        else
        {
          width = pen.Width;
        }
        pen.Width = width;
        pen.CompoundArray = new float[]
        {
          0f,
          0.3f,
          0.7f,
          1f
        };
        break;
      case BorderStyle.DashLargeGap:
        pen.DashPattern = new float[]
        {
          3f,
          5f
        };
        break;
      case BorderStyle.Dot:
        pen.DashPattern = new float[]
        {
          1f,
          2f
        };
        break;
      case BorderStyle.DotDash:
        pen.DashPattern = new float[]
        {
          4f,
          3f,
          1f,
          3f
        };
        break;
      case BorderStyle.DotDotDash:
        pen.DashPattern = new float[]
        {
          8f,
          3f,
          1f,
          3f,
          1f,
          3f
        };
        break;
      case BorderStyle.Triple:
        pen.Width = 1.5f;
        pen.CompoundArray = new float[]
        {
          0f,
          0.1f,
          0.9f,
          1f
        };
        break;
      case BorderStyle.DashSmallGap:
        pen.DashPattern = new float[]
        {
          3f,
          3f
        };
        break;
      case BorderStyle.Outset:
        pen.Alignment = PenAlignment.Outset;
        break;
      case BorderStyle.Inset:
        pen.Alignment = PenAlignment.Inset;
        break;
    }
    pen.StartCap = LineCap.Square;
    pen.EndCap = LineCap.Square;
    return pen;
  }
  /// <summary>
  /// Expects A_0 to sit in a paragraph inside a table cell, reached through SDT wrappers where
  /// present. From the cell layout's ᜈ() it subtracts the left and right sums, each of two values
  /// minus cell spacing. Width 200 with left 5+3−2 and right 4+2−2 gives 190.
  /// </summary>
  internal float ᜃ(DocumentObject A_0)
  {
    Paragraph paragraph;
    if (A_0.Owner is SDTInlineContent)
    {
      paragraph = (A_0.Owner as SDTInlineContent).OwnerParagraph;
    }
    else
    {
      paragraph = A_0.Owner as Paragraph;
    }
    TableCell cell;
    if (paragraph.Owner is SDTContent)
    {
      cell = (paragraph.Owner as SDTContent).GetOwnerTableCell();
    }
    else
    {
      cell = paragraph.OwnerTextBody as TableCell;
    }
    sprᯖ cellLayout = ((sprᯊ)cell).ᜁ() as sprᯖ;
    float cellSpacing = 0f;
    if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0f)
    {
      cellSpacing = cell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx;
    }
    float width = cellLayout.ᜈ();
    sprῖ cellInfo = ((sprᯊ)cell).ᜁ();
    float left = (float)(cellInfo.ᜠ().ᜅ() + cellInfo.ᜡ().ᜅ() - cellSpacing);
    float right = (float)(cellInfo.ᜠ().ᜇ() + cellInfo.ᜡ().ᜇ() - cellSpacing);
    float top = (float)(cellInfo.ᜠ().ᜆ() + cellInfo.ᜡ().ᜆ() - cellSpacing);
    float bottom = (float)(cellInfo.ᜠ().ᜃ() + cellInfo.ᜡ().ᜃ() - cellSpacing);
    width = width - left - right;
    // For text ranges in a cell with a non-default text direction, the width is replaced by the
    // layout's gbc() minus the top and bottom sums.
    if (cell.CellFormat.TextDirection != default(TextDirection) && A_0 is TextRange)
    {
      width = (float)(((sprᯊ)cell).ᜁ() as ng).gbc() - top - bottom;
    }
    nf paragraphLayout = ((sprᯊ)paragraph).ᜁ() as nf;
    // The paragraph's ᝪ() sides and ᝐ() are always removed. fzn() is removed as well only when ᝄ()
    // is true.
    if (paragraphLayout.ᝄ())
    {
      width -= (float)(paragraphLayout.ᝪ().ᜅ() + paragraphLayout.ᝪ().ᜇ() + paragraphLayout.fzn() + paragraphLayout.ᝐ());
    }
    else
    {
      width -= (float)(paragraphLayout.ᝪ().ᜅ() + paragraphLayout.ᝪ().ᜇ() + paragraphLayout.ᝐ());
    }
    return width;
  }

  /// <summary>
  /// Returns A_0 itself unless it exceeds A_1 by A_2 in either dimension and bya() is false.
  /// Otherwise the whole image is stretched, without keeping aspect ratio, onto a new bitmap of
  /// (int)A_1 by (int)A_2, each at least 1 pixel. A 400×300 image with limits 200×200 becomes
  /// 200×200. A_0 is not disposed here.
  /// </summary>
  private Image ᜀ(Image A_0, float A_1, float A_2)
  {
    Image image = A_0;
    if (!(A_0.Width <= A_1 && A_0.Height <= A_2))
    {
      int width = A_0.Width;
      int height = A_0.Height;
      int srcX = 0;
      int srcY = 0;
      int destX = 0;
      int destY = 0;
      int newWidth = (int)A_1;
      int newHeight = (int)A_2;
      if (newWidth <= 0)
      {
        newWidth = 1;
      }
      if (newHeight <= 0)
      {
        newHeight = 1;
      }
      if (!bya())
      {
        // The 24bpp format has no alpha, so transparent source areas end up white after the Clear
        // below.
        Bitmap bitmap = new Bitmap(newWidth, newHeight, PixelFormat.Format24bppRgb);
        bitmap.SetResolution(A_0.HorizontalResolution, A_0.VerticalResolution);
        Graphics graphics = Graphics.FromImage(bitmap);
        try
        {
          graphics.Clear(System.Drawing.Color.White);
          graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
          graphics.DrawImage(A_0, new Rectangle(destX, destY, newWidth, newHeight), new Rectangle(srcX, srcY, width, height), GraphicsUnit.Pixel);
          graphics.Dispose();
        }
        finally
        {
          if (graphics != null)
          {
            graphics.Dispose();
          }
        }
        return bitmap;
      }
    }
    return image;
  }
}
