/*
 * Turns a header or footer string of ampersand codes into an ordered list of fields, each carrying
 * its own font state. HeaderFooterSection.Create trims the text, rejects blank text and hands the
 * rest to the nested HeaderFooterParser. Its Parse walks the characters, collecting literal text
 * in a buffer and changing a running NamedStyle when it meets a code. Before any code takes
 * effect, the pending text is flushed as a Text field, so each run keeps the style that was active
 * while it was read. Placeholder codes add fields whose FieldCode comes from the caller's value
 * dictionary.
 */
using MellaRio.Conversion.Element.HeaderFooter;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

internal class HeaderFooterSection : PlaceholderBase
{
    /// <summary>
    /// Parser output in the order the codes appear: literal text runs and placeholder fields.
    /// </summary>
    private List<FieldBase> elements;
    private Image image;

    private HeaderFooterSection()
    {
    }

    internal List<FieldBase> Elements
    {
        get { return this.elements; }
        private set { this.elements = value; }
    }

    internal Image Image
    {
        get { return this.image; }
        private set { this.image = value; }
    }

    /// <summary>
    /// Null, empty or whitespace-only text gives null rather than an empty section. The image is
    /// attached only when a section is built, so an image paired with blank text is dropped.
    /// </summary>
    internal static HeaderFooterSection Create(string text, Image image, Dictionary<HFFieldType, string> fieldValues)
    {
        if (string.IsNullOrEmpty(text))
            return (HeaderFooterSection) null;
        text = text.Trim();
        if (text.Length == 0)
            return (HeaderFooterSection) null;
        HeaderFooterSection section = HeaderFooterSection.HeaderFooterParser.Create(text, fieldValues);
        section.Image = image;
        return section;
    }

    private class HeaderFooterParser
    {
        /// <summary>
        /// Shared by every parser and filled once by the static constructor, it holds the four
        /// Regular/Bold/Italic combinations, each keyed to a suffix a quoted font name may end
        /// with.
        /// </summary>
        private static Dictionary<FontStyle, string> fontStyleSuffixes;
        private string text;
        private Dictionary<HFFieldType, string> fieldValues;
        /// <summary>
        /// Per-pass state: buffer holds literal characters not yet emitted, font is the running
        /// style that codes change, and fields is the list being built. Parse resets all three on
        /// entry.
        /// </summary>
        private StringBuilder buffer;
        private NamedStyle font;
        private List<FieldBase> fields;

        static HeaderFooterParser()
        {
            Dictionary<FontStyle, string> dictionary = new Dictionary<FontStyle, string>();
            dictionary[FontStyle.Regular] = "";
            dictionary[FontStyle.Italic] = "";
            dictionary[FontStyle.Bold] = "";
            dictionary[FontStyle.Bold | FontStyle.Italic] = "";
            HeaderFooterSection.HeaderFooterParser.fontStyleSuffixes = dictionary;
        }

        private HeaderFooterParser(string text, Dictionary<HFFieldType, string> fieldValues)
        {
            this.text = text;
            this.fieldValues = fieldValues;
        }

