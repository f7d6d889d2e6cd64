/*
 * Expands the font shorthand into its longhand properties. ParseFont first checks whether the
 * leading token names a system font; if so, it copies the family, point size, and italic and bold
 * flags from the matching System.Drawing system font, and otherwise it hands all tokens to the
 * nested FontPartCollector. The collector walks the tokens once as a small state machine,
 * assigning each token to style, variant, weight, size, the slot after a slash, or family. It
 * returns the longhand values that ParseFont appends to the caller's list.
 */
using System;
using DrawingFont = System.Drawing.Font;
using DrawingFontStyle = System.Drawing.FontStyle;
using DrawingSystemFonts = System.Drawing.SystemFonts;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal partial class FontValueParser : AnimationPropertyBase
{
    #region constructors

    internal FontValueParser(CssTokenReader value, IList<CssTokenReader> otherValues)
        : base(PropertyType.Font, value, otherValues)
    { }

    private FontValueParser()
    { }

    #endregion

    /// <summary>
    /// Adds parsed longhands to the supplied list p and returns that same list; an empty token list
    /// throws UrlParseException with the owner.
    /// </summary>
    protected override PropertyList2 ParseFont(IList<CssTokenReader> values, PropertyList2 p)
    {
        if (values.Count == 0)
        {
            throw new UrlParseException(base.Owner);
        }

        ReferToSystemFont fontRef;
        DrawingFont sysFont = null;
        CssTokenReader value = values[0];

        // Only the first token is tested against the system-font keywords, and the remaining
        // tokens are not examined on that path.
        if (!new ValueTypeResolver<ReferToSystemFont>().TryParse(value, out fontRef))
        {
            // The value of "font" is specified with the same parse rule in both CSS 2.1 and CSS3.
            // We could thus parse it as a style list. If a value is found unrecognized, the property
            // is assumed "invalid at computed-value time" and ignored.
            List<CssPropertyBase> items = new FontValueParser.FontPartCollector(base.Owner, values).BuildParts();
            foreach (CssPropertyBase item in items)
            {
                // Collector results are appended in the order the tokens were matched.
                p.Add(item);
            }

            return p;
        }

        switch (fontRef)
        {
            case ReferToSystemFont.Caption:
                sysFont = DrawingSystemFonts.CaptionFont;
                break;

            case ReferToSystemFont.Icon:
                sysFont = DrawingSystemFonts.IconTitleFont;
                break;

            case ReferToSystemFont.Menu:
                sysFont = DrawingSystemFonts.MenuFont;
                break;

            case ReferToSystemFont.MessageBox:
                sysFont = DrawingSystemFonts.MessageBoxFont;
                break;

            case ReferToSystemFont.SmallCaption:
                sysFont = DrawingSystemFonts.SmallCaptionFont;
                break;

            case ReferToSystemFont.StatusBar:
                sysFont = DrawingSystemFonts.StatusFont;
                break;
        }

        // Font family and font size.
        p.Add(new FontFamilyValue(new FontFamilyList(new string[] { sysFont.FontFamily.Name })));
        // The size is taken from the Drawing font's Size and stored with the Pt unit, so a font of
        // size 9 becomes a 9pt FontSizeValue.
        p.Add(new FontSizeParser(new FontSizeValue(value, new ComputedLength(sysFont.Size, CssUnitType.Pt))));

        // Set font style and weight.
        if ((sysFont.Style & DrawingFontStyle.Italic) == DrawingFontStyle.Italic)
        {
            p.Add(new FontStyleValue(FontStyle.Italic));
        }

        if ((sysFont.Style & DrawingFontStyle.Bold) == DrawingFontStyle.Bold)
        {
            p.Add(new FontWeightProperty(new FontWeightValue(value, FontWeight.Bold)));
        }

        // The font is disposed only after all its properties have been read.
        sysFont.Dispose();
        return p;
    }

    /// <summary>
    /// Supplies four longhand defaults: family, size, style and a normal weight.
    /// </summary>
    protected override PropertyList2 DefaultValues()
    {
        PropertyList2 p = new PropertyList2();
        p.Add(FontFamilyValue.CreateDefault());
        p.Add(FontSizeParser.CreateDefault());
        p.Add(FontStyleValue.CreateDefault());
        p.Add(FontWeightProperty.CreateNormalFontWeight());
        return p;
    }

    protected override TypedCssProperty<CssNode> CreateParser()
    {
        return new FontValueParser();
    }

    /// <summary>
    /// Holds the owner token and the shorthand's tokens, and builds the longhand list in
    /// BuildParts.
    /// </summary>
    private class FontPartCollector
    {
        private readonly CssTokenReader parentvalue;
        private readonly IList<CssTokenReader> othervalues;
        /// <summary>
        /// Records which of style, variant, weight and size have been taken, so each is accepted at
        /// most once; it is reset at the start of every BuildParts call.
        /// </summary>
        private List<State> stateHistory;

        public FontPartCollector(CssTokenReader value, IList<CssTokenReader> otherValues)
        {
            this.parentvalue = value;
            this.othervalues = otherValues;
        }

        public List<CssPropertyBase> BuildParts()
        {
            this.stateHistory = new List<State>();
            List<CssPropertyBase> result = new List<CssPropertyBase>();

            // The state of current item.
            State state = State.None;
            List<CssTokenReader> familyOtherValues = new List<CssTokenReader>();

            // A slash switches to Line state, so the next token becomes a family name value and
            // every later token is gathered as family text.
            foreach (CssTokenReader item in this.othervalues)
            {
                if (item.Type == TokenType.OperatorDevide)
                {
                    state = State.Line;
                    continue;
                }

                switch (state)
                {
                    case State.Family:
                        // Once in Family state no further keyword matching happens, and tokens
                        // wait for the comma split below.
                        familyOtherValues.Add(item);
                        continue;
                    case State.Line:
                        // Interpret the value following "/" as <family name>.
                        FontFamilyNameValue fontFamilyValue = new FontFamilyNameValue(this.parentvalue, new CssTokenReader[] { item });
                        result.Add(fontFamilyValue);
                        state = State.Family;
                        continue;
                    // In these states the token is offered to style, variant, weight and size in
                    // that order, and the first constructor that accepts it wins.
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        break;
                    default:
                        continue;
                }

                FontStyleValue fontStyleValue;
                if (!HasState(State.Style) && TryCreate(item, out fontStyleValue))
                {
                    this.stateHistory.Add(State.Style);
                    result.Add(fontStyleValue);
                    state = State.Style;
                    continue;
                }

                FontVariantValue fontVariantValue;
                if (!HasState(State.Variant) && TryCreate(item, out fontVariantValue))
                {
                    this.stateHistory.Add(State.Variant);
                    result.Add(fontVariantValue);
                    state = State.Variant;
                    continue;
                }

                FontWeightProperty fontWeightValue;
                if (!HasState(State.Weight) && TryCreate(item, out fontWeightValue))
                {
                    this.stateHistory.Add(State.Weight);
                    result.Add(fontWeightValue);
                    state = State.Weight;
                    continue;
                }

                FontSizeParser fontSizeValue;
                if (!HasState(State.Size) && TryCreate(item, out fontSizeValue))
                {
                    this.stateHistory.Add(State.Size);
                    result.Add(fontSizeValue);
                    // A size ends the leading keyword section, and every later token is collected
                    // as family text.
                    state = State.Family;
                    continue;
                }

                // An unrecognised first token throws, while an unrecognised token after a style,
                // variant or weight is passed over.
                if (state == State.None)
                {
                    throw new UrlParseException(item);
                }
            }

            // Family tokens are split on commas: for example, the tokens Times, New, a comma and
            // serif yield two names, Times joined to New by the string from PdfNamedAction.b, then
            // serif.
            if (familyOtherValues.Count > 0)
            {
                List<string> familyNames = new List<string>();
                bool expectName = true;

                foreach (CssTokenReader token in familyOtherValues)
                {
                    if (expectName)
                    {
                        // A comma where a name is expected, such as a leading comma or two in a
                        // row, is rejected.
                        if (token.Type == TokenType.Comma)
                        {
                            throw new UrlParseException(token);
                        }

                        familyNames.Add(token.Value);
                        expectName = false;
                    }
                    else if (token.Type == TokenType.Comma)
                    {
                        expectName = true;
                    }
                    else
                    {
                        familyNames[familyNames.Count - 1] = string.Concat(familyNames[familyNames.Count - 1], LanvoDex.Actions.PdfNamedAction.b("", 4), token.Value);
                    }
                }

                // A trailing comma leaves expectName true and throws with the owner token.
                if (expectName)
                {
                    throw new UrlParseException(this.parentvalue);
                }

                result.Add(new FontFamilyValue(this.parentvalue, new FontFamilyList(familyNames)));
            }

            return result;
        }

        /// <summary>
        /// Linear search over at most four entries, since each state is added only once.
        /// </summary>
        private bool HasState(State value)
        {
            return this.stateHistory.Contains(value);
        }

        /// <summary>
        /// Each TryCreate overload builds its value from a one-token list; a UrlParseException is
        /// passed to StyleResolver.Rethrow and, if that returns, the overload reports false with a
        /// null result.
        /// </summary>
        private bool TryCreate(CssTokenReader value, out FontStyleValue r)
        {
            try
            {
                r = new FontStyleValue(this.parentvalue, new CssTokenReader[] { value });
                return true;
            }
            catch (UrlParseException ex)
            {
                StyleResolver.Rethrow(ex);
                r = null;
                return false;
            }
        }

        private bool TryCreate(CssTokenReader value, out FontVariantValue r)
        {
            try
            {
                r = new FontVariantValue(this.parentvalue, new CssTokenReader[] { value });
                return true;
            }
            catch (UrlParseException ex)
            {
                StyleResolver.Rethrow(ex);
                r = null;
                return false;
            }
        }

        private bool TryCreate(CssTokenReader value, out FontWeightProperty r)
        {
            try
            {
                r = new FontWeightProperty(this.parentvalue, new CssTokenReader[] { value });
                return true;
            }
            catch (UrlParseException ex)
            {
                StyleResolver.Rethrow(ex);
                r = null;
                return false;
            }
        }

        private bool TryCreate(CssTokenReader value, out FontSizeParser r)
        {
            try
            {
                r = new FontSizeParser(this.parentvalue, new CssTokenReader[] { value });
                return true;
            }
            catch (UrlParseException ex)
            {
                StyleResolver.Rethrow(ex);
                r = null;
                return false;
            }
        }
    }
}
