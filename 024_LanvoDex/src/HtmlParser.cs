/// <summary>
/// Splits a simple HTML string into a flat list of styled text runs, each holding a tag type, a
/// font derived from the base font, its text and a start point, laid out left to right along one
/// line. ParseHtml walks the input: segments that start with a tag go to ParseTag, and it wraps
/// plain text itself. Both paths run SetTagType, then ApplyTagFont (through SetFont), then
/// MeasureTag, which records the start point and returns it moved right by the measured width. The
/// result list is a static field cleared at the start of each ParseHtml, so every call returns the
/// same list instance and the next call overwrites it.
/// </summary>
internal class HtmlParser {
    private static System.Collections.Generic.List<HtmlTagState> tagStates = new System.Collections.Generic.List<HtmlTagState>();

    /// <summary>
    /// The current point is threaded through every run: each helper returns the point where the
    /// next run starts. When no '&lt;' is left (index -1), the whole remainder becomes one text run
    /// and the loop ends. Nothing is removed from html in that case, so the loop relies on that
    /// exit.
    /// </summary>
    internal static System.Collections.Generic.List<HtmlTagState> ParseHtml(string html, System.Drawing.PointF location, LanvoDex.Graphics.PdfFontBase font) {
        tagStates.Clear();
        html = html.Trim();
        int index = 0;
        do {
            index = html.IndexOf('<');
            if (index == 0) {
                // ParseTag removes what it consumes from html through the ref parameter, so the
                // next pass searches the shortened string.
                location = ParseTag(ref html, index, location, font);
            } else {
                HtmlTagState tagState = new HtmlTagState();
                // The plain run's type comes from a fixed keyword looked up by SetTagType; if the
                // keyword is not in the table, TagType keeps its default.
                SetTagType(tagState, LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 1));
                tagState.Font = font;
                ApplyTagFont(tagState);
                // Text runs up to the next tag, or to the end of the input when there is no
                // further '<'.
                if (index > 0) {
                    tagState.Text = html.Substring(0, index);
                } else {
                    tagState.Text = html;
                }
                location = MeasureTag(tagState, location);
                tagStates.Add(tagState);
                if (index > 0) {
                    // A run ending in a space moves X further by the width of a fixed string
                    // measured in the run's own font, so the next run does not butt against it.
                    if (tagState.Text != null && tagState.Text.Length > 0 && tagState.Text[tagState.Text.Length - 1] == ' ') {
                        location.X += tagState.Font.MeasureString(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 1)).Width;
                    }
                    // Dropping the consumed text leaves html starting with '<', so the next pass
                    // takes the ParseTag branch.
                    html = html.Substring(index, html.Length - index);
                }
            }
        } while (index >= 0);
        return tagStates;
    }

    /// <summary>
    /// Reads an opening tag, an optional second opening tag directly after it, the text up to the
    /// next '&lt;', and a closing tag. The run is added only when the closing tag checks out.
    /// Example: for "&lt;b&gt;Hi&lt;/b&gt; x", the tag is "&lt;b&gt;", the text is "Hi", the
    /// closing split gives "/b", and the method leaves " x" in html.
    /// </summary>
    private static System.Drawing.PointF ParseTag(ref string html, int index, System.Drawing.PointF location, LanvoDex.Graphics.PdfFontBase font) {
        bool nested = false;
        HtmlTagState tagState = new HtmlTagState();
        // The Substring(index, end) call takes end as a length, which matches only because callers
        // pass index 0.
        int end = html.IndexOf('>') + 1;
        string tag = html.Substring(index, end);
        SetTagType(tagState, tag);
        html = html.Substring(end, html.Length - end);
        index = html.IndexOf('<');
        // When nothing follows the opening tag, the tag has already been removed and no run is
        // added; the caller then treats the rest as plain text.
        if (index < 0) {
            return location;
        }
        // A second tag right after the first overwrites TagType. The outer type is kept only to
        // form the combined name checked below.
        if (index == 0) {
            nested = true;
            LanvoDex.HtmlToPdf.Tags_Type outerType = tagState.TagType;
            end = html.IndexOf('>') + 1;
            string innerTag = html.Substring(index, end);
            SetTagType(tagState, innerTag);
            html = html.Substring(end, html.Length - end);
            index = html.IndexOf('<');
            string combined = outerType.ToString() + tagState.TagType.ToString();
            // When the two enum names, joined outer first, equal a fixed string, the run becomes
            // bi, which ApplyTagFont renders bold and italic.
            if (combined == LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 7) || combined == LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 7)) {
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.bi;
            }
        }
        tagState.Text = html.Substring(0, index);
        tagState.Font = font;
        ApplyTagFont(tagState);
        location = MeasureTag(tagState, location);
        end = html.IndexOf('>') + 1;
        // Splitting "</b>" on '<' and '>' gives "", "/b", "", and element 1 holds the tag body. A
        // fixed string is then removed from it before it is compared with the type name.
        string closingTag = html.Substring(index, end - index).Split(new char[] { '<', '>' })[1];
        closingTag = closingTag.Replace(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 7), "");
        // For nested tags, the first closing tag is skipped and end is moved to the second closing
        // tag's '>'. Neither closing name is compared with the type in this case.
        if (nested) {
            html = html.Substring(end, html.Length - end);
            end = html.IndexOf('>') + 1;
        } else if (closingTag != tagState.TagType.ToString()) {
            end = 0;
        }
        // An end of 0 marks a mismatched closing tag. The point resets to the origin and the run
        // is discarded, and the Substring below leaves html unchanged.
        if (end == 0) {
            location = System.Drawing.PointF.Empty;
        } else {
            tagStates.Add(tagState);
        }
        html = html.Substring(end, html.Length - end);
        html.Trim();
        return location;
    }

    /// <summary>
    /// Strips angle brackets and spaces, lowercases the name, and maps it to a Tags_Type through a
    /// 16-entry keyword table. Names not in the table leave TagType as it was, which is how the
    /// nested case in ParseTag can keep the outer type.
    /// </summary>
    private static void SetTagType(HtmlTagState tagState, string tag) {
        tag = tag.Trim(new char[] { '<', '>', ' ' });
        string name = tag.ToLower();
        if (name == null) {
            return;
        }
        // The table is built on first use and cached in a shared static, so later calls only do
        // the lookup.
        if (KeywordTables.LookupTable011 == null) {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(16);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 0);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 1);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 2);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 3);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 4);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 5);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 6);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 7);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 8);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 9);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 10);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 11);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 12);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 13);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 14);
            dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("ѺԮڰֲԴϺϴ", 11), 15);
            KeywordTables.LookupTable011 = dictionary;
        }
        int num;
        if (!KeywordTables.LookupTable011.TryGetValue(name, out num)) {
            return;
        }
        switch (num) {
            case 0:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.text;
                break;
            case 1:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.label;
                break;
            case 2:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.a;
                break;
            case 3:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.h1;
                break;
            case 4:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.h2;
                break;
            case 5:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.h3;
                break;
            case 6:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.h4;
                break;
            case 7:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.h5;
                break;
            case 8:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.h6;
                break;
            case 9:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.p;
                break;
            case 10:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.b;
                break;
            // Table indices 10 and 11 both yield b, so two keywords share bold styling.
            case 11:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.b;
                break;
            case 12:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.em;
                break;
            case 13:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.i;
                break;
            case 14:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.small;
                break;
            case 15:
                tagState.TagType = LanvoDex.HtmlToPdf.Tags_Type.strong;
                break;
        }
    }

    /// <summary>
    /// A size of 0 tells SetFont to keep the base font's size. Text and label runs keep the base
    /// font unchanged.
    /// </summary>
    private static void ApplyTagFont(HtmlTagState tagState) {
        switch (tagState.TagType) {
            case LanvoDex.HtmlToPdf.Tags_Type.text:
            case LanvoDex.HtmlToPdf.Tags_Type.label:
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.a:
                SetFont(tagState, 0f, System.Drawing.FontStyle.Underline);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.h1:
                SetFont(tagState, 32f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.h2:
                SetFont(tagState, 23f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.h3:
                SetFont(tagState, 19f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.h4:
                SetFont(tagState, 15f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.h5:
                SetFont(tagState, 13f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.h6:
                SetFont(tagState, 11f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.p:
                SetFont(tagState, 0f, System.Drawing.FontStyle.Regular);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.b:
                SetFont(tagState, 0f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.u:
                SetFont(tagState, 0f, System.Drawing.FontStyle.Underline);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.big:
                SetFont(tagState, 17f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.em:
                SetFont(tagState, 16f, System.Drawing.FontStyle.Regular);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.i:
                SetFont(tagState, 0f, System.Drawing.FontStyle.Italic);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.small:
                SetFont(tagState, 12f, System.Drawing.FontStyle.Regular);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.strong:
                SetFont(tagState, 16f, System.Drawing.FontStyle.Bold);
                break;

            case LanvoDex.HtmlToPdf.Tags_Type.bi:
                SetFont(tagState, 0f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                break;
        }
    }

    /// <summary>
    /// Replaces tagState.Font with a new font of the same kind. The three type checks run in
    /// sequence, each against the font as it stands at that point. For PdfFont and
    /// PdfCjkStandardFont, only a lone Bold, Italic or Underline style builds a new font; Regular
    /// or combined styles leave the font untouched, size included. For example, an em run (16,
    /// Regular) on a PdfFont keeps its original size.
    /// </summary>
    private static void SetFont(HtmlTagState tagState, float size, System.Drawing.FontStyle style) {
        if (tagState.Font is LanvoDex.Graphics.PdfTrueTypeFont) {
            LanvoDex.Graphics.PdfTrueTypeFont pdfTrueTypeFont = tagState.Font as LanvoDex.Graphics.PdfTrueTypeFont;
            if (size == 0f) {
                size = pdfTrueTypeFont.Size;
            }
            // Without a font file the family name is used. Otherwise the FontFile string is passed
            // to System.Drawing.Font as the family name, and the style, combined flags included,
            // is passed through as given.
            if (string.IsNullOrEmpty(pdfTrueTypeFont.FontFile)) {
                tagState.Font = new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(pdfTrueTypeFont.Name, size, style), true);
            } else {
                tagState.Font = new LanvoDex.Graphics.PdfTrueTypeFont(new System.Drawing.Font(pdfTrueTypeFont.FontFile, size, style), true);
            }
        }
        if (tagState.Font is LanvoDex.Graphics.PdfFont) {
            LanvoDex.Graphics.PdfFont pdfFont = tagState.Font as LanvoDex.Graphics.PdfFont;
            if (size == 0f) {
                size = pdfFont.Size;
            }
            switch (style) {
                case System.Drawing.FontStyle.Bold:
                    tagState.Font = new LanvoDex.Graphics.PdfFont(pdfFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Bold);
                    break;
                case System.Drawing.FontStyle.Italic:
                    tagState.Font = new LanvoDex.Graphics.PdfFont(pdfFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Italic);
                    break;
                case System.Drawing.FontStyle.Underline:
                    tagState.Font = new LanvoDex.Graphics.PdfFont(pdfFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Underline);
                    break;
            }
        }
        if (tagState.Font is LanvoDex.Graphics.PdfCjkStandardFont) {
            LanvoDex.Graphics.PdfCjkStandardFont pdfCjkStandardFont = tagState.Font as LanvoDex.Graphics.PdfCjkStandardFont;
            if (size == 0f) {
                size = pdfCjkStandardFont.Size;
            }
            switch (style) {
                case System.Drawing.FontStyle.Bold:
                    tagState.Font = new LanvoDex.Graphics.PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Bold);
                    break;
                case System.Drawing.FontStyle.Italic:
                    tagState.Font = new LanvoDex.Graphics.PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Italic);
                    break;
                case System.Drawing.FontStyle.Underline:
                    tagState.Font = new LanvoDex.Graphics.PdfCjkStandardFont(pdfCjkStandardFont.FontFamily, size, LanvoDex.Graphics.PdfFontStyle.Underline);
                    break;
            }
        }
    }

    /// <summary>
    /// Only X advances, and Y is carried through unchanged. For example, a start of (10, 50) and a
    /// measured width of 40 store (10, 50) on the run and return (50, 50).
    /// </summary>
    private static System.Drawing.PointF MeasureTag(HtmlTagState tagState, System.Drawing.PointF location) {
        tagState.Location = location;
        System.Drawing.SizeF sizeF = tagState.Font.MeasureString(tagState.Text);
        float num = location.X + sizeF.Width;
        location = new System.Drawing.PointF(num, location.Y);
        return location;
    }
}
