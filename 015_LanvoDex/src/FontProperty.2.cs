/*
 * Parses the CSS font shorthand into a list of component values. If the first token is a
 * system-font keyword, Parse expands it by reading the matching System.Drawing system font.
 * Otherwise it hands the tokens to the nested FontValueParser. That parser is a small state
 * machine: it reads optional style, variant and weight, then a size, an optional value after a
 * slash, and finally a comma-separated family list. CreateDefaults supplies default family, size,
 * style and weight values.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontProperty : PropertyBase
{
    #region construction

    internal FontProperty(TokenReader owner, IList<TokenReader> tokens) : base(PropertyType.Font, owner, tokens)
    {
    }

    private FontProperty()
    {
    }

    #endregion

    #region implementations

    protected override CssValueList Parse(IList<TokenReader> input, CssValueList values)
    {
        // An empty list is reported against the property's own token, because there is no input
        // token to point at.
        if (input.Count == 0) throw new ParseException(GetToken());

        TokenReader first = input[0];
        ReferToSystemFont systemFont;

        // Only the first token decides the branch. If it is not a system-font keyword, the whole
        // list, including that token, goes to FontValueParser.
        if (!new EnumParser<ReferToSystemFont>().TryParse(first, out systemFont))
        {
            foreach (CssValue value in new FontValueParser(GetToken(), input).Parse())
            {
                values.Add(value);
            }

            return values;
        }

        // In this branch tokens after the first are never read. Each SystemFonts property hands
        // back a new Font, so it is disposed once its family name, size and style have been copied
        // out.
        System.Drawing.Font font = null;
        switch (systemFont)
        {
            case ReferToSystemFont.Caption:
                font = System.Drawing.SystemFonts.CaptionFont;
                break;
            case ReferToSystemFont.Icon:
                font = System.Drawing.SystemFonts.IconTitleFont;
                break;
            case ReferToSystemFont.Menu:
                font = System.Drawing.SystemFonts.MenuFont;
                break;
            case ReferToSystemFont.MessageBox:
                font = System.Drawing.SystemFonts.MessageBoxFont;
                break;
            case ReferToSystemFont.SmallCaption:
                font = System.Drawing.SystemFonts.SmallCaptionFont;
                break;
            case ReferToSystemFont.StatusBar:
                font = System.Drawing.SystemFonts.StatusFont;
                break;
        }

        values.Add(new FontFamilyList(new StringListValue2(new string[] { font.FontFamily.Name })));
        // The font's Size is recorded as points and bound to the first token, e.g. a 9-point menu
        // font becomes a 9pt size value.
        values.Add(new FontSizeValue(new LengthBinding(first, new CssLength(font.Size, CssUnitType.Pt))));

        // Style and weight are added only when the system font has them. A regular font therefore
        // yields just family and size, while CreateDefaults always adds all four.
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
            values.Add(new FontStyleValue(FontStyle.Italic));

        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
            values.Add(new FontWeightValue(new FontWeightValue2(first, FontWeight.Bold)));

        font.Dispose();
        return values;
    }

    protected override CssValueList CreateDefaults()
    {
        CssValueList defaults = new CssValueList();

        // Variant is not among the defaults.
        defaults.Add(FontFamilyList.CreateDefault());
        defaults.Add(FontSizeValue.CreateDefault());
        defaults.Add(FontStyleValue.CreateDefault());
        defaults.Add(FontWeightValue.CreateDefault());

        return defaults;
    }

    protected override ValueProperty<CssValueType> CreateEmpty()
    {
        return new FontProperty();
    }

    #endregion

    #region parser

    private class FontValueParser
    {
        private TokenReader token;
        private IList<TokenReader> tokens;
        /// <summary>
        /// Records which of style, variant, weight and size have already been accepted, so each is
        /// taken at most once. The list is reset at the start of every Parse call.
        /// </summary>
        private IList<State> seenStates;

        public FontValueParser(TokenReader token, IList<TokenReader> tokens)
        {
            this.token = token;
            this.tokens = tokens;
        }

        public List<CssValue> Parse()
        {
            seenStates = new List<State>();
            List<CssValue> values = new List<CssValue>();
            State state = State.None;
            List<TokenReader> familyTokens = new List<TokenReader>();

            FontStyleValue style;
            FontVariantValue2 variant;
            FontWeightValue weight;
            FontSizeValue size;

            foreach (TokenReader current in tokens)
            {
                // A slash switches to Line from any state. The next token is added as a value of
                // its own, and every token after that is collected as a family token.
                if (current.GetTokenType() == TokenType.OperatorDevide)
                {
                    state = State.Line;
                    continue;
                }

                switch (state)
                {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        // Candidate kinds are tried in the fixed order style, variant, weight,
                        // size, skipping kinds already seen. Each failed attempt logs its
                        // ParseException. Example: "bold" fails as style and as variant (two log
                        // entries) and is accepted as weight.
                        if (!Has(State.Style) && TryParse(current, out style))
                        {
                            seenStates.Add(State.Style);
                            values.Add(style);
                            state = State.Style;
                        }
                        else if (!Has(State.Variant) && TryParse(current, out variant))
                        {
                            seenStates.Add(State.Variant);
                            values.Add(variant);
                            state = State.Variant;
                        }
                        else if (!Has(State.Weight) && TryParse(current, out weight))
                        {
                            seenStates.Add(State.Weight);
                            values.Add(weight);
                            state = State.Weight;
                        }
                        else if (!Has(State.Size) && TryParse(current, out size))
                        {
                            seenStates.Add(State.Size);
                            values.Add(size);
                            // Accepting a size ends the prefix. From then on every token except a
                            // slash goes to familyTokens.
                            state = State.Family;
                        }
                        else if (state == State.None)
                        {
                            throw new ParseException(current);
                        }
                        break;
                    case State.Line:
                        values.Add(new FontFamilyValue(token, new TokenReader[] { current }));
                        state = State.Family;
                        break;
                    case State.Family:
                        familyTokens.Add(current);
                        break;
                }
            }

            // With no family tokens, for example input "12pt" alone, the result has no family
            // list.
            if (familyTokens.Count == 0)
                return values;

            List<string> names = new List<string>();
            // True before the first name and again after each comma.
            bool expectName = true;

            foreach (TokenReader current in familyTokens)
            {
                if (expectName)
                {
                    // A comma where a name is expected, either leading or doubled, is rejected.
                    if (current.GetTokenType() == TokenType.Comma)
                        throw new ParseException(current);

                    names.Add(current.GetText());
                    expectName = false;
                }
                else if (current.GetTokenType() == TokenType.Comma)
                {
                    expectName = true;
                }
                else
                {
                    // Consecutive non-comma tokens form one multi-word name. For Times New Roman ,
                    // serif the names are the three words joined with the separator returned by
                    // PdfNamedAction.b, followed by serif.
                    names[names.Count - 1] = string.Concat(names[names.Count - 1], PdfNamedAction.b("", 16), current.GetText());
                }
            }

            // A trailing comma leaves expectName true, so the list is rejected and the error is
            // reported against the property token.
            if (expectName)
                throw new ParseException(token);

            values.Add(new FontFamilyList(token, new StringListValue2(names)));
            return values;
        }

        private bool Has(State state)
        {
            return seenStates.Contains(state);
        }

        /// <summary>
        /// Each TryParse overload wraps one token as a single-element list under the property
        /// token. Only ParseException is caught, logged and turned into false; any other exception
        /// propagates.
        /// </summary>
        private bool TryParse(TokenReader current, out FontStyleValue value)
        {
            try
            {
                value = new FontStyleValue(token, new TokenReader[] { current });
                return true;
            }
            catch (ParseException ex)
            {
                ErrorLogger.Log(ex);
                value = null;
                return false;
            }
        }

        private bool TryParse(TokenReader current, out FontVariantValue2 value)
        {
            try
            {
                value = new FontVariantValue2(token, new TokenReader[] { current });
                return true;
            }
            catch (ParseException ex)
            {
                ErrorLogger.Log(ex);
                value = null;
                return false;
            }
        }

        private bool TryParse(TokenReader current, out FontWeightValue value)
        {
            try
            {
                value = new FontWeightValue(token, new TokenReader[] { current });
                return true;
            }
            catch (ParseException ex)
            {
                ErrorLogger.Log(ex);
                value = null;
                return false;
            }
        }

        private bool TryParse(TokenReader current, out FontSizeValue value)
        {
            try
            {
                value = new FontSizeValue(token, new TokenReader[] { current });
                return true;
            }
            catch (ParseException ex)
            {
                ErrorLogger.Log(ex);
                value = null;
                return false;
            }
        }
    }

    #endregion

    #region state

    /// <summary>
    /// None means no token has been read yet. Style, Variant and Weight follow acceptance of those
    /// kinds, Line follows a slash, and Family follows a size or the post-slash token. Size serves
    /// only as a seenStates marker and is never the current state.
    /// </summary>
    private enum State
    {
        None,
        Style,
        Variant,
        Weight,
        Size,
        Line,
        Family
    }

    #endregion
}
