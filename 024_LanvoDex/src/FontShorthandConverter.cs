/*
 * Splits the font shorthand into separate font values appended to a CssValueList. When the first
 * token resolves to a system font keyword, the family name, point size and italic or bold flags
 * come from the matching System.Drawing.SystemFonts font. Otherwise the nested FontValueParser
 * walks the tokens as a state machine: style, variant and weight in any order and at most once
 * each, then size, after which the remaining tokens are read as comma-separated family names.
 * GetDefaultValues and CreateEmpty supply the base class with default values and a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents the font shorthand property.
/// </summary>
internal partial class FontShorthandConverter : FontPropertyBase
{
    /// <summary>
    /// Property init constructor.
    /// </summary>
    /// <param name="name">the css property name</param>
    /// <param name="values">the parsed css expression values</param>
    internal FontShorthandConverter(CssTerm name, IList<CssTerm> values)
        : base(PropertyType.Font, name, values)
    { }

    /// <summary>
    /// Init empty property.
    /// </summary>
    private FontShorthandConverter()
    { }

    /// <summary>
    /// Parse functionality.
    /// </summary>
    /// <param name="values">the values to parse</param>
    /// <param name="result">the list the parsed values are added to</param>
    /// <returns>the filled value list</returns>
    protected override CssValueList ParseFontValues(IList<CssTerm> values, CssValueList result)
    {
        // The list is rejected before values[0] is read, so the lookup below never sees an empty
        // list.
        if (values.Count == 0)
        {
            throw new CssParseException(imk());
        }
        // Only the first token is tested as a system font keyword; when it matches, any further
        // tokens are not read at all.
        var fontToken = values[0];
        ReferToSystemFont refer;
        // On a failed lookup every token, the first included, goes to FontValueParser, and its
        // values are appended to result in the order it produced them.
        if (!new SystemFontResolver<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(fontToken, out refer))
        {
            foreach (var prop in new FontValueParser(imk(), values).ParseValues())
            {
                result.Add(prop);
            }
            return result;
        }
        System.Drawing.Font font = null;
        // Each recognised keyword selects exactly one SystemFonts property.
        switch (refer)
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
        // A system font always yields a family and a size in points; style and weight entries are
        // added only for the italic or bold flags, so a regular font contributes just two values.
        result.Add(new FontFamilyValue(new FontFamilyNames(new[] { font.FontFamily.Name })));
        result.Add(new FontSizeValue(new FontSizeTerm(fontToken, new FontSizeMeasure(font.Size, CssUnitType.Pt))));
        // The masked test keeps the flag check independent of other style bits, so a font that is
        // both bold and italic adds both entries.
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            result.Add(new FontStyleValue(FontStyle.Italic));
        }
        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            result.Add(new FontWeightValue(new BoldWeightValue(fontToken, FontWeight.Bold)));
        }
        font.Dispose();
        return result;
    }

    /// <summary>
    /// Defaults cover family, size, style and weight in that order; no variant value is included.
    /// </summary>
    protected override CssValueList GetDefaultValues()
    {
        var s = new CssValueList();
        s.Add(FontFamilyValue.ygl());
        s.Add(FontSizeValue.swh());
        s.Add(FontStyleValue.ygj());
        s.Add(FontWeightValue.aoen());
        return s;
    }

    protected override PropertyBase<ShorthandValue> CreateEmpty()
    {
        return new FontShorthandConverter();
    }

    private partial class FontValueParser
    {
        /// <summary>
        /// The name term is reused as the name for every component value built here and as the term
        /// reported when the family list ends in a comma.
        /// </summary>
        public FontValueParser(CssTerm name, IList<CssTerm> values)
        {
            firstValue = name;
            this.values = values;
        }

        public List<CssValue> ParseValues()
        {
            // The list is recreated on each call, so a second call starts with no components
            // taken; it is what limits style, variant, weight and size to one occurrence each.
            parsedStates = new List<State>();
            var result = new List<CssValue>();
            var state = State.None;
            var componentsAfterSize = new List<CssTerm>();
            foreach (var v in values)
            {
                // A divide operator switches to Line wherever it appears and contributes no value
                // of its own.
                if (TokenType.OperatorDevide == v.wji())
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
                    {
                        FontStyleValue fontStyle;
                        FontVariantValue fontVariant;
                        FontWeightValue fontWeight;
                        FontSizeValue fontSize;
                        // Constructors are tried in the fixed order style, variant, weight, size,
                        // so a token more than one of them accepts goes to the first one not
                        // already used.
                        if (!HasState(State.Style)
                            && TryParse(v, out fontStyle))
                        { // allowed: style
                            parsedStates.Add(State.Style);
                            result.Add(fontStyle);
                            state = State.Style;
                        }
                        else if (!HasState(State.Variant)
                                 && TryParse(v, out fontVariant))
                        { // allowed: variant
                            parsedStates.Add(State.Variant);
                            result.Add(fontVariant);
                            state = State.Variant;
                        }
                        else if (!HasState(State.Weight)
                                 && TryParse(v, out fontWeight))
                        { // allowed: weight
                            parsedStates.Add(State.Weight);
                            result.Add(fontWeight);
                            state = State.Weight;
                        }
                        else if (!HasState(State.Size)
                                 && TryParse(v, out fontSize))
                        { // allowed: size, families follow
                            parsedStates.Add(State.Size);
                            result.Add(fontSize);
                            // Once size is accepted the state jumps to Family, so every later
                            // token is collected as part of the family list instead of being tried
                            // as style or weight.
                            state = State.Family;
                        }
                        else if (state == State.None)
                        {
                            throw new CssParseException(v);
                        }
                        break;
                    }
                    case State.Line:
                        // Exactly one token after the divide operator is wrapped here, and the
                        // state then moves on to family collection.
                        result.Add(new FontFamilyList(firstValue, new[] { v }));
                        state = State.Family;
                        break;
                    case State.Family:
                        componentsAfterSize.Add(v);
                        break;
                }
            }
            // With no tokens after size the result holds only the components found, with no family
            // value.
            if (componentsAfterSize.Count == 0)
            {
                return result;
            }
            // The comma flag starts true, so a leading comma or two commas in a row throw; a
            // non-comma token after a name is appended to that name.
            var clauses = new List<string>();
            bool comma = true;
            foreach (var v in componentsAfterSize)
            {
                if (comma)
                {
                    if (v.wji() == TokenType.Comma)
                    {
                        throw new CssParseException(v);
                    }
                    clauses.Add(v.wjf());
                    comma = false;
                }
                else if (v.wji() == TokenType.Comma)
                {
                    comma = true;
                }
                else
                {
                    // Consecutive non-comma tokens are joined onto the last name with an empty
                    // separator between them.
                    clauses[clauses.Count - 1] = string.Concat(clauses[clauses.Count - 1], ""
                        , v.wjf());
                }
            }
            // A list ending on a comma throws: tokens Arial , serif give the names Arial and serif
            // with the flag false, while Arial , leaves the flag true.
            if (comma)
            {
                throw new CssParseException(firstValue);
            }
            result.Add(new FontFamilyValue(firstValue, new FontFamilyNames(clauses)));
            return result;
        }

        private bool HasState(State state)
        {
            return parsedStates.Contains(state);
        }

        /// <summary>
        /// Each TryParse overload builds its value from the single token; a CssParseException is
        /// logged through ErrorLogger.rab and turned into false with a null result, while any other
        /// exception propagates to the caller.
        /// </summary>
        private bool TryParse(CssTerm v, out FontStyleValue fontStyle)
        {
            try
            {
                fontStyle = new FontStyleValue(firstValue, new[] { v });
                return true;
            }
            catch (CssParseException ex)
            {
                ErrorLogger.rab(ex);
            }
            fontStyle = null;
            return false;
        }

        private bool TryParse(CssTerm v, out FontVariantValue fontVariant)
        {
            try
            {
                fontVariant = new FontVariantValue(firstValue, new[] { v });
                return true;
            }
            catch (CssParseException ex)
            {
                ErrorLogger.rab(ex);
            }
            fontVariant = null;
            return false;
        }

        private bool TryParse(CssTerm v, out FontWeightValue fontWeight)
        {
            try
            {
                fontWeight = new FontWeightValue(firstValue, new[] { v });
                return true;
            }
            catch (CssParseException ex)
            {
                ErrorLogger.rab(ex);
            }
            fontWeight = null;
            return false;
        }

        private bool TryParse(CssTerm v, out FontSizeValue fontSize)
        {
            try
            {
                fontSize = new FontSizeValue(firstValue, new[] { v });
                return true;
            }
            catch (CssParseException ex)
            {
                ErrorLogger.rab(ex);
            }
            fontSize = null;
            return false;
        }
    }
}
