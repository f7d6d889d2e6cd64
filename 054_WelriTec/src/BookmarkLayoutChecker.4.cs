/*
 * Supplies text-splitting helpers and tab layout for a text range during layout. TokenizeText,
 * SplitKeepingSpaces and IsWordPunctuation are standalone string helpers. They keep punctuation
 * and spaces attached to the pieces they produce. ArrangeTableCell aligns the element's bounds to
 * the current tab stop of the page in oxx, using AdjustForPrecedingText for decimal tabs. It then
 * rebuilds tab-stop positions for multi-column or gutter layouts and computes the tab's width.
 * IsSelectionInParagraph decides whether a centered, right or decimal tab keeps its width or is
 * drawn with zero width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BookmarkLayoutChecker : LayoutBase2
{
  /// <summary>
  /// Splits text so that each punctuation or symbol character starts a new token, and a token also
  /// ends after the last space of a run. For example, "ab, cd" gives "ab", ", " and "cd". A leading
  /// punctuation mark produces an empty first token. Returns null for null or empty text.
  /// </summary>
  private string[] TokenizeText(string text)
  {
    if (string.IsNullOrEmpty(text))
    {
      return null;
    }
    List<string> tokens = new List<string>();
    StringBuilder current = new StringBuilder();
    int length = text.Length;
    for (int index = 0; index < length; index++)
    {
      char ch = text[index];
      if (char.IsPunctuation(ch) || char.IsSymbol(ch))
      {
        tokens.Add(current.ToString());
        current = new StringBuilder();
        current.Append(ch);
        continue;
      }
      current.Append(ch);
      if (ch != ' ')
      {
        continue;
      }
      // At the end of the text, next is '\0', which the text normally lacks, so trailing spaces
      // stay in the final token.
      char next = index + 1 < length ? text[index + 1] : '\0';
      if (next != ' ' && text.Contains(next.ToString()))
      {
        tokens.Add(current.ToString());
        current = new StringBuilder();
      }
    }
    if (current != null && current.Length > 0)
    {
      tokens.Add(current.ToString());
      current = null;
    }
    return tokens.ToArray();
  }

  /// <summary>
  /// Splits on single spaces and keeps every space by attaching it to the end of the preceding
  /// word. Spaces before the first word are attached to its front instead. For example, "  a  b "
  /// gives "  a  " and "b ". Text made only of spaces yields an empty array.
  /// </summary>
  private string[] SplitKeepingSpaces(string text)
  {
    if (string.IsNullOrEmpty(text))
    {
      return null;
    }
    string[] words = text.Split(new char[] { ' ' });
    List<string> result = new List<string>();
    string leading = string.Empty;
    for (int index = 0; index < words.Length; index++)
    {
      string word = words[index];
      if (string.IsNullOrEmpty(word))
      {
        if (result.Count == 0)
        {
          leading += ' ';
        }
        else
        {
          result[result.Count - 1] += ' ';
        }
        continue;
      }
      if (result.Count > 0)
      {
        result[result.Count - 1] += ' ';
        result.Add(word);
      }
      else
      {
        result.Add(leading + word);
      }
    }
    Array.Clear(words, 0, words.Length);
    words = null;
    return result.ToArray();
  }

  /// <summary>
  /// Apostrophes and right single quotes are excluded so that contractions are not treated as word
  /// breaks.
  /// </summary>
  private bool IsWordPunctuation(char ch)
  {
    if (!char.IsPunctuation(ch))
    {
      return false;
    }
    if (ch == '\'' || ch == '\u2019')
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// The offset is bounds.X measured from the stop position minus VerticalOffset2. For example,
  /// with a position of 100, a VerticalOffset2 of 40 and an X of 80, the offset is 20. A centered
  /// stop then moves X to 110, or to bounds.Right if that is smaller. The width shrinks by the same
  /// amount, so the right edge stays put.
  /// </summary>
  private void ArrangeTableCell(ref RectangleF bounds, ref SizeF size)
  {
    float x = bounds.X;
    float offset = bounds.X - ((oxx as LayoutPage).Style2().Position() - (oxx as LayoutPage).VerticalOffset2());
    if ((oxx as LayoutPage).Style2().Justification() == ItemKind.Center
      && FloatComparer.cnw(x, (oxx as LayoutPage).Style2().Position(), 0.5f) != 0
      && offset / 2f < (oxx as LayoutPage).VerticalOffset2())
    {
      x = (oxx as LayoutPage).Style2().Position() + offset / 2f;
      if (bounds.Right < (oxx as LayoutPage).Style2().Position() + offset / 2f)
      {
        x = bounds.Right;
      }
      bounds.Width -= x - bounds.X;
      bounds.X = x;
      oys(bounds);
    }
    else if ((oxx as LayoutPage).Style2().Justification() == ItemKind.Right
      && bounds.X < (oxx as LayoutPage).Style2().Position())
    {
      x = (oxx as LayoutPage).Style2().Position();
      bounds.Width -= x - bounds.X;
      bounds.X = x;
      oys(bounds);
    }
    else if ((oxx as LayoutPage).Style2().Justification() == ItemKind.Decimal)
    {
      AdjustForPrecedingText(ref bounds, ref x, offset);
    }

    LayoutElement host = GetHost();
    TabLayout tabs = ((DocumentElement2)host).Bounds() as TabLayout;
    float indent = 0f;
    bool constrained = adxj();
    TextRange textRange;
    // For a field result, the text range returned by mmo supplies the paragraph, and the code
    // assumes one is present.
    if (host is FieldResult)
    {
      textRange = (host as FieldResult).mmo() as TextRange;
    }
    else
    {
      textRange = host as TextRange;
    }
    Paragraph paragraph = textRange.hd();
    if (constrained && host is TextRange)
    {
      TableCell cell = paragraph.Owner as TableCell;
      tabs.Offset((double)(cell.hi as CellLayout).pfp());
    }

    Section section = textRange.apd();
    float shift = 0f;
    // For a column after the first, tab stops are rebuilt relative to that column's left edge. The
    // edge is the sum of width plus spacing of all earlier columns, plus the agxf gutter when the
    // measured shift matches it within 0.05.
    if (section != null && section.Columns.Count > 1 && oyq() is LayoutPage
      && (oyq() as LayoutPage).__n4e07408562bedb8b60ce05c1() > 0)
    {
      int columnIndex = (oyq() as LayoutPage).__n4e07408562bedb8b60ce05c1();
      float columnsWidth = 0f;
      for (int index = 0; index < columnIndex; index++)
      {
        columnsWidth += section.Columns[index].Width + section.Columns[index].Space;
      }
      if (!section.PageSetup.GutterAtTop && section.SectPr.agxf() > 0f)
      {
        PointF origin = oyg().emp().__n5feceb66ffc86f38d952786c().eiw();
        shift = origin.X - columnsWidth - section.SectPr.agwt();
      }
      float gutter = FloatComparer.cnw(shift, section.SectPr.agxf(), 0.05f) == 0 ? section.SectPr.agxf() : 0f;
      columnsWidth = columnsWidth + gutter;
      int stopCount = tabs.Stops.Count;
      for (int index = 0; index < stopCount; index++)
      {
        // Stops are rewritten only when the tab and stop lists have equal length; otherwise every
        // iteration is skipped.
        if (tabs.TabList().Count != tabs.StopList().Count)
        {
          continue;
        }
        TabLayout.TabStop stop = tabs.StopList()[index];
        float position;
        if (tabs.TabList()[index].Position != 0f)
        {
          position = tabs.TabList()[index].Position;
        }
        else
        {
          // A zero Position falls back to DeletePosition divided by 20.
          position = tabs.TabList()[index].DeletePosition / 20f;
        }
        stop.Position(position + (float)tabs.Offset() + columnsWidth);
      }
      shift = 0f;
    }
    else if (section != null && !section.PageSetup.GutterAtTop && section.SectPr.agxf() > 0f && !paragraph.IsInCell)
    {
      PointF origin = oyg().emp().__n5feceb66ffc86f38d952786c().eiw();
      shift = origin.X - section.SectPr.agwt();
      if (FloatComparer.cnw(shift, section.SectPr.agxf(), 0.05f) == 0)
      {
        shift = section.SectPr.agxf();
        tabs.ApplyTabs(paragraph, (float)(tabs.Offset() + shift), tabs);
      }
    }

    // The left indent counts as a tab target only when there is no positive first-line indent.
    if (paragraph.Format.FirstLineIndent <= 0f)
    {
      indent = paragraph.Format.LeftIndent;
    }
    else
    {
      indent = 0f;
    }
    float width = (float)tabs.ResolvePosition((double)x, shift, paragraph);
    // If the tab starts before the indent and would run past it, its width is cut so that it ends
    // exactly at the indent.
    if (FloatComparer.cnw(x, (float)(indent + tabs.Offset() + shift), 0.005f) < 0
      && FloatComparer.cnw(width + x, (float)(indent + tabs.Offset() + shift), 0.005f) > 0
      && paragraph.Format.FirstLineIndent != 0f)
    {
      width = indent - (x - (float)tabs.Offset());
    }
    if (!textRange.Document.Settings.zka().zkl() && tabs.Stops.Count == 0 && indent != 0f
      && FloatComparer.cnw(x + width, (float)(indent + tabs.Offset() + shift), 0.005f) < 0)
    {
      width = indent - (x - (float)tabs.Offset());
    }
    // When adxj is set and the active stop is not the default left stop at 0, the width is capped
    // at PageMetrics.tnq().Width.
    if (constrained && width > PageMetrics.tnq().Width
      && (tabs.ActiveStop.Justification() != ItemKind.Left || tabs.ActiveStop.Position() != 0f))
    {
      width = PageMetrics.tnq().Width;
    }
    size.Width = width;
    // Centered, right and decimal tabs occupy no width unless IsSelectionInParagraph finds a tab
    // after the host range.
    if ((tabs.Justification() == ItemKind.Center || tabs.Justification() == ItemKind.Right || tabs.Justification() == ItemKind.Decimal)
      && !IsSelectionInParagraph())
    {
      size.Width = 0f;
    }
    (oxx as LayoutPage).VerticalOffset2(width);
    tabs.Margin(width);
    // Once the tab reaches the active stop's position, that stop becomes the page's current style.
    if (FloatComparer.cnw((double)(x + width), (double)tabs.ActiveStop.Position()) >= 0)
    {
      (oxx as LayoutPage).Style2(tabs.ActiveStop);
    }
  }

  /// <summary>
  /// Tests the text against three regular expressions built from values returned by
  /// BookmarkStart.b, returning true at the first match.
  /// </summary>
  private bool MatchesAnyPattern(string text)
  {
    Regex first = new Regex(BookmarkStart.b("", 1));
    if (first.IsMatch(text))
    {
      return true;
    }
    Regex second = new Regex(BookmarkStart.b("", 1));
    Regex third = new Regex(BookmarkStart.b("", 1));
    if (second.IsMatch(text))
    {
      return true;
    }
    if (third.IsMatch(text))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Finds the nearest earlier text range whose bounds are a TabLayout, falling back to index 0,
  /// and measures the text between it and the host. If that text is narrower than VerticalOffset2,
  /// the element is pulled left by the text width, so decimal alignment accounts for the preceding
  /// characters.
  /// </summary>
  private void AdjustForPrecedingText(ref RectangleF bounds, ref float x, float offset)
  {
    Paragraph paragraph = (GetHost() as TextRange).OwnerParagraph;
    int hostIndex = paragraph.ChildObjects.IndexOf(GetHost() as TextRange);
    int startIndex = 0;
    for (int index = hostIndex - 1; index >= 0; index--)
    {
      if (!(paragraph.ChildObjects[index] is TextRange))
      {
        continue;
      }
      if (((DocumentElement2)(paragraph.ChildObjects[index] as LayoutElement)).Bounds() is TabLayout)
      {
        startIndex = index;
        break;
      }
    }
    float textWidth = oyg().emn(paragraph, startIndex, hostIndex);
    if (textWidth < (oxx as LayoutPage).VerticalOffset2())
    {
      offset -= textWidth;
      x = (oxx as LayoutPage).Style2().Position() + offset;
      bounds.Width -= x - bounds.X;
      bounds.X = x;
      oys(bounds);
    }
  }

  /// <summary>
  /// Scans the items of the host's paragraph, taking the text range from a field result when
  /// needed. After finding the host, it reports whether the next text range has TabLayout bounds.
  /// The last item is never examined, and false is returned when no text range follows.
  /// </summary>
  private bool IsSelectionInParagraph()
  {
    bool found = false;
    Paragraph paragraph = null;
    TextRange hostRange = null;
    if (GetHost() is TextRange)
    {
      paragraph = (GetHost() as TextRange).OwnerParagraph;
      hostRange = GetHost() as TextRange;
    }
    else if (GetHost() is FieldResult && (GetHost() as FieldResult).mmo() is TextRange)
    {
      paragraph = ((GetHost() as FieldResult).mmo() as TextRange).OwnerParagraph;
      hostRange = (GetHost() as FieldResult).mmo() as TextRange;
    }
    if (paragraph == null || hostRange == null)
    {
      return false;
    }
    for (int index = 0; index < paragraph.Items.Count - 1; index++)
    {
      ParagraphBase item = paragraph.Items[index];
      if (found)
      {
        TextRange next = paragraph.Items[index] as TextRange;
        if (next != null)
        {
          return ((DocumentElement2)next).Bounds() as TabLayout != null;
        }
      }
      else if (item == hostRange)
      {
        found = true;
      }
    }
    return false;
  }
}
