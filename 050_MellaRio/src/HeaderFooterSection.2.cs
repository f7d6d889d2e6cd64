/*
 * Turns one header or footer code string into an ordered list of runs. Text runs carry a copy of
 * the font format in force when their characters were read. Field runs stand for the sheet name,
 * date, time, file name, file path, page number or page count. Create trims the text, returns null
 * when nothing is left, and otherwise runs the nested parser and attaches the image. The parser
 * scans ampersand-led codes, collecting plain characters in a buffer. Before each format change or
 * field it flushes the buffer as a text run, and format toggles stay in effect until the same code
 * appears again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using MellaRio;

internal class HeaderFooterSection : Placeholder
{
    private List<ModelBase> runs;
    private Image image;

    private HeaderFooterSection()
    {
    }

    internal List<ModelBase> Runs
    {
        get { return runs; }
        private set { runs = value; }
    }

    internal Image Image
    {
        get { return image; }
        private set { image = value; }
    }

    /// <summary>
    /// Null, empty or whitespace-only text yields null, so the picture is also dropped for a
    /// section that has no text.
    /// </summary>
    internal static HeaderFooterSection Create(string text, Image picture, Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> values)
    {
        if (string.IsNullOrEmpty(text)) { return null; }
        text = text.Trim();
        if (text.Length == 0) { return null; }
        HeaderFooterSection section = HeaderFooterSection.HeaderFooterParser.Create(text, values);
        // The image is stored as given, next to the parsed runs; it is not placed among them.
        section.Image = picture;
        return section;
    }

    /// <summary>
    /// Single-use parser whose state lives in instance fields that Parse resets and then mutates
    /// while it scans.
    /// </summary>
    private class HeaderFooterParser
    {
        /// <summary>
        /// Maps each font style to the suffix string that, when it ends a font name containing a
        /// comma, selects that style.
        /// </summary>
        private static Dictionary<System.Drawing.FontStyle, string> styleSuffixes;
        static HeaderFooterParser()
        {
            styleSuffixes = new Dictionary<FontStyle, string>()
            {
                { FontStyle.Regular, "REGULAR_STYLE_SUFFIX" },
                { FontStyle.Italic, "ITALIC_STYLE_SUFFIX" },
                { FontStyle.Bold, "BOLD_STYLE_SUFFIX" },
                { FontStyle.Bold | FontStyle.Italic, "BOLD_ITALIC_STYLE_SUFFIX" },
            }
            ;
        }
        private string source;
        private Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fieldValues;
        private System.Text.StringBuilder buffer;
        /// <summary>
        /// The format currently in force; codes mutate it in place, so anything already emitted
        /// must hold a copy of it.
        /// </summary>
        private NamedCellStyle format;
        private List<ModelBase> runs;

        private HeaderFooterParser(string text, Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> values)
        {
            source = text;
            fieldValues = values;
        }

        /// <summary>
        /// Resets runs, format and buffer at the start, so each call begins with the default format
        /// and an empty result.
        /// </summary>
        private List<ModelBase> Parse()
        {
            runs = new List<ModelBase>();
            format = new NamedCellStyle();
            buffer = new StringBuilder();
            // The loop reads characters in pairs and so stops one short of the end; the last
            // character is handled after the loop when it is left unread.
            int index = 0, last = source.Length - 1;
            for (; index < last; )
            {
                // After this, index points at next; an ampersand code moves it one further, past
                // the code character.
                char current = source[index++];
                char next = source[index];
                if (current == '&')
                {
                    ++index;
                    switch (next)
                    {
                        // Sets the font name to the text between the quotes; for example, in
                        // "&\"Arial\"x" the name is Arial and parsing resumes at x.
                        case '"':
                            {
                                FlushText(true);
                                int end = source.IndexOf('"', index);
                                // With no closing quote, the rest of the string is dropped; index
                                // then exceeds last, so the after-loop append is skipped too.
                                if (end == -1) { index = source.Length; continue; }
                                string font = source.Substring(index, end - index);
                                format.FontName = font;
                                // A matching suffix is stripped from the name and assigns the
                                // whole Style, replacing any bold, italic or strikeout toggles set
                                // earlier.
                                if (font.LastIndexOf(',') != -1)
                                {
                                    foreach (KeyValuePair<FontStyle, string> pair in styleSuffixes)
                                    {
                                        if (font.EndsWith(pair.Value))
                                        {
                                            format.Style = pair.Key;
                                            format.FontName = font.Substring(0, font.Length - pair.Value.Length);
                                            break;
                                        }
                                    }
                                }
                                index = end + 1;
                            }
                            continue;
                        case 'A': 
                            FlushText(true);
                            AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.SheetName);
                            continue;
                        case 'B': 
                            FlushText(true);
                            format.Style = format.Style ^ FontStyle.Bold;
                            continue;
                        case 'D': 
                            FlushText(true);
                            AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Date);
                            continue;
                        case 'E': 
                            FlushText(true);
                            // Single and double underline exclude each other; for example, U then
                            // E gives Double, and a second E gives None.
                            format.Underline = format.Underline == FontUnderlineType.Double ? FontUnderlineType.None : FontUnderlineType.Double;
                            continue;
                        case 'F': 
                            FlushText(true);
                            AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FileName);
                            continue;
                        case 'G': 
                            FlushText(true);
                            AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.NumberOfPages);
                            continue;
                        case 'I': 
                            FlushText(true);
                            format.Style = format.Style ^ FontStyle.Italic;
                            continue;
                        case 'K': 
                            FlushText(true);
                            // Takes exactly six characters as StyleName; for example "&K123456x"
                            // stores "123456" and resumes at x, while fewer than six remaining
                            // ends the parse.
                            if (index + 6 > source.Length) { index = source.Length; continue; }
                            format.StyleName = source.Substring(index, 6);
                            index += 6;
                            continue;
                        case 'N': 
                            FlushText(true);
                            AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.NumberOfPages);
                            continue;
                        case 'P': 
                            FlushText(true);
                            AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.PageNumber);
                            continue;
                        case 'S': 
                            FlushText(true);
                            format.Style = format.Style ^ FontStyle.Strikeout;
                            continue;
                        case 'T': 
                            FlushText(true);
                            AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Time);
                            continue;
                        case 'U': 
                            FlushText(true);
                            format.Underline = format.Underline == FontUnderlineType.Single ? FontUnderlineType.None : FontUnderlineType.Single;
                            continue;
                        // X and Y each clear the other's flag before toggling their own, so
                        // UseAutoColor and IsLocked are never both true.
                        case 'X': 
                            FlushText(true);
                            format.IsLocked = false;
                            format.UseAutoColor = !format.UseAutoColor;
                            continue;
                        case 'Y': 
                            FlushText(true);
                            format.UseAutoColor = false;
                            format.IsLocked = !format.IsLocked;
                            continue;
                        case 'Z': 
                            FlushText(true);
                            AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FilePath);
                            continue;
                        // "&&" lands here and appends one literal ampersand, and any other unknown
                        // code character is kept as text while its ampersand is dropped.
                        default: 
                            if (next >= '0' && next <= '9')
                            {
                                // Reads every following digit; for example, "&14x" gives size 1,
                                // then 14, and stops at x.
                                int size = next - '0';
                                for (; index < source.Length; )
                                {
                                    char digit = source[index];
                                    if (digit >= '0' && digit <= '9') { size = size * 10 + ((int)(digit - '0')); ++index; }
                                    else { break; }
                                }

                                FlushText(true);
                                format.Size = (float)size;
                            }
                            else { Append(next); }
                            continue;
                    }
                }

                // A plain character is appended along with its successor unless that successor is
                // an ampersand, which must be read next as the start of a code.
                Append(current);
                if (next != '&')
                {
                    Append(next);
                    index++;
                }
            }

            // Appends a leftover final character; for example "abc" consumes "ab" in one step and
            // appends c here, and a trailing lone ampersand is kept as text.
            if (index == last) { Append(source[index]); }
            FlushText(false);
            return runs;
        }

        /// <summary>
        /// Turns the buffered characters into one Text run; an empty buffer adds nothing, so
        /// consecutive codes create no empty runs.
        /// </summary>
        private void FlushText(bool duplicate)
        {
            if (buffer.Length > 0)
            {
                HeaderFooterField field = new HeaderFooterField();
                // Mid-parse flushes copy the format so later codes cannot change the run; the
                // final flush passes the live object because nothing changes it afterwards.
                field.Section = duplicate ? format.Duplicate() : format;
                field.FieldType = MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Text;
                field.Text = buffer.ToString();
                runs.Add(field);
            }
            // Always cleared, even when nothing was emitted.
            buffer.Length = 0;
        }

        private void Append(char value) { buffer.Append(value); }

        /// <summary>
        /// Field runs always take a copy of the current format, so later toggles do not reach them.
        /// </summary>
        private void AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType type)
        {
            HeaderFooterField field = new HeaderFooterField();
            field.Section = format.Duplicate();
            field.FieldType = type;
            // Text is filled only for keys present in the dictionary; FromWorksheet never supplies
            // PageNumber or NumberOfPages, so those runs have no Text.
            if (fieldValues != null && fieldValues.ContainsKey(type)) { field.Text = fieldValues[type]; }
            runs.Add(field);
        }

        private void AddBlank() { runs.Add(new BlankRun()); }
        /// <summary>
        /// Builds the parser over the trimmed text and wraps the run list returned by Parse in a
        /// new section.
        /// </summary>
        internal static HeaderFooterSection Create(string text, Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> values)
        {
            HeaderFooterSection.HeaderFooterParser parser = new HeaderFooterSection.HeaderFooterParser(text, values);
            parser.Parse();
            HeaderFooterSection section = new HeaderFooterSection();
            section.Runs = parser.Parse();
            return section;
        }
    }
}
