/*
 * Turns an element's attributes into style rule objects. Create uppercases the element name and
 * looks it up in a shared table that is built on the first call, then returns one of four nested
 * builders or the base builder for names not in the table. CreateInlineStyleRule copies the
 * element's inline attribute into an sprᤣ rule, and CreateAttributeStyleRule wraps the text from
 * the virtual BuildAttributeStyle in an sprὴ rule. Each subclass overrides BuildAttributeStyle and
 * appends a formatted declaration for each attribute that is present and non-empty. The base
 * override returns empty, so plain elements produce no attribute rule.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Dom;

internal class ElementStyleBuilder
{
    /// <summary>
    /// The element whose attributes are read, set once by the constructor and read by every nested
    /// builder.
    /// </summary>
    private sprᥑ element;

    /// <summary>
    /// Protected, so instances come from Create, which picks the subclass.
    /// </summary>
    protected ElementStyleBuilder(sprᥑ element)
    {
      this.element = element;
    }

    /// <summary>
    /// Returns null when the inline attribute is missing or empty. Otherwise the rule text is the
    /// element name, the style value and the same literal placed on both sides of the style.
    /// </summary>
    public nm CreateInlineStyleRule()
    {
        string style = this.GetInlineStyle();
        if (string.IsNullOrEmpty(style))
        {
            return null;
        }
        StringBuilder builder = new StringBuilder();
        builder.Append(this.element.ᜄ()).Append("gkL".PadRight(13, 'x')).Append(style).Append("gkL".PadRight(13, 'x'));
        return new sprᤣ(builder.ToString());
    }

    /// <summary>
    /// The base version returns empty, so CreateAttributeStyleRule gives null for any element that
    /// Create did not map to a subclass.
    /// </summary>
    protected virtual string BuildAttributeStyle()
    {
        return string.Empty;
    }

    /// <summary>
    /// Works like CreateInlineStyleRule but takes its text from the overridable builder, uses a
    /// different bracketing literal and makes an sprὴ rule.
    /// </summary>
    public nm CreateAttributeStyleRule()
    {
        string style = this.BuildAttributeStyle();
        if (string.IsNullOrEmpty(style))
        {
            return null;
        }
        StringBuilder builder = new StringBuilder();
        builder.Append(this.element.ᜄ()).Append("gkL".PadRight(16, 'x')).Append(style).Append("gkL".PadRight(16, 'x'));
        return new sprὴ(builder.ToString());
    }

    /// <summary>
    /// A missing attribute becomes empty here, so the callers need only one IsNullOrEmpty test.
    /// Every occurrence of one literal in the value is replaced with another.
    /// </summary>
    private string GetInlineStyle()
    {
        string style = this.element.ᜊ("gkL".PadRight(11, 'x'));
        if (style == null)
        {
            return string.Empty;
        }
        return style.Replace("gkL".PadRight(11, 'x'), "gkL".PadRight(8, 'x'));
    }

    /// <summary>
    /// The lookup uses the uppercased name, so table keys only match in that form.
    /// </summary>
    public static ElementStyleBuilder Create(sprᥑ element)
    {
        string name = element.ᜄ().ToUpper();
        // The six-entry table is stored in the shared field sprᬠ.ᨂ on first use and reused by
        // later calls.
        if (sprᬠ.ᨂ == null)
        {
            sprᬠ.ᨂ = new Dictionary<string, int>(6) {
                { "gkL".PadRight(1, 'x'), 0 },
                { "gkL".PadRight(11, 'x'), 1 },
                { "gkL".PadRight(12, 'x'), 2 },
                { "gkL".PadRight(5, 'x'), 3 },
                { "gkL".PadRight(10, 'x'), 4 },
                { "gkL".PadRight(9, 'x'), 5 }
            };
        }
        int index;
        // Names missing from the table fall through to the plain base builder below.
        if (sprᬠ.ᨂ.TryGetValue(name, out index))
        {
            switch (index)
            {
                // Each of indices 0 to 5 has a case, and some indices share a builder: 0 and 1 go
                // to the same builder, and so do 3 and 4.
                case 0:
                case 1:
                    return new FontStyleBuilder(element);

                case 2:
                    return new TableStyleBuilder(element);

                case 3:
                case 4:
                    return new CellStyleBuilder(element);

                case 5:
                    return new ColorStyleBuilder(element);
            }
        }
        return new ElementStyleBuilder(element);
    }

    private class FontStyleBuilder : ElementStyleBuilder
    {
        internal FontStyleBuilder(sprᥑ element) : base(element)
        {
        }

        /// <summary>
        /// Reads three attributes in a fixed order and appends one declaration for each non-empty
        /// one. The result is empty if none are set.
        /// </summary>
        protected override string BuildAttributeStyle()
        {
            StringBuilder builder = new StringBuilder();
            string str = this.element.ᜊ("gkL".PadRight(11, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                // When the pattern matches, only the matched part is formatted. Otherwise the
                // whole value is used with a different format.
                Regex regex = new Regex("gkL".PadRight(14, 'x'), RegexOptions.Compiled);
                Match match = regex.Match(str);
                if (match.Success)
                {
                    builder.AppendFormat("gkL".PadRight(16, 'x'), match.Value);
                }
                else
                {
                    builder.AppendFormat("gkL".PadRight(13, 'x'), str);
                }
            }
            str = this.element.ᜊ("gkL".PadRight(16, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                // If the tokenizer yields no token, str keeps the raw attribute value and is
                // formatted unchanged.
                alg tokens = gd.ᜀ(str, gd.NumberType.Number);
                if (tokens.MoveNext())
                {
                    char first = tokens.ᜂ().ᜄ()[0];
                    // A leading sign marks a relative size, which is added to 3. For example, a
                    // sign-prefixed token parsed as -1 gives GetFontSizeName(2), while an unsigned
                    // 5 gives GetFontSizeName(5).
                    bool relative = first.Equals('-') || first.Equals('+');
                    int size = (int) new btj(true).ᜀ(tokens.ᜂ()).ᜇ();
                    str = relative ? GetFontSizeName(3 + size) : GetFontSizeName(size);
                }
                builder.AppendFormat("gkL".PadRight(19, 'x'), str);
            }
            str = this.element.ᜊ("gkL".PadRight(12, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                builder.AppendFormat("gkL".PadRight(26, 'x'), str);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Sizes 1 to 7 each map to their own name. Any size above 7 shares one fallback name, and
        /// zero or negative sizes share another. For example, 9 gives the size &gt;= 1 fallback and
        /// -2 gives the last return.
        /// </summary>
        private static string GetFontSizeName(int size)
        {
            switch (size)
            {
                case 1:
                    return "gkL".PadRight(4, 'x');

                case 2:
                    return "gkL".PadRight(5, 'x');

                case 3:
                    return "gkL".PadRight(6, 'x');

                case 4:
                    return "gkL".PadRight(7, 'x');

                case 5:
                    return "gkL".PadRight(8, 'x');

                case 6:
                    return "gkL".PadRight(9, 'x');

                case 7:
                    return "gkL".PadRight(10, 'x');
            }
            if (size >= 1)
            {
                return "gkL".PadRight(11, 'x');
            }
            return "gkL".PadRight(12, 'x');
        }
    }

    private class TableStyleBuilder : ElementStyleBuilder
    {
        internal TableStyleBuilder(sprᥑ element) : base(element)
        {
        }

        /// <summary>
        /// Checks five attributes in a fixed order and appends a declaration for each non-empty
        /// one.
        /// </summary>
        protected override string BuildAttributeStyle()
        {
            StringBuilder builder = new StringBuilder();
            string str = this.element.ᜊ("gkL".PadRight(11, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                builder.AppendFormat("gkL".PadRight(8, 'x'), str);
            }
            str = this.element.ᜊ("gkL".PadRight(7, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                int border;
                // A value that int.TryParse rejects, such as "abc", counts as border 1.
                if (!int.TryParse(str, out border))
                {
                    border = 1;
                }
                builder.AppendFormat("gkL".PadRight(1, 'x'), border);
            }
            str = this.element.ᜊ("gkL".PadRight(10, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                // Only a value of 3 or 6 characters made entirely of hex digits gets the prefix.
                // "ff0000" is prefixed, while "red" is left as is because 'r' is not a hex digit.
                if ((str.Length == 3) || (str.Length == 6))
                {
                    bool isHex = true;
                    for (int i = 0; (i < str.Length) && isHex; i++)
                    {
                        char ch = str[i];
                        isHex = ((ch >= '0') && (ch <= '9')) || ((ch >= 'a') && (ch <= 'f')) || ((ch >= 'A') && (ch <= 'F'));
                    }
                    if (isHex)
                    {
                        str = "gkL".PadRight(5, 'x') + str;
                    }
                }
                builder.AppendFormat("gkL".PadRight(3, 'x'), str);
            }
            str = this.element.ᜊ("gkL".PadRight(9, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                builder.AppendFormat("gkL".PadRight(3, 'x'), str);
                // This value adds two declarations with the same format. The second one passes a
                // fixed literal instead of the attribute.
                builder.AppendFormat("gkL".PadRight(3, 'x'), "gkL".PadRight(3, 'x'));
            }
            str = this.element.ᜊ("gkL".PadRight(12, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                // The value is lowercased first, so the comparison ignores case. Only one exact
                // value adds a declaration, and that format takes no arguments.
                str = str.ToLower();
                if (str == "gkL".PadRight(4, 'x'))
                {
                    builder.AppendFormat("gkL".PadRight(8, 'x'), new object[0]);
                }
            }
            return builder.ToString();
        }
    }

    private class CellStyleBuilder : ElementStyleBuilder
    {
        internal CellStyleBuilder(sprᥑ element) : base(element)
        {
        }

        /// <summary>
        /// Declarations taken from a matching ancestor come first, followed by the element's own
        /// attributes in a fixed order.
        /// </summary>
        protected override string BuildAttributeStyle()
        {
            StringBuilder builder = new StringBuilder();
            int levels = 3;
            fx node = this.element;
            // Walks up at most three ancestors and stops at a missing parent or one that is not an
            // element. The node is cast to sprᥑ only after its node type has been checked.
            while ((levels > 0) && (node.ᜠ() != null) && (node.ᜠ().ᜁ() == NodeType.Element))
            {
                node = node.ᜠ();
                // The name comparison ignores case, and the first matching ancestor ends the walk
                // through the break. A nearer match therefore wins over one further up.
                if (string.Equals(node.ᜄ(), "gkL".PadRight(0, 'x'), StringComparison.OrdinalIgnoreCase))
                {
                    sprᥑ table = (sprᥑ) node;
                    string value = table.ᜊ("gkL".PadRight(7, 'x'));
                    if (!string.IsNullOrEmpty(value))
                    {
                        int border;
                        // As in the other builder, a non-numeric value becomes 1, which takes the
                        // non-zero branch. Only a parsed 0 selects the format without arguments.
                        if (!int.TryParse(value, out border))
                        {
                            border = 1;
                        }
                        if (border != 0)
                        {
                            builder.AppendFormat("gkL".PadRight(16, 'x'), border);
                        }
                        else
                        {
                            builder.AppendFormat("gkL".PadRight(17, 'x'), new object[0]);
                        }
                    }
                    value = table.ᜊ("gkL".PadRight(9, 'x'));
                    if (!string.IsNullOrEmpty(value))
                    {
                        builder.AppendFormat("gkL".PadRight(8, 'x'), value);
                        builder.AppendFormat("gkL".PadRight(5, 'x'), "gkL".PadRight(17, 'x'));
                    }
                    break;
                }
                levels--;
            }
            string str = this.element.ᜊ("gkL".PadRight(8, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                builder.AppendFormat("gkL".PadRight(11, 'x'), str);
            }
            str = this.element.ᜊ("gkL".PadRight(12, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                builder.AppendFormat("gkL".PadRight(14, 'x'), str);
            }
            str = this.element.ᜊ("gkL".PadRight(13, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                builder.AppendFormat("gkL".PadRight(15, 'x'), str);
            }
            str = this.element.ᜊ("gkL".PadRight(18, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                builder.AppendFormat("gkL".PadRight(19, 'x'), str);
            }
            str = this.element.ᜊ("gkL".PadRight(10, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                // Uses the same 3-or-6 hex-digit test and prefix as the other builder before
                // formatting the value.
                if ((str.Length == 3) || (str.Length == 6))
                {
                    bool isHex = true;
                    for (int i = 0; (i < str.Length) && isHex; i++)
                    {
                        char ch = str[i];
                        isHex = ((ch >= '0') && (ch <= '9')) || ((ch >= 'a') && (ch <= 'f')) || ((ch >= 'A') && (ch <= 'F'));
                    }
                    if (isHex)
                    {
                        str = "gkL".PadRight(5, 'x') + str;
                    }
                }
                builder.AppendFormat("gkL".PadRight(20, 'x'), str);
            }
            return builder.ToString();
        }
    }

    private class ColorStyleBuilder : ElementStyleBuilder
    {
        internal ColorStyleBuilder(sprᥑ element) : base(element)
        {
        }

        /// <summary>
        /// Handles a single attribute, and returns empty when that attribute is missing or empty.
        /// </summary>
        protected override string BuildAttributeStyle()
        {
            StringBuilder builder = new StringBuilder();
            string str = this.element.ᜊ("gkL".PadRight(8, 'x'));
            if (!string.IsNullOrEmpty(str))
            {
                if ((str.Length == 3) || (str.Length == 6))
                {
                    bool isHex = true;
                    for (int i = 0; (i < str.Length) && isHex; i++)
                    {
                        char ch = str[i];
                        isHex = ((ch >= '0') && (ch <= '9')) || ((ch >= 'a') && (ch <= 'f')) || ((ch >= 'A') && (ch <= 'F'));
                    }
                    if (isHex)
                    {
                        // A value that passes the hex test gets a different prefix literal from
                        // the one the other two builders prepend.
                        str = "gkL".PadRight(6, 'x') + str;
                    }
                }
                builder.AppendFormat("gkL".PadRight(17, 'x'), str);
            }
            return builder.ToString();
        }
    }
}
