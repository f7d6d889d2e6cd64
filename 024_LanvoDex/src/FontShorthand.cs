/*
 * Expands the font shorthand into separate font declarations. ParseFont first checks whether the
 * first argument is a system-font keyword; if so, it copies that font's family, size and italic or
 * bold style from System.Drawing.SystemFonts. Otherwise the nested FontShorthandParser walks the
 * tokens as a small state machine: style, variant and weight in any order, then size, then an
 * optional line height after a slash, and finally the comma-separated family list.
 * CreateInitialValues supplies family, size, style and weight defaults, and Create gives the base
 * class a blank instance.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontShorthand : ListPropertyBase
{
    internal FontShorthand(TokenReader source, IList<TokenReader> args)
        : base(PropertyType.Font, source, args)
    {
    }

    private FontShorthand() { }

    protected override DeclarationList ParseFont(IList<TokenReader> args, DeclarationList style)
    {
        TokenReader first;
        // An empty argument list cannot form a font shorthand, so the error is reported against
        // the whole declaration's source token.
        if (args.Count == 0)
        {
            throw new CssParseException(GetSource());
        }

        first = args[0];

        ReferToSystemFont referToSystemFont;
        // Only the first token is checked for a system-font keyword. Any tokens after it are not
        // read in this branch.
        if (new KeywordParser<ReferToSystemFont>().Set(first, out referToSystemFont))
        {
            Font font = null;

            switch (referToSystemFont)
            {
                case ReferToSystemFont.None:
                    break;
                case ReferToSystemFont.Caption:
                    font = SystemFonts.CaptionFont;
                    break;
                case ReferToSystemFont.SmallCaption:
                    font = SystemFonts.SmallCaptionFont;
                    break;
                case ReferToSystemFont.StatusBar:
                    font = SystemFonts.StatusFont;
                    break;
                case ReferToSystemFont.Menu:
                    font = SystemFonts.MenuFont;
                    break;
                case ReferToSystemFont.Icon:
                    font = SystemFonts.IconTitleFont;
                    break;
                case ReferToSystemFont.MessageBox:
                    font = SystemFonts.MessageBoxFont;
                    break;
            }

            style.Add(new FontFamilyParser(new StringListValue(new List<string>() { font.FontFamily.Name })));

            // The size takes the system font's Size value tagged with the Pt unit and uses the
            // first token as its source.
            style.Add(new FontSizeProperty(new FontSizeValue(first, new CssMeasure(font.Size, CssUnitType.Pt))));

            // Italic and bold are bit flags in System.Drawing.FontStyle, so each one is tested by
            // masking. A font with neither flag adds no style or weight declaration.
            if ((font.Style & System.Drawing.FontStyle.Italic)
                == System.Drawing.FontStyle.Italic)
            {
                style.Add(new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
            }

            if ((font.Style & System.Drawing.FontStyle.Bold)
                == System.Drawing.FontStyle.Bold)
            {
                style.Add(new FontWeightProperty(new FontWeightValue(first, FontWeight.Bold)));
            }

            font.Dispose();
            return style;
        }

        // Any other first token sends the full argument list through FontShorthandParser, and each
        // declaration it builds is appended to style in order.
        List<Declaration> family = new FontShorthandParser(GetSource(), args).BuildProperties();

        foreach (Declaration item in family)
        {
            style.Add(item);
        }

        return style;
    }

    protected override DeclarationList CreateInitialValues()
    {
        DeclarationList property = new DeclarationList();
        property.Add(FontFamilyParser.CreateInitial());
        property.Add(FontSizeProperty.Initial());
        property.Add(FontStyleProperty.Default());
        property.Add(FontWeightProperty.CreateDefault());
        return property;
    }

    protected override TypedProperty<CommaSeparatedList> Create()
    {
        return new FontShorthand();
    }

    /// <summary>
    /// Turns the shorthand tokens into separate declarations. The series list records which parts
    /// have been accepted, so style, variant, weight and size are each taken at most once.
    /// </summary>
    private class FontShorthandParser
    {
        private TokenReader source;
        private IList<TokenReader> items;
        private IList<State> series;

        public FontShorthandParser(TokenReader source, IList<TokenReader> items)
        {
            this.source = source;
            this.items = items;
        }

        /// <summary>
        /// For example, with the tokens italic bold 12pt / 1.5 Arial , sans-serif, italic becomes
        /// the style and bold the weight. 12pt becomes the size and moves the state to Family, the
        /// slash switches to Line, and 1.5 becomes the line height. Arial, the comma and sans-serif
        /// are then collected as family tokens.
        /// </summary>
        public List<Declaration> BuildProperties()
        {
            series = new List<State>();
            List<Declaration> property = new List<Declaration>();
            State method = State.None;
            List<TokenReader> nifty = new List<TokenReader>();

            foreach (TokenReader item in items)
            {
                // A slash switches to line-height mode from any state. The next token is then read
                // as the line height even if no size came before it.
                if (item.GetTokenType() == TokenType.OperatorDevide)
                {
                    method = State.Line;
                    continue;
                }

                switch (method)
                {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        {
                            FontStyleProperty fontStyle;
                            // Each candidate is tried by constructing the property inside
                            // TryParse. A failed attempt is logged and the next kind is tried, in
                            // the order style, variant, weight, size.
                            if (!IsExist(State.Style) && TryParse(item, out fontStyle))
                            {
                                series.Add(State.Style);
                                property.Add(fontStyle);
                                method = State.Style;
                                break;
                            }

                            FontVariantProperty fontVariant;
                            if (!IsExist(State.Variant) && TryParse(item, out fontVariant))
                            {
                                series.Add(State.Variant);
                                property.Add(fontVariant);
                                method = State.Variant;
                                break;
                            }

                            FontWeightProperty fontWeight;
                            if (!IsExist(State.Weight) && TryParse(item, out fontWeight))
                            {
                                series.Add(State.Weight);
                                property.Add(fontWeight);
                                method = State.Weight;
                                break;
                            }

                            FontSizeProperty fontSize;
                            if (!IsExist(State.Size) && TryParse(item, out fontSize))
                            {
                                series.Add(State.Size);
                                property.Add(fontSize);
                                // After the size, the state jumps straight to Family. Later tokens
                                // without a slash are therefore treated as family names, not as
                                // more style, variant or weight tokens.
                                method = State.Family;
                                break;
                            }

                            // A token that no kind accepts is an error only while nothing has
                            // matched yet. Once the state is Style, Variant or Weight, such a
                            // token is skipped without being added.
                            if (method == State.None)
                            {
                                throw new CssParseException(item);
                            }
                            break;
                        }
                    case State.Line:
                        {
                            // Exactly one token after the slash becomes the line height, and
                            // parsing then moves on to family names.
                            property.Add(new LineHeightProperty(source,
                                new List<TokenReader>() { item }));
                            method = State.Family;
                            break;
                        }
                    case State.Family:
                        {
                            nifty.Add(item);
                            break;
                        }
                }
            }

            // With no family tokens, the result holds only the parts found and no family
            // declaration.
            if (nifty.Count == 0)
            {
                return property;
            }

            List<string> strings = new List<string>();
            bool expectName = true;
            // Family tokens are grouped by commas, and consecutive non-comma tokens are joined
            // with single spaces into one name. For example, Times New Roman , serif gives the
            // names Times New Roman and serif. A leading comma or two commas in a row throws.
            foreach (TokenReader item in nifty)
            {
                if (expectName)
                {
                    if (item.GetTokenType() == TokenType.Comma)
                    {
                        throw new CssParseException(item);
                    }

                    strings.Add(item.GetValue());
                    expectName = false;
                    continue;
                }

                if (item.GetTokenType() == TokenType.Comma)
                {
                    expectName = true;
                    continue;
                }

                strings[strings.Count - 1] += " " + item.GetValue();
            }

            // A list that ends on a comma leaves expectName set, so a trailing comma is rejected
            // against the declaration source.
            if (expectName)
            {
                throw new CssParseException(source);
            }

            property.Add(new FontFamilyParser(source,
                new StringListValue(strings)));

            return property;
        }

        /// <summary>
        /// Reports whether a part was already accepted, which blocks a second style, variant,
        /// weight or size token.
        /// </summary>
        private bool IsExist(State state)
        {
            return this.series.Contains(state);
        }

        /// <summary>
        /// The four TryParse overloads follow one pattern. Each builds its property from a
        /// single-token list; if the constructor throws CssParseException, the overload logs it,
        /// sets a null result and returns false.
        /// </summary>
        private bool TryParse(TokenReader item, out FontStyleProperty rtn)
        {
            bool flag;
            try
            {
                rtn = new FontStyleProperty(source, new List<TokenReader>() { item });
                flag = true;
            }
            catch (CssParseException parseException)
            {
                ExceptionLogger.Log(parseException);
                rtn = null;
                flag = false;
            }
            return flag;
        }

        private bool TryParse(TokenReader item, out FontVariantProperty rtn)
        {
            bool flag;
            try
            {
                rtn = new FontVariantProperty(source, new List<TokenReader>() { item });
                flag = true;
            }
            catch (CssParseException parseException)
            {
                ExceptionLogger.Log(parseException);
                rtn = null;
                flag = false;
            }
            return flag;
        }

        private bool TryParse(TokenReader item, out FontWeightProperty rtn)
        {
            bool flag;
            try
            {
                rtn = new FontWeightProperty(source, new List<TokenReader>() { item });
                flag = true;
            }
            catch (CssParseException parseException)
            {
                ExceptionLogger.Log(parseException);
                rtn = null;
                flag = false;
            }
            return flag;
        }

        private bool TryParse(TokenReader item, out FontSizeProperty rtn)
        {
            bool flag;
            try
            {
                rtn = new FontSizeProperty(source, new List<TokenReader>() { item });
                flag = true;
            }
            catch (CssParseException parseException)
            {
                ExceptionLogger.Log(parseException);
                rtn = null;
                flag = false;
            }
            return flag;
        }
    }

    /// <summary>
    /// The parser's states. Style, Variant, Weight and Size also serve as the markers kept in
    /// series.
    /// </summary>
    private enum State
    {
        None = 0,
        Style = 1,
        Variant = 2,
        Weight = 3,
        Size = 4,
        Line = 5,
        Family = 6,
    }
}
