/*
 * Builds action results from a DomNode: a URI action from a target value read off the node, or a
 * script action from a formatted value. Create picks the concrete formatter by looking up the
 * node's uppercased iuh() text in a dictionary cached in ActionIndex.atys, and falls back to the
 * base TextFormatter. Each nested formatter overrides FormatValue to read several values through
 * aavf.sgh, skip the empty ones and append the rest to a StringBuilder. CreateFallbackLink then
 * wraps that string, so a formatter that appends nothing yields null instead of an action.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Dom;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

internal partial class TextFormatter
{
    /// <summary>
    /// Every subclass passes its node through here; aavf is the only state the formatters read, so
    /// results depend on that node alone.
    /// </summary>
    protected TextFormatter(DomNode A_0)
    {
        aavf = A_0;
    }

    /// <summary>
    /// Returns null when GetTarget gives an empty string, so callers must handle a missing link.
    /// Otherwise the node's iuh() text and the target, bracketed on both sides by the same literal,
    /// become the URI.
    /// </summary>
    public ActionResult CreateLink()
    {
        string text = GetTarget();
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(aavf.iuh()).Append(PdfNamedAction.b("", 18)).Append(text).Append(PdfNamedAction.b("", 18));
        return new UriActionResult(stringBuilder.ToString());
    }

    /// <summary>
    /// The base formatter contributes nothing, so for node kinds Create does not map,
    /// CreateFallbackLink returns null.
    /// </summary>
    protected virtual string FormatValue()
    {
        return string.Empty;
    }

    /// <summary>
    /// Same shape as CreateLink, but the body comes from the virtual FormatValue and the result is
    /// a ScriptActionResult; an empty body gives null.
    /// </summary>
    public ActionResult CreateFallbackLink()
    {
        string text = FormatValue();
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(aavf.iuh()).Append(PdfNamedAction.b("", 6)).Append(text)
            .Append(PdfNamedAction.b("", 6));
        return new ScriptActionResult(stringBuilder.ToString());
    }

    /// <summary>
    /// A null lookup is turned into string.Empty, so CreateLink only needs one IsNullOrEmpty check.
    /// </summary>
    private string GetTarget()
    {
        string text = aavf.sgh(PdfNamedAction.b("", 13));
        if (text != null)
        {
            return text.Replace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        return string.Empty;
    }

    /// <summary>
    /// Dispatch order matters: the key is uppercased before lookup, so matching the stored keys
    /// depends on them being uppercase. Any key not found, or a value outside 0 to 5, falls back to
    /// a plain TextFormatter.
    /// </summary>
    public static TextFormatter Create(DomNode A_0)
    {
        string text = A_0.iuh().ToUpper();
        if (text == null)
        {
            return new TextFormatter(A_0);
        }
        // The six-entry map is built on first use and then reused from the static ActionIndex.atys
        // for every later call.
        if (ActionIndex.atys == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(PdfNamedAction.b("", 7), 0);
            dictionary.Add(PdfNamedAction.b("", 7), 1);
            dictionary.Add(PdfNamedAction.b("", 7), 2);
            dictionary.Add(PdfNamedAction.b("", 7), 3);
            dictionary.Add(PdfNamedAction.b("", 7), 4);
            dictionary.Add(PdfNamedAction.b("", 7), 5);
            ActionIndex.atys = dictionary;
        }
        int value;
        if (!ActionIndex.atys.TryGetValue(text, out value))
        {
            return new TextFormatter(A_0);
        }
        // Two keys share OffsetFormatter (0 and 1) and two share ReferenceFormatter (3 and 4); 2
        // and 5 each have their own formatter.
        switch (value)
        {
            case 0:
            case 1:
                return new OffsetFormatter(A_0);
            case 2:
                return new NumericFormatter(A_0);
            case 3:
            case 4:
                return new ReferenceFormatter(A_0);
            case 5:
                return new HexColorFormatter(A_0);
            default:
                return new TextFormatter(A_0);
        }
    }

    /// <summary>
    /// Formatter for keys 0 and 1: it combines up to three values from the node, and normalizes the
    /// middle one into a size label through GetSizeText.
    /// </summary>
    private class OffsetFormatter : TextFormatter
    {
        internal OffsetFormatter(DomNode A_0)
            : base(A_0)
        {
        }

        protected override string FormatValue()
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = aavf.sgh(PdfNamedAction.b("", 16));
            if (!string.IsNullOrEmpty(text))
            {
                // When the regex matches, only the matched part of the first value is kept;
                // otherwise the whole value is formatted unchanged.
                Regex regex = new Regex(PdfNamedAction.b("", 16), RegexOptions.Compiled);
                Match match = regex.Match(text);
                if (match.Success)
                {
                    stringBuilder.AppendFormat(PdfNamedAction.b("", 16), (object)match.Value);
                }
                else
                {
                    stringBuilder.AppendFormat(PdfNamedAction.b("", 16), (object)text);
                }
            }
            text = aavf.sgh(PdfNamedAction.b("", 16));
            if (!string.IsNullOrEmpty(text))
            {
                // The second value is parsed as a number token. If no token comes out, the raw
                // text is appended as read.
                CssTokenEnumerator tokens = CssValueFactory.CreateNumericValue(text, CssValueFactory.NumberType.Number);
                if (tokens.MoveNext())
                {
                    char sign = tokens.__n4e07408562bedb8b60ce05c1().yjn()[0];
                    // A leading '-' or '+' on the token marks the size as relative to a base of 3.
                    // For example, if the parser yields 2 for "+2", GetSizeText(5) is used; an
                    // unsigned "2" gives GetSizeText(2).
                    bool relative = sign.Equals('-') || tokens.__n4e07408562bedb8b60ce05c1().yjn()[0].Equals('+');
                    int size = (int)new CssLengthParser(true).__n5feceb66ffc86f38d952786c(tokens.__n4e07408562bedb8b60ce05c1()).jjp();
                    if (relative)
                    {
                        text = GetSizeText(3 + size);
                    }
                    else
                    {
                        text = GetSizeText(size);
                    }
                }
                stringBuilder.AppendFormat(PdfNamedAction.b("", 16), (object)text);
            }
            text = aavf.sgh(PdfNamedAction.b("", 16));
            if (!string.IsNullOrEmpty(text))
            {
                stringBuilder.AppendFormat(PdfNamedAction.b("", 16), (object)text);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Maps a numeric size to a label: 1 through 7 each have their own case, larger values fall
        /// to the A_0 &gt;= 1 branch, and zero or negatives fall to the last return. For example, 9
        /// takes the second-to-last return and -1 takes the last.
        /// </summary>
        private static string GetSizeText(int A_0)
        {
            switch (A_0)
            {
                case 1:
                    return PdfNamedAction.b("", 19);
                case 2:
                    return PdfNamedAction.b("", 19);
                case 3:
                    return PdfNamedAction.b("", 19);
                case 4:
                    return PdfNamedAction.b("", 19);
                case 5:
                    return PdfNamedAction.b("", 19);
                case 6:
                    return PdfNamedAction.b("", 19);
                case 7:
                    return PdfNamedAction.b("", 19);
            }
            if (A_0 >= 1)
            {
                return PdfNamedAction.b("", 19);
            }
            return PdfNamedAction.b("", 19);
        }
    }

    /// <summary>
    /// Formatter for key 2: it appends up to five values in a fixed order, each one only when it is
    /// non-empty.
    /// </summary>
    private class NumericFormatter : TextFormatter
    {
        internal NumericFormatter(DomNode A_0)
            : base(A_0)
        {
        }

        protected override string FormatValue()
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
            }
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                int num2;
                // Non-numeric text is not rejected but treated as 1, so "abc" is formatted as 1.
                if (!int.TryParse(text, out num2))
                {
                    num2 = 1;
                }
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)num2);
            }
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                // Only a 3- or 6-character value made entirely of hex digits gets the prefix. For
                // example, "fa0" is prefixed, while "fg0" stops at 'g' and "abcd" fails the length
                // test; both are appended unchanged.
                if (text.Length == 3 || text.Length == 6)
                {
                    bool flag = true;
                    string text2 = text;
                    for (int num = 0; num < text2.Length; num++)
                    {
                        char c = text2[num];
                        flag = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
                        if (!flag)
                        {
                            break;
                        }
                    }
                    if (flag)
                    {
                        text = string.Concat(PdfNamedAction.b("", 12), text);
                    }
                }
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
            }
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                // This value produces two appended pieces: the value itself, then a second fixed
                // format argument.
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)PdfNamedAction.b("", 12));
            }
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                // The comparison is case-insensitive only because the value is lowercased first.
                // When it does not equal the literal, nothing is appended for this step.
                text = text.ToLower();
                if (text == PdfNamedAction.b("", 12))
                {
                    stringBuilder.AppendFormat(PdfNamedAction.b("", 12), new object[0]);
                }
            }
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Formatter for keys 3 and 4: it first looks at nearby ancestor elements, then appends up to
    /// five values from its own node.
    /// </summary>
    private class ReferenceFormatter : TextFormatter
    {
        internal ReferenceFormatter(DomNode A_0)
            : base(A_0)
        {
        }

        protected override string FormatValue()
        {
            StringBuilder stringBuilder = new StringBuilder();
            int num = 3;
            ContextNode node = aavf;
            string text;
            // Climbs at most three ancestors and stops at the first parent that is null or not an
            // element. The counter drops only on a miss: if the grandparent matches, the loop runs
            // twice and reads from the grandparent.
            while (num > 0 && node.itz() != null && node.itz().__n6c658ee83fb7e812482494f3() == NodeType.Element)
            {
                node = node.itz();
                if (string.Equals(node.iuh(), PdfNamedAction.b("", 12), StringComparison.OrdinalIgnoreCase))
                {
                    DomNode element = (DomNode)node;
                    text = element.sgh(PdfNamedAction.b("", 12));
                    if (!string.IsNullOrEmpty(text))
                    {
                        int num3;
                        if (!int.TryParse(text, out num3))
                        {
                            num3 = 1;
                        }
                        // A parsed 0 uses a different format with no arguments, while text that is
                        // not a number becomes 1 and is formatted like any non-zero number.
                        if (num3 != 0)
                        {
                            stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)num3);
                        }
                        else
                        {
                            stringBuilder.AppendFormat(PdfNamedAction.b("", 12), new object[0]);
                        }
                    }
                    text = element.sgh(PdfNamedAction.b("", 12));
                    if (!string.IsNullOrEmpty(text))
                    {
                        stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
                        stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)PdfNamedAction.b("", 12));
                    }
                    // Only the nearest matching ancestor is used; farther ones are not examined.
                    break;
                }
                num--;
            }
            // These four values are appended as read, in this order, after anything taken from the
            // ancestor.
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
            }
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
            }
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
            }
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
            }
            text = aavf.sgh(PdfNamedAction.b("", 12));
            if (!string.IsNullOrEmpty(text))
            {
                // Same hex-digit check as in NumericFormatter: a 3- or 6-character value with only
                // hex digits gets the prefix, and anything else passes through unchanged.
                if (text.Length == 3 || text.Length == 6)
                {
                    bool flag = true;
                    string text2 = text;
                    for (int num2 = 0; num2 < text2.Length; num2++)
                    {
                        char c = text2[num2];
                        flag = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
                        if (!flag)
                        {
                            break;
                        }
                    }
                    if (flag)
                    {
                        text = string.Concat(PdfNamedAction.b("", 12), text);
                    }
                }
                stringBuilder.AppendFormat(PdfNamedAction.b("", 12), (object)text);
            }
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Formatter for key 5: it reads a single value and applies the same 3- or 6-hex-digit
    /// prefixing rule as the other formatters.
    /// </summary>
    private class HexColorFormatter : TextFormatter
    {
        internal HexColorFormatter(DomNode A_0)
            : base(A_0)
        {
        }

        protected override string FormatValue()
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = aavf.sgh(PdfNamedAction.b("", 8));
            // An empty or missing value returns an empty string, so CreateFallbackLink yields null
            // for this node.
            if (string.IsNullOrEmpty(text))
            {
                return stringBuilder.ToString();
            }
            if (text.Length == 3 || text.Length == 6)
            {
                bool flag = true;
                string text2 = text;
                for (int num = 0; num < text2.Length; num++)
                {
                    char c = text2[num];
                    flag = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
                    if (!flag)
                    {
                        break;
                    }
                }
                if (flag)
                {
                    text = string.Concat(PdfNamedAction.b("", 8), text);
                }
            }
            // Values that fail the hex check, such as "red" or a 4-character value, are still
            // formatted as read.
            stringBuilder.AppendFormat(PdfNamedAction.b("", 8), (object)text);
            return stringBuilder.ToString();
        }
    }
}
