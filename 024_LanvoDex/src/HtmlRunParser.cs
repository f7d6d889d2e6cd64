/*
 * Splits a simple HTML fragment into TextRun3 objects laid out left to right on one line, starting
 * from a given point. ParseHtml walks the string, passing each tag to ParseElement and turning
 * plain text into runs itself. Both paths map tag names to Tags_Type through SetTagType, adjust
 * fonts through ApplyTagFont and SetFont, and move the X coordinate forward through PlaceRun. Runs
 * collect in the static runs list, which ParseHtml clears on entry and then returns, so every call
 * hands back the same list instance.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using Tags_Type = LanvoDex.HtmlToPdf.Tags_Type;

internal class HtmlRunParser
{
    /// <summary>
    /// Created once by the static constructor and shared by every call.
    /// </summary>
    private static List<TextRun3> runs;
    /// <summary>
    /// Filled on first use by SetTagType.
    /// </summary>
    private static Dictionary<string, Tags_Type> tagTypes;

    internal static List<TextRun3> ParseHtml(
      string html,
      PointF position,
      PdfFontBase font)
    {
      TextRun3 run = null;
      runs.Clear();
      html = html.Trim();
      int index;
      // Each pass either consumes one tagged element or one stretch of plain text. When no '<'
      // remains, the whole rest becomes the final run, index is -1, and the loop ends.
      do
      {
        index = html.IndexOf('<');
        if (index == 0)
        {
          position = ParseElement(ref html, index, position, font);
        }
        else
        {
          // Text before the next '<', or all remaining text, becomes a run of the tag type
          // SetTagType picks for the fixed string.
          run = new TextRun3();
          SetTagType(run, PdfNamedAction.b("상װ", 18));
          run.lyz(font);
          ApplyTagFont(run);
          if (index > 0)
            run.lyz(html.Substring(0, index));
          else
            run.lyz(html);
          position = PlaceRun(run, position);
          runs.Add(run);
          if (index > 0)
          {
            // When the text ends with a space, X moves further by the width that MeasureString
            // gives for that same fixed string.
            if (run.lza() != null && run.lza().Length > 0 && run.lza()[run.lza().Length - 1] == ' ')
              position.X += run.lzb().MeasureString(PdfNamedAction.b("상װ", 18)).Width;
            // Cuts the string so it starts at the '<' for the next pass.
            html = html.Substring(index, html.Length - index);
          }
        }
      }
      while (index >= 0);
      return runs;
    }

    /// <summary>
    /// Consumes an opening tag, its text and its closing tag, and adds one run. For
    /// "&lt;b&gt;Hi&lt;/b&gt; rest", the tag "&lt;b&gt;" is read, "Hi" becomes the run's text, and
    /// html is left as " rest". If no '&lt;' follows the opening tag, only that tag is consumed and
    /// no run is added.
    /// </summary>
    private static PointF ParseElement(
      ref string html,
      int start,
      PointF position,
      PdfFontBase font)
    {
      bool flag = false;
      TextRun3 destination = new TextRun3();
      int length = html.IndexOf('>') + 1;
      string text1 = html.Substring(start, length);
      SetTagType(destination, text1);
      html = html.Substring(length, html.Length - length);
      start = html.IndexOf('<');
      if (start < 0)
        return position;
      // A second tag right after the first is taken as nesting. If the two Tags_Type names joined
      // together equal a fixed string, the run's type becomes bi.
      if (start == 0)
      {
        flag = true;
        Tags_Type tagsType = destination.lyz();
        length = html.IndexOf('>') + 1;
        string text3 = html.Substring(start, length);
        SetTagType(destination, text3);
        html = html.Substring(length, html.Length - length);
        start = html.IndexOf('<');
        string text4 = tagsType.ToString() + destination.lyz().ToString();
        if (text4 == PdfNamedAction.b("뮤ᶄ톈䶃", 2))
          destination.lyz(Tags_Type.bi);
      }
      destination.lyz(html.Substring(0, start));
      destination.lyz(font);
      ApplyTagFont(destination);
      position = PlaceRun(destination, position);
      length = html.IndexOf('>') + 1;
      // Element [1] is the text between '<' and '>'; for example, "</b>" gives "/b". A fixed
      // string is then removed before the name is compared with the run's Tags_Type name.
      string str = html.Substring(start, length - start).Split('<', '>')[1];
      string text2 = str.Replace(PdfNamedAction.b("妓ᢀ㎦奭옯좍", 2), "");
      // A closing name that does not match, outside nesting, sets length to 0. The run is then
      // dropped, the position resets to PointF.Empty, and html keeps its text, so ParseHtml reads
      // that text next as plain text.
      if (text2 != destination.lyz().ToString() && !flag)
        length = 0;
      if (flag)
      {
        // With nesting, the first closing tag is removed here and the second is found, so the
        // Substring call below removes it as well.
        html = html.Substring(length, html.Length - length);
        length = html.IndexOf('>') + 1;
      }
      if (length == 0)
        position = PointF.Empty;
      else
        runs.Add(destination);
      html = html.Substring(length, html.Length - length);
      html.Trim();
      return position;
    }

    /// <summary>
    /// Brackets and spaces are trimmed, and the lookup ignores case. A name not in the table leaves
    /// the run's type unchanged.
    /// </summary>
    private static void SetTagType(TextRun3 run, string tag)
    {
      tag = tag.Trim('<', '>', ' ');
      string key = tag.ToLower();
      if (tagTypes == null)
      {
        Dictionary<string, Tags_Type> types = new Dictionary<string, Tags_Type>(16);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.text);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.label);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.a);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.h1);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.h2);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.h3);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.h4);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.h5);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.h6);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.p);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.b);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.b);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.em);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.i);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.small);
        types.Add(PdfNamedAction.b("", 15), Tags_Type.strong);
        tagTypes = types;
      }
      Tags_Type tagType;
      if (tagTypes.TryGetValue(key, out tagType))
        run.lyz(tagType);
    }

    /// <summary>
    /// A size of 0 keeps the current font size. Headings shrink from 32 for h1 down to 11 for h6,
    /// and text and label keep the font unchanged.
    /// </summary>
    private static void ApplyTagFont(TextRun3 run)
    {
      switch (run.lyz())
      {
        case Tags_Type.text:
        case Tags_Type.label:
          break;
        case Tags_Type.a:
          SetFont(run, 0.0f, FontStyle.Underline);
          break;
        case Tags_Type.h1:
          SetFont(run, 32f, FontStyle.Bold);
          break;
        case Tags_Type.h2:
          SetFont(run, 23f, FontStyle.Bold);
          break;
        case Tags_Type.h3:
          SetFont(run, 19f, FontStyle.Bold);
          break;
        case Tags_Type.h4:
          SetFont(run, 15f, FontStyle.Bold);
          break;
        case Tags_Type.h5:
          SetFont(run, 13f, FontStyle.Bold);
          break;
        case Tags_Type.h6:
          SetFont(run, 11f, FontStyle.Bold);
          break;
        case Tags_Type.p:
          SetFont(run, 0.0f, FontStyle.Regular);
          break;
        case Tags_Type.b:
          SetFont(run, 0.0f, FontStyle.Bold);
          break;
        case Tags_Type.u:
          SetFont(run, 0.0f, FontStyle.Underline);
          break;
        case Tags_Type.big:
          SetFont(run, 17f, FontStyle.Bold);
          break;
        case Tags_Type.em:
          SetFont(run, 16f, FontStyle.Regular);
          break;
        case Tags_Type.i:
          SetFont(run, 0.0f, FontStyle.Italic);
          break;
        case Tags_Type.small:
          SetFont(run, 12f, FontStyle.Regular);
          break;
        case Tags_Type.strong:
          SetFont(run, 16f, FontStyle.Bold);
          break;
        case Tags_Type.bi:
          SetFont(run, 0.0f, FontStyle.Bold | FontStyle.Italic);
          break;
      }
    }

    /// <summary>
    /// Builds a replacement font based on whichever font type the run holds. A size of 0 means the
    /// current font's size is used.
    /// </summary>
    private static void SetFont(TextRun3 run, float size, FontStyle style)
    {
      PdfTrueTypeFont pdfTrueTypeFont = null;
      PdfFont pdfFont = null;
      PdfCjkStandardFont pdfCjkStandardFont = null;
      if (run.lzb() is PdfTrueTypeFont)
      {
        pdfTrueTypeFont = run.lzb() as PdfTrueTypeFont;
        if (size == 0.0f)
          size = pdfTrueTypeFont.Size;
        // Without a font file the family name is used; otherwise the FontFile string is passed as
        // the family name.
        if (string.IsNullOrEmpty(pdfTrueTypeFont.FontFile))
          run.lyz(new PdfTrueTypeFont(new System.Drawing.Font(pdfTrueTypeFont.Name, size, style), true));
        else
          run.lyz(new PdfTrueTypeFont(new System.Drawing.Font(pdfTrueTypeFont.FontFile, size, style), true));
      }
      if (run.lzb() is PdfFont)
      {
        pdfFont = run.lzb() as PdfFont;
        if (size == 0.0f)
          size = pdfFont.Size;
        // Only single Bold, Italic or Underline styles match a case. With Regular or combined
        // styles, a PdfFont keeps its font and size.
        switch (style)
        {
          case FontStyle.Bold:
            run.lyz(new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Bold));
            break;
          case FontStyle.Italic:
            run.lyz(new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Italic));
            break;
          case FontStyle.Underline:
            run.lyz(new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Underline));
            break;
        }
      }
      if (run.lzb() is PdfCjkStandardFont)
      {
        pdfCjkStandardFont = run.lzb() as PdfCjkStandardFont;
        if (size == 0.0f)
          size = pdfCjkStandardFont.Size;
        switch (style)
        {
          case FontStyle.Bold:
            run.lyz(new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Bold));
            break;
          case FontStyle.Italic:
            run.lyz(new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Italic));
            break;
          case FontStyle.Underline:
            run.lyz(new PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, PdfFontStyle.Underline));
            break;
        }
      }
    }

    /// <summary>
    /// Passes the current point to run.lyz, then returns a point moved right by the measured width
    /// of lza(); for example, (10,5) with a 40-wide string gives (50,5).
    /// </summary>
    private static PointF PlaceRun(TextRun3 run, PointF position)
    {
      run.lyz(position);
      position = new PointF(position.X + run.lzb().MeasureString(run.lza()).Width, position.Y);
      return position;
    }

    static HtmlRunParser() => runs = new List<TextRun3>();
}
