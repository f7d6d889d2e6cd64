/*
 * Turns a DOM element into action results. Create upper-cases the element's base URI and looks it
 * up in a shared table in SymbolTables.aprn, which is filled on first use. The entry picks one of
 * four nested subclasses, or this base class when nothing matches. Each subclass overrides
 * GetStyleText to join selected attributes into formatted text. CreateDefaultAction wraps that
 * text in delimiters after the base URI and returns an InlineStyleSource. CreateAction does the
 * same with a type attribute and returns a CssSourceBase. Either returns null when its text is
 * empty.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

internal class ActionBuilder3
{
    /// <summary>
    /// The element whose base URI and attributes every method reads; the nested subclasses share it
    /// through this protected field.
    /// </summary>
    protected readonly DomElement element;

    #region Constructors

    /// <summary>
    /// Protected, so instances come only from Create or from the nested subclasses calling it as
    /// their base.
    /// </summary>
    protected ActionBuilder3(DomElement element)
    {
        this.element = element;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Maps table entries to builders: 0 and 1 give RegexFormatter, 2 gives HexValueFormatter, 3
    /// and 4 give ElementWalker, and 5 gives ColorCodeFormatter. Any base URI not found in the
    /// table gets the plain base class.
    /// </summary>
    public static ActionBuilder3 Create(DomElement element)
    {
        string typeString = element.GetBaseUri().ToUpper();

        if (typeString != null)
        {
            // The table is built only when the shared field is still null, so later calls reuse
            // the same dictionary.
            if (SymbolTables.aprn == null)
            {
                Dictionary<string, int> types = new Dictionary<string, int>(6);
                types.Add(PdfNamedAction.b("", 8), 0);
                types.Add(PdfNamedAction.b("", 8), 1);
                types.Add(PdfNamedAction.b("", 8), 2);
                types.Add(PdfNamedAction.b("", 8), 3);
                types.Add(PdfNamedAction.b("", 8), 4);
                types.Add(PdfNamedAction.b("", 8), 5);
                SymbolTables.aprn = types;
            }

            int result;
            // Lookup compares the upper-cased base URI, so the element's casing does not matter as
            // long as the keys are stored in that form.
            if (SymbolTables.aprn.TryGetValue(typeString, out result))
            {
                switch (result)
                {
                    case 0:
                    case 1:
                        return new RegexFormatter(element);
                    case 2:
                        return new HexValueFormatter(element);
                    case 3:
                    case 4:
                        return new ElementWalker(element);
                    case 5:
                        return new ColorCodeFormatter(element);
                }
            }
        }
        // The plain base class keeps the empty GetStyleText, so CreateDefaultAction on it returns
        // null.
        return new ActionBuilder3(element);
    }

    /// <summary>
    /// Returns null when GetTypeValue yields nothing. Otherwise the text is the base URI, a
    /// delimiter, the type value and the same delimiter again.
    /// </summary>
    public ActionResult CreateAction()
    {
        string type = this.GetTypeValue();
        if (string.IsNullOrEmpty(type))
            return null;

        StringBuilder code = new StringBuilder();
        code.Append(element.GetBaseUri()).Append(PdfNamedAction.b("", 1)).Append(type).Append(PdfNamedAction.b("", 1));
        return new CssSourceBase(code.ToString());
    }

    /// <summary>
    /// Subclasses override this to supply the style text; an empty result makes CreateDefaultAction
    /// return null.
    /// </summary>
    protected virtual string GetStyleText()
    {
        return string.Empty;
    }

    /// <summary>
    /// Calls the virtual GetStyleText, so the subclass chosen by Create decides the content. Only
    /// the delimiter and the result type differ from CreateAction.
    /// </summary>
    public ActionResult CreateDefaultAction()
    {
        string style = this.GetStyleText();
        if (string.IsNullOrEmpty(style))
        {
            return null;
        }
        StringBuilder code = new StringBuilder();
        code.Append(element.GetBaseUri()).Append(PdfNamedAction.b("", 7)).Append(style).Append(PdfNamedAction.b("", 7));
        return new InlineStyleSource(code.ToString());
    }

    /// <summary>
    /// Turns a missing attribute into an empty string, so the IsNullOrEmpty check in CreateAction
    /// covers both the absent and the blank case.
    /// </summary>
    private string GetTypeValue()
    {
        string result = element.GetAttributeValue(PdfNamedAction.b("", 8));
        if (result != null)
        {
            return result.Replace(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns true only if every character is 0-9, a-f or A-F, stopping at the first other
    /// character. "1aF" gives true and "12g" gives false. An empty string gives true because the
    /// loop never runs.
    /// </summary>
    protected static bool IsHexText(string text)
    {
        bool isHex = true;
        for (int indx = 0; indx < text.Length; indx++)
        {
            char ch = text[indx];
            isHex = ch >= '0' && ch <= '9' || ch >= 'a' && ch <= 'f' || ch >= 'A' && ch <= 'F';
            if (!isHex)
                break;
        }
        return isHex;
    }
    #endregion

    #region Subclasses

    #region RegexFormatter

    /// <summary>
    /// Builds text from three attributes in turn, each appended only when present and non-empty.
    /// </summary>
    private class RegexFormatter : ActionBuilder3
    {
        internal RegexFormatter(DomElement element)
            : base(element)
        {
        }

        protected override string GetStyleText()
        {
            StringBuilder code = new StringBuilder();

            string value = element.GetAttributeValue(PdfNamedAction.b("", 18));
            if (!string.IsNullOrEmpty(value))
            {
                // If the pattern matches, only the matched part is formatted; otherwise the whole
                // attribute value is used.
                Regex regex = new Regex(PdfNamedAction.b("", 18), RegexOptions.Compiled);
                Match match = regex.Match(value);
                if (match.Success)
                    code.AppendFormat(PdfNamedAction.b("", 18), match.Value);
                else
                    code.AppendFormat(PdfNamedAction.b("", 18), value);
            }

            value = element.GetAttributeValue(PdfNamedAction.b("", 18));
            if (!string.IsNullOrEmpty(value))
            {
                // The second attribute is parsed as a number. When a token is produced, its number
                // is turned into display text through GetIndexText.
                TokenStream tokens = CssValues.CreateNumber(value, CssValues.NumberType.Number);
                if (tokens.MoveNext())
                {
                    // A leading '-' or '+' in the token text marks the value as signed. A signed
                    // value shifts the lookup by 3, so a parsed 2 looks up index 5 while an
                    // unsigned 2 looks up index 2.
                    bool signed = tokens.__n4e07408562bedb8b60ce05c1().wke()[0].Equals('-')
                        || tokens.__n4e07408562bedb8b60ce05c1().wke()[0].Equals('+');
                    int index = (int)new CssValueParser(true).__n5feceb66ffc86f38d952786c(tokens.__n4e07408562bedb8b60ce05c1()).iwd();
                    if (signed)
                        value = GetIndexText(3 + index);
                    else
                        value = GetIndexText(index);
                }
                // When no token is produced, value still holds the raw attribute text and is
                // formatted unchanged.
                code.AppendFormat(PdfNamedAction.b("", 18), value);
            }

            value = element.GetAttributeValue(PdfNamedAction.b("", 18));
            if (!string.IsNullOrEmpty(value))
            {
                code.AppendFormat(PdfNamedAction.b("", 18), value);
            }

            return code.ToString();
        }

        /// <summary>
        /// Indices 1 through 7 each have their own case. Any larger index falls to the index &gt;=
        /// 1 branch, and zero or negative indices reach the final return.
        /// </summary>
        private static string GetIndexText(int index)
        {
            switch (index)
            {
                case 1:
                    return PdfNamedAction.b("", 3);
                case 2:
                    return PdfNamedAction.b("", 3);
                case 3:
                    return PdfNamedAction.b("", 3);
                case 4:
                    return PdfNamedAction.b("", 3);
                case 5:
                    return PdfNamedAction.b("", 3);
                case 6:
                    return PdfNamedAction.b("", 3);
                case 7:
                    return PdfNamedAction.b("", 3);
            }

            if (index >= 1)
                return PdfNamedAction.b("", 3);

            return PdfNamedAction.b("", 3);
        }
    }
    #endregion

    #region HexValueFormatter

    private class HexValueFormatter : ActionBuilder3
    {
        internal HexValueFormatter(DomElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Appends up to five formatted attributes in a fixed order, skipping each one that is
        /// absent or empty.
        /// </summary>
        protected override string GetStyleText()
        {
            StringBuilder code = new StringBuilder();

            string value = element.GetAttributeValue(PdfNamedAction.b("", 3));
            if (!string.IsNullOrEmpty(value))
                code.AppendFormat(PdfNamedAction.b("", 3), value);

            value = element.GetAttributeValue(PdfNamedAction.b("", 3));
            if (!string.IsNullOrEmpty(value))
            {
                int result;
                // A value that is not an integer falls back to 1, so "abc" is formatted as 1.
                if (!int.TryParse(value, out result))
                    result = 1;
                code.AppendFormat(PdfNamedAction.b("", 3), result);
            }

            value = element.GetAttributeValue(PdfNamedAction.b("", 3));
            if (!string.IsNullOrEmpty(value))
            {
                // Only a 3- or 6-character all-hex value gets the prefix, so "0a0" is prefixed
                // while "0g0" or "12345" are left unchanged.
                if (value.Length == 3 || value.Length == 6)
                {
                    if (IsHexText(value))
                        value = PdfNamedAction.b("", 3) + value;
                }
                code.AppendFormat(PdfNamedAction.b("", 3), value);
            }

            value = element.GetAttributeValue(PdfNamedAction.b("", 3));
            if (!string.IsNullOrEmpty(value))
            {
                code.AppendFormat(PdfNamedAction.b("", 3), value);
                // A second, fixed text always follows this attribute's value.
                code.AppendFormat(PdfNamedAction.b("", 3), PdfNamedAction.b("", 3));
            }

            value = element.GetAttributeValue(PdfNamedAction.b("", 3));
            if (!string.IsNullOrEmpty(value))
            {
                // Lower-casing makes the comparison ignore case. The format call has no arguments,
                // so it appends its fixed text only when the value matches.
                value = value.ToLower();
                if (value == PdfNamedAction.b("", 3))
                    code.AppendFormat(PdfNamedAction.b("", 3), new object[0]);
            }

            return code.ToString();
        }
    }
    #endregion

    #region ElementWalker

    private class ElementWalker : ActionBuilder3
    {
        internal ElementWalker(DomElement element)
            : base(element)
        {
        }

        /// <summary>
        /// First walks up at most three element ancestors looking for one whose base URI matches a
        /// fixed name, ignoring case. It stops early at a null or non-element parent. Then it
        /// appends five of the element's own attributes.
        /// </summary>
        protected override string GetStyleText()
        {
            StringBuilder code = new StringBuilder();
            string value;

            int depth = 3;
            DomNode2 node = element;
            // Each pass moves to the parent before checking it, so the first ancestor examined is
            // the direct parent.
            while (depth > 0 && node.GetParentNode() != null
                && node.GetParentNode().GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
            {
                node = node.GetParentNode();
                if (string.Equals(node.GetBaseUri(), PdfNamedAction.b("", 8), StringComparison.OrdinalIgnoreCase))
                {
                    DomElement parent = (DomElement)node;
                    value = parent.GetAttributeValue(PdfNamedAction.b("", 8));
                    if (!string.IsNullOrEmpty(value))
                    {
                        int result;
                        // A non-integer value becomes 1. A parsed 0 selects the alternate format
                        // with no arguments, so "0" and "x" take different branches.
                        if (!int.TryParse(value, out result))
                            result = 1;
                        if (result != 0)
                            code.AppendFormat(PdfNamedAction.b("", 8), result);
                        else
                            code.AppendFormat(PdfNamedAction.b("", 8), new object[0]);
                    }

                    value = parent.GetAttributeValue(PdfNamedAction.b("", 8));
                    if (!string.IsNullOrEmpty(value))
                    {
                        code.AppendFormat(PdfNamedAction.b("", 8), value);
                        code.AppendFormat(PdfNamedAction.b("", 8), PdfNamedAction.b("", 8));
                    }
                    // Only the nearest matching ancestor contributes; the walk ends once it is
                    // found.
                    break;
                }
                // Counts down only for ancestors that did not match, which limits the walk to
                // three parents.
                depth--;
            }

            value = element.GetAttributeValue(PdfNamedAction.b("", 8));
            if (!string.IsNullOrEmpty(value))
                code.AppendFormat(PdfNamedAction.b("", 8), value);

            value = element.GetAttributeValue(PdfNamedAction.b("", 8));
            if (!string.IsNullOrEmpty(value))
                code.AppendFormat(PdfNamedAction.b("", 8), value);

            value = element.GetAttributeValue(PdfNamedAction.b("", 8));
            if (!string.IsNullOrEmpty(value))
                code.AppendFormat(PdfNamedAction.b("", 8), value);

            value = element.GetAttributeValue(PdfNamedAction.b("", 8));
            if (!string.IsNullOrEmpty(value))
                code.AppendFormat(PdfNamedAction.b("", 8), value);

            value = element.GetAttributeValue(PdfNamedAction.b("", 8));
            if (!string.IsNullOrEmpty(value))
            {
                // The same prefix rule as in HexValueFormatter applies: only 3- or 6-character
                // all-hex values are prefixed.
                if (value.Length == 3 || value.Length == 6)
                {
                    if (IsHexText(value))
                        value = PdfNamedAction.b("", 8) + value;
                }
                code.AppendFormat(PdfNamedAction.b("", 8), value);
            }

            return code.ToString();
        }
    }
    #endregion

    #region ColorCodeFormatter

    private class ColorCodeFormatter : ActionBuilder3
    {
        internal ColorCodeFormatter(DomElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Uses a single attribute with the same hex-prefix rule. When the attribute is absent, the
        /// empty result makes CreateDefaultAction return null.
        /// </summary>
        protected override string GetStyleText()
        {
            StringBuilder code = new StringBuilder();

            string value = element.GetAttributeValue(PdfNamedAction.b("", 9));
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length == 3 || value.Length == 6)
                {
                    if (IsHexText(value))
                        value = PdfNamedAction.b("", 9) + value;
                }
                code.AppendFormat(PdfNamedAction.b("", 9), value);
            }

            return code.ToString();
        }
    }
    #endregion

    #endregion
}
