/*
 * Splits a flat markup string into a list of TextRun3 segments laid out left to right on one
 * baseline. ParseMarkup walks the string, sending each run that starts at '<' to ParseTaggedRun
 * and turning plain text into an untagged run. Each run gets its tag from ApplyTag and its font
 * from ApplyTagStyle and BuildStyleFont. MeasureRun then fixes the run's location and moves the
 * pen by its width. All runs are collected in one static list that every call clears and reuses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Annotations;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;


internal class HtmlRunParser
{
    /// <summary>
    /// Shared by every call: ParseMarkup clears it on entry and returns this same instance, so a
    /// later call empties and refills the list an earlier caller holds.
    /// </summary>
    private static List<TextRun3> m_totalSegments;
    /// <summary>
    /// Tag-name lookup built on the first ApplyTag call and kept for the life of the process.
    /// </summary>
    private static Dictionary<string, int> m_tagIndexes;

    static HtmlRunParser()
    {
        m_totalSegments = new List<TextRun3>();
    }

    /// <summary>
    /// Loops until no '&lt;' remains. A tag at position 0 is handled by ParseTaggedRun. Text before
    /// a '&lt;' becomes a plain run and is cut off, so the next pass sees the tag at position 0.
    /// When IndexOf returns -1, the whole remainder becomes the last run and the loop ends.
    /// </summary>
    internal static List<TextRun3> ParseMarkup(string content, PointF currPoint, PdfFontBase defaultFont)
    {
        m_totalSegments.Clear();
        // Trimming here means a leading tag is found at index 0 even if whitespace comes before
        // it.
        content = content.Trim();
        int index = 0;

        while (index >= 0)
        {
            index = content.IndexOf('<');
            if (index == 0)
            {
                currPoint = ParseTaggedRun(ref content, index, currPoint, defaultFont);
                continue;
            }

            TextRun3 src = new TextRun3();
            // Plain runs go through the same tag lookup as tagged ones, with a fixed key from
            // Pdf3DActivation.b, so their tag and style come from that entry.
            ApplyTag(src, Pdf3DActivation.b("", 8));
            src.Font = defaultFont;
            ApplyTagStyle(src);
            if (index > 0)
            {
                src.Content = content.Substring(0, index);
            }
            else
            {
                src.Content = content;
            }

            // Each run starts where the previous one ended: the returned point is this run's start
            // plus its measured width.
            currPoint = MeasureRun(src, currPoint);
            m_totalSegments.Add(src);

            if (index > 0)
            {
                // After a plain run whose text ends in ' ', the pen moves further by the width of
                // the Pdf3DActivation.b string in the run's font.
                if (src.Content != null && src.Content.Length > 0 && src.Content[src.Content.Length - 1] == ' ')
                {
                    currPoint.X += src.Font.MeasureString(Pdf3DActivation.b("", 8)).Width;
                }

                // Only done when a tag follows; for the final run (index -1) the content is left
                // as is, and the loop exits.
                content = content.Substring(index, content.Length - index);
            }
        }

        return m_totalSegments;
    }

    /// <summary>
    /// For "&lt;b&gt;Hi&lt;/b&gt; rest", end is 3, so tag is "&lt;b&gt;" and content becomes
    /// "Hi&lt;/b&gt; rest". The run text is then "Hi". The second end is 6, which skips
    /// "&lt;/b&gt;" and leaves " rest". The closing tag's name is never compared with the opening
    /// one. Any text after a nested '&lt;' is left for ParseMarkup's next pass. The caller always
    /// passes 0 as index.
    /// </summary>
    private static PointF ParseTaggedRun(ref string content, int index, PointF currPoint, PdfFontBase defaultFont)
    {
        TextRun3 src = new TextRun3();
        int end = content.IndexOf('>') + 1;
        string tag = content.Substring(index, end);
        ApplyTag(src, tag);
        content = content.Substring(end, content.Length - end);
        index = content.IndexOf('<');
        src.Content = content.Substring(0, index);
        src.Font = defaultFont;
        ApplyTagStyle(src);
        currPoint = MeasureRun(src, currPoint);
        end = content.IndexOf('>') + 1;
        m_totalSegments.Add(src);
        content = content.Substring(end, content.Length - end);
        return currPoint;
    }

    /// <summary>
    /// Removes '&lt;', '&gt;' and spaces from both ends and lowercases the result, so "&lt;Foo
    /// &gt;" is looked up as "foo". Keys not in the table leave src.Tag unchanged.
    /// </summary>
    private static void ApplyTag(TextRun3 src, string tag)
    {
        tag = tag.Trim(new char[] { '<', '>', ' ' });
        string key = tag.ToLower();

        if (m_tagIndexes == null)
        {
            // Sixteen entries map keys to the indices 0 to 15 that the switch below turns into
            // Tags_Type values.
            Dictionary<string, int> tagIndexes = new Dictionary<string, int>(16);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 0);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 1);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 2);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 3);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 4);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 5);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 6);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 7);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 8);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 9);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 10);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 11);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 12);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 13);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 14);
            tagIndexes.Add(Pdf3DActivation.b("", 15), 15);
            m_tagIndexes = tagIndexes;
        }

        int tagIndex;
        if (!m_tagIndexes.TryGetValue(key, out tagIndex))
        {
            return;
        }

        switch (tagIndex)
        {
            case 0:
                src.Tag = Tags_Type.text;
                break;
            case 1:
                src.Tag = Tags_Type.label;
                break;
            case 2:
                src.Tag = Tags_Type.a;
                break;
            case 3:
                src.Tag = Tags_Type.h1;
                break;
            case 4:
                src.Tag = Tags_Type.h2;
                break;
            case 5:
                src.Tag = Tags_Type.h3;
                break;
            case 6:
                src.Tag = Tags_Type.h4;
                break;
            case 7:
                src.Tag = Tags_Type.h5;
                break;
            case 8:
                src.Tag = Tags_Type.h6;
                break;
            case 9:
                src.Tag = Tags_Type.p;
                break;
            case 10:
                src.Tag = Tags_Type.b;
                break;
            case 11:
                src.Tag = Tags_Type.b;
                break;
            case 12:
                src.Tag = Tags_Type.em;
                break;
            case 13:
                src.Tag = Tags_Type.i;
                break;
            case 14:
                src.Tag = Tags_Type.small;
                break;
            case 15:
                src.Tag = Tags_Type.strong;
                break;
        }
    }

    /// <summary>
    /// Turns the run's tag into a font change. A size of 0 keeps the current size, so a, p, b and i
    /// change only the style, while headings set fixed sizes from 32 down to 11. Runs tagged text
    /// or label keep the default font.
    /// </summary>
    private static void ApplyTagStyle(TextRun3 src)
    {
        switch (src.Tag)
        {
            case Tags_Type.text:
            case Tags_Type.label:
                break;
            case Tags_Type.a:
                BuildStyleFont(src, 0f, FontStyle.Underline);
                break;
            case Tags_Type.h1:
                BuildStyleFont(src, 32f, FontStyle.Bold);
                break;
            case Tags_Type.h2:
                BuildStyleFont(src, 23f, FontStyle.Bold);
                break;
            case Tags_Type.h3:
                BuildStyleFont(src, 19f, FontStyle.Bold);
                break;
            case Tags_Type.h4:
                BuildStyleFont(src, 15f, FontStyle.Bold);
                break;
            case Tags_Type.h5:
                BuildStyleFont(src, 13f, FontStyle.Bold);
                break;
            case Tags_Type.h6:
                BuildStyleFont(src, 11f, FontStyle.Bold);
                break;
            case Tags_Type.p:
                BuildStyleFont(src, 0f, FontStyle.Regular);
                break;
            case Tags_Type.b:
                BuildStyleFont(src, 0f, FontStyle.Bold);
                break;
            case Tags_Type.u:
                BuildStyleFont(src, 0f, FontStyle.Underline);
                break;
            case Tags_Type.big:
                BuildStyleFont(src, 17f, FontStyle.Bold);
                break;
            case Tags_Type.em:
                BuildStyleFont(src, 16f, FontStyle.Regular);
                break;
            case Tags_Type.i:
                BuildStyleFont(src, 0f, FontStyle.Italic);
                break;
            case Tags_Type.small:
                BuildStyleFont(src, 12f, FontStyle.Regular);
                break;
            case Tags_Type.strong:
                BuildStyleFont(src, 16f, FontStyle.Bold);
                break;
        }
    }

    /// <summary>
    /// The three type checks run one after another, each on src.Font as left by the branch before
    /// it. A zero size is first replaced by the current font's size.
    /// </summary>
    private static void BuildStyleFont(TextRun3 src, float size, FontStyle style)
    {
        if (src.Font is PdfTrueTypeFont)
        {
            PdfTrueTypeFont trueTypeFont = src.Font as PdfTrueTypeFont;
            if (size == 0f)
            {
                size = trueTypeFont.Size;
            }

            // FontFile, when set, is passed as the first Font argument in place of Name; both
            // branches build a new TrueType font with the requested style.
            if (string.IsNullOrEmpty(trueTypeFont.FontFile))
            {
                src.Font = new PdfTrueTypeFont(new Font(trueTypeFont.Name, size, style), true);
            }
            else
            {
                src.Font = new PdfTrueTypeFont(new Font(trueTypeFont.FontFile, size, style), true);
            }
        }

        if (src.Font is PdfFont)
        {
            PdfFont pdfFont = src.Font as PdfFont;
            if (size == 0f)
            {
                size = pdfFont.Size;
            }

            // FontStyle.Regular matches no case. For these fonts that means a Regular request,
            // such as em or small, leaves both the font and the given size unchanged.
            switch (style)
            {
                case FontStyle.Bold:
                    src.Font = new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Bold);
                    break;
                case FontStyle.Italic:
                    src.Font = new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Italic);
                    break;
                case FontStyle.Underline:
                    src.Font = new PdfFont(pdfFont.FontFamily, size, PdfFontStyle.Underline);
                    break;
            }
        }

        if (src.Font is PdfCjkStandardFont)
        {
            PdfCjkStandardFont cjkFont = src.Font as PdfCjkStandardFont;
            if (size == 0f)
            {
                size = cjkFont.Size;
            }

            switch (style)
            {
                case FontStyle.Bold:
                    src.Font = new PdfCjkStandardFont(cjkFont.FontFamily, size, PdfFontStyle.Bold);
                    break;
                case FontStyle.Italic:
                    src.Font = new PdfCjkStandardFont(cjkFont.FontFamily, size, PdfFontStyle.Italic);
                    break;
                case FontStyle.Underline:
                    src.Font = new PdfCjkStandardFont(cjkFont.FontFamily, size, PdfFontStyle.Underline);
                    break;
            }
        }
    }

    /// <summary>
    /// Records the start point on the run and returns the point just after its measured width. Y
    /// never changes, so runs are never wrapped onto a new line.
    /// </summary>
    private static PointF MeasureRun(TextRun3 src, PointF currPoint)
    {
        src.Location = currPoint;
        SizeF textSize = src.Font.MeasureString(src.Content);
        PointF nextPoint = new PointF(currPoint.X + textSize.Width, currPoint.Y);
        return nextPoint;
    }
}
