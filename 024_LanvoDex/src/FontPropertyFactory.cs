/*
 * Expands the CSS font shorthand into its longhand declarations. BuildFontValues first checks
 * whether the first term names a system font. If it does, it copies the family, point size, italic
 * and bold from the matching System.Drawing system font; otherwise it hands all terms to the
 * nested FontShorthandParser. That parser walks the terms once as a small state machine, accepting
 * style, variant, weight and size in any order up to the size, then collecting family names after
 * it. CreateInitialValues gives the four defaults.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontPropertyFactory : PropertyListBuilder
{
    internal FontPropertyFactory(CssTerm source, IList<CssTerm> values)
        : base(PropertyType.Font, source, values) { }

    private FontPropertyFactory() { }

    protected override ComponentList BuildFontValues(IList<CssTerm> values, ComponentList result)
    {
        //Caption
        //Icon
        //Menu
        //MessageBox
        //small-caption
        //status-bar
        Font font;

        // An empty value list is rejected against the whole declaration.
        if (values.Count == 0)
        {
            throw new ParseException(GetSource());
        }

        CssTerm firstValue = values[0];

        // Only the first term is checked for a system font keyword, and on that path any later
        // terms are not read.
        if (new SystemFontResolver<ReferToSystemFont>().TryGet(firstValue, out ReferToSystemFont refToSysFont))
        {
            font = null;

            switch (refToSysFont)
            {
                case ReferToSystemFont.Caption:
                    font = SystemFonts.CaptionFont;
                    break;

                case ReferToSystemFont.Icon:
                    font = SystemFonts.IconTitleFont;
                    break;

                case ReferToSystemFont.Menu:
                    font = SystemFonts.MenuFont;
                    break;

                case ReferToSystemFont.MessageBox:
                    font = SystemFonts.MessageBoxFont;
                    break;

                case ReferToSystemFont.SmallCaption:
                    font = SystemFonts.SmallCaptionFont;
                    break;

                case ReferToSystemFont.StatusBar:
                    font = SystemFonts.StatusFont;
                    break;
            }
        }
        else
        {
            // For a font that is not a system font, each declaration the shorthand parser produces
            // is appended to result in parse order.
            foreach (Declaration2 declaration in new FontShorthandParser(GetSource(), values).ParseFontValues())
            {
                result.Add(declaration);
            }

            return result;
        }

        // The system font's size is taken as points, and its family becomes a one-name family
        // list.
        result.Add(new FontFamilyProperty(new FontFamilyNames(new[] { font.FontFamily.Name })));
        result.Add(new FontSizeProperty(new LengthValue(firstValue, new NumericValue(font.Size, CssUnitType.Pt))));

        // Italic and bold are flag bits of System.Drawing.FontStyle, so each is tested with a
        // mask; a plain font adds neither a style nor a weight declaration.
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            result.Add(new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
        }

        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            result.Add(new FontWeightProperty(new FontWeightValue(firstValue, FontWeight.Bold)));
        }

        // The font is disposed only after its name, size and style have been read.
        font.Dispose();
        return result;
    }

    protected override ComponentList CreateInitialValues()
    {
        return new ComponentList()
        {
            FontFamilyProperty.DefaultStyle(),
            FontSizeProperty.DefaultStyle(),
            FontStyleProperty.DefaultStyle(),
            FontWeightProperty.DefaultStyle()
        };
    }

    /// <summary>
    /// Returns a fresh instance made with the parameterless constructor.
    /// </summary>
    protected override CssProperty<CssParser> CreateInstance()
    {
        return new FontPropertyFactory();
    }

    /// <summary>
    /// Parses a font shorthand that is not a system font, term by term. Each instance keeps the
    /// declaration's source and terms, and usedStates is rebuilt on each ParseFontValues call.
    /// </summary>
    private class FontShorthandParser
    {
        public FontShorthandParser(CssTerm source, IList<CssTerm> values)
        {
            this.inputValue = source;
            this.inputValues = values;
        }

        public List<Declaration2> ParseFontValues()
        {
            this.usedStates = new List<State>();
            var declarations = new List<Declaration2>();
            var currentState = State.None;
            var fontFamilies = new List<CssTerm>();

            // A slash switches to the Line state whatever the current state is, and the slash
            // itself is not stored.
            foreach (CssTerm value in this.inputValues)
            {
                if (value.TokenType == TokenType.OperatorDevide)
                {
                    currentState = State.Line;
                    continue;
                }

                switch (currentState)
                {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        // Candidates are tried in the fixed order style, variant, weight, size,
                        // and each is accepted at most once. A term that parses as a style is
                        // therefore taken as the style. Example: italic bold 12pt Arial gives a
                        // style, a weight and a size, then Arial is collected as a family.
                        if (!this.Applied(State.Style) && this.TryGet(value, out FontStyleProperty fontStyleDeclaration))
                        {
                            this.usedStates.Add(State.Style);
                            declarations.Add(fontStyleDeclaration);
                            currentState = State.Style;
                        }
                        else if (!this.Applied(State.Variant) && this.TryGet(value, out FontVariantProperty fontVariantDeclaration))
                        {
                            this.usedStates.Add(State.Variant);
                            declarations.Add(fontVariantDeclaration);
                            currentState = State.Variant;
                        }
                        else if (!this.Applied(State.Weight) && this.TryGet(value, out FontWeightProperty fontWeightDeclaration))
                        {
                            this.usedStates.Add(State.Weight);
                            declarations.Add(fontWeightDeclaration);
                            currentState = State.Weight;
                        }
                        else if (!this.Applied(State.Size) && this.TryGet(value, out FontSizeProperty fontSizeDeclaration))
                        {
                            // After the size, the state jumps straight to Family, so every later
                            // term is gathered as a family name unless a slash comes.
                            this.usedStates.Add(State.Size);
                            declarations.Add(fontSizeDeclaration);
                            currentState = State.Family;
                        }
                        else if (currentState == State.None)
                        {
                            // Reached only in None: a term matching nothing throws here, while in
                            // the Style, Variant or Weight state an unmatched term is passed over.
                            throw new ParseException(value);
                        }
                        break;
                    case State.Size:
                        break;
                    // The single term right after a slash becomes a FontFamilyEntry, and the terms
                    // after it are collected as families.
                    case State.Line:
                        declarations.Add(new FontFamilyEntry(this.inputValue, new[] { value }));
                        currentState = State.Family;
                        break;
                    case State.Family:
                        fontFamilies.Add(value);
                        break;
                }
            }

            // Without family terms, the declarations found so far are returned unchanged.
            if (fontFamilies.Count == 0)
            {
                return declarations;
            }

            var familyNames = new List<string>();
            // Commas separate names, and a leading comma or two commas in a row throws at that
            // comma. Adjacent non-comma terms are joined onto the current name with no separator,
            // so Times then New then Roman gives TimesNewRoman.
            bool expectName = true;

            foreach (CssTerm family in fontFamilies)
            {
                if (expectName)
                {
                    if (family.TokenType == TokenType.Comma)
                    {
                        throw new ParseException(family);
                    }

                    familyNames.Add(family.Text);
                    expectName = false;
                }
                else if (family.TokenType == TokenType.Comma)
                {
                    expectName = true;
                }
                else
                {
                    familyNames[familyNames.Count - 1] = string.Concat(familyNames[familyNames.Count - 1], "", family.Text);
                }
            }

            // Ending on a comma leaves a name expected, which throws against the whole
            // declaration.
            if (expectName)
            {
                throw new ParseException(this.inputValue);
            }

            declarations.Add(new FontFamilyProperty(this.inputValue, new FontFamilyNames(familyNames)));

            return declarations;
        }

        /// <summary>
        /// Reports whether the given slot has already been filled during this parse.
        /// </summary>
        private bool Applied(State state)
        {
            return this.usedStates.Contains(state);
        }

        /// <summary>
        /// Each TryGet overload builds one longhand from a single term, with the declaration as its
        /// source. A ParseException is logged and turned into false with a null value, so a term
        /// that fails to parse does not throw out of here.
        /// </summary>
        private bool TryGet(CssTerm source, out FontStyleProperty value)
        {
            bool result;

            try
            {
                value = new FontStyleProperty(this.inputValue, new[] { source });
                result = true;
            }
            catch (ParseException e)
            {
                ExceptionLogger.Log(e);
                value = null;
                result = false;
            }

            return result;
        }

        private bool TryGet(CssTerm source, out FontWeightProperty value)
        {
            bool result;

            try
            {
                value = new FontWeightProperty(this.inputValue, new[] { source });
                result = true;
            }
            catch (ParseException e)
            {
                ExceptionLogger.Log(e);
                value = null;
                result = false;
            }

            return result;
        }

        private bool TryGet(CssTerm source, out FontVariantProperty value)
        {
            bool result;

            try
            {
                value = new FontVariantProperty(this.inputValue, new[] { source });
                result = true;
            }
            catch (ParseException e)
            {
                ExceptionLogger.Log(e);
                value = null;
                result = false;
            }

            return result;
        }

        private bool TryGet(CssTerm source, out FontSizeProperty value)
        {
            bool result;

            try
            {
                value = new FontSizeProperty(this.inputValue, new[] { source });
                result = true;
            }
            catch (ParseException e)
            {
                ExceptionLogger.Log(e);
                value = null;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// The declaration's source term, used as the source of every built property and for the
        /// trailing-comma error.
        /// </summary>
        private readonly CssTerm inputValue;
        private readonly IList<CssTerm> inputValues;
        /// <summary>
        /// Slots already filled in the current parse; it is set fresh at the start of
        /// ParseFontValues, so Applied must not run before that.
        /// </summary>
        private List<State> usedStates;
    }
}
