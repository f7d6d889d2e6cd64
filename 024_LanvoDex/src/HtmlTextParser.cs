/*
 * Splits a string of simple HTML into a flat list of styled text runs laid out left to right on
 * one line. ParseHtml walks the input, making a run for each stretch of plain text and handing
 * each leading '<' to ParseElement, which reads an opening tag, its text and its closing tag.
 * SetTagType maps a tag name to a Tags_Type, and ApplyTagFont with SetFont derives the run's font
 * from that type. AdvancePosition stamps each run with the current point and moves X by the
 * measured text width. All runs collect in one static list shared by these methods, so calls must
 * not overlap.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using LanvoDex.HtmlToPdf;
using System.Drawing;
using LanvoDex.Actions;

internal class HtmlTextParser
{
    /// <summary>
    /// Shared result list. ParseHtml clears it on entry and returns this same instance, so a later
    /// call empties the list an earlier caller still holds.
    /// </summary>
    private static List<TextRun> runs = new List<TextRun>();
    
    /// <summary>
    /// Loops until no '&lt;' remains. Text before a tag becomes a run in the base font's plain
    /// style, and a leading tag is consumed by ParseElement, which shortens html through ref. X
    /// grows with each run, while Y stays as passed in.
    /// </summary>
    internal static List<TextRun> ParseHtml(string html, PointF position, PdfFontBase font)
    {
        TextRun temptag = null;
        int iStart;
        
        runs.Clear();
        html = html.Trim();
        iStart = 0;
        do
        {
            iStart = html.IndexOf('<');
            // Covers both text before a tag (iStart > 0) and text with no tag left (iStart == -1).
            // The latter takes the whole remainder and ends the loop through the while test.
            if (iStart != 0)
            {
                temptag = new TextRun();
                SetTagType(temptag, PdfNamedAction.b("", 14));
                temptag.mae(font);
                ApplyTagFont(temptag);
                if (iStart > 0)
                    temptag.mae(html.Substring(0, iStart));
                else
                    temptag.mae(html);
                position = AdvancePosition(temptag, position);
                runs.Add(temptag);
                if (iStart > 0)
                {
                    // A trailing space on the run adds to X an extra width measured from the
                    // string b returns, before the next run starts.
                    if (temptag.maf() != null && temptag.maf().Length > 0 && temptag.maf()[temptag.maf().Length - 1] == ' ')
                    {
                        position.X += temptag.mag().MeasureString(PdfNamedAction.b("\0", 14)).Width;
                    }
                    // Drop the emitted text so the next pass sees '<' at index 0 and goes to
                    // ParseElement.
                    html = html.Substring(iStart, html.Length - iStart);
                }
            }
            else
            {
                position = ParseElement(ref html, iStart, position, font);
            }
        }
        while (iStart >= 0);
        return runs;
    }
    
    /// <summary>
    /// Reads one element from the start of html: an opening tag, possibly a second opening tag
    /// right after it, the text up to the next '&lt;', and the closing tag or tags. On return html
    /// has been advanced through ref past what was consumed. With '&lt;b&gt;text' and no later
    /// '&lt;', only the tag is consumed and position comes back unchanged; ParseHtml's next pass
    /// then emits 'text' as a plain run.
    /// </summary>
    private static PointF ParseElement(ref string html, int iStart, PointF position, PdfFontBase font)
    {
        bool bm = false;
        TextRun temptag = new TextRun();
        // Index just past the first '>', which is also the opening tag's length because ParseHtml
        // only calls this with iStart 0.
        int iEnd = html.IndexOf('>') + 1;
        string tag2;
        LanvoDex.HtmlToPdf.Tags_Type tt_i;
        string tag = html.Substring(iStart, iEnd);
        SetTagType(temptag, tag);
        html = html.Substring(iEnd, html.Length - iEnd);
        iStart = html.IndexOf('<');
        if (iStart < 0)
        {
            return position;
        }
        // A second tag directly after the first marks nesting (bm). The run takes the inner tag's
        // type, unless the two type names joined match a combination from b, in which case it
        // becomes bi, which ApplyTagFont renders bold and italic.
        if (iStart == 0)
        {
            bm = true;
            tt_i = temptag.mae();
            iEnd = html.IndexOf('>') + 1;
            tag = html.Substring(iStart, iEnd);
            SetTagType(temptag, tag);
            html = html.Substring(iEnd, html.Length - iEnd);
            iStart = html.IndexOf('<');
            string ebc = tt_i.ToString() + temptag.mae().ToString();
            if (ebc == PdfNamedAction.b("ЖЦКЗЙ", 12) || ebc == PdfNamedAction.b("ЖЦКЗЙ", 12))
            {
                temptag.mae(Tags_Type.bi);
            }
        }
        temptag.mae(html.Substring(0, iStart));
        temptag.mae(font);
        ApplyTagFont(temptag);
        position = AdvancePosition(temptag, position);
        iEnd = html.IndexOf('>') + 1;
        // Takes the text between '<' and '>' of the tag that follows the run, for example '/b' for
        // '</b>', then removes the sequence b returns before comparing it with the run's type
        // name.
        tag2 = html.Substring(iStart, iEnd - iStart).Split(new char[] { '<', '>' })[1];
        tag2 = tag2.Replace(PdfNamedAction.b("\0", 12), "");
        // For a non-nested element whose closing tag does not match the run's type, iEnd becomes
        // 0. The run is then not added, the returned position is (0,0), and html keeps that tag
        // for the next pass.
        if (tag2 != temptag.mae().ToString() && !bm)
        {
            iEnd = 0;
        }
        // Nested case: skip the first closing tag, then point iEnd past the second so both are
        // consumed below.
        if (bm)
        {
            html = html.Substring(iEnd, html.Length - iEnd);
            iEnd = html.IndexOf('>') + 1;
        }
        if (iEnd != 0)
        {
            runs.Add(temptag);
        }
        else
        {
            position = PointF.Empty;
        }
        // Cut html past the consumed closing tag or tags; with iEnd 0 nothing is removed.
        html = html.Substring(iEnd, html.Length - iEnd);
        html.Trim();
        return position;
    }
    
    /// <summary>
    /// Trims '&lt;', '&gt;' and spaces and lowercases the name, so '&lt;H1 &gt;' is looked up as
    /// 'h1'. The lookup table is built once into ActionNameTable.athm and reused by later calls. A
    /// name not in it returns without touching the run, leaving its type as it was.
    /// </summary>
    private static void SetTagType(TextRun run, string tag)
    {
        tag = tag.Trim(new char[] { '<', '>', ' ' });
        string lowerTag = tag.ToLower();
        int index;
        if (ActionNameTable.athm == null)
        {
            Dictionary<string, int> a = new Dictionary<string, int>(16);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 0);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 1);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 2);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 3);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 4);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 5);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 6);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 7);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 8);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 9);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 10);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 11);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 12);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 13);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 14);
            a.Add(PdfNamedAction.b("ЖЦКЗЙ", 9), 15);
            ActionNameTable.athm = a;
        }
        if (!ActionNameTable.athm.TryGetValue(lowerTag, out index))
        {
            return;
        }
        switch (index)
        {
            case 0:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.text);
                break;
            case 1:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.label);
                break;
            case 2:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.a);
                break;
            case 3:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.h1);
                break;
            case 4:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.h2);
                break;
            case 5:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.h3);
                break;
            case 6:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.h4);
                break;
            case 7:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.h5);
                break;
            case 8:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.h6);
                break;
            case 9:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.p);
                break;
            // Indices 10 and 11 both yield Tags_Type.b.
            case 10:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.b);
                break;
            case 11:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.b);
                break;
            case 12:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.em);
                break;
            case 13:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.i);
                break;
            case 14:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.small);
                break;
            case 15:
                run.mae(LanvoDex.HtmlToPdf.Tags_Type.strong);
                break;
        }
    }
    
    /// <summary>
    /// A size of 0 passed to SetFont keeps the current font size, so only the style changes. Text
    /// and label keep the font set earlier. Heading sizes fall from 32 for h1 to 11 for h6.
    /// </summary>
    private static void ApplyTagFont(TextRun run)
    {
        switch (run.mae())
        {
            case LanvoDex.HtmlToPdf.Tags_Type.text:
            case LanvoDex.HtmlToPdf.Tags_Type.label:
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.a:
                SetFont(run, 0, FontStyle.Underline);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h1:
                SetFont(run, 32, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h2:
                SetFont(run, 23, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h3:
                SetFont(run, 19, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h4:
                SetFont(run, 15, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h5:
                SetFont(run, 13, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.h6:
                SetFont(run, 11, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.p:
                SetFont(run, 0, FontStyle.Regular);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.b:
                SetFont(run, 0, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.bi:
                SetFont(run, 0, FontStyle.Bold | FontStyle.Italic);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.big:
                SetFont(run, 17, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.em:
                SetFont(run, 16, FontStyle.Regular);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.i:
                SetFont(run, 0, FontStyle.Italic);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.small:
                SetFont(run, 12, FontStyle.Regular);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.strong:
                SetFont(run, 16, FontStyle.Bold);
                break;
            case LanvoDex.HtmlToPdf.Tags_Type.u:
                SetFont(run, 0, FontStyle.Underline);
                break;
        }
    }
    
    /// <summary>
    /// Replaces the run's font with a new one of the same kind in the given size and style. The
    /// three type checks run in sequence, each on the font currently on the run, so a replacement
    /// made by one branch is what the next check sees.
    /// </summary>
    private static void SetFont(TextRun run, float size, FontStyle style)
    {
        if (run.mag() is LanvoDex.Graphics.PdfTrueTypeFont)
        {
            LanvoDex.Graphics.PdfTrueTypeFont p = run.mag() as LanvoDex.Graphics.PdfTrueTypeFont;
            if (size == 0)
                size = p.Size;
            // Without a font file the family name is used; otherwise the FontFile value is passed
            // as the family name to System.Drawing.Font.
            if (string.IsNullOrEmpty(p.FontFile))
                run.mae(new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(p.Name, size, style), true));
            else
                run.mae(new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(p.FontFile, size, style), true));
        }
        if (run.mag() is LanvoDex.Graphics.PdfFont)
        {
            LanvoDex.Graphics.PdfFont p = run.mag() as LanvoDex.Graphics.PdfFont;
            if (size == 0)
                size = p.Size;
            // Here and in the CJK branch below, only a single Underline, Bold or Italic style is
            // mapped. Regular, or combined Bold | Italic, matches no case and leaves the font,
            // including its size, unchanged.
            switch (style)
            {
                case FontStyle.Underline:
                    run.mae(new LanvoDex.Graphics.PdfFont(p.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Underline));
                    break;
                case FontStyle.Bold:
                    run.mae(new LanvoDex.Graphics.PdfFont(p.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Bold));
                    break;
                case FontStyle.Italic:
                    run.mae(new LanvoDex.Graphics.PdfFont(p.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Italic));
                    break;
            }
        }
        if (run.mag() is LanvoDex.Graphics.PdfCjkStandardFont)
        {
            LanvoDex.Graphics.PdfCjkStandardFont p = run.mag() as LanvoDex.Graphics.PdfCjkStandardFont;
            if (size == 0)
                size = p.Size;
            switch (style)
            {
                case FontStyle.Underline:
                    run.mae(new LanvoDex.Graphics.PdfCjkStandardFont(p.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Underline));
                    break;
                case FontStyle.Bold:
                    run.mae(new LanvoDex.Graphics.PdfCjkStandardFont(p.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Bold));
                    break;
                case FontStyle.Italic:
                    run.mae(new LanvoDex.Graphics.PdfCjkStandardFont(p.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Italic));
                    break;
            }
        }
    }
    
    /// <summary>
    /// Records the run's start point, measures its text with its own font and returns the point
    /// moved right by that width. From (10, 20) with a width of 35 the result is (45, 20).
    /// </summary>
    private static System.Drawing.PointF AdvancePosition(TextRun run, System.Drawing.PointF position)
    {
        run.mae(position);
        SizeF strsz = run.mag().MeasureString(run.maf());
        position = new PointF(position.X + strsz.Width, position.Y);
        return position;
    }
}