        /// <summary>
        /// Reads two characters per pass. A plain character followed by another plain one consumes
        /// both. A following ampersand is left unread, so the next pass treats it as the start of a
        /// code. For example, "ab&amp;P" yields a Text field "ab" and then a PageNumber field.
        /// </summary>
        private List<FieldBase> Parse()
        {
            this.fields = new List<FieldBase>();
            this.font = new NamedStyle();
            this.buffer = new StringBuilder();
            int index = 0;
            // Each pass reads one character ahead, so the loop stops one short of the end; a lone
            // final character is handled after the loop.
            int lastIndex = this.text.Length - 1;
            while (index < lastIndex)
            {
                char current = this.text[index++];
                char next = this.text[index];
                if (current != '&')
                {
                    this.AppendChar(current);
                    if (next != '&')
                    {
                        this.AppendChar(next);
                        ++index;
                    }
                    continue;
                }
                ++index;
                switch (next)
                {
                    case '"':
                        this.FlushText(true);
                        // Without a closing quote, index jumps to the end and the rest of the text
                        // is dropped.
                        int end = this.text.IndexOf('"', index);
                        if (end == -1)
                        {
                            index = this.text.Length;
                            continue;
                        }
                        string fontName = this.text.Substring(index, end - index);
                        this.font.FontName = fontName;
                        // Only names containing a comma are checked against the suffixes; the
                        // first entry that matches sets the style and is cut off the name.
                        if (fontName.LastIndexOf(',') != -1)
                        {
                            foreach (KeyValuePair<FontStyle, string> keyValuePair in HeaderFooterSection.HeaderFooterParser.fontStyleSuffixes)
                            {
                                if (fontName.EndsWith(keyValuePair.Value))
                                {
                                    this.font.Style = keyValuePair.Key;
                                    this.font.FontName = fontName.Substring(0, fontName.Length - keyValuePair.Value.Length);
                                    break;
                                }
                            }
                        }
                        index = end + 1;
                        continue;
                    case 'A':
                        this.FlushText(true);
                        this.AddField(HFFieldType.SheetName);
                        continue;
                    case 'B':
                        this.FlushText(true);
                        // Bold, italic and strikeout toggle with XOR, so a second &B turns bold
                        // off again.
                        this.font.Style = this.font.Style ^ FontStyle.Bold;
                        continue;
                    case 'D':
                        this.FlushText(true);
                        this.AddField(HFFieldType.Date);
                        continue;
                    case 'E':
                        this.FlushText(true);
                        // E switches between double underline and none; from single underline it
                        // goes to double.
                        this.font.Underline = this.font.Underline == MellaRio.FontUnderlineType.Double ? MellaRio.FontUnderlineType.None : MellaRio.FontUnderlineType.Double;
                        continue;
                    case 'F':
                        this.FlushText(true);
                        this.AddField(HFFieldType.FileName);
                        continue;
                    case 'G':
                        this.FlushText(true);
                        this.AddField(HFFieldType.NumberOfPages);
                        continue;
                    case 'I':
                        this.FlushText(true);
                        this.font.Style = this.font.Style ^ FontStyle.Italic;
                        continue;
                    case 'K':
                        this.FlushText(true);
                        // Passes the six characters after the code to SetName; when fewer than six
                        // remain, parsing stops.
                        if (index + 6 <= this.text.Length)
                            this.font.SetName(this.text.Substring(index, 6));
                        else
                            index = this.text.Length;
                        continue;
                    case 'N':
                        this.FlushText(true);
                        this.AddField(HFFieldType.NumberOfPages);
                        continue;
                    case 'P':
                        this.FlushText(true);
                        this.AddField(HFFieldType.PageNumber);
                        continue;
                    case 'S':
                        this.FlushText(true);
                        this.font.Style = this.font.Style ^ FontStyle.Strikeout;
                        continue;
                    case 'T':
                        this.FlushText(true);
                        this.AddField(HFFieldType.Time);
                        continue;
                    case 'U':
                        this.FlushText(true);
                        // U switches between single underline and none; from double underline it
                        // goes to single.
                        this.font.Underline = this.font.Underline == MellaRio.FontUnderlineType.Single ? MellaRio.FontUnderlineType.None : MellaRio.FontUnderlineType.Single;
                        continue;
                    case 'X':
                        this.FlushText(true);
                        // X and Y each toggle their own flag and clear the other one, so after
                        // either code at most one of Subscript and Outline is set.
                        this.font.Outline = false;
                        this.font.Subscript = !this.font.Subscript;
                        continue;
                    case 'Y':
                        this.FlushText(true);
                        this.font.Subscript = false;
                        this.font.Outline = !this.font.Outline;
                        continue;
                    case 'Z':
                        this.FlushText(true);
                        this.AddField(HFFieldType.FilePath);
                        continue;
                    default:
                        // A digit starts a font size that takes in all the digits that follow, so
                        // "&12" sets Size to 12. Any other character, a second ampersand included,
                        // is kept as literal text, so "&&" yields a single "&".
                        if (next >= '0' && next <= '9')
                        {
                            int size = (int) next - 48;
                            while (index < this.text.Length)
                            {
                                char digit = this.text[index];
                                if (digit < '0' || digit > '9')
                                    break;
                                size = size * 10 + (int) digit - 48;
                                ++index;
                            }
                            this.FlushText(true);
                            this.font.Size = (float) size;
                        }
                        else
                        {
                            this.AppendChar(next);
                        }
                        continue;
                }
            }
            // When index stops exactly on the final character, no pass has read it. For "abc" the
            // first pass takes "ab" and leaves index at 2, so 'c' is appended here.
            if (index == lastIndex)
                this.AppendChar(this.text[lastIndex]);
            // The final flush passes this.font itself, since no code changes it afterwards.
            this.FlushText(false);
            return this.fields;
        }

        /// <summary>
        /// Emits the buffered characters as one Text field and always empties the buffer. With
        /// snapshot set, the field gets this.font.Duplicate() rather than the instance later codes
        /// keep changing. An empty buffer adds nothing, so adjacent codes create no empty runs.
        /// </summary>
        private void FlushText(bool snapshot)
        {
            if (this.buffer.Length > 0)
            {
                this.fields.Add(new HeaderFooterField() { Owner = snapshot ? this.font.Duplicate() : this.font, FieldType = HFFieldType.Text, FieldCode = this.buffer.ToString() });
            }
            this.buffer.Length = 0;
        }

        private void AppendChar(char value)
        {
            this.buffer.Append(value);
        }

        /// <summary>
        /// FieldCode is set only when the dictionary is non-null and holds this type; otherwise it
        /// keeps its default.
        /// </summary>
        private void AddField(HFFieldType fieldType)
        {
            HeaderFooterField field = new HeaderFooterField();
            field.Owner = this.font.Duplicate();
            field.FieldType = fieldType;
            if (this.fieldValues != null && this.fieldValues.ContainsKey(fieldType))
                field.FieldCode = this.fieldValues[fieldType];
            this.fields.Add(field);
        }

        internal static HeaderFooterSection Create(string text, Dictionary<HFFieldType, string> fieldValues)
        {
            HeaderFooterSection.HeaderFooterParser parser = new HeaderFooterSection.HeaderFooterParser(text, fieldValues);
            parser.Parse();
            // Parse resets its state on entry, so the list stored in Elements comes from a full
            // pass over the text.
            return new HeaderFooterSection() { Elements = parser.Parse() };
        }
    }
}
