/*
 * Expands the font shorthand CSS property into separate component values appended to a
 * CssComponentList. If the first term names a system font, ResolveFontValues copies the family,
 * the size and the italic or bold flags from the matching System.Drawing.SystemFonts font.
 * Otherwise all terms go to the nested FontShorthandParser, which walks them once as a small state
 * machine. That parser probes each term for style, variant, weight and size, switches to line
 * height after a slash, and collects family names after the size. CreateInitialParts supplies
 * defaults for family, size, style and weight.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontProperty : CssPropertyBase {

    #region Constructors (2) 

    internal FontProperty(CssTerm propertyTerm, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Font, propertyTerm, terms) {
    }

    private FontProperty() {
    }

    #endregion Constructors 

    #region Methods (3) 

    // Protected Methods (3) 

    protected override CssComponentList ResolveFontValues(IList<CssTerm> terms, CssComponentList parts) {
        // An empty value list is rejected with the property term, since there is no value term to
        // report.
        if (terms.Count == 0) {
            throw new CssParseException(base.GetPropertyTerm());
        }
        CssTerm first = terms[0];
        LanvoDex.General.Paper.Css.Model.ReferToSystemFont systemFont;
        // Only the first term is tested for a system font keyword; when it matches, any remaining
        // terms are not read.
        if (new TypedValueParser<LanvoDex.General.Paper.Css.Model.ReferToSystemFont>().TryParse(first, out systemFont) == true) {
            System.Drawing.Font font = null;
            switch (systemFont) {
                case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Caption:
                    font = System.Drawing.SystemFonts.CaptionFont;
                    break;
                case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Icon:
                    font = System.Drawing.SystemFonts.IconTitleFont;
                    break;
                case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Menu:
                    font = System.Drawing.SystemFonts.MenuFont;
                    break;
                case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.MessageBox:
                    font = System.Drawing.SystemFonts.MessageBoxFont;
                    break;
                case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.SmallCaption:
                    font = System.Drawing.SystemFonts.SmallCaptionFont;
                    break;
                case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.StatusBar:
                    font = System.Drawing.SystemFonts.StatusFont;
                    break;
            }
            parts.Add(new FontFamilyValue(new FontFamilyNameList(new string[] { font.FontFamily.Name })));
            // The font's Size is recorded with a point unit, and the first term serves as the
            // source term of the created length.
            parts.Add(new FontSizeValue(new LengthTerm(first, new CssLength(font.Size, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt))));
            // Style and weight parts are added only when the font has the italic or bold flag set,
            // so a regular system font yields just family and size.
            if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
                parts.Add(new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
            }
            if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
                parts.Add(new FontWeightValue(new FontWeightTerm(first, LanvoDex.General.Paper.Css.Model.FontWeight.Bold)));
            }
            // The font is disposed once its family name, size and style flags have been copied
            // into CSS values.
            font.Dispose();
        }
        else {
            // Parts from the shorthand parser are appended to the caller's list in the order the
            // parser produced them.
            foreach (CssComponent part in new FontProperty.FontShorthandParser(base.GetPropertyTerm(), terms).BuildParts()) {
                parts.Add(part);
            }
        }
        return parts;
    }

    /// <summary>
    /// The initial parts cover family, size, style and weight only; no variant or line-height
    /// default is included.
    /// </summary>
    protected override CssComponentList CreateInitialParts() {
        CssComponentList parts = new CssComponentList();
        parts.Add(FontFamilyValue.CreateDefault());
        parts.Add(FontSizeValue.CreateDefault());
        parts.Add(FontStyleValue.CreateDefault());
        parts.Add(FontWeightValue.CreateDefault());
        return parts;
    }

    protected override CssProperty<CssPropertyValue> CreateEmpty() {
        return new FontProperty();
    }

    #endregion Methods 

    #region Nested Classes (1) 

    private class FontShorthandParser {

        private readonly CssTerm propertyTerm;

        private readonly IList<CssTerm> terms;

        /// <summary>
        /// Records which of style, variant, weight and size have already been taken, so each is
        /// accepted at most once. The list is created fresh in each BuildParts call, which is where
        /// HasState is used.
        /// </summary>
        private List<FontProperty.State> states;

        #region Constructors (1) 

        public FontShorthandParser(CssTerm propertyTerm, IList<CssTerm> terms) {
            this.propertyTerm = propertyTerm;
            this.terms = terms;
        }

        #endregion Constructors 

        #region Methods (6) 

        // Public Methods (1) 

        public List<CssComponent> BuildParts() {
            List<CssComponent> parts = new List<CssComponent>();
            states = new List<FontProperty.State>();
            FontProperty.State current = FontProperty.State.None;
            List<CssTerm> familyTerms = new List<CssTerm>();
            foreach (CssTerm term in terms) {
                // A slash switches to line-height mode from any state, so the very next term is
                // read as the line height.
                if (term.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.OperatorDevide) {
                    current = FontProperty.State.Line;
                    continue;
                }
                switch (current) {
                    // After the line height, every remaining term is collected for the family list
                    // until another slash appears.
                    case FontProperty.State.Line:
                        parts.Add(new LineHeightValue(propertyTerm, new CssTerm[] { term }));
                        current = FontProperty.State.Family;
                        continue;
                    case FontProperty.State.Family:
                        familyTerms.Add(term);
                        continue;
                    case FontProperty.State.None:
                    case FontProperty.State.Style:
                    case FontProperty.State.Variant:
                    case FontProperty.State.Weight:
                        break;
                    // Size never becomes current, because a matched size moves straight to Family;
                    // any other state skips the term.
                    default:
                        continue;
                }
                // Probes run in a fixed order of style, variant, weight, then size, and the first
                // free one that accepts the term wins. For example, a term accepted by both style
                // and weight becomes style while style is still free.
                FontStyleValue style;
                if (HasState(FontProperty.State.Style) == false && TryCreate(term, out style) == true) {
                    states.Add(FontProperty.State.Style);
                    parts.Add(style);
                    current = FontProperty.State.Style;
                    continue;
                }
                FontVariantValue variant;
                if (HasState(FontProperty.State.Variant) == false && TryCreate(term, out variant) == true) {
                    states.Add(FontProperty.State.Variant);
                    parts.Add(variant);
                    current = FontProperty.State.Variant;
                    continue;
                }
                FontWeightValue weight;
                if (HasState(FontProperty.State.Weight) == false && TryCreate(term, out weight) == true) {
                    states.Add(FontProperty.State.Weight);
                    parts.Add(weight);
                    current = FontProperty.State.Weight;
                    continue;
                }
                FontSizeValue size;
                if (HasState(FontProperty.State.Size) == false && TryCreate(term, out size) == true) {
                    states.Add(FontProperty.State.Size);
                    parts.Add(size);
                    // The size ends the leading keywords, so every later term other than a slash
                    // is treated as part of a family name.
                    current = FontProperty.State.Family;
                    continue;
                }
                // A first term that no probe accepts raises an error naming that term.
                if (current == FontProperty.State.None) {
                    throw new CssParseException(term);
                }
            }
            // Family terms are split on commas into names, and consecutive non-comma terms are
            // joined into one name. For example, Times, New, Roman, comma, serif gives two names,
            // the first built from three terms.
            if (familyTerms.Count != 0) {
                List<string> names = new List<string>();
                bool expectName = true;
                foreach (CssTerm term in familyTerms) {
                    if (expectName) {
                        // A comma where a name is expected, such as a leading comma or two commas
                        // in a row, throws for that comma term.
                        if (term.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma) {
                            throw new CssParseException(term);
                        }
                        names.Add(term.GetText());
                        expectName = false;
                    }
                    else if (term.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma) {
                        expectName = true;
                    }
                    else {
                        // Each extra word is appended to the last name, with the text returned by
                        // PdfNamedAction.b placed between them.
                        names[names.Count - 1] = string.Concat(names[names.Count - 1], LanvoDex.Actions.PdfNamedAction.b("⤈", 15), term.GetText());
                    }
                }
                // Ending on a comma leaves a name still expected, which throws with the property
                // term because no family term follows.
                if (expectName) {
                    throw new CssParseException(propertyTerm);
                }
                parts.Add(new FontFamilyValue(propertyTerm, new FontFamilyNameList(names)));
            }
            return parts;
        }

        // Private Methods (5) 

        private bool HasState(FontProperty.State state) {
            return states.Contains(state);
        }

        /// <summary>
        /// Each TryCreate overload builds the value from a single term and turns a
        /// CssParseException into false, logging it through CssErrorLogger. So each failed probe of
        /// a term is logged, even when a later probe accepts that term.
        /// </summary>
        private bool TryCreate(CssTerm term, out FontStyleValue value) {
            try {
                value = new FontStyleValue(propertyTerm, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException ex) {
                CssErrorLogger.Log(ex);
                value = null;
                return false;
            }
        }

        private bool TryCreate(CssTerm term, out FontVariantValue value) {
            try {
                value = new FontVariantValue(propertyTerm, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException ex) {
                CssErrorLogger.Log(ex);
                value = null;
                return false;
            }
        }

        private bool TryCreate(CssTerm term, out FontWeightValue value) {
            try {
                value = new FontWeightValue(propertyTerm, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException ex) {
                CssErrorLogger.Log(ex);
                value = null;
                return false;
            }
        }

        private bool TryCreate(CssTerm term, out FontSizeValue value) {
            try {
                value = new FontSizeValue(propertyTerm, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException ex) {
                CssErrorLogger.Log(ex);
                value = null;
                return false;
            }
        }

        #endregion Methods 
    }

    #endregion Nested Classes 
}
