/*
 * Turns one header or footer section string into a HeaderFooterPart: an ordered list of fields
 * plus an optional image. The outer Create rejects blank text, hands the rest to the nested
 * parser, then attaches the image. The parser walks the string and treats an '&' plus the next
 * character as a code. Formatting codes change one shared RichTextRun, and field codes append
 * fields. Other characters collect in a buffer, which is flushed into a Text field before each
 * code so that earlier text keeps the formatting it had.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using MellaRio;
using MellaRio.Conversion.Element.HeaderFooter;

/// <summary>
/// One header or footer part;
/// corresponds to one of left, center and right
/// which refers to position.
/// </summary>
internal class HeaderFooterPart : ReservedType
{
    #region Fields

    /// <summary>
    /// Ordered text and field entries produced by the parser, in the order their codes appear in
    /// the source string.
    /// </summary>
    private List<FieldBase> _elements;
    private Image _image;

    #endregion

    #region Cosntructors

    /// <summary>
    /// Initializes a new instance of the <see cref="HeaderFooterPart"/> class.
    /// </summary>
    private HeaderFooterPart()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the elements.
    /// </summary>
    internal List<FieldBase> Elements
    {
        get { return _elements; }
        private set { _elements = value; }
    }

    /// <summary>
    /// Gets the image.
    /// </summary>
    internal Image Image
    {
        get { return _image; }
        private set { _image = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Creates a part from the header or footer text.
    /// </summary>
    internal static HeaderFooterPart Create(string text, Image image, Dictionary<HFFieldType, string> dictReplaceFields)
    {
        // Null, empty and whitespace-only text all yield null rather than an empty part, so
        // callers must allow for a missing part.
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        if ((text = text.Trim()).Length == 0)
        {
            return null;
        }

        // The parser receives the trimmed text, so leading and trailing spaces never become text
        // fields.
        HeaderFooterPart part = HeaderFooterParser.Create(text, dictReplaceFields);
        part.Image = image;
        return part;
    }

    #endregion

    /// <summary>
    /// Parses header or footer codes into fields.
    /// </summary>
    private class HeaderFooterParser
    {
        #region Fields

        /// <summary>
        /// Maps a style combination to a suffix that may close a quoted font name; the '&amp;"'
        /// code scans it in dictionary order and stops at the first suffix that ends the name.
        /// </summary>
        private static Dictionary<FontStyle, string> _styleSuffixes;

        private string _source;
        private Dictionary<HFFieldType, string> _replaceFields;
        private StringBuilder _buffer;
        private RichTextRun _run;
        private List<FieldBase> _fields;

        #endregion

        #region Constructors

        static HeaderFooterParser()
        {
            _styleSuffixes = new Dictionary<FontStyle, string>
            {
                { FontStyle.Regular, "" },
                { FontStyle.Italic, "" },
                { FontStyle.Bold, "" },
                { FontStyle.Bold | FontStyle.Italic, "" }
            };
        }

        private HeaderFooterParser(string source, Dictionary<HFFieldType, string> replaceFields)
        {
            _source = source;
            _replaceFields = replaceFields;
        }

        #endregion

        #region Methods

        private List<FieldBase> Parse()
        {
            // All parse state is rebuilt here, so every call starts from the beginning of _source
            // with default formatting.
            _fields = new List<FieldBase>();
            _run = new RichTextRun();
            _buffer = new StringBuilder();
            int index = 0;
            int last = _source.Length - 1;

            // Each pass reads a pair of characters, which is why the loop stops before the final
            // index; a final character left unconsumed is handled after the loop.
            while (index < last)
            {
                char current = _source[index++];
                char next = _source[index];

                if (current != '&')
                {
                    AppendChar(current);
                    // Plain text advances two characters at once when neither is '&'; for "abc",
                    // the first pass appends 'a' and 'b' and leaves index at 2, the last index.
                    if (next != '&')
                    {
                        AppendChar(next);
                        index++;
                    }
                    continue;
                }

                // Skips the code character, so index now points just past the code.
                index++;
                switch (next)
                {
                    case '"':
                        FlushText(true);
                        // The font name runs from after the opening quote to the next quote; with
                        // no closing quote, the rest of the string is dropped and parsing ends.
                        int closing = _source.IndexOf('"', index);
                        if (closing == -1)
                        {
                            index = _source.Length;
                            break;
                        }
                        string fontName = _source.Substring(index, closing - index);
                        _run.FontName = fontName;
                        // Only a name containing a comma is checked for a style suffix; a match
                        // sets the style and cuts the suffix from the name.
                        if (fontName.LastIndexOf(',') != -1)
                        {
                            foreach (KeyValuePair<FontStyle, string> pair in _styleSuffixes)
                            {
                                if (fontName.EndsWith(pair.Value))
                                {
                                    _run.Style = pair.Key;
                                    _run.FontName = fontName.Substring(0, fontName.Length - pair.Value.Length);
                                    break;
                                }
                            }
                        }
                        index = closing + 1;
                        break;
                    case 'E':
                        FlushText(true);
                        // Each underline code toggles between its own kind and none; E while
                        // single underline is active switches straight to double.
                        _run.Underline = _run.Underline == FontUnderlineType.Double ? FontUnderlineType.None : FontUnderlineType.Double;
                        break;
                    case 'U':
                        FlushText(true);
                        _run.Underline = _run.Underline == FontUnderlineType.Single ? FontUnderlineType.None : FontUnderlineType.Single;
                        break;
                    case 'X':
                        FlushText(true);
                        // Superscript and subscript exclude each other: turning one on clears the
                        // other.
                        _run.IsSubscript = false;
                        _run.IsSuperscript = !_run.IsSuperscript;
                        break;
                    case 'Y':
                        FlushText(true);
                        _run.IsSuperscript = false;
                        _run.IsSubscript = !_run.IsSubscript;
                        break;
                    case 'B':
                        FlushText(true);
                        // XOR toggles the flag, so a second &B turns bold off again.
                        _run.Style = _run.Style ^ FontStyle.Bold;
                        break;
                    case 'I':
                        FlushText(true);
                        _run.Style = _run.Style ^ FontStyle.Italic;
                        break;
                    case 'S':
                        FlushText(true);
                        _run.Style = _run.Style ^ FontStyle.Strikeout;
                        break;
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
                    // G also produces a NumberOfPages field, the same as N.
                    case 'G':
                        FlushText(true);
                        AddField(HFFieldType.NumberOfPages);
                        break;
                    case 'K':
                        FlushText(true);
                        // Exactly six characters after K become the run's Text; if fewer than six
                        // remain, parsing stops and they are discarded.
                        if (index + 6 <= _source.Length)
                        {
                            _run.Text = _source.Substring(index, 6);
                            index += 6;
                        }
                        else
                        {
                            index = _source.Length;
                        }
                        break;
                    default:
                        // Any other non-digit is kept as literal text, so "&&" yields one '&' and
                        // an unknown code keeps its letter but loses the ampersand.
                        if (next < '0' || next > '9')
                        {
                            AppendChar(next);
                            break;
                        }
                        int size = next - '0';
                        // A size takes at most two digits: "&12" sets 12, while in "&123" the '3'
                        // becomes ordinary text. The index <= last test keeps the lookahead inside
                        // the string.
                        if (index <= last && _source[index] >= '0' && _source[index] <= '9')
                        {
                            size = size * 10 + _source[index] - '0';
                            index++;
                        }
                        FlushText(true);
                        _run.Size = size;
                        break;
                }
            }

            // Appends a final character that the paired loop did not consume, unless it is a lone
            // trailing '&'. For "a&" the '&' is dropped.
            if (index == last && _source[last] != '&')
            {
                AppendChar(_source[last]);
            }

            FlushText(false);
            return _fields;
        }

        private void FlushText(bool copyStyle)
        {
            if (_buffer.Length > 0)
            {
                HeaderFooterField field = new HeaderFooterField();
                // The copy is needed while parsing continues, because later codes mutate _run. The
                // final flush can share the live run because nothing changes it afterward.
                field.Style = copyStyle ? _run.Duplicate() : _run;
                field.FieldType = HFFieldType.Text;
                field.Text = _buffer.ToString();
                _fields.Add(field);
            }
            // Clearing the buffer here covers both paths, so text is never emitted twice.
            _buffer.Length = 0;
        }

        private void AppendChar(char value)
        {
            _buffer.Append(value);
        }

        private void AddField(HFFieldType fieldType)
        {
            HeaderFooterField field = new HeaderFooterField();
            field.Style = _run.Duplicate();
            field.FieldType = fieldType;
            // Without a replacement value, the field keeps its type but its Text is left unset.
            if (_replaceFields != null && _replaceFields.ContainsKey(fieldType))
            {
                field.Text = _replaceFields[fieldType];
            }
            _fields.Add(field);
        }

        internal static HeaderFooterPart Create(string text, Dictionary<HFFieldType, string> replaceFields)
        {
            HeaderFooterParser parser = new HeaderFooterParser(text, replaceFields);
            // Parse resets its own state at the start, so the list from the second call is
            // complete and is the one stored on the part.
            parser.Parse();
            HeaderFooterPart part = new HeaderFooterPart();
            part.Elements = parser.Parse();
            return part;
        }

        #endregion
    }
}
