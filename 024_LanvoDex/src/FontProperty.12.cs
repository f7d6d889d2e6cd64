/*
 * Expands the CSS font shorthand into its longhand declarations. ParseFont first checks whether
 * the first term is a system-font keyword. If it is, ParseFont copies the family, size and italic
 * and bold flags from the matching System.Drawing system font. Otherwise it hands all terms to the
 * nested FontTokenParser. That parser walks the terms as a small state machine: it reads style,
 * variant and weight in any order, then size, then an optional line height after a slash, and
 * finally a comma-separated family list. CreateDefaultComponents supplies the initial values of
 * four longhands, and CreateEmpty gives a blank shorthand instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontProperty : ShorthandPropertyBase
{
    internal FontProperty( CssTerm termObject, IList<CssTerm> terms ) : base(PropertyType.Font, termObject, terms) {}

    private FontProperty() { }

    protected override CssDeclarationList ParseFont( IList<CssTerm> terms, CssDeclarationList styles )
    {
        // An empty value list has nothing to parse, so the error is reported against the whole
        // property term.
        if ( terms.Count == 0 )
        {
            throw new CssParseException(GetTermObject());
        }

        var term = terms[0];
        ReferToSystemFont systemFont;

        // Only the first term is tested for a system-font keyword; when it is one, any remaining
        // terms are not read.
        if ( !new EnumParser<ReferToSystemFont>().TryParse(term, out systemFont) )
        {
            // When the first term is not a system font, each parsed component is appended to the
            // caller's declaration list, which is also the return value.
            foreach ( var declaration in new FontTokenParser(GetTermObject(), terms).ParseFontComponents() )
            {
                styles.Add(declaration);
            }

            return styles;
        }

        System.Drawing.Font font = null;

        // Picks the System.Drawing font whose role matches the keyword; for example, the menu
        // keyword reads SystemFonts.MenuFont.
        switch ( systemFont )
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

        styles.Add(new FontFamilyComponent(new FontFamilyList(new[] { font.FontFamily.Name })));
        // The size is recorded in points, taking font.Size as a point value, and the keyword term
        // is kept as its source.
        styles.Add(new FontSizeProperty(new PropertyValue2(term, new CssLength(font.Size, CssUnitType.Pt))));

        // Style flags are tested bit by bit, so a font that is both bold and italic adds both
        // declarations and a plain font adds neither.
        if ( ( font.Style & System.Drawing.FontStyle.Italic ) == System.Drawing.FontStyle.Italic )
        {
            styles.Add(new FontStyleComponent(FontStyle.Italic));
        }

        if ( ( font.Style & System.Drawing.FontStyle.Bold ) == System.Drawing.FontStyle.Bold )
        {
            styles.Add(new FontWeightComponent(new FontWeightSpec(term, FontWeight.Bold)));
        }

        // The font is released only after its family, size and style have been copied out of it.
        font.Dispose();
        return styles;
    }

    protected override CssDeclarationList CreateDefaultComponents()
    {
        // Variant and line height are not part of this default set.
        var styles = new CssDeclarationList();
        styles.Add(FontFamilyComponent.CreateInitial());
        styles.Add(FontSizeProperty.CreateInitial());
        styles.Add(FontStyleComponent.CreateInitial());
        styles.Add(FontWeightComponent.CreateInitial());
        return styles;
    }

    protected override CssPropertyBase<IPropertyBase> CreateEmpty()
    {
        return new FontProperty();
    }

    /// <summary>
    /// Parses a value that is not a system font; ParseFont builds one instance for each call, and
    /// it reads only the terms it was given.
    /// </summary>
    private class FontTokenParser
    {
        private readonly CssTerm termObject;
        private readonly IList<CssTerm> terms;
        /// <summary>
        /// Records the components already read, so style, variant, weight and size are each
        /// accepted at most once; reset at the start of every ParseFontComponents call.
        /// </summary>
        private List<State> parsedStates;

        public FontTokenParser( CssTerm termObject, IList<CssTerm> terms )
        {
            this.termObject = termObject;
            this.terms = terms;
        }

        public List<CssDeclaration> ParseFontComponents()
        {
            parsedStates = new List<State>();
            var styles = new List<CssDeclaration>();
            var parsingState = State.None;
            var familyTerms = new List<CssTerm>();

            foreach ( var term in terms )
            {
                // A slash switches to line height whatever came before, so the term after it is
                // read as the line height.
                if ( term.GetTokenType() == TokenType.OperatorDevide )
                {
                    parsingState = State.Line;
                    continue;
                }

                switch ( parsingState )
                {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                    {
                        FontStyleComponent fontStyle;
                        FontVariantComponent fontVariant;
                        FontWeightComponent weight;
                        FontSizeProperty fontSize;

                        // Candidates are tried in a fixed order, skipping any already read: style,
                        // then variant, then weight, then size. For example, in italic bold 12pt
                        // Arial, if each term parses as that component, italic becomes the style,
                        // bold the weight and 12pt the size, and Arial is then collected as the
                        // family.
                        if ( !ContainsState(State.Style) && TryParse(term, out fontStyle) )
                        {
                            parsedStates.Add(State.Style);
                            styles.Add(fontStyle);
                            parsingState = State.Style;
                        }
                        else if ( !ContainsState(State.Variant) && TryParse(term, out fontVariant) )
                        {
                            parsedStates.Add(State.Variant);
                            styles.Add(fontVariant);
                            parsingState = State.Variant;
                        }
                        else if ( !ContainsState(State.Weight) && TryParse(term, out weight) )
                        {
                            parsedStates.Add(State.Weight);
                            styles.Add(weight);
                            parsingState = State.Weight;
                        }
                        else if ( !ContainsState(State.Size) && TryParse(term, out fontSize) )
                        {
                            parsedStates.Add(State.Size);
                            styles.Add(fontSize);
                            // Size ends the prefix: every later term, apart from a slash, goes to
                            // the family list.
                            parsingState = State.Family;
                        }
                        else if ( parsingState == State.None )
                        {
                            throw new CssParseException(term);
                        }

                        break;
                    }
                    case State.Size:
                        break;
                    case State.Line:
                    {
                        // The single term after the slash becomes the line-height declaration, and
                        // the parser then moves on to the family list.
                        var lineHeight = new SystemFontComponent(termObject, new[] { term });
                        styles.Add(lineHeight);
                        parsingState = State.Family;
                        break;
                    }
                    case State.Family:
                        familyTerms.Add(term);
                        break;
                }
            }

            // No family names were given, so only the components read so far are returned.
            if ( familyTerms.Count == 0 )
            {
                return styles;
            }

            var names = new List<string>();
            // Tracks whether a name must come next; it starts true so that a leading comma is
            // rejected.
            var expectName = true;

            foreach ( var term in familyTerms )
            {
                if ( expectName )
                {
                    // A comma where a name is expected, as with two commas in a row, is an error.
                    if ( term.GetTokenType() == TokenType.Comma )
                    {
                        throw new CssParseException(term);
                    }

                    names.Add(term.GetText());
                    expectName = false;
                }
                else if ( term.GetTokenType() == TokenType.Comma )
                {
                    expectName = true;
                }
                else
                {
                    // A further term before the next comma is joined onto the current name, so a
                    // name written as several terms yields one entry.
                    names[names.Count - 1] = names[names.Count - 1] + "" + term.GetText();
                }
            }

            // Still expecting a name here means the list ended with a comma, for example Arial
            // followed by a comma, and this is rejected.
            if ( expectName )
            {
                throw new CssParseException(termObject);
            }

            styles.Add(new FontFamilyComponent(termObject, new FontFamilyList(names)));

            return styles;
        }

        private bool ContainsState( State state )
        {
            return parsedStates.Contains(state);
        }

        /// <summary>
        /// Each TryParse overload tries to build its component from one term and turns a
        /// CssParseException into false after logging it, so every failed candidate in the order
        /// above is logged even when a later candidate succeeds.
        /// </summary>
        private bool TryParse( CssTerm term, out FontStyleComponent result )
        {
            try
            {
                result = new FontStyleComponent(termObject, new[] { term });
                return true;
            }
            catch ( CssParseException ex )
            {
                ErrorLogger.Log(ex);
                result = null;
                return false;
            }
        }

        private bool TryParse( CssTerm term, out FontVariantComponent result )
        {
            try
            {
                result = new FontVariantComponent(termObject, new[] { term });
                return true;
            }
            catch ( CssParseException ex )
            {
                ErrorLogger.Log(ex);
                result = null;
                return false;
            }
        }

        private bool TryParse( CssTerm term, out FontWeightComponent result )
        {
            try
            {
                result = new FontWeightComponent(termObject, new[] { term });
                return true;
            }
            catch ( CssParseException ex )
            {
                ErrorLogger.Log(ex);
                result = null;
                return false;
            }
        }

        private bool TryParse( CssTerm term, out FontSizeProperty result )
        {
            try
            {
                result = new FontSizeProperty(termObject, new[] { term });
                return true;
            }
            catch ( CssParseException ex )
            {
                ErrorLogger.Log(ex);
                result = null;
                return false;
            }
        }
    }
}
