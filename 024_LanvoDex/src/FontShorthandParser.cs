/*
 * Expands the CSS font shorthand into separate font declarations. When the first term is a
 * system-font keyword, the matching System.Drawing.SystemFonts font supplies the family, a point
 * size, and italic style or bold weight if it has them. Any other value goes to the nested
 * FontTokenParser, which walks the terms in one pass as a small state machine that moves from
 * style, variant, weight and size through an optional slash-separated line height to the family
 * list. GetInitialComponents supplies the default family, size, style and weight entries.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontShorthandParser : ShorthandPropertyBase
{
    internal FontShorthandParser(ComponentValue2 source, IList<ComponentValue2> terms)
        : base(PropertyType.Font, source, terms)
    { }

    private FontShorthandParser()
    { }

    /// <summary>
    /// Adds the expanded declarations to the given list and returns that same list. An empty term
    /// list is rejected before any keyword check is made.
    /// </summary>
    protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> terms, DeclarationList declarations)
    {
        if (terms.Count == 0)
            throw new CssParseException(ilz());

        ComponentValue2 first = terms[0];
        ReferToSystemFont systemFont;

        // Only the first term is tested as a system-font keyword. If it is not one, every term,
        // including the first, is handed to the token parser.
        if (!new KeywordParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(first, out systemFont))
        {
            foreach (Declaration declaration in new FontTokenParser(ilz(), terms).Parse())
                declarations.Add(declaration);

            return declarations;
        }

        System.Drawing.Font font = null;

        // The switch covers six keywords. Each one reads its font from SystemFonts at the moment
        // of the call, so the result follows the current system settings.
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

        declarations.Add(new FontFamilyProperty(new CssStringList(new string[] { font.FontFamily.Name })));
        // The size is wrapped in points and keeps the first term as its source. For example, a
        // caption font of size 9 becomes a 9 pt font-size declaration.
        declarations.Add(new FontSizeParser(new FontSizeValue(first, new CssAngle(font.Size, CssUnitType.Pt))));

        // Style and weight are added only when the font has those flags. A regular system font
        // therefore yields just the family and size declarations.
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
            declarations.Add(new FontStyleValue(FontStyle.Italic));

        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
            declarations.Add(new FontWeightValue(new FontWeightSpec(first, FontWeight.Bold)));

        // The font is disposed only after its name, size and style have been read, so no
        // declaration holds a reference to it.
        font.Dispose();
        return declarations;
    }

    /// <summary>
    /// Provides the default longhands that the shorthand resets, in the order family, size, style,
    /// weight.
    /// </summary>
    protected override DeclarationList GetInitialComponents()
    {
        DeclarationList components = new DeclarationList();
        components.Add(FontFamilyProperty.CreateDefault());
        components.Add(FontSizeParser.CreateDefault());
        components.Add(FontStyleValue.yft());
        components.Add(FontWeightValue.aoeu());
        return components;
    }

    protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
    {
        return new FontShorthandParser();
    }

    private partial class FontTokenParser
    {
        public FontTokenParser(ComponentValue2 source, IList<ComponentValue2> terms)
        {
            this.source = source;
            this.terms = terms;
        }

        public List<Declaration> Parse()
        {
            // The seen list is rebuilt on each call, so each of style, variant, weight and size is
            // accepted at most once per parse.
            seenStates = new List<State>();
            List<Declaration> declarations = new List<Declaration>();
            State state = State.None;
            List<ComponentValue2> familyTerms = new List<ComponentValue2>();

            foreach (ComponentValue2 term in terms)
            {
                // A slash switches to line-height mode from any state. The slash term itself is
                // never passed to a value parser.
                if (term.wit() == TokenType.OperatorDevide)
                {
                    state = State.Line;
                    continue;
                }

                // Candidates are tried in the order style, variant, weight, size. A term that both
                // style and weight could accept is taken as style. A size match moves straight to
                // family mode, so every later term is read as a family name unless a slash
                // follows.
                switch (state)
                {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        FontStyleValue style;
                        if (!HasSeen(State.Style) && TryParse(term, out style))
                        {
                            seenStates.Add(State.Style);
                            declarations.Add(style);
                            state = State.Style;
                            break;
                        }

                        FontVariantValue variant;
                        if (!HasSeen(State.Variant) && TryParse(term, out variant))
                        {
                            seenStates.Add(State.Variant);
                            declarations.Add(variant);
                            state = State.Variant;
                            break;
                        }

                        FontWeightValue weight;
                        if (!HasSeen(State.Weight) && TryParse(term, out weight))
                        {
                            seenStates.Add(State.Weight);
                            declarations.Add(weight);
                            state = State.Weight;
                            break;
                        }

                        FontSizeParser size;
                        if (!HasSeen(State.Size) && TryParse(term, out size))
                        {
                            seenStates.Add(State.Size);
                            declarations.Add(size);
                            state = State.Family;
                            break;
                        }

                        // A term that matches nothing throws only if no earlier term matched.
                        // After a match, such a term is skipped and the state is left unchanged.
                        if (state == State.None)
                            throw new CssParseException(term);

                        break;

                    case State.Size:
                        break;

                    case State.Line:
                        {
                            // Exactly one term after the slash becomes the line height. The state
                            // then moves to family mode.
                            LineHeightProperty lineHeight = new LineHeightProperty(source, new ComponentValue2[] { term });
                            declarations.Add(lineHeight);
                            state = State.Family;
                        }
                        break;

                    case State.Family:
                        familyTerms.Add(term);
                        break;
                }
            }

            // Without family terms, no font-family declaration is produced.
            if (familyTerms.Count == 0)
                return declarations;

            List<string> families = new List<string>();
            bool expectName = true;

            // Commas separate family names, and adjacent non-comma terms are joined into one name
            // with the separator string from PdfNamedAction.b. For example, the terms A B , C give
            // two names, A joined to B, then C. A leading or doubled comma throws at the comma
            // term.
            foreach (ComponentValue2 term in familyTerms)
            {
                if (expectName)
                {
                    if (term.wit() == TokenType.Comma)
                        throw new CssParseException(term);

                    families.Add(term.wiq());
                    expectName = false;
                }
                else if (term.wit() == TokenType.Comma)
                {
                    expectName = true;
                }
                else
                {
                    families[families.Count - 1] = string.Concat(families[families.Count - 1], LanvoDex.Actions.PdfNamedAction.b("", 19), term.wiq());
                }
            }

            // A trailing comma leaves a name expected, which raises an error against the source
            // value.
            if (expectName)
                throw new CssParseException(source);

            declarations.Add(new FontFamilyProperty(source, new CssStringList(families)));
            return declarations;
        }

        private bool HasSeen(State state)
        {
            return seenStates.Contains(state);
        }

        /// <summary>
        /// Each TryParse overload builds its value from the single term. A CssParseException is
        /// logged and turned into false, while other exceptions propagate.
        /// </summary>
        private bool TryParse(ComponentValue2 term, out FontStyleValue result)
        {
            try
            {
                result = new FontStyleValue(source, new ComponentValue2[] { term });
                return true;
            }
            catch (CssParseException ex)
            {
                Logger.qzn(ex);
                result = null;
            }

            return false;
        }

        private bool TryParse(ComponentValue2 term, out FontVariantValue result)
        {
            try
            {
                result = new FontVariantValue(source, new ComponentValue2[] { term });
                return true;
            }
            catch (CssParseException ex)
            {
                Logger.qzn(ex);
                result = null;
            }

            return false;
        }

        private bool TryParse(ComponentValue2 term, out FontWeightValue result)
        {
            try
            {
                result = new FontWeightValue(source, new ComponentValue2[] { term });
                return true;
            }
            catch (CssParseException ex)
            {
                Logger.qzn(ex);
                result = null;
            }

            return false;
        }

        private bool TryParse(ComponentValue2 term, out FontSizeParser result)
        {
            try
            {
                result = new FontSizeParser(source, new ComponentValue2[] { term });
                return true;
            }
            catch (CssParseException ex)
            {
                Logger.qzn(ex);
                result = null;
            }

            return false;
        }
    }
}
