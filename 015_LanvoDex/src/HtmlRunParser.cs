/*
 * Splits a simple HTML fragment into styled text runs laid out left to right along one line.
 * ParseHtml walks the string, turning text that comes before a tag into a plain run and handing
 * each tag to ReadTagAndContent. ReadTagAndContent reads one opening tag (or two directly nested
 * ones), the text up to the next tag, and the closing tag. ParseTag maps a tag name through
 * ActionCodeTable.aorb to a Tags_Type, ParseContent turns that type into a size and style, and
 * ApplyFont swaps the run's font. CalculateCoordinate then places each run and returns the X just
 * after it; every run lands in one static list that each ParseHtml call clears and returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.HtmlToPdf;
using LanvoDex.Graphics;

class HtmlRunParser
{

    #region fields
    
    /// <summary>
    /// The tags.
    /// </summary>
    private static System.Collections.Generic.List<TextRun2> runs = new System.Collections.Generic.List<TextRun2>();
    #endregion

    internal static System.Collections.Generic.List<TextRun2> ParseHtml(string html, System.Drawing.PointF position, LanvoDex.Graphics.PdfFontBase 
font)
    {
      TextRun2 run;
      int index;
      System.Drawing.SizeF size;
      // The returned list is this same static instance, so a list returned by an earlier call is
      // emptied and refilled here.
      runs.Clear();
      // The string is trimmed only once; text after a closing tag keeps its leading space, so
      // "<b>x</b> rest" ends with a plain run " rest".
      html = html.Trim();
      index = 0;
      // The else branch leaves index at 0, so the loop ends only when the branch below finds no
      // '<' left and index is -1.
      while (index >= 0)
      {
        index = html.IndexOf('<');
        // index > 0 means text precedes the next tag; -1 means no tag remains and the whole rest
        // becomes one final run.
        if (index != 0)
        {
          run = new TextRun2();
          // The run's Tag becomes whatever aorb holds for "div"; if that key is absent, Tag keeps
          // the value TextRun2 was constructed with.
          ParseTag(run, "div");
          run.Font = font;
          // run.Font must be set first, because ApplyFont builds the styled font from the current
          // run.Font.
          ParseContent(run);
          if (index > 0)
          {
            run.Text = html.Substring(0, index);
          }
          else
          {
            run.Text = html;
          }
          // Measuring happens after ParseContent, so the width uses the final styled font.
          position = CalculateCoordinate(run, position);
          runs.Add(run);
          if (index > 0)
          {
            if (run.Text != null && run.Text.Length > 0)
            {
              // A run ending in a space gets an extra gap equal to the measured width of the
              // string "div" in the run's font.
              if (run.Text[run.Text.Length - 1] == ' ')
              {
                float x = position.X;
                size = run.Font.MeasureString("div");
                position.X = x + size.Width;
              }
            }
            // Cutting html to start at '<' makes the next pass find index 0 and take the tag
            // branch.
            html = html.Substring(index, html.Length - index);
          }
        }
        else
        {
          position = ReadTagAndContent(ref html, index, position, font);
        }
      }
      return runs;
    }

    /// <summary>
    /// Reads the tag and the content
    /// </summary>
    /// <param name="html">The HTML string</param>
    /// <param name="index">The index</param>
    /// <param name="point">The start coordinate</param>
    /// <param name="font">The font</param>
    private static System.Drawing.PointF ReadTagAndContent(ref string html, int index, System.Drawing.PointF point, LanvoDex.Graphics.PdfFontBase 
font)
    {
        // Entered with index 0 and html starting at a tag. Example "<b><i>hi</i></b> x": outer b,
        // inner i, text "hi", both closing tags consumed, html left as " x", and the returned
        // point is X plus the width of "hi".
        bool nested = false;
        TextRun2 run = new TextRun2();
        // end is one past the first '>', so for "<b>hi</b>" the tag read is "<b>" and end is 3.
        int end = html.IndexOf('>') + 1;
        string tag = html.Substring(index, end);
        ParseTag(run, tag);
        html = html.Substring(end, html.Length - end);
        index = html.IndexOf('<');
        // With no further '<' no run is added; the text stays in html and the caller's next pass
        // turns it into a plain run.
        if (index < 0)
        {
            return point;
        }
        // A '<' right after the opening tag is treated as a second, nested opening tag applied to
        // the same run.
        if (index == 0)
        {
            nested = true;
            LanvoDex.HtmlToPdf.Tags_Type outerTag = run.Tag;
            end = html.IndexOf('>') + 1;
            tag = html.Substring(index, end);
            // The inner tag overwrites run.Tag only when its name is found in aorb; otherwise the
            // outer tag stays.
            ParseTag(run, tag);
            html = html.Substring(end, html.Length - end);
            index = html.IndexOf('<');
            String combined = ((Object)outerTag).ToString() + ((Object)run.Tag).ToString();
            // Both outer and inner tags resolving to b gives bi, which ParseContent renders as
            // Bold|Italic.
            if (combined == "bb")
            {
                run.Tag = LanvoDex.HtmlToPdf.Tags_Type.bi;
            }
        }
        // The text must be followed by '<'; in the nested path index can be -1, and Substring(0,
        // -1) throws ArgumentOutOfRangeException.
        run.Text = html.Substring(0, index);
        run.Font = font;
        ParseContent(run);
        point = CalculateCoordinate(run, point);
        end = html.IndexOf('>') + 1;
        // For remaining html "hi</i></b>", index is 2 and end is 6, giving closing "</i>";
        // splitting on '<' and '>' yields "", "/i", "", so parts[1] is "/i".
        string closing = html.Substring(index, end - index);
        string[] parts = closing.Split(new char[]{'<', '>'});
        closing = parts[1];
        // Only "/div" is removed, so "</div>" becomes an empty name while "</b>" stays "/b".
        closing = closing.Replace("/div", "");
        // The closing name keeps its slash while the enum name has none, e.g. "/b" against "b".
        if (closing != ((Object)run.Tag).ToString() && !nested)
        {
            // end 0 marks the run as rejected for the steps below.
            end = 0;
        }
        if (nested)
        {
            // Drops the inner closing tag, then end points one past the outer closing tag's '>'.
            html = html.Substring(end, html.Length - end);
            end = html.IndexOf('>') + 1;
        }
        if (end == 0)
        {
            point = PointF.Empty;
        }
        else
        {
            runs.Add(run);
        }
        html = html.Substring(end, html.Length - end);
        html.Trim();
        return point;
    }

    /// <summary>
    /// Parses the tag.
    /// </summary>
    /// <param name="run">The run</param>
    /// <param name="tag">The tag</param>
    private static void ParseTag(TextRun2 run, string tag)
    {
        // "<h1 >" becomes "h1"; the name is lowercased before the lookup.
        tag = tag.Trim(new char[]{'<', '>', ' '});
        string key;
        int tagIndex;
        // If the name is missing from aorb, or maps to a code outside 0 to 15, run.Tag is left
        // unchanged.
        if ((key = tag.ToLower()) != null && ActionCodeTable.aorb != null && ActionCodeTable.aorb.TryGetValue(key, out tagIndex))
        {
            switch (tagIndex)
            {
                case 0:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.text;
                    break;
                case 1:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.label;
                    break;
                case 2:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.a;
                    break;
                case 3:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.h1;
                    break;
                case 4:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.h2;
                    break;
                case 5:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.h3;
                    break;
                case 6:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.h4;
                    break;
                case 7:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.h5;
                    break;
                case 8:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.h6;
                    break;
                case 9:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.p;
                    break;
                case 10:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.b;
                    break;
                // Codes 10 and 11 both map to b.
                case 11:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.b;
                    break;
                case 12:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.em;
                    break;
                case 13:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.i;
                    break;
                case 14:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.small;
                    break;
                case 15:
                    run.Tag = LanvoDex.HtmlToPdf.Tags_Type.strong;
                    break;
            }
        }
      }

    /// <summary>
    /// Parses the content
    /// </summary>
    /// <param name="content">The content</param>
    private static void ParseContent(TextRun2 content)
    {
        // A size of 0 tells ApplyFont to keep the current size; text, label and any type not
        // listed leave the font unchanged.
        switch (content.Tag)
        {
            case LanvoDex.HtmlToPdf.Tags_Type.text:
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.a:
                ApplyFont(content, 0.0f, System.Drawing.FontStyle.Underline);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.b:
                ApplyFont(content, 0.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.big:
                ApplyFont(content, 17.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.em:
                ApplyFont(content, 16.0f, System.Drawing.FontStyle.Regular);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h1:
                ApplyFont(content, 32.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h2:
                ApplyFont(content, 23.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h3:
                ApplyFont(content, 19.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h4:
                ApplyFont(content, 15.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h5:
                ApplyFont(content, 13.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h6:
                ApplyFont(content, 11.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.p:
                ApplyFont(content, 0.0f, System.Drawing.FontStyle.Regular);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.u:
                ApplyFont(content, 0.0f, System.Drawing.FontStyle.Underline);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.i:
                ApplyFont(content, 0.0f, System.Drawing.FontStyle.Italic);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.small:
                ApplyFont(content, 12.0f, System.Drawing.FontStyle.Regular);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.strong:
                ApplyFont(content, 16.0f, System.Drawing.FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.bi:
                ApplyFont(content, 0.0f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.label:
                break;
        }
    }

    private static void ApplyFont(TextRun2 run, float size, System.Drawing.FontStyle style)
    {
        // The three checks are separate ifs, each testing run.Font as it stands after any earlier
        // replacement; the TrueType branch honours any style combination, including Bold|Italic.
        if (run.Font is LanvoDex.Graphics.PdfTrueTypeFont)
        {
            LanvoDex.Graphics.PdfTrueTypeFont trueTypeFont = run.Font as LanvoDex.Graphics.PdfTrueTypeFont;
            if (size == 0.0f)
            {
                size = trueTypeFont.Size;
            }
            // The System.Drawing.Font is built from FontFile when one is set, otherwise from the
            // font Name.
            if (string.IsNullOrEmpty(trueTypeFont.FontFile))
            {
                run.Font = new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(trueTypeFont.Name, size, style), true);
            }
            else
            {
                run.Font = new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(trueTypeFont.FontFile, size, style), true);
            }
        }
        if (run.Font is LanvoDex.Graphics.PdfFont)
        {
            LanvoDex.Graphics.PdfFont standardFont = run.Font as LanvoDex.Graphics.PdfFont;
            if (size == 0.0f)
            {
                size = standardFont.Size;
            }
            // Only a single Bold, Italic or Underline style is mapped; Regular or Bold|Italic
            // leaves the standard font untouched, size included, so p, em, small and bi do nothing
            // here.
            switch (style)
            {
                case System.Drawing.FontStyle.Bold:
                    run.Font = new LanvoDex.Graphics.PdfFont(standardFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Bold);
                    break;
                case System.Drawing.FontStyle.Italic:
                    run.Font = new LanvoDex.Graphics.PdfFont(standardFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Italic);
                    break;
                case System.Drawing.FontStyle.Underline:
                    run.Font = new LanvoDex.Graphics.PdfFont(standardFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Underline);
                    break;
            }
        }
        if (run.Font is LanvoDex.Graphics.PdfCjkStandardFont)
        {
            LanvoDex.Graphics.PdfCjkStandardFont cjkFont = run.Font as LanvoDex.Graphics.PdfCjkStandardFont;
            if (size == 0.0f)
            {
                size = cjkFont.Size;
            }
            // Same mapping as for standard fonts: Regular or combined styles leave the CJK font,
            // and its size, unchanged.
            switch (style)
            {
                case System.Drawing.FontStyle.Bold:
                    run.Font = new LanvoDex.Graphics.PdfCjkStandardFont(cjkFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Bold);
                    break;
                case System.Drawing.FontStyle.Italic:
                    run.Font = new LanvoDex.Graphics.PdfCjkStandardFont(cjkFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Italic);
                    break;
                case System.Drawing.FontStyle.Underline:
                    run.Font = new LanvoDex.Graphics.PdfCjkStandardFont(cjkFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Underline);
                    break;
            }
        }
    }

    /// <summary>
    /// Calculates the coordinate of
    /// the specified tag.
    /// </summary>
    /// <param name="tag">The tag</param>
    /// <param name="point">The start coordinate of
    /// the tag</param>
    private static System.Drawing.PointF CalculateCoordinate(TextRun2 tag, System.Drawing.PointF point)
    {
        // Y never changes, so runs never wrap; point (10, 5) with a text width of 30 returns (40,
        // 5).
        tag.Position = point;
        System.Drawing.SizeF size = tag.Font.MeasureString(tag.Text);
        return new System.Drawing.PointF(point.X + size.Width, point.Y);
    }
}
