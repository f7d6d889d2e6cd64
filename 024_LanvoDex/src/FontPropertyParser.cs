/*
 * Turns the font shorthand into a ValueList of sub-property terms. If the first token names a
 * system font, the family, point size and italic and bold flags are copied from the matching
 * System.Drawing.SystemFonts font. Otherwise FontValueBuilder walks the tokens as a small state
 * machine. Style, variant, weight and size are matched in any order, each at most once. An
 * optional value follows a slash, and the remaining tokens form a comma-separated family list.
 * CreateDefaultValues supplies the default family, size, style and weight terms.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Font shorthand handler.
/// </summary>
internal partial class FontPropertyParser : RuleBlock
{
    internal FontPropertyParser(CssToken defaultValue, IList<CssToken> terms)
        : base(PropertyType.Font, defaultValue, terms)
    {
    }

    private FontPropertyParser()
    {
    }

    protected override ValueList ParseFontValues(IList<CssToken> terms, ValueList values)
    {
        // An empty term list has nothing to parse, so the error is reported on the property's
        // source token.
        if (terms.Count == 0)
        {
            throw new ParseException2(GetSourceToken());
        }
        var firstTerm = terms[0];
        ReferToSystemFont systemFont;
        // Only the first term is tested as a system font name. When it matches, the remaining
        // terms are not read at all.
        if (!new StructValueReader<ReferToSystemFont>().TryParse(firstTerm, out systemFont))
        {
            var termList = new FontValueBuilder(GetSourceToken(), terms).BuildFontTerms();
            foreach (var term in termList)
            {
                values.Add(term);
            }
            return values;
        }
        System.Drawing.Font font = null;
        switch (systemFont)
        {
            case ReferToSystemFont.MessageBox:
                font = System.Drawing.SystemFonts.MessageBoxFont;
                break;
            case ReferToSystemFont.Caption:
                font = System.Drawing.SystemFonts.CaptionFont;
                break;
            case ReferToSystemFont.SmallCaption:
                font = System.Drawing.SystemFonts.SmallCaptionFont;
                break;
            case ReferToSystemFont.StatusBar:
                font = System.Drawing.SystemFonts.StatusFont;
                break;
            case ReferToSystemFont.Icon:
                font = System.Drawing.SystemFonts.IconTitleFont;
                break;
            case ReferToSystemFont.Menu:
                font = System.Drawing.SystemFonts.MenuFont;
                break;
        }
        values.Add(new FontFamilyTerm(new FontFamilyNames(new string[] { font.FontFamily.Name })));
        // The size is kept in points, as System.Drawing reports it. For example, a 9 pt message
        // box font yields CssLength(9, Pt) tied to the first token.
        values.Add(new FontSizeTerm(new FontSizeValue2(firstTerm, new CssLength(font.Size, CssUnitType.Pt))));
        // Style bits are tested with masks. A bold italic font adds both terms, while a regular
        // font adds only family and size.
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            values.Add(new FontStyleTerm(FontStyle.Italic));
        }
        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            values.Add(new FontWeightProperty(new FontWeightValue(firstTerm, FontWeight.Bold)));
        }
        // The font is disposed only after every property needed from it has been read.
        font.Dispose();
        return values;
    }

    protected override ValueList CreateDefaultValues()
    {
        var values = new ValueList();
        values.Add(FontFamilyTerm.CreateDefault());
        values.Add(FontSizeTerm.CreateDefault());
        values.Add(FontStyleTerm.CreateDefault());
        values.Add(FontWeightProperty.CreateDefault());
        return values;
    }

    protected override PropertyBase<CssValue> CreateEmpty()
    {
        return new FontPropertyParser();
    }

    /// <summary>
    /// Holds the source token and the raw tokens for one BuildFontTerms pass. Each Check overload
    /// tests a single token by trying to construct the matching term.
    /// </summary>
    private class FontValueBuilder
    {
        private readonly CssToken source;
        private readonly IList<CssToken> tokens;
        /// <summary>
        /// Records which of style, variant, weight and size have already matched, so each is
        /// accepted at most once. It is rebuilt at the start of every BuildFontTerms call.
        /// </summary>
        private List<State> _states;

        public FontValueBuilder(CssToken defaultValue, IList<CssToken> terms)
        {
            this.source = defaultValue;
            this.tokens = terms;
        }

        public List<CssTerm> BuildFontTerms()
        {
            _states = new List<State>();
            var values = new List<CssTerm>();
            // This is the current phase. None means nothing has matched yet, and Family means the
            // following tokens are collected as family names.
            var _state = State.None;
            var allValues = new List<CssToken>();
            foreach (var item in tokens)
            {
                CssToken term = item;
                // A slash switches to Line from any phase. The token after it is wrapped in a
                // FontFamilyListTerm, and the phase then moves to Family.
                if (term.GetTokenType() == TokenType.OperatorDevide)
                {
                    _state = State.Line;
                    continue;
                }
                var tempValue = _state;
                switch (tempValue)
                {
                    // Each token is tried as style, then variant, weight and size, skipping kinds
                    // already in _states. For example, in "bold 12pt Arial", bold matches weight,
                    // 12pt matches size and Arial is buffered as a family.
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        FontStyleTerm fontStyle;
                        if (!Check(State.Style) && Check(term, out fontStyle))
                        {
                            _states.Add(State.Style);
                            values.Add(fontStyle);
                            _state = State.Style;
                            continue;
                        }
                        FontVariantParser fontVariant;
                        if (!Check(State.Variant) && Check(term, out fontVariant))
                        {
                            _states.Add(State.Variant);
                            values.Add(fontVariant);
                            _state = State.Variant;
                            continue;
                        }
                        FontWeightProperty fontWeight;
                        if (!Check(State.Weight) && Check(term, out fontWeight))
                        {
                            _states.Add(State.Weight);
                            values.Add(fontWeight);
                            _state = State.Weight;
                            continue;
                        }
                        FontSizeTerm length;
                        if (!Check(State.Size) && Check(term, out length))
                        {
                            _states.Add(State.Size);
                            values.Add(length);
                            // Matching a size ends the keyword part. From here on, tokens go to
                            // the family buffer unless a slash comes first.
                            _state = State.Family;
                            continue;
                        }
                        // A token that matches none of the remaining kinds throws only when
                        // nothing has matched yet.
                        if (_state == State.None)
                        {
                            throw new ParseException2(term);
                        }
                        break;
                    case State.Line:
                        values.Add(new FontFamilyListTerm(source, new CssToken[] { term }));
                        _state = State.Family;
                        break;
                    case State.Family:
                        allValues.Add(term);
                        break;
                }
            }

            // Without family tokens, no FontFamilyTerm is added and the result holds only the
            // matched parts.
            if (allValues.Count == 0)
            {
                return values;
            }

            // Tokens between commas are joined with single spaces. For example, "Times New Roman ,
            // serif" gives the names "Times New Roman" and "serif". _appendSpace is true whenever
            // the next token must start a new name.
            var _list = new List<string>();
            var _appendSpace = true;
            foreach (var term in allValues)
            {
                if (_appendSpace)
                {
                    // A comma where a name should start throws. That covers a leading comma and
                    // two commas in a row.
                    if (term.GetTokenType() == TokenType.Comma)
                    {
                        throw new ParseException2(term);
                    }
                    _list.Add(term.GetText());
                    _appendSpace = false;
                    continue;
                }
                if (term.GetTokenType() == TokenType.Comma)
                {
                    _appendSpace = true;
                    continue;
                }
                _list[_list.Count - 1] = string.Concat(_list[_list.Count - 1], " ", term.GetText());
            }
            // The buffer is non-empty here, so _appendSpace can be true only if the last token was
            // a comma. A trailing comma throws on the source token.
            if (_appendSpace)
            {
                throw new ParseException2(source);
            }
            values.Add(new FontFamilyTerm(source, new FontFamilyNames(_list)));
            return values;
        }

        private bool Check(State state)
        {
            return _states.Contains(state);
        }

        /// <summary>
        /// Only ParseException2 from the term constructor counts as no match. It is logged and
        /// false is returned, while other exceptions propagate out of BuildFontTerms.
        /// </summary>
        private bool Check(CssToken term, out FontStyleTerm value)
        {
            try
            {
                value = new FontStyleTerm(source, new CssToken[] { term });
                return true;
            }
            catch (ParseException2 e)
            {
                Logger.Error(e);
                value = null;
                return false;
            }
        }

        private bool Check(CssToken term, out FontVariantParser value)
        {
            try
            {
                value = new FontVariantParser(source, new CssToken[] { term });
                return true;
            }
            catch (ParseException2 e)
            {
                Logger.Error(e);
                value = null;
                return false;
            }
        }

        private bool Check(CssToken term, out FontWeightProperty value)
        {
            try
            {
                value = new FontWeightProperty(source, new CssToken[] { term });
                return true;
            }
            catch (ParseException2 e)
            {
                Logger.Error(e);
                value = null;
                return false;
            }
        }

        private bool Check(CssToken term, out FontSizeTerm value)
        {
            try
            {
                value = new FontSizeTerm(source, new CssToken[] { term });
                return true;
            }
            catch (ParseException2 e)
            {
                Logger.Error(e);
                value = null;
                return false;
            }
        }
    }
}
