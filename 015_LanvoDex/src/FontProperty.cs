/*
 * Expands the font shorthand into its component properties. A first value naming a system font is
 * resolved through System.Drawing.SystemFonts into family, point size, italic and bold entries.
 * Anything else goes to the nested FontValueCollector, a small state machine that walks the tokens
 * and emits style, variant, weight, size, line-height and family properties in the order it meets
 * them. Both paths append to the ComponentList passed in and return that same list.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontProperty : MultiValueProperty
{
    internal FontProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.Font, firstToken, tokenList)
    {
    }

    private FontProperty()
    {
    }

    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList values)
    {
        Token token;
        ReferToSystemFont referToSystemFont;
        System.Drawing.Font font;
        // An empty declaration is reported at the reader position, since there is no token to
        // point at.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }
        token = tokens[0];
        // Only the first token decides the path. On the system-font path any later tokens are
        // ignored.
        if (!new ValueReader<ReferToSystemFont>().TryParse(token, out referToSystemFont))
        {
            foreach (CssProperty value in new FontProperty.FontValueCollector(Reader(), tokens).CollectValues())
            {
                values.Add(value);
            }
            return values;
        }
        font = null;
        switch (referToSystemFont)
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
        // The system font becomes up to four entries: its family name as a one-name list, then its
        // size in points with the keyword token as source. Italic and bold entries are added only
        // when those style flags are set, so a plain font yields just family and size.
        values.Add(new FontFamilyProperty(new FontFamilyValue(new string[] { font.FontFamily.Name })));
        values.Add(new FontSizeProperty(new FontSizeValue(token, new CssLength(font.Size, CssUnitType.Pt))));
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            values.Add(new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
        }
        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            values.Add(new FontWeightProperty(new FontWeightValue(token, FontWeight.Bold)));
        }
        font.Dispose();
        return values;
    }

    protected override ComponentList CreateItems()
    {
        // The default components, in order, are the initial family, default size, initial style
        // and default weight. No variant or line-height entry is built here.
        ComponentList items = new ComponentList();
        items.Add(FontFamilyProperty.CreateInitial());
        items.Add(FontSizeProperty.CreateDefault());
        items.Add(FontStyleProperty.CreateInitial());
        items.Add(FontWeightProperty.CreateDefault());
        return items;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new FontProperty();
    }

    /// <summary>
    /// Holds the shorthand's tokens and a record of which components have already been taken, so
    /// each of style, variant, weight and size is accepted at most once per CollectValues call.
    /// </summary>
    private class FontValueCollector
    {
        public FontValueCollector(Token firstToken, IList<Token> tokens)
        {
            this.firstToken = firstToken;
            this.tokens = tokens;
        }

        public List<CssProperty> CollectValues()
        {
            List<CssProperty> result;
            FontProperty.State state;
            List<Token> familyTokens;
            List<string> familyNames;
            bool expectName;
            FontStyleProperty style;
            FontVariantParser variant;
            FontWeightProperty weight;
            FontSizeProperty size;
            this.foundStates = new List<FontProperty.State>();
            result = new List<CssProperty>();
            state = FontProperty.State.None;
            familyTokens = new List<Token>();
            IEnumerator<Token> enumerator = this.tokens.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Token token = enumerator.Current;
                    // A slash switches to line-height mode whatever the current state, so the next
                    // token is read as the line height, as in 12pt/14pt.
                    if (token.Kind == TokenType.OperatorDevide)
                    {
                        state = FontProperty.State.Line;
                        continue;
                    }
                    // None, Style, Variant and Weight leave the switch so the token is tried as a
                    // component. Line consumes one token and then moves to Family. In Family,
                    // every remaining token is kept for the family list.
                    switch (state)
                    {
                        case FontProperty.State.None:
                        case FontProperty.State.Style:
                        case FontProperty.State.Variant:
                        case FontProperty.State.Weight:
                            break;
                        case FontProperty.State.Line:
                            result.Add(new LineHeightProperty(this.firstToken, new Token[] { token }));
                            state = FontProperty.State.Family;
                            continue;
                        case FontProperty.State.Family:
                            familyTokens.Add(token);
                            continue;
                        default:
                            continue;
                    }
                    // Each kind is tried in the fixed order style, variant, weight, size, and a
                    // token reaches a later check only after the earlier parsers rejected it.
                    // Every failed attempt is passed to StyleResolver.ReportError before the next
                    // kind is tried.
                    if (!this.HasState(FontProperty.State.Style) && this.TryCreate(token, out style))
                    {
                        this.foundStates.Add(FontProperty.State.Style);
                        result.Add(style);
                        state = FontProperty.State.Style;
                        continue;
                    }
                    if (!this.HasState(FontProperty.State.Variant) && this.TryCreate(token, out variant))
                    {
                        this.foundStates.Add(FontProperty.State.Variant);
                        result.Add(variant);
                        state = FontProperty.State.Variant;
                        continue;
                    }
                    if (!this.HasState(FontProperty.State.Weight) && this.TryCreate(token, out weight))
                    {
                        this.foundStates.Add(FontProperty.State.Weight);
                        result.Add(weight);
                        state = FontProperty.State.Weight;
                        continue;
                    }
                    // A size ends the optional prefix. The state jumps to Family, so every later
                    // token except a slash is collected as part of a family name.
                    if (!this.HasState(FontProperty.State.Size) && this.TryCreate(token, out size))
                    {
                        this.foundStates.Add(FontProperty.State.Size);
                        result.Add(size);
                        state = FontProperty.State.Family;
                        continue;
                    }
                    // A token that no kind accepts is an error only before any component has been
                    // found. After one has been found, such a token is dropped and the loop moves
                    // on.
                    if (state == FontProperty.State.None)
                    {
                        throw new UnexpectedTokenException(token);
                    }
                }
            }
            finally
            {
                if (enumerator != null)
                {
                    enumerator.Dispose();
                }
            }
            // With no family tokens, the result has no family entry at all.
            if (familyTokens.Count == 0)
            {
                return result;
            }
            familyNames = new List<string>();
            expectName = true;
            // Family tokens are read as comma-separated names. A comma at the start or straight
            // after another comma throws. Consecutive non-comma tokens are appended onto the
            // current name, so Times, New and Roman in sequence become one name.
            foreach (Token token in familyTokens)
            {
                if (expectName)
                {
                    if (token.Kind == TokenType.Comma)
                    {
                        throw new UnexpectedTokenException(token);
                    }
                    familyNames.Add(token.Value);
                    expectName = false;
                }
                else if (token.Kind == TokenType.Comma)
                {
                    expectName = true;
                }
                else
                {
                    familyNames[familyNames.Count - 1] = string.Concat(familyNames[familyNames.Count - 1], LanvoDex.Actions.PdfNamedAction.b("", 0), token.Value);
                }
            }
            // A trailing comma leaves expectName set and is reported at the shorthand's first
            // token.
            if (expectName)
            {
                throw new UnexpectedTokenException(this.firstToken);
            }
            result.Add(new FontFamilyProperty(this.firstToken, new FontFamilyValue(familyNames)));
            return result;
        }

        private bool HasState(FontProperty.State state)
        {
            return this.foundStates.Contains(state);
        }

        /// <summary>
        /// Each TryCreate overload builds its property from this single token. An
        /// UnexpectedTokenException thrown during construction is reported and turned into a false
        /// result with a null property.
        /// </summary>
        private bool TryCreate(Token token, out FontStyleProperty property)
        {
            try
            {
                property = new FontStyleProperty(this.firstToken, new Token[] { token });
                return true;
            }
            catch (UnexpectedTokenException ex)
            {
                StyleResolver.ReportError(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(Token token, out FontVariantParser property)
        {
            try
            {
                property = new FontVariantParser(this.firstToken, new Token[] { token });
                return true;
            }
            catch (UnexpectedTokenException ex)
            {
                StyleResolver.ReportError(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(Token token, out FontWeightProperty property)
        {
            try
            {
                property = new FontWeightProperty(this.firstToken, new Token[] { token });
                return true;
            }
            catch (UnexpectedTokenException ex)
            {
                StyleResolver.ReportError(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(Token token, out FontSizeProperty property)
        {
            try
            {
                property = new FontSizeProperty(this.firstToken, new Token[] { token });
                return true;
            }
            catch (UnexpectedTokenException ex)
            {
                StyleResolver.ReportError(ex);
                property = null;
                return false;
            }
        }

        /// <summary>
        /// This is the source token that created properties, and errors in the family list, are
        /// attributed to.
        /// </summary>
        private Token firstToken;

        private IList<Token> tokens;

        /// <summary>
        /// Records the components already taken in the current call; HasState consults it.
        /// </summary>
        private List<FontProperty.State> foundStates;
    }
}
