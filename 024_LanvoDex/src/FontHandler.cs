/*
 * Expands the CSS font shorthand into its separate longhand declarations. BuildValues first checks
 * whether the first term names a system font. If it does, it reads the matching System.Drawing
 * font and emits the family, the point size and, when set, italic style and bold weight. Otherwise
 * it hands the terms to the nested FontShorthandParser, which walks them once as a small state
 * machine: it tries style, variant, weight and size until a size switches it to collecting family
 * names, and a slash switches it to line-height. DefaultValues supplies the longhands used when no
 * value is given.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

partial class FontHandler : CssListProperty
{
    #region .ctor

    internal FontHandler(ComponentValue2 token, IList<ComponentValue2> terms) : base(PropertyType.Font, token, terms) { }
    private FontHandler() { }

    #endregion

    #region Compound Member Overrides

    protected override ComponentList BuildValues(IList<ComponentValue2> token, ComponentList result)
    {
        // An empty term list has nothing to match, so it is rejected before token[0] is read.
        if (token.Count == 0) throw new TokenException(GetToken());
        ComponentValue2 fontToken = token[0];
        ReferToSystemFont referTo;
        // Check first if it is system-font
        if (!new EnumMatcher<ReferToSystemFont>().TryMatch(fontToken, out referTo))
        {
            // The first term is not a system-font keyword, so the parser's declarations are
            // appended to the caller's list in parse order.
            foreach (Declaration2 declaration in new FontShorthandParser(GetToken(), token).ParseFont())
            {
                result.Add(declaration);
            }
            return result;
        }

        System.Drawing.Font ownerFont = null;
        switch (referTo)
        {
            case ReferToSystemFont.Caption:
                ownerFont = System.Drawing.SystemFonts.CaptionFont;
                break;
            case ReferToSystemFont.Icon:
                ownerFont = System.Drawing.SystemFonts.IconTitleFont;
                break;
            case ReferToSystemFont.Menu:
                ownerFont = System.Drawing.SystemFonts.MenuFont;
                break;
            case ReferToSystemFont.MessageBox:
                ownerFont = System.Drawing.SystemFonts.MessageBoxFont;
                break;
            case ReferToSystemFont.SmallCaption:
                ownerFont = System.Drawing.SystemFonts.SmallCaptionFont;
                break;
            case ReferToSystemFont.StatusBar:
                ownerFont = System.Drawing.SystemFonts.StatusFont;
                break;
        }
        // The family is the system font's family name, as a list with one entry.
        result.Add(new FontFamilyProperty(new FontFamilyValue(new string[] { ownerFont.FontFamily.Name })));
        // The system font's Size is recorded with the Pt unit, using the first term as the source
        // token.
        result.Add(new FontSizeProperty(new FontSizeValue(fontToken, new CssLength(ownerFont.Size, CssUnitType.Pt))));
        // Style is a bit mask, so each flag is tested on its own. A bold italic font yields both
        // declarations, and a regular one yields neither.
        if ((ownerFont.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            result.Add(new FontStyleProperty(FontStyle.Italic));
        }
        if ((ownerFont.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            result.Add(new FontWeightProperty(new FontWeightValue(fontToken, FontWeight.Bold)));
        }

        ownerFont.Dispose();
        return result;
    }

    protected override ComponentList DefaultValues()
    {
        ComponentList values = new ComponentList();
        // Only family, size, style and weight get defaults here. Variant and line-height are not
        // in this list.
        values.Add(FontFamilyProperty.CreateDefault());
        values.Add(FontSizeProperty.CreateDefault());
        values.Add(FontStyleProperty.CreateDefault());
        values.Add(FontWeightProperty.CreateDefault());
        return values;
    }

    protected override PropertyBase<BackgroundValue2> CreateEmpty()
    {
        return new FontHandler();
    }

    #endregion

    /// <summary>
    /// Parses the form that is not a system font. seenStates records which of style, variant,
    /// weight and size have already been taken, so each is accepted at most once. ParseFont resets
    /// it at the start of every call.
    /// </summary>
    private class FontShorthandParser
    {
        private readonly ComponentValue2 token;
        private readonly IList<ComponentValue2> terms;
        private List<State> seenStates;

        public FontShorthandParser(ComponentValue2 token, IList<ComponentValue2> terms)
        {
            this.token = token;
            this.terms = terms;
        }

        public List<Declaration2> ParseFont()
        {
            seenStates = new List<State>();
            List<Declaration2> result = new List<Declaration2>();
            State state = State.None;
            List<ComponentValue2> familyTerms = new List<ComponentValue2>();

            // Example: for italic bold 12pt/1.5 Arial, serif the terms give a style, then a
            // weight, then a size, which sets the state to Family. The slash switches to Line, 1.5
            // becomes the line height and the state returns to Family. Arial, the comma and serif
            // are then collected as family terms.
            foreach (ComponentValue2 term in terms)
            {
                // The divide operator is never stored itself. It only makes the next term the line
                // height.
                if (term.GetTokenType() == TokenType.OperatorDevide)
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
                        FontStyleProperty style;
                        // Candidates are tried in the fixed order style, variant, weight, size, so
                        // a keyword accepted by an earlier type is taken by that type. Each failed
                        // attempt is reported to ErrorLog before the next type is tried.
                        if (!HasState(State.Style) && TryCreate(term, out style))
                        {
                            seenStates.Add(State.Style);
                            result.Add(style);
                            state = State.Style;
                            break;
                        }
                        FontVariantProperty variant;
                        if (!HasState(State.Variant) && TryCreate(term, out variant))
                        {
                            seenStates.Add(State.Variant);
                            result.Add(variant);
                            state = State.Variant;
                            break;
                        }
                        FontWeightProperty weight;
                        if (!HasState(State.Weight) && TryCreate(term, out weight))
                        {
                            seenStates.Add(State.Weight);
                            result.Add(weight);
                            state = State.Weight;
                            break;
                        }
                        FontSizeProperty size;
                        if (!HasState(State.Size) && TryCreate(term, out size))
                        {
                            seenStates.Add(State.Size);
                            result.Add(size);
                            // A size ends the optional prefix, so every later term except a slash
                            // is treated as part of the family.
                            state = State.Family;
                            break;
                        }
                        // The first term must match one of the four types. After at least one
                        // match, an unrecognised term is skipped without error.
                        if (state == State.None) throw new TokenException(term);
                        break;
                    case State.Line:
                        // The line height is built from the single term after the slash.
                        LineHeightProperty lineHeight = new LineHeightProperty(token, new ComponentValue2[] { term });
                        result.Add(lineHeight);
                        state = State.Family;
                        break;
                    case State.Family:
                        familyTerms.Add(term);
                        break;
                }
            }

            // With no family terms, no family declaration is added.
            if (familyTerms.Count == 0) return result;

            List<string> familyNames = new List<string>();
            // Family terms alternate between a name and a comma. Consecutive terms that are not
            // commas are joined to the current name with no separator, and a leading or doubled
            // comma throws.
            bool expectName = true;
            foreach (ComponentValue2 term in familyTerms)
            {
                if (expectName)
                {
                    if (term.GetTokenType() == TokenType.Comma) throw new TokenException(term);
                    familyNames.Add(term.GetText());
                    expectName = false;
                }
                else if (term.GetTokenType() == TokenType.Comma)
                {
                    expectName = true;
                }
                else
                {
                    familyNames[familyNames.Count - 1] = string.Concat(familyNames[familyNames.Count - 1], "", term.GetText());
                }
            }

            // A list that ends on a comma still expects a name, so a trailing comma is rejected
            // here.
            if (expectName) throw new TokenException(token);
            result.Add(new FontFamilyProperty(token, new FontFamilyValue(familyNames)));
            return result;
        }

        private bool HasState(State state)
        {
            return seenStates.Contains(state);
        }

        /// <summary>
        /// The four TryCreate overloads share one pattern: each builds the property from the single
        /// term, and a TokenException becomes a false result with a null property.
        /// </summary>
        private bool TryCreate(ComponentValue2 term, out FontStyleProperty property)
        {
            try
            {
                property = new FontStyleProperty(token, new ComponentValue2[] { term });
                return true;
            }
            catch (TokenException ex)
            {
                ErrorLog.Report(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue2 term, out FontVariantProperty property)
        {
            try
            {
                property = new FontVariantProperty(token, new ComponentValue2[] { term });
                return true;
            }
            catch (TokenException ex)
            {
                ErrorLog.Report(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue2 term, out FontWeightProperty property)
        {
            try
            {
                property = new FontWeightProperty(token, new ComponentValue2[] { term });
                return true;
            }
            catch (TokenException ex)
            {
                ErrorLog.Report(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue2 term, out FontSizeProperty property)
        {
            try
            {
                property = new FontSizeProperty(token, new ComponentValue2[] { term });
                return true;
            }
            catch (TokenException ex)
            {
                ErrorLog.Report(ex);
                property = null;
                return false;
            }
        }
    }
}
