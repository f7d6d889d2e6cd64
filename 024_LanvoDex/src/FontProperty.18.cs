/*
 * Expands the CSS font shorthand into separate family, size, style, variant, weight and
 * line-height declarations. AppendFontDeclarations first checks whether the leading token names a
 * system font. If it does, it reads the matching System.Drawing SystemFonts font and emits its
 * family, point size and any italic or bold flags. Otherwise the tokens go to the nested
 * FontShorthandParser, a small state machine that matches style, variant, weight and size in any
 * order, takes the token after a slash as a FontFamilyReference, and joins the remaining tokens
 * into comma-separated family names. CreateDefaultDeclarations and CreateEmpty supply default
 * declarations and a blank instance for the base class overrides.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Generator for Font Shorthand style attribute
/// REF: http://www.w3.org/TR/CSS21/syndata.html#font-shorthand
/// REF: http://www.w3.org/TR/CSS21/fonts.html#propdef-font-weight
/// REF: http://www.w3.org/TR/CSS21/fonts.html#propdef-font-style
/// REF: http://www.w3.org/TR/CSS21/fonts.html#propdef-font-variant
/// REF: http://www.w3.org/TR/CSS21/fonts.html#propdef-font-size
/// REF: http://www.w3.org/TR/CSS21/fonts.html#propdef-line-height
/// REF: http://www.w3.org/TR/CSS21/fonts.html#propdef-font-family
/// </summary>
internal partial class FontProperty : CssPropertyBase
{
    /// <summary>
    /// Passes PropertyType.Font, the declaring token and its value tokens to the base constructor;
    /// the private parameterless constructor below is used by CreateEmpty.
    /// </summary>
    internal FontProperty(CssToken token, IList<CssToken> vals)
        : base(PropertyType.Font, token, vals)
    {
    }

    private FontProperty()
    {

    }

    /// <summary>
    /// Adds the declarations expanded from vals to opherands and returns that same list rather than
    /// a new one.
    /// </summary>
    protected override DeclarationList AppendFontDeclarations(IList<CssToken> vals, DeclarationList opherands)
    {
        // reference the tokens in system
        #region References to system

        if (vals.Count == 0)
        {
            // An empty value list is rejected before vals[0] is read.
            throw new CssParseException(ips());
        }

        var firstToken = vals[0];

        ReferToSystemFont referToSystemFontValue = new ReferToSystemFont();
        // Only the first token is tested against ReferToSystemFont; on a match the system-font
        // branch runs and the remaining tokens are never examined.
        if (new EnumParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(firstToken, out referToSystemFontValue))
        {
            Font font = null;
            switch (referToSystemFontValue)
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

            // Family name and size are copied from the system font, with the size expressed in
            // points, so an 8.25 point font becomes a CssLength of 8.25 Pt.
            opherands.Add(new FontFamilyDeclaration(new StringList(new[] { font.FontFamily.Name })));
            opherands.Add(new FontSizeDeclaration(new FontSizeValue(firstToken, new CssLength(font.Size, CssUnitType.Pt))));
            // Style is a flags value, so italic and bold are tested with masks: a bold italic font
            // adds both declarations, a regular one adds neither.
            if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
            {
                opherands.Add(new FontStyleDeclaration(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
            }
            if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
            {
                opherands.Add(new FontWeightDeclaration(new FontWeightValue(firstToken, FontWeight.Bold)));
            }

            // The font is disposed only after its name, size and style have been copied into
            // declarations.
            font.Dispose();
            return opherands;
        }
        else
        {
            // When the first token is not a system-font keyword, the whole list goes to the
            // shorthand parser, and its declarations are appended in the order it produced them.
            var fontFaceOpts = new FontShorthandParser(ips(), vals).Parse();
            foreach (var option in fontFaceOpts)
            {
                opherands.Add(option);
            }
        }

        #endregion References to system

        return opherands;
    }

    protected override DeclarationList CreateDefaultDeclarations()
    {
        // Only family, size, style and weight have defaults here; variant and line height are not
        // listed.
        return new DeclarationList
                   {
                       FontFamilyDeclaration.yph(),
                       FontSizeDeclaration.tef(),
                       FontStyleDeclaration.ypf(),
                       FontWeightDeclaration.aomk()
                   };
    }

    protected override PropertyBase<PropertyDefinition> CreateEmpty()
    {
        // Builds an instance through the private constructor, which passes no token or values to
        // the base.
        return new FontProperty();
    }

    /// <summary>
    /// Parses the values of the font shorthand property.
    /// </summary>
    private class FontShorthandParser
    {
        /// <summary>
        /// Token passed to every declaration the parser builds, and the one reported when the
        /// family list ends in a comma.
        /// </summary>
        private CssToken _owner;

        private IList<CssToken> _vals;

        /// <summary>
        /// Parts already matched, checked by HasState so each of style, variant, weight and size is
        /// accepted at most once; recreated at the start of each Parse.
        /// </summary>
        private List<State> _params;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontShorthandParser" /> class.
        /// </summary>
        public FontShorthandParser(CssToken owner, IList<CssToken> vals)
        {
            this._owner = owner;
            this._vals = vals;
        }

        /// <summary>
        /// Walks the tokens once as a state machine, then builds the family declaration; for italic
        /// bold 12px/1.5 Arial it yields style italic, weight bold, size 12px, a
        /// FontFamilyReference for 1.5 and family Arial.
        /// </summary>
        public List<CssDeclaration> Parse()
        {
            FontFamilyReference unknownFontFamilyOption;
            //parse this font face line.
            _params = new List<State>();
            var resolvedFontFace = new List<CssDeclaration>();
            State lastState = State.None;

            var fontFamilies = new List<CssToken>();
            foreach (var currToken in _vals)
            {
                // A slash in any state switches to Line, so the next token is read as the line
                // height.
                if (currToken.wrt() == TokenType.OperatorDevide)
                {
                    lastState = State.Line;
                    continue;
                }

                switch (lastState)
                {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        FontStyleDeclaration fvalStyle;
                        // Candidates are tried in the fixed order style, variant, weight, size;
                        // each failed try reports its exception through CssErrorReporter before
                        // the next one is attempted.
                        if (!HasState(State.Style) && TryParse(currToken, out fvalStyle))
                        {
                            _params.Add(State.Style);
                            resolvedFontFace.Add(fvalStyle);
                            lastState = State.Style;
                            continue;
                        }

                        FontVariantDeclaration fvalVariant;
                        if (!HasState(State.Variant) && TryParse(currToken, out fvalVariant))
                        {
                            _params.Add(State.Variant);
                            resolvedFontFace.Add(fvalVariant);
                            lastState = State.Variant;
                            continue;
                        }

                        FontWeightDeclaration fvalWeight;
                        if (!HasState(State.Weight) && TryParse(currToken, out fvalWeight))
                        {
                            _params.Add(State.Weight);
                            resolvedFontFace.Add(fvalWeight);
                            lastState = State.Weight;
                            continue;
                        }

                        FontSizeDeclaration fvalSize;
                        if (!HasState(State.Size) && TryParse(currToken, out fvalSize))
                        {
                            _params.Add(State.Size);
                            resolvedFontFace.Add(fvalSize);
                            // After the size, state moves straight to Family, so every later token
                            // counts toward the family except a slash and the token right after
                            // it.
                            lastState = State.Family;
                            continue;
                        }

                        // A token that none of the four declarations accept throws only when
                        // nothing has matched yet; after a match it is skipped, so bold Arial
                        // gives a weight and no family.
                        if (lastState == State.None)
                        {
                            throw new CssParseException(currToken);
                        }
                        continue;
                    case State.Size:
                        continue;
                    case State.Line:
                        // The single token after a slash becomes a FontFamilyReference built with
                        // the owner token, and collection of family tokens then resumes.
                        unknownFontFamilyOption = new FontFamilyReference(_owner, new[] { currToken });
                        resolvedFontFace.Add(unknownFontFamilyOption);
                        lastState = State.Family;
                        continue;
                    case State.Family:
                        fontFamilies.Add(currToken);
                        continue;
                }
            }

            #region Output logic

            //reformat and export all items

            if (fontFamilies.Count == 0)
            {
                // With no family tokens the result holds only the matched parts and no family
                // declaration.
                return resolvedFontFace;
            }

            List<string> _lastFonts = new List<string>();

            // Starts true so the first token opens a name; a comma where a name is expected,
            // whether leading or doubled, throws.
            var hasCommaBeenAdded = true;
            foreach (var token in fontFamilies)
            {
                if (hasCommaBeenAdded)
                {
                    if (token.wrt() == TokenType.Comma)
                    {
                        throw new CssParseException(token);
                    }
                    _lastFonts.Add(token.wrq());
                    hasCommaBeenAdded = false;
                    continue;
                }

                if (token.wrt() == TokenType.Comma)
                {
                    hasCommaBeenAdded = true;
                    continue;
                }

                // Tokens between commas are joined with single spaces, so Times New Roman , serif
                // becomes the two names "Times New Roman" and "serif".
                _lastFonts[_lastFonts.Count - 1] += (" " + token.wrq());
            }

            if (hasCommaBeenAdded)
            {
                // A trailing comma leaves a name still expected, so parsing fails against the
                // owner token.
                throw new CssParseException(_owner);
            }

            resolvedFontFace.Add(new FontFamilyDeclaration(_owner, new StringList(_lastFonts)));

            #endregion Output logic

            return resolvedFontFace;
        }

        private bool HasState(State state)
        {
            // Linear search, but the list never holds more than four entries because each state is
            // added only when absent.
            return _params.Contains(state);
        }

        /// <summary>
        /// Builds a declaration from the single token; a CssParseException marks it as not a valid
        /// style, is passed to CssErrorReporter.rie, and null is returned through font_style, while
        /// other exceptions propagate.
        /// </summary>
        private bool TryParse(CssToken token, out FontStyleDeclaration font_style)
        {
            try
            {
                font_style = new FontStyleDeclaration(_owner, new[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrorReporter.rie(ex);
            }

            font_style = null;
            return false;
        }

        /// <summary>
        /// Same pattern as the style overload, applied to font-variant.
        /// </summary>
        private bool TryParse(CssToken token, out FontVariantDeclaration font_variant)
        {
            try
            {
                font_variant = new FontVariantDeclaration(_owner, new[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrorReporter.rie(ex);
            }

            font_variant = null;
            return false;
        }

        /// <summary>
        /// Same pattern as the style overload, applied to font-weight.
        /// </summary>
        private bool TryParse(CssToken token, out FontWeightDeclaration font_weight)
        {
            try
            {
                font_weight = new FontWeightDeclaration(_owner, new[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrorReporter.rie(ex);
            }

            font_weight = null;
            return false;
        }

        /// <summary>
        /// Same pattern as the style overload, applied to font-size; success here is what moves
        /// Parse into family collection.
        /// </summary>
        private bool TryParse(CssToken token, out FontSizeDeclaration font_size)
        {
            try
            {
                font_size = new FontSizeDeclaration(_owner, new[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrorReporter.rie(ex);
            }

            font_size = null;
            return false;
        }
    }
}
