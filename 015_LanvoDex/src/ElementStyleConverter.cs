/*
 * Turns the presentational attributes of a document element into style objects. Create upper-cases
 * the element's ᜄ() result and looks it up in a shared six-entry map that is built on the first
 * call. The match picks a nested converter for font, table, cell or color attributes, and any
 * other name gets the plain base class. Each ConvertAttributes override appends one formatted
 * fragment per non-empty attribute, and GetConvertedStyle wraps the combined text in an sprέ.
 * GetInlineStyle instead wraps the element's existing inline style in an sprᤡ, and both return
 * null when there is nothing to wrap.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Dom;

internal class ElementStyleConverter
{
    /// <summary>
    /// Set once by the constructor. The nested converters, being nested types, read this private
    /// field directly.
    /// </summary>
    private spr᥎ element;

    /// <summary>
    /// Protected so that instances come either from Create, which chooses the subclass, or from the
    /// nested subclasses themselves.
    /// </summary>
    protected ElementStyleConverter(spr᥎ node)
    {
        element = node;
    }

    /// <summary>
    /// Returns null when the inline style attribute is absent or empty, so callers must check the
    /// result before using it.
    /// </summary>
    public nj GetInlineStyle()
    {
        var unescaped = ReadInlineStyle();

        if (string.IsNullOrEmpty(unescaped))
        {
            return null;
        }
        else
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append(element.ᜄ()).Append("").
                Append(unescaped).Append("");

            return new sprᤡ(str.ToString());
        }
    }

    /// <summary>
    /// The base version yields nothing, so for any element name that Create does not map,
    /// GetConvertedStyle always returns null.
    /// </summary>
    protected virtual string ConvertAttributes()
    {
        return string.Empty;
    }

    public nj GetConvertedStyle()
    {
        string unescaped;

        unescaped = this.ConvertAttributes();

        if (string.IsNullOrEmpty(unescaped))
        {
            return null;
        }
        else
        {
            System.Text.StringBuilder str1 = new System.Text.StringBuilder();
            str1.Append(element.ᜄ()).Append("").
                Append(unescaped).Append("");

            return new sprέ(str1.ToString());
        }
    }

    /// <summary>
    /// A missing attribute becomes an empty string, so GetInlineStyle's single emptiness check
    /// covers both the absent and the empty case.
    /// </summary>
    private string ReadInlineStyle()
    {
        var unescaped = element.ᜊ("");

        if (unescaped != null)
        {
            return unescaped.Replace("", "");
        }

        return string.Empty;
    }

    public static ElementStyleConverter Create(spr᥎ node)
    {
        string key = node.ᜄ().ToUpper();

        if (key != null)
        {
            // The lookup map lives in a static field on cdr and is built only when that field is
            // still null. Later calls reuse the same map.
            if (cdr.ᨂ == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add("", 0);
                dictionary.Add("", 1);
                dictionary.Add("", 2);
                dictionary.Add("", 3);
                dictionary.Add("", 4);
                dictionary.Add("", 5);
                cdr.ᨂ = dictionary;
            }

            int index;
            if (cdr.ᨂ.TryGetValue(key, out index))
            {
                // Indices 0 and 1 share the font converter, and indices 3 and 4 share the cell
                // converter, so the six keys lead to four subclasses.
                switch (index)
                {
                    case 0:
                    case 1:
                        return new FontAttributeConverter(node);
                    case 2:
                        return new TableAttributeConverter(node);
                    case 3:
                    case 4:
                        return new CellAttributeConverter(node);
                    case 5:
                        return new ColorAttributeConverter(node);
                }
            }
        }

        // Reached for any name that is not in the map.
        return new ElementStyleConverter(node);
    }

    /// <summary>
    /// Accepts only strings of exactly 3 or 6 characters that are all hex digits in either case.
    /// For example, "0fA" passes, "abcd" fails on length, and "12g" fails on 'g'.
    /// </summary>
    private static bool IsHexColor(string value)
    {
        if (value.Length != 3 && value.Length != 6)
        {
            return false;
        }

        for (int i = 0; i < value.Length; i++)
        {
            char c = value[i];
            bool isHexDigit = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
            if (!isHexDigit)
            {
                return false;
            }
        }

        return true;
    }

    private class FontAttributeConverter : ElementStyleConverter
    {
        internal FontAttributeConverter(spr᥎ node)
            : base(node)
        {
        }

        protected override string ConvertAttributes()
        {
            StringBuilder sb = new StringBuilder();
            string str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                // When the pattern matches, only the matched part of the value is kept; otherwise
                // the whole value is used unchanged.
                Match match = new Regex("", RegexOptions.Compiled).Match(str);

                if (!match.Success)
                {
                    sb.AppendFormat("", str);
                }
                else
                {
                    sb.AppendFormat("", match.Value);
                }
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                alb enumerator = fx.ᜀ(str, fx.NumberType.Number);

                if (enumerator.MoveNext())
                {
                    char first = enumerator.ᜂ().ᜄ()[0];
                    // A leading sign marks the size as relative to a base of 3. A number read as
                    // -1 gives GetFontSize(2), while an unsigned 5 goes straight to
                    // GetFontSize(5).
                    bool relative = first.Equals('-') || first.Equals('+');
                    int size = (int)new btb(true).ᜀ(enumerator.ᜂ()).ᜇ();

                    if (relative)
                    {
                        str = GetFontSize(3 + size);
                    }
                    else
                    {
                        str = GetFontSize(size);
                    }
                }

                // If no number can be read from the value, the raw attribute text is written as it
                // is.
                sb.AppendFormat("", str);
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                sb.AppendFormat("", str);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Sizes 1 through 7 each have their own result, 8 or more share one fallback, and 0 or
        /// below share another. A relative value such as -4 (3 + -4 = -1) therefore lands in the
        /// last case.
        /// </summary>
        private static string GetFontSize(int size)
        {
            switch (size)
            {
                case 1:
                    return "";
                case 2:
                    return "";
                case 3:
                    return "";
                case 4:
                    return "";
                case 5:
                    return "";
                case 6:
                    return "";
                case 7:
                    return "";
            }

            if (size >= 1)
            {
                return "";
            }

            return "";
        }
    }

    private class TableAttributeConverter : ElementStyleConverter
    {
        internal TableAttributeConverter(spr᥎ node)
            : base(node)
        {
        }

        protected override string ConvertAttributes()
        {
            StringBuilder sb = new StringBuilder();
            string str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                sb.AppendFormat("", str);
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                int number;
                // A value that is not an integer falls back to 1, so "abc" is written as 1 and "2"
                // as 2.
                if (!int.TryParse(str, out number))
                {
                    number = 1;
                }

                sb.AppendFormat("", number);
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                // Only bare 3- or 6-digit hex values get the prefix; every other value passes
                // through unchanged.
                if (IsHexColor(str))
                {
                    str = "" + str;
                }

                sb.AppendFormat("", str);
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                sb.AppendFormat("", str);
                // This attribute adds two fragments, the second with a fixed argument.
                sb.AppendFormat("", "");
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                // Lower-casing makes the comparison below ignore case. Any value other than the
                // one compared adds nothing.
                str = str.ToLower();

                if (str == "")
                {
                    sb.AppendFormat("", new object[0]);
                }
            }

            return sb.ToString();
        }
    }

    private class CellAttributeConverter : ElementStyleConverter
    {
        internal CellAttributeConverter(spr᥎ node)
            : base(node)
        {
        }

        protected override string ConvertAttributes()
        {
            StringBuilder sb = new StringBuilder();
            string str;
            // Looks at no more than three ancestors, stopping early when the next one is missing
            // or is not of NodeType.Element.
            int depth = 3;
            fq item = element;

            while (depth > 0)
            {
                if (item.ᜠ() == null || item.ᜠ().ᜁ() != NodeType.Element)
                {
                    break;
                }

                item = item.ᜠ();

                // Only the first ancestor whose name matches, ignoring case, supplies values. The
                // break below ends the search whether or not that ancestor had any of the
                // attributes.
                if (string.Equals(item.ᜄ(), "", StringComparison.OrdinalIgnoreCase))
                {
                    spr᥎ xmlElement = (spr᥎)item;
                    str = xmlElement.ᜊ("");

                    if (!string.IsNullOrEmpty(str))
                    {
                        int number;
                        // Text that does not parse counts as 1, and a value of 0 gets its own
                        // argument-free fragment instead of the number.
                        if (!int.TryParse(str, out number))
                        {
                            number = 1;
                        }

                        if (number != 0)
                        {
                            sb.AppendFormat("", number);
                        }
                        else
                        {
                            sb.AppendFormat("", new object[0]);
                        }
                    }

                    str = xmlElement.ᜊ("");

                    if (!string.IsNullOrEmpty(str))
                    {
                        sb.AppendFormat("", str);
                        sb.AppendFormat("", "");
                    }

                    break;
                }

                depth--;
            }

            // The element's own attributes are appended after any fragments taken from the
            // ancestor.
            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                sb.AppendFormat("", str);
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                sb.AppendFormat("", str);
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                sb.AppendFormat("", str);
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                sb.AppendFormat("", str);
            }

            str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                if (IsHexColor(str))
                {
                    str = "" + str;
                }

                sb.AppendFormat("", str);
            }

            return sb.ToString();
        }
    }

    private class ColorAttributeConverter : ElementStyleConverter
    {
        internal ColorAttributeConverter(spr᥎ node)
            : base(node)
        {
        }

        /// <summary>
        /// Only one attribute is read, so a missing or empty value gives an empty string and thus a
        /// null from GetConvertedStyle.
        /// </summary>
        protected override string ConvertAttributes()
        {
            StringBuilder sb = new StringBuilder();
            string str = element.ᜊ("");

            if (!string.IsNullOrEmpty(str))
            {
                if (IsHexColor(str))
                {
                    str = "" + str;
                }

                sb.AppendFormat("", str);
            }

            return sb.ToString();
        }
    }
}
