/*
 * Turns a DomElement into content objects built from text. Create chooses a nested subclass by the
 * element's upper-cased name and falls back to the base class. CreateNamedAction wraps one
 * attribute value. CreateScriptAction wraps a body that GetScriptBody assembles, and each subclass
 * overrides that method to append formatted pieces from attributes, one at a time and in a fixed
 * order. Both factory methods put the element name first and return null instead of an object when
 * their value comes out empty.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

internal class BaseScriptAction
{
    /// <summary>
    /// The element whose name and attributes feed every output. The constructor sets it once, and
    /// the nested subclasses read it directly.
    /// </summary>
    private DomElement Option;

    protected BaseScriptAction(DomElement opt)
    {
        Option = opt;
    }

    /// <summary>
    /// Returns null when GetUriString yields empty text. Otherwise the result is the element name,
    /// then the wrapper text, the attribute value and the same wrapper text again. For example,
    /// with name n, wrapper d and value v, the result is n + d + v + d.
    /// </summary>
    public ChildWalker CreateNamedAction()
    {
        string uri = GetUriString();
        if (string.IsNullOrEmpty(uri))
            return null;
        StringBuilder sb = new StringBuilder();
        sb.Append(Option.GetName())
            .Append(LanvoDex.Actions.PdfNamedAction.b("", 6)).Append(uri).Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
        return new ContentOperator(sb.ToString());
    }

    /// <summary>
    /// The base version returns empty text, so CreateScriptAction returns null for any element that
    /// Create did not map to a subclass.
    /// </summary>
    protected virtual string GetScriptBody()
    {
        return string.Empty;
    }

    /// <summary>
    /// Uses the same name-then-wrapped-value layout as CreateNamedAction, but with different
    /// wrapper text and an OverrideScriptAction result.
    /// </summary>
    public ChildWalker CreateScriptAction()
    {
        string uri = GetScriptBody();
        if (string.IsNullOrEmpty(uri))
        {
            return null;
        }
        StringBuilder sb = new StringBuilder();
        sb.Append(Option.GetName())
            .Append(LanvoDex.Actions.PdfNamedAction.b("", 1)).Append(uri).Append(LanvoDex.Actions.PdfNamedAction.b("", 1));
        return new OverrideScriptAction(sb.ToString());
    }

    /// <summary>
    /// A missing attribute (null) becomes empty text, so the caller's single IsNullOrEmpty check
    /// covers both a missing and an empty value.
    /// </summary>
    private string GetUriString()
    {
        string result = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 19));
        if (result != null)
            return result.Replace(LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Actions.PdfNamedAction.b("", 19));
        return string.Empty;
    }

    /// <summary>
    /// The name is upper-cased before any comparison, so mixed-case element names take the same
    /// branch. The first matching test wins, and any other name gets the base class.
    /// </summary>
    public static BaseScriptAction Create(DomElement opt)
    {
        string name = opt.GetName().ToUpper();
        if (name == LanvoDex.Actions.PdfNamedAction.b("", 16) || name == LanvoDex.Actions.PdfNamedAction.b("", 16))
            return new NumberFormatter(opt);
        if (name == LanvoDex.Actions.PdfNamedAction.b("", 16))
            return new HexEscapeDecoder(opt);
        if (name == LanvoDex.Actions.PdfNamedAction.b("", 16) || name == LanvoDex.Actions.PdfNamedAction.b("", 16))
            return new ElementTextWriter(opt);
        if (name == LanvoDex.Actions.PdfNamedAction.b("", 16))
            return new HexDigitEscaper(opt);
        return new BaseScriptAction(opt);
    }

    /// <summary>
    /// Builds its body from three attributes, each appended only when it is non-empty.
    /// </summary>
    private class NumberFormatter : BaseScriptAction
    {
        internal NumberFormatter(DomElement opt)
            : base(opt)
        { }

        protected override string GetScriptBody()
        {
            StringBuilder sb = new StringBuilder();
            string value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 0));
            if (!string.IsNullOrEmpty(value))
            {
                // If the value matches, only the matched part goes into the format; otherwise the
                // whole value is used unchanged.
                Regex regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 0), RegexOptions.Compiled);
                Match match = regex.Match(value);
                if (match.Success)
                {
                    sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 0), match.Value);
                }
                else
                {
                    sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 0), value);
                }
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 0));
            if (!string.IsNullOrEmpty(value))
            {
                // If no numeric token is found, the raw value is formatted in as it stands.
                TokenEnumerator tokens = CssTokenPatterns.CreateNumeric(value, CssTokenPatterns.NumberType.Number);
                if (tokens.MoveNext())
                {
                    // A leading sign on the token text marks the size as relative.
                    char sign = tokens.GetCurrent().GetText()[0];
                    bool relative = sign == '-' || sign == '+';
                    // The cast to int drops any fractional part of the parsed value.
                    int size = (int)new LengthParser(true).Parse(tokens.GetCurrent()).GetValue();
                    if (relative)
                    {
                        // Relative sizes are offset from 3. For example, a parsed size of 2 gives
                        // GetSizeText(5).
                        value = GetSizeText(3 + size);
                    }
                    else
                    {
                        value = GetSizeText(size);
                    }
                }
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 0), value);
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 0));
            if (!string.IsNullOrEmpty(value))
            {
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 0), value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Sizes 1 through 7 each map to their own text. Any larger value falls through to the size
        /// &gt;= 1 branch, so 9 and 20 give the same result, while zero and negative values reach
        /// the final return.
        /// </summary>
        private static string GetSizeText(int size)
        {
            switch (size)
            {
                case 1:
                    return LanvoDex.Actions.PdfNamedAction.b("", 0);
                case 2:
                    return LanvoDex.Actions.PdfNamedAction.b("", 0);
                case 3:
                    return LanvoDex.Actions.PdfNamedAction.b("", 0);
                case 4:
                    return LanvoDex.Actions.PdfNamedAction.b("", 0);
                case 5:
                    return LanvoDex.Actions.PdfNamedAction.b("", 0);
                case 6:
                    return LanvoDex.Actions.PdfNamedAction.b("", 0);
                case 7:
                    return LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            if (size >= 1)
            {
                return LanvoDex.Actions.PdfNamedAction.b("", 0);
            }
            return LanvoDex.Actions.PdfNamedAction.b("", 0);
        }
    }

    /// <summary>
    /// Checks five attributes in order and appends a formatted piece for each one that is present.
    /// </summary>
    private class HexEscapeDecoder : BaseScriptAction
    {
        internal HexEscapeDecoder(DomElement opt)
            : base(opt)
        { }

        protected override string GetScriptBody()
        {
            StringBuilder sb = new StringBuilder();
            string value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 15));
            if (!string.IsNullOrEmpty(value))
            {
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 15), value);
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 15));
            if (!string.IsNullOrEmpty(value))
            {
                int number;
                // Text that is not an integer falls back to 1. For example, "12" formats as 12,
                // while "abc" formats as 1.
                if (!int.TryParse(value, out number))
                {
                    number = 1;
                }
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 15), number);
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 15));
            if (!string.IsNullOrEmpty(value))
            {
                // Only values of exactly 3 or 6 characters that are all hex digits get the prefix.
                // The loop stops at the first non-hex character. For example, "f0a" is prefixed,
                // while "f0g" and "ff" are left as they are.
                if (value.Length == 3 || value.Length == 6)
                {
                    bool isHex = true;
                    foreach (char c in value)
                    {
                        isHex = ('0' <= c && c <= '9') || ('a' <= c && c <= 'f') || ('A' <= c && c <= 'F');
                        if (!isHex)
                            break;
                    }
                    if (isHex)
                    {
                        value = LanvoDex.Actions.PdfNamedAction.b("", 15) + value;
                    }
                }
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 15), value);
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 15));
            if (!string.IsNullOrEmpty(value))
            {
                // A present value adds two pieces: the value itself, followed by a fixed second
                // piece.
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 15), value);
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 15));
            if (!string.IsNullOrEmpty(value))
            {
                // The value is lowercased before the comparison, so the case of the input does not
                // affect the match. A match appends a piece that takes no arguments.
                value = value.ToLower();
                if (value == LanvoDex.Actions.PdfNamedAction.b("", 15))
                {
                    sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 15));
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Builds its body from the first matching ancestor within reach, followed by five of the
    /// element's own attributes.
    /// </summary>
    private class ElementTextWriter : BaseScriptAction
    {
        internal ElementTextWriter(DomElement opt)
            : base(opt)
        { }

        protected override string GetScriptBody()
        {
            StringBuilder sb = new StringBuilder();
            string value;
            // Limits the upward search to at most three ancestors. The search also stops at the
            // root or at the first parent that is not an element.
            int zval = 3;
            DomNode current = Option;
            while (zval > 0 && current.GetParent() != null && current.GetParent().GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
            {
                current = current.GetParent();
                // Only the first ancestor whose name matches, ignoring case, contributes pieces.
                // The break then ends the search, so any higher matching ancestor is ignored.
                if (string.Equals(current.GetName(), LanvoDex.Actions.PdfNamedAction.b("", 11), StringComparison.OrdinalIgnoreCase))
                {
                    DomElement element = (DomElement)current;
                    value = element.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 11));
                    if (!string.IsNullOrEmpty(value))
                    {
                        int size;
                        // Text that is not an integer counts as 1, so only an explicit zero takes
                        // the no-argument branch below.
                        if (!int.TryParse(value, out size))
                        {
                            size = 1;
                        }
                        if (size != 0)
                        {
                            sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), size);
                        }
                        else
                        {
                            sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11));
                        }
                    }
                    value = element.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 11));
                    if (!string.IsNullOrEmpty(value))
                    {
                        sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), value);
                        sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11));
                    }
                    break;
                }
                zval--;
            }

            // The element's own attributes are appended after any pieces taken from the ancestor,
            // each only when it is non-empty.
            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 11));
            if (!string.IsNullOrEmpty(value))
            {
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), value);
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 11));
            if (!string.IsNullOrEmpty(value))
            {
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), value);
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 11));
            if (!string.IsNullOrEmpty(value))
            {
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), value);
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 11));
            if (!string.IsNullOrEmpty(value))
            {
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), value);
            }

            value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 11));
            if (!string.IsNullOrEmpty(value))
            {
                // Uses the same test as HexEscapeDecoder: only a value of 3 or 6 hex digits gets
                // the prefix before formatting.
                if (value.Length == 3 || value.Length == 6)
                {
                    bool isHex = true;
                    foreach (char c in value)
                    {
                        isHex = ('0' <= c && c <= '9') || ('a' <= c && c <= 'f') || ('A' <= c && c <= 'F');
                        if (!isHex)
                            break;
                    }
                    if (isHex)
                    {
                        value = LanvoDex.Actions.PdfNamedAction.b("", 11) + value;
                    }
                }
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 11), value);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Reads a single attribute, prefixes it when it is 3 or 6 hex digits, and formats it into the
    /// body. An absent or empty attribute leaves the body empty, so CreateScriptAction returns
    /// null.
    /// </summary>
    private class HexDigitEscaper : BaseScriptAction
    {
        internal HexDigitEscaper(DomElement opt)
            : base(opt)
        { }

        protected override string GetScriptBody()
        {
            StringBuilder sb = new StringBuilder();
            string value = Option.GetKeyVal(LanvoDex.Actions.PdfNamedAction.b("", 16));
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length == 3 || value.Length == 6)
                {
                    bool isHex = true;
                    foreach (char c in value)
                    {
                        isHex = ('0' <= c && c <= '9') || ('a' <= c && c <= 'f') || ('A' <= c && c <= 'F');
                        if (!isHex)
                            break;
                    }
                    if (isHex)
                    {
                        value = LanvoDex.Actions.PdfNamedAction.b("", 16) + value;
                    }
                }
                sb.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), value);
            }
            return sb.ToString();
        }
    }
}
