/*
 * Turns one header or footer section string into a list of fields for a single worksheet section.
 * Create trims the text, rejects blank input and hands it to the nested HeaderFooterParser, which
 * walks the string once and splits it into text runs and fields at each ampersand code. The parser
 * keeps one mutable NamedStyle that the codes change as they are read. Runs and fields emitted
 * before the end take a copy of that style, so later codes do not restyle earlier output. The
 * parsed list and the optional image go into the returned part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;
using System.IO;

/// <summary>
/// A list of header and footer fields.
/// </summary>
class HeaderFooterPart : ConverterBase
{

    private List<FieldBase> fields;
    private Image image;

    private HeaderFooterPart() { }

    /// <summary>
    /// Gets the list of header and footer fields.
    /// </summary>
    internal List<FieldBase> Fields { get { return fields; } private set { fields = value; } }

    /// <summary>
    /// Gets the image of this section, or null if there is none.
    /// </summary>
    internal Image Image { get { return image; } private set { image = value; } }

    /// <summary>
    /// Converts a string to an instance of HeaderFooterPart.
    /// </summary>
    /// <param name="text">The string to convert to an instance of HeaderFooterPart.</param>
    /// <returns>An instance of HeaderFooterPart.</returns>
    internal static HeaderFooterPart Create(string text, Image img, Dictionary<HFFieldType, string> replacements)
    {
        // Null or empty text yields null rather than an empty part, so callers must check for
        // null, and the image is dropped in that case.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        // Leading and trailing whitespace is removed before parsing, so it never appears in the
        // first or last text run, and whitespace-only text also returns null below.
        text = text.Trim();

        if (text.Length == 0)
        {
            return null;
        }

        HeaderFooterPart part = HeaderFooterPart.HeaderFooterParser.Create(text, replacements);
        // The image is attached after parsing and has no effect on the field list.
        part.Image = img;
        return part;
    }

    /// <summary>
    /// Private class for parsing a list of header and footer fields.
    /// </summary>
    private class HeaderFooterParser
    {
        /// <summary>
        /// Table of style flags checked against the end of a quoted font name that contains a
        /// comma; the first entry whose suffix matches sets Style and is cut from the name.
        /// </summary>
        private static Dictionary<FontStyle, string> fontStyles;

        static HeaderFooterParser()
        {
            fontStyles = new Dictionary<FontStyle, string>
            {
                { FontStyle.Regular, "" },
                { FontStyle.Italic, "" },
                { FontStyle.Bold, "" },
                { FontStyle.Bold|FontStyle.Italic, "" }
            };
        }

        /// <summary>
        /// Parser state: buffer collects the literal characters of the current run and style holds
        /// the formatting the codes have built so far; Parse resets fields, style and buffer at its
        /// start.
        /// </summary>
        private string text;

        private Dictionary<HFFieldType, string> replacements;

        private StringBuilder buffer;

        private NamedStyle style;

        private List<FieldBase> fields;

        private HeaderFooterParser(string text, Dictionary<HFFieldType, string> replacements)
        {
            this.text = text;
            this.replacements = replacements;
        }

        /// <summary>
        /// Executes parsing and converts it to a header and footer field list.
        /// </summary>
        private List<FieldBase> Parse()
        {
            fields = new List<FieldBase>();
            style = new NamedStyle();
            buffer = new StringBuilder();

            int index = 0;
            // The loop reads a pair (current, next), so it stops one short of the end; a final
            // character left unread is appended after the loop.
            int last = text.Length - 1;

            while (index < last)
            {
                char current = text[index++];
                char next = text[index];
                // An ampersand starts a code: the character after it picks the action, and index
                // is moved past that character before the switch.
                if (current == '&')
                {
                    index++;
                    switch (next)
                    {
                        // A quote after the ampersand starts a font name that runs up to the next
                        // double quote; without a closing quote the rest of the text is dropped
                        // and the loop ends.
                        case '"':
                            FlushText(true);
                            int closingQuote = text.IndexOf('"', index);
                            if (closingQuote == -1)
                            {
                                index = text.Length;
                                break;
                            }
                            string fontName = text.Substring(index, closingQuote - index);
                            style.FontName = fontName;

                            // A comma in the name means it may carry a style suffix, which is
                            // looked up in fontStyles.
                            int nCommaIndex = fontName.LastIndexOf(',');
                            if (nCommaIndex != -1)
                            {
                                foreach (KeyValuePair<FontStyle, string> pair in fontStyles)
                                {
                                    if (fontName.EndsWith(pair.Value))
                                    {
                                        style.Style = pair.Key;
                                        style.FontName = fontName.Substring(0, fontName.Length - pair.Value.Length);
                                        break;
                                        // it will execute one time.
                                    }
                                }
                            }
                            // Parsing resumes right after the closing quote.
                            index = closingQuote + 1;
                            break;
                        // Field codes flush the pending text first, so the run ends before the
                        // field, then add the field with a copy of the current style.
                        case 'D':
                            FlushText(true);
                            AddField(HFFieldType.Date);
                            break;
                        case 'T':
                            FlushText(true);
                            AddField(HFFieldType.Time);
                            break;
                        case 'F':
                            FlushText(true);
                            AddField(HFFieldType.FileName);
                            break;
                        case 'A':
                            FlushText(true);
                            AddField(HFFieldType.SheetName);
                            break;
                        case 'Z':
                            FlushText(true);
                            AddField(HFFieldType.FilePath);
                            break;
                        case 'P':
                            FlushText(true);
                            AddField(HFFieldType.PageNumber);
                            break;
                        case 'N':
                            FlushText(true);
                            AddField(HFFieldType.NumberOfPages);
                            break;
                        case 'G':
                            FlushText(true);
                            AddField(HFFieldType.NumberOfPages);
                            break;
                        case 'B':
                            FlushText(true);
                            style.Style = style.Style ^ FontStyle.Bold;
                            break;
                        case 'I':
                            FlushText(true);
                            style.Style = style.Style ^ FontStyle.Italic;
                            break;
                        case 'S':
                            FlushText(true);
                            style.Style = style.Style ^ FontStyle.Strikeout;
                            break;
                        // &K takes exactly the next six characters and passes them to SetName; if
                        // fewer than six remain, the rest of the text is discarded.
                        case 'K':
                            FlushText(true);
                            if (index + 6 > text.Length)
                            {
                                index = text.Length;
                                break;
                            }
                            style.SetName(text.Substring(index, 6));
                            index += 6;
                            break;
                        // &E and &U toggle between their own underline kind and None; a different
                        // kind already in effect is replaced, e.g. Single followed by &E gives
                        // Double.
                        case 'E':
                            FlushText(true);
                            style.Underline = style.Underline == FontUnderlineType.Double ? FontUnderlineType.None : FontUnderlineType.Double;
                            break;
                        case 'U':
                            FlushText(true);
                            style.Underline = style.Underline == FontUnderlineType.Single ? FontUnderlineType.None : FontUnderlineType.Single;
                            break;
                        // &X and &Y exclude each other: each clears the other flag and toggles its
                        // own.
                        case 'X':
                            FlushText(true);
                            style.Reserved = false;
                            style.Shown = !style.Shown;
                            break;
                        case 'Y':
                            FlushText(true);
                            style.Shown = false;
                            style.Reserved = !style.Reserved;
                            break;
                        default:
                            // A digit after the ampersand starts a font size that takes all
                            // following digits; e.g. "&12Ab" reads 1, then 2, so size = 1*10+2 =
                            // 12, and "Ab" gets size 12.
                            if (next >= '0' && next <= '9')
                            {
                                int size = next - '0';


                                for (; index < text.Length; ++index)
                                {
                                    char digit = text[index];
                                    if (digit < '0' || digit > '9')
                                    {
                                        break;
                                    }
                                    size = size * 10 + digit - '0';
                                }

                                // The flush comes after the digits are read but before Size is
                                // set, so text collected before the code keeps the old size.
                                FlushText(true);
                                style.Size = size;
                            }
                            else
                            {
                                // Any other character is kept as literal text without the
                                // ampersand, so "&&" yields a single '&'.
                                AddCharacter(next);
                            }
                            break;
                    }
                }
                else
                {
                    // Plain characters are taken two at a time, but an '&' in the next slot is
                    // left for the following pass so it is read as a code; e.g. in "ab&B", a and b
                    // are added, index moves to 2, and the next pass reads &B.
                    AddCharacter(current);
                    if (next != '&')
                    {
                        AddCharacter(next);
                        index++;
                    }
                }
            }
            // index equals last only when the final character was not consumed by the loop, as in
            // "abc", where c is left over, or "a&", where the lone trailing '&' becomes literal
            // text.
            if (index == last)
            {
                AddCharacter(text[last]);
            }
            // The last run takes the live style object itself, since no code runs afterward to
            // change it.
            FlushText(false);

            return fields;
        }

        /// <summary>
        /// Ends the current text run; cloning is needed whenever the parser will keep changing
        /// style afterward, otherwise the run would pick up later changes. An empty buffer adds
        /// nothing.
        /// </summary>
        private void FlushText(bool cloneStyle)
        {
            // Add the current text to the list.
            if (buffer.Length > 0)
            {
                fields.Add(new HeaderFooterField
                {
                    Style = cloneStyle ? style.CloneStyle() : style,
                    FieldType = HFFieldType.Text,
                    Label = buffer.ToString()
                });
            }
            // Clear the text.
            buffer.Length = 0;
        }

        private void AddCharacter(char character)
        {
            buffer.Append(character);
        }

        /// <summary>
        /// Adds a non-text field; when replacements has an entry for the type, its text becomes the
        /// label, otherwise the label keeps its default and only the type is recorded.
        /// </summary>
        private void AddField(HFFieldType fieldType)
        {
            HeaderFooterField field;
            // Add the replacement text.
            if (replacements != null && replacements.ContainsKey(fieldType))
            {
                field = new HeaderFooterField
                {
                    Style = style.CloneStyle(),
                    FieldType = fieldType
                };
                field.Label = replacements[fieldType];
            }
            else // Add the field without text.
            {
                field = new HeaderFooterField
                {
                    Style = style.CloneStyle(),
                    FieldType = fieldType
                };
            }
            // Add object.
            fields.Add(field);
        }

        /// <summary>
        /// Adds a line break.
        /// </summary>
        private void AddLineBreak()
        {
            fields.Add(new LineBreakElement());
        }

        /// <summary>
        /// Analyzes a string character by character and converts it to a header and footer field list.
        /// </summary>
        /// <param name="text">The header or footer string to be parsed.</param>
        /// <returns>A header or footer section holding the parsed fields.</returns>
        internal static HeaderFooterPart Create(string text, Dictionary<HFFieldType, string> replacements)
        {
            HeaderFooterPart.HeaderFooterParser parser = new HeaderFooterPart.HeaderFooterParser(text, replacements);
            parser.Parse();

            // Fields is set from the list returned by Parse, and Image is left for the outer
            // Create to fill.
            HeaderFooterPart part = new HeaderFooterPart();
            part.Fields = parser.Parse();

            return part;
        }
    }
}

/// <summary>
/// Represents a line feed in the header or footer text.
/// </summary>
class LineBreakElement : FieldBase { }
