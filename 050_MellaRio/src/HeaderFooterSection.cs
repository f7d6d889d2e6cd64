/*
 * Turns one section string of a worksheet header or footer code into a list of elements, each
 * holding a text run or a field plus a snapshot of the font formatting in effect at that point.
 * Parse trims and rejects blank input, then hands the string to the nested Parser, which walks it
 * mostly two characters at a time and treats '&' as the start of a code. Formatting codes flush
 * any buffered text and then change one shared CaptionStyle. Field codes flush and then append a
 * field element whose text comes from the supplied dictionary. Plain characters accumulate in a
 * StringBuilder until the next flush.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;

internal class HeaderFooterSection : Placeholder
{
    internal List<ElementBase> Elements { get; private set; }

    internal Image Picture { get; private set; }

    private HeaderFooterSection()
    {
    }

    /// <summary>
    /// Returns null for null, empty or whitespace-only text, so the image is dropped for such a
    /// section. Otherwise the trimmed string is parsed and the image is attached as given.
    /// fieldValues may be null, in which case field elements get no text.
    /// </summary>
    internal static HeaderFooterSection Parse(string value, System.Drawing.Image image, Dictionary<HFFieldType, string> fieldValues)
    {
        if (string.IsNullOrEmpty(value) || (value = value.Trim()).Length == 0)
        {
            return null;
        }

        HeaderFooterSection hfps = Parser.Build(value, fieldValues);
        hfps.Picture = image;

        return hfps;
    }

    private class Parser
    {
        /// <summary>
        /// Suffixes checked against the end of a quoted font name; the first entry, in dictionary
        /// enumeration order, whose suffix matches sets Style to its key.
        /// </summary>
        private static Dictionary<FontStyle, string> FontStyleMap =
            new Dictionary<FontStyle, string>() {
            {FontStyle.Regular   , "&B&I" },
            {FontStyle.Italic    , "&B"   },
            {FontStyle.Bold      , "&I"   },
            {FontStyle.Bold|FontStyle.Italic, "&I&B" },
        };
        private string sourceString;
        private Dictionary<HFFieldType, string> fieldValues;
        private StringBuilder sb;
        /// <summary>
        /// Formatting currently in effect; codes change it in place, and elements receive copies of
        /// it so that later codes don't alter them.
        /// </summary>
        private CaptionStyle currentHFFV;

        private List<ElementBase> hffv;

        private Parser(string value, Dictionary<HFFieldType, string> fieldValues)
        {
            this.sourceString = value;
            this.fieldValues = fieldValues;
        }

        private List<ElementBase> Parse()
        {
            hffv = new List<ElementBase>();
            currentHFFV = new CaptionStyle();
            sb = new StringBuilder();

            // length is the last valid index, not the count, so each pass of the loop can read
            // both the current and the next character.
            int index = 0, length = sourceString.Length - 1;

            while (index < length)
            {
                char ch = sourceString[index++];
                char nextCh = sourceString[index];

                if (ch == '&')
                {
                    index++;
                    switch (nextCh)
                    {
                        case '"':
                            Merge(true);
                            // A quoted font code runs to the next double quote; without a closing
                            // quote the rest of the string is consumed and nothing after it is
                            // parsed.
                            int nextDelimitPos = sourceString.IndexOf('"', index);
                            if (nextDelimitPos == -1)
                            {
                                index = sourceString.Length;
                                break;
                            }

                            string fontName = sourceString.Substring(index, nextDelimitPos - index);
                            currentHFFV.FontName = fontName;
                            // Only names containing a comma are checked for a style suffix. For
                            // example, a name ending in the suffix mapped to Bold has that suffix
                            // cut off and Style set to Bold, while the comma before it stays in
                            // FontName.
                            int styleOffset = fontName.LastIndexOf(',');
                            if (styleOffset != -1)
                            {
                                foreach (KeyValuePair<FontStyle, string> pair in FontStyleMap)
                                {
                                    if (fontName.EndsWith(pair.Value))
                                    {
                                        currentHFFV.Style = pair.Key;
                                        currentHFFV.FontName = fontName.Substring(0, fontName.Length - pair.Value.Length);
                                        break;
                                    }
                                }
                            }

                            index = nextDelimitPos + 1;
                            break;

                        case 'A':
                            Merge(true);
                            Merge(HFFieldType.SheetName);
                            break;

                        case 'B':
                            Merge(true);
                            currentHFFV.Style ^= FontStyle.Bold;
                            break;

                        case 'D':
                            Merge(true);
                            Merge(HFFieldType.Date);
                            break;

                        case 'E':
                            Merge(true);
                            // E and U each toggle between their own underline kind and none; E
                            // after U replaces single with double rather than combining them.
                            currentHFFV.Underline = currentHFFV.Underline == FontUnderlineType.Double ? FontUnderlineType.None : FontUnderlineType.Double;
                            break;

                        case 'F':
                            Merge(true);
                            Merge(HFFieldType.FileName);
                            break;

                        case 'G':
                            Merge(true);
                            Merge(HFFieldType.NumberOfPages);
                            break;

                        case 'I':
                            Merge(true);
                            currentHFFV.Style ^= FontStyle.Italic;
                            break;

                        case 'K':
                            Merge(true);
                            // The colour code takes exactly the six characters after the letter
                            // and passes them to Caption; if fewer than six remain, parsing ends.
                            if (index + 6 <= sourceString.Length)
                            {
                                currentHFFV.Caption(sourceString.Substring(index, 6));
                                index += 6;
                            }
                            else
                            {
                                index = sourceString.Length;
                            }
                            break;

                        case 'N':
                            Merge(true);
                            Merge(HFFieldType.NumberOfPages);
                            break;

                        case 'P':
                            Merge(true);
                            Merge(HFFieldType.PageNumber);
                            break;

                        case 'S':
                            Merge(true);
                            currentHFFV.Style ^= FontStyle.Strikeout;
                            break;

                        case 'T':
                            Merge(true);
                            Merge(HFFieldType.Time);
                            break;

                        case 'U':
                            Merge(true);
                            currentHFFV.Underline = currentHFFV.Underline == FontUnderlineType.Single ? FontUnderlineType.None : FontUnderlineType.Single;
                            break;

                        case 'X':
                            Merge(true);
                            // X and Y each flip their own flag and clear the other, so these codes
                            // never leave both set.
                            currentHFFV.IsStrikethrough = false;
                            currentHFFV.IsItalic = !currentHFFV.IsItalic;
                            break;

                        case 'Y':
                            Merge(true);
                            currentHFFV.IsItalic = false;
                            currentHFFV.IsStrikethrough = !currentHFFV.IsStrikethrough;
                            break;

                        case 'Z':
                            Merge(true);
                            Merge(HFFieldType.FilePath);
                            break;

                        default:
                            // A digit after '&' sets the font size, and one more digit is taken if
                            // it isn't the final character. For "&12x" the size becomes 12 and "x"
                            // is text; for "&9x" the size becomes 9.
                            if (nextCh >= '0' && nextCh <= '9')
                            {
                                Merge(true);
                                int fontSize = nextCh - '0';

                                if (index < length)
                                {
                                    char tempCh = sourceString[index];
                                    if (tempCh >= '0' && tempCh <= '9')
                                    {
                                        fontSize = fontSize * 10 + tempCh - '0';
                                        index++;
                                    }
                                }

                                currentHFFV.Size = fontSize;
                            }
                            else
                            {
                                // Any other character after '&' is kept as literal text, so "&&"
                                // yields a single '&'.
                                Merge(nextCh);
                            }
                            break;
                    }
                }
                else
                {
                    // Outside a code, two characters are consumed per pass unless the second is
                    // '&', which is left to begin the next pass. For "ab&B", "ab" is buffered in
                    // one pass and "&B" is handled in the next.
                    Merge(ch);
                    if (nextCh != '&')
                    {
                        Merge(nextCh);
                        index++;
                    }
                }
            }
            // When the loop stops exactly on the last character, that character hasn't been read
            // yet, so it is appended here. With "abc" the 'c' is added here; with "ab" the index
            // is already past the end and nothing is added.
            if (index == length)
            {
                Merge(sourceString[index]);
            }
            // The final flush passes false, so the last text element shares the live style object
            // instead of holding a copy.
            Merge(false);

            return hffv;
        }

        private void Merge(bool copyStyle)
        {
            // An empty buffer adds nothing, so consecutive codes don't create empty text elements;
            // the buffer is cleared in both cases.
            if (sb.Length > 0)
            {
                HeaderFooterField temp = new HeaderFooterField();

                temp.Target = copyStyle ? currentHFFV.Duplicate() : currentHFFV;
                temp.FieldType = HFFieldType.Text;
                temp.Text = sb.ToString();

                hffv.Add(temp);
            }
            sb.Length = 0;
        }

        private void Merge(char ch)
        {
            sb.Append(ch);
        }

        /// <summary>
        /// Field elements always take a style snapshot. Text stays unset when the dictionary is
        /// null or lacks the type, as with FilePath and FileName when the workbook has no file
        /// name.
        /// </summary>
        private void Merge(HFFieldType value)
        {
            HeaderFooterField temp = new HeaderFooterField();

            temp.Target = currentHFFV.Duplicate();
            temp.FieldType = value;

            if (fieldValues != null && fieldValues.ContainsKey(value))
            {
                temp.Text = fieldValues[value];
            }

            hffv.Add(temp);
        }

        private void Merge()
        {
            hffv.Add(new LineBreak());
        }

        /// <summary>
        /// Parse resets the list, the style and the buffer at its start, so the list stored in
        /// Elements comes from a fresh pass over the string.
        /// </summary>
        internal static HeaderFooterSection Build(string value, Dictionary<HFFieldType, string> fieldValues)
        {
            Parser parser = new Parser(value, fieldValues);
            parser.Parse();

            HeaderFooterSection hfpsu = new HeaderFooterSection();
            hfpsu.Elements = parser.Parse();

            return hfpsu;
        }
    }
}
