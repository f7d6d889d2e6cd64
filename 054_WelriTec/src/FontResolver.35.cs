/*
 * Supports page layout by downsizing images that exceed a target box, recording the rectangles of
 * hyperlinks and bookmark fields, filling outline text and level from a paragraph, and finding
 * where a text run should wrap. The hyperlink and bookmark methods share two lists on the
 * layouter, the bookmark entries from GetBookmarkEntries and pageBounds, each holding one-entry
 * dictionaries keyed by name. Bookmark entries are matched by name against the layouter's bookmark
 * level tree to copy the target bounds, page number and text. MeasureWrappedWidth sums chunk
 * widths before handing off to WrapLine, while FindWrapIndex picks a character index by measuring
 * ever longer prefixes.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Drawing;

#nullable disable
internal partial class FontResolver : DocumentLayouter, IDisposable
{
  /// <summary>
  /// Returns the same image when it already fits both limits or scaling is disabled. Otherwise it
  /// draws the whole source into a new 24-bit RGB bitmap of the truncated target size, so the
  /// aspect ratio is not kept. For example, 800x600 scaled into 400.7 by 100 gives a 400x100
  /// bitmap.
  /// </summary>
  private Image ResizeImage(Image image, float width, float height)
  {
    if ((double) image.Width <= (double) width && (double) image.Height <= (double) height)
      return image;
    if (this.IsImageScalingDisabled())
      return image;
    int sourceWidth = image.Width;
    int sourceHeight = image.Height;
    int sourceX = 0;
    int sourceY = 0;
    int targetX = 0;
    int targetY = 0;
    int targetWidth = (int) width;
    int targetHeight = (int) height;
    // Truncation gives zero for sizes below 1, and a Bitmap needs positive dimensions, so each
    // side is clamped to at least one pixel.
    if (targetWidth <= 0)
      targetWidth = 1;
    if (targetHeight <= 0)
      targetHeight = 1;
    Bitmap bitmap = new Bitmap(targetWidth, targetHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
    // Copies the source DPI onto the new bitmap.
    bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
    Graphics dc = Graphics.FromImage((Image) bitmap);
    try
    {
      // Fills with white first because the 24-bit format has no alpha, so transparent source areas
      // come out white.
      dc.Clear(Color.White);
      dc.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
      dc.DrawImage(image, new Rectangle(targetX, targetY, targetWidth, targetHeight), new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight), GraphicsUnit.Pixel);
      dc.Dispose();
    }
    finally
    {
      if (dc != null)
        ((IDisposable) dc).Dispose();
    }
    return (Image) bitmap;
  }

  /// <summary>
  /// Web, e-mail and file links add their URI or path with the rectangle to pageBounds. Bookmark
  /// links instead build a BookmarkEntry, register it if its name is new, and copy target data from
  /// a matching node in the level tree.
  /// </summary>
  private void CollectHyperlinkBounds(Hyperlink hyperlink, RectangleF bounds)
  {
    string str = "";
    switch (hyperlink.Type)
    {
      case HyperlinkType.WebLink:
      case HyperlinkType.EMailLink:
        str = hyperlink.Uri;
        break;
      case HyperlinkType.FileLink:
        str = hyperlink.FilePath;
        break;
      case HyperlinkType.Bookmark:
        Dictionary<string, BookmarkEntry> entries = new Dictionary<string, BookmarkEntry>();
        BookmarkEntry entry = new BookmarkEntry();
        // The entry name is the field value with a fixed marker text removed.
        entry.SetName(hyperlink.Field.Value.Replace(BookmarkStart.b("ÿûýþ", 2), string.Empty));
        // Bookmark names that start with the same marker after lowercasing get the layouter's
        // DefaultBounds and are flagged to use them instead of the link rectangle.
        if (hyperlink.BookmarkName.ToLower().StartsWith(BookmarkStart.b("ÿûýþ", 2)))
        {
          entry.SetBounds(this.DefaultBounds);
          entry.SetUseDefaultBounds(true);
        }
        else
          entry.SetBounds(bounds);
        entry.SetPageIndex(this.GetCurrentPageIndex());
        entries.Add(entry.GetName(), entry);
        // The entry is recorded only if no stored dictionary has this name yet, so a repeated name
        // keeps its first position; target data is still filled in below either way.
        if (!this.HasBookmark(entry.GetName()))
          this.GetBookmarkEntries().Add(entries);
        // Top-level nodes are compared first; on a miss, a node with children is searched
        // recursively, and the outer loop continues afterwards.
        foreach (BookmarkLevel childObject in (List<BookmarkLevel>) this.GetBookmarkLevels())
        {
          if (childObject.Name == entry.GetName())
          {
            entry.SetTargetBounds(childObject.TargetBounds);
            entry.SetTargetPageNumber(childObject.TargetPageNumber);
            entry.SetTargetText(childObject.Text);
            break;
          }
          if (childObject.ChildObjects.Count > 0)
            this.CollectBookmarkBounds(entry, childObject);
        }
        return;
    }
    this.AddPageBounds(str, bounds);
  }

  /// <summary>
  /// Depth-first search of a subtree; the break ends only the loop at the current level.
  /// </summary>
  private void CollectBookmarkBounds(BookmarkEntry entry, BookmarkLevel parent)
  {
    foreach (BookmarkLevel childObject in (List<BookmarkLevel>) parent.ChildObjects)
    {
      if (childObject.Name == entry.GetName())
      {
        entry.SetTargetBounds(childObject.TargetBounds);
        entry.SetTargetPageNumber(childObject.TargetPageNumber);
        entry.SetTargetText(childObject.Text);
        break;
      }
      if (childObject.ChildObjects.Count > 0)
        this.CollectBookmarkBounds(entry, childObject);
    }
  }

  /// <summary>
  /// Takes the second space-separated token of the field code as the bookmark name, so "REF Intro
  /// \h" gives "Intro"; a code with fewer than two tokens makes the index access throw. Only the
  /// top two levels of the tree are searched here.
  /// </summary>
  internal void BuildBookmarkIndex(Field field, LayoutItem item)
  {
    Dictionary<string, BookmarkEntry> entries = new Dictionary<string, BookmarkEntry>();
    BookmarkEntry entry = new BookmarkEntry();
    string str = field.GetFieldCode();
    char[] chArray = new char[1]{ ' ' };
    string[] strArray = str.Split(chArray, StringSplitOptions.RemoveEmptyEntries);
    entry.SetName(strArray[1]);
    entry.SetBounds(item.Box());
    entry.SetPageIndex(this.GetCurrentPageIndex());
    entries.Add(entry.GetName(), entry);
    if (!this.HasBookmark(entry.GetName()))
      this.GetBookmarkEntries().Add(entries);
    foreach (BookmarkLevel childObject1 in (List<BookmarkLevel>) this.GetBookmarkLevels())
    {
      if (childObject1.Name == entry.GetName())
      {
        entry.SetTargetBounds(childObject1.TargetBounds);
        entry.SetTargetPageNumber(childObject1.TargetPageNumber);
        entry.SetTargetText(childObject1.Text);
        break;
      }
      foreach (BookmarkLevel childObject2 in (List<BookmarkLevel>) childObject1.ChildObjects)
      {
        if (childObject2.Name == entry.GetName())
        {
          entry.SetTargetBounds(childObject2.TargetBounds);
          entry.SetTargetPageNumber(childObject2.TargetPageNumber);
          entry.SetTargetText(childObject2.Text);
          break;
        }
      }
    }
  }

  private void AddPageBounds(string name, RectangleF bounds)
  {
    if (string.IsNullOrEmpty(name))
      return;
    // Each name and rectangle pair is stored as its own one-entry dictionary in pageBounds.
    Dictionary<string, RectangleF> dictionary = new Dictionary<string, RectangleF>();
    dictionary.Add(name, bounds);
    if (this.pageBounds.Contains(dictionary))
      return;
    this.pageBounds.Add(dictionary);
  }

  /// <summary>
  /// Linear scan over every recorded dictionary, stopping at the first that has the key.
  /// </summary>
  private bool HasBookmark(string name)
  {
    bool flag = false;
    foreach (Dictionary<string, BookmarkEntry> dictionary in this.GetBookmarkEntries())
    {
      if (dictionary.ContainsKey(name))
      {
        flag = true;
        break;
      }
    }
    return flag;
  }

  /// <summary>
  /// Acts only on a named entry whose name starts with a fixed marker, in a document that has a
  /// TOC. The paragraph's outline level is used if the TOC lists it; if the entry's level is then
  /// still 0, any outline level of 9 or less is used.
  /// </summary>
  internal void FillOutlineEntry(Paragraph paragraph, BookmarkEntry entry)
  {
    if (entry.GetName() == null)
      return;
    if (paragraph.Document.TOC == null)
      return;
    if (!entry.GetName().StartsWith(BookmarkStart.b("ÿûýþ", 10)))
      return;
    int level = paragraph.Format.OutlineLevelEx;
    // Levels are refreshed before the Contains check so it sees the current TOC levels.
    paragraph.Document.TOC.UpdateLevels();
    entry.SetText(paragraph.Text);
    if (paragraph.Document.TOC.TOCLevels.Contains(level))
      entry.SetLevel(level);
    if (entry.GetLevel() != 0)
      return;
    if (paragraph.Format.OutlineLevelEx <= 9)
      entry.SetLevel(paragraph.Format.OutlineLevelEx);
  }

  /// <summary>
  /// After validation, a zero lineWidth takes the value of width, and empty text or a zero width
  /// returns -1. Chunks from FindSpaceBoundary are measured and summed until one would pass width;
  /// with width 100 and chunks of 40 and 70, the second overflows at 110. The length of the last
  /// chunk measured goes to WrapLine, whose result is returned.
  /// </summary>
  internal int MeasureWrappedWidth(string text, TextMeasurer measurer, string nextText, double width, bool isFirstInLine, bool isLastInLine, float lineWidth, float remainingWidth)
  {
    if (text == null)
      throw new ArgumentNullException(BookmarkStart.b("ÿûýþ", 18));
    if (measurer == null)
      throw new ArgumentNullException(BookmarkStart.b("ÿûýþ", 18));
    if (width < 0.0)
      throw new ArgumentOutOfRangeException(BookmarkStart.b("ÿûýþ", 18), (object) width, BookmarkStart.b("ÿûýþ", 18));
    int result = -1;
    if ((double) lineWidth == 0.0)
      lineWidth = (float) width;
    if (text.Length == 0)
      return result;
    if (width <= 0.0 && (double) lineWidth >= 0.0)
      return result;
    int start = 0;
    int length = 0;
    double measured = 0.0;
    while ((length = this.FindSpaceBoundary(text, start)) > -1)
    {
      SizeF size = measurer.Measure(this, text.Substring(start, length));
      if ((double) size.Width + measured > width)
      {
        start = 0;
        break;
      }
      measured += (double) size.Width;
      start += length;
    }
    result = -1;
    result = this.WrapLine(text, measurer, nextText, length, result, isFirstInLine, isLastInLine, width, lineWidth);
    return result;
  }

  /// <summary>
  /// When no index is given or the run starts or ends a line, the first prefix wider than width
  /// sets index to the character before it: if "abcdef" first overflows at "abcd", index becomes 2.
  /// </summary>
  internal int FindWrapIndex(
    string text,
    TextMeasurer measurer,
    int mode,
    int index,
    bool isFirstInLine,
    bool isLastInLine,
    double width,
    float remainingWidth,
    float lineWidth)
  {
    if (index < 0 || isFirstInLine || isLastInLine)
    {
      for (int i = 0; i < text.Length; ++i)
      {
        SizeF size = measurer.Measure(this, text.Substring(0, i + 1));
        if ((double) size.Width > width)
        {
          index = i - 1;
          // A lone first character that overflows is kept at index 0 when the run ends the line
          // and is wider than the available width; a negative remainingWidth also forces 0.
          if (index == -1 && isLastInLine && (double) size.Width > (double) this.GetAvailableWidth((DocumentObject) (measurer as TextRange)))
            index = 0;
          if ((double) remainingWidth < 0.0)
            index = 0;
          break;
        }
      }
      string[] words = text.Split(' ');
      int offset = index;
      // For text that is not single-byte, on a full-width line outside mode 1, offset is reduced
      // by each word plus its space until a word is longer than offset plus one, then index drops
      // by offset + 1.
      if (!this.IsSingleByteText(text) && !isLastInLine && Math.Round((double) lineWidth, 2) == Math.Round(width, 2) && mode != 1)
      {
        for (int i = 0; i < words.Length; ++i)
        {
          if (words[i].Length - 1 > offset)
          {
            index -= offset + 1;
            break;
          }
          offset -= words[i].Length + 1;
        }
      }
    }
    // In mode 1 for text that is not single-byte on a full-width line, index becomes -1 when the
    // whole text fits the remaining width or the remaining width is greater than width, unless
    // ExceedsPreviousRun returns true.
    if (mode == 1 && !this.IsSingleByteText(text))
    {
      SizeF textSize = measurer.Measure(this, text);
      if (Math.Round((double) lineWidth, 2) == Math.Round(width, 2) && !this.ExceedsPreviousRun(measurer as TextRange, textSize, remainingWidth))
      {
        if ((double) textSize.Width <= (double) remainingWidth || Math.Round((double) remainingWidth, 2) > Math.Round(width, 2))
          index = -1;
      }
    }
    // A negative index, from the step above or when no prefix overflowed, selects the whole text
    // by pointing at its last character.
    if (index < 0)
      index = text.Length - 1;
    return index;
  }
}
