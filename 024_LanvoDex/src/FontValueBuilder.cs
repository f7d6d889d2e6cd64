/*
 * Splits a CSS font shorthand into separate font parts. ApplyParts handles two cases. If the first
 * value is a system-font keyword, it copies the family, point size, italic flag and bold flag from
 * the matching System.Drawing system font. Otherwise it hands the whole value list to the nested
 * FontValueCollector. The collector reads the tokens as a small state machine: style, variant,
 * weight and size are each taken at most once, a slash switches to reading one following value,
 * and the values after that are split on commas into family names.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontValueBuilder : ListPropertyHandler
{
    internal FontValueBuilder(ComponentValue sourceValue, IList<ComponentValue> values) : base(PropertyType.Font, sourceValue, values)
    {
    }

    /// <summary>
    /// Parameterless instance used only by CreateFactory.
    /// </summary>
    private FontValueBuilder()
    {
    }

    protected override AnimationList ApplyParts(IList<ComponentValue> values, AnimationList result)
    {
        // An empty shorthand is rejected outright, before any keyword or token parsing.
        if (values.Count == 0)
        {
            throw new CssParseException(imw());
        }

        ComponentValue firstValue = values[0];
        ReferToSystemFont systemFont;
        // Only the first value is tested as a system-font keyword. When it matches, any later
        // values are ignored.
        if (!new KeywordParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(firstValue, out systemFont))
        {
            foreach (AnimationItem part in new FontValueCollector(imw(), values).CollectParts())
            {
                result.Add(part);
            }

            return result;
        }

        // Each recognised keyword picks one SystemFonts property. The chosen font supplies every
        // part added below.
        System.Drawing.Font font = null;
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

        // The system font's single family name becomes a one-entry name list.
        result.Add(new FontFamilyNameValue(new StringListValue(new string[] { font.FontFamily.Name })));
        // The size is kept in points, as System.Drawing reports it. For example, a 9-point menu
        // font gives a length of 9 with unit Pt.
        result.Add(new FontSizeValue(new LengthValue(firstValue, new CssAngle(font.Size, CssUnitType.Pt))));

        // Style is a flag set, so italic and bold are tested separately. A regular font adds only
        // family and size, and a bold italic one adds all four parts.
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            result.Add(new FontStyleValue(FontStyle.Italic));
        }

        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            result.Add(new FontWeightValue(new FontWeightSetting(firstValue, FontWeight.Bold)));
        }

        // The font is released once its values have been copied into the result.
        font.Dispose();
        return result;
    }

    /// <summary>
    /// Defaults for family, size, style and weight; variant has no default here.
    /// </summary>
    protected override AnimationList CreateDefaultValues()
    {
        AnimationList list = new AnimationList();
        list.Add(FontFamilyNameValue.ygu());
        list.Add(FontSizeValue.swq());
        list.Add(FontStyleValue.ygs());
        list.Add(FontWeightValue.aofn());
        return list;
    }

    /// <summary>
    /// Gives the base class a fresh, empty builder of the same kind.
    /// </summary>
    protected override PropertyBase<AnimationValue> CreateFactory()
    {
        return new FontValueBuilder();
    }

    private class FontValueCollector
    {
        private ComponentValue sourceValue;
        private IList<ComponentValue> values;
        /// <summary>
        /// Holds the parts already accepted, so each of style, variant, weight and size is taken at
        /// most once. It is reset on every CollectParts call.
        /// </summary>
        private List<State> seenStates;

        public FontValueCollector(ComponentValue sourceValue, IList<ComponentValue> values)
        {
            this.sourceValue = sourceValue;
            this.values = values;
        }

        public List<AnimationItem> CollectParts()
        {
            seenStates = new List<State>();
            List<AnimationItem> result = new List<AnimationItem>();
            State state = State.None;
            List<ComponentValue> familyValues = new List<ComponentValue>();

            using (IEnumerator<ComponentValue> enumerator = values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ComponentValue value = enumerator.Current;
                    // A slash switches state in any position, even after family values have
                    // started.
                    if (value.wjr() == TokenType.OperatorDevide)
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
                            break;
                        // The single value after a slash is stored as a FontFamilyListValue, and
                        // reading then moves on to family names.
                        case State.Line:
                            result.Add(new FontFamilyListValue(sourceValue, new ComponentValue[] { value }));
                            state = State.Family;
                            continue;
                        // Once in Family state, every remaining value except a slash is buffered
                        // for the name pass below.
                        case State.Family:
                            familyValues.Add(value);
                            continue;
                        default:
                            continue;
                    }

                    FontStyleValue styleValue;
                    // Parsers are tried in fixed order: style, variant, weight, size. The first
                    // that accepts the value claims it.
                    if (!HasState(State.Style) && TryCreate(value, out styleValue))
                    {
                        seenStates.Add(State.Style);
                        result.Add(styleValue);
                        state = State.Style;
                        continue;
                    }

                    FontVariantParser variantValue;
                    if (!HasState(State.Variant) && TryCreate(value, out variantValue))
                    {
                        seenStates.Add(State.Variant);
                        result.Add(variantValue);
                        state = State.Variant;
                        continue;
                    }

                    FontWeightValue weightValue;
                    if (!HasState(State.Weight) && TryCreate(value, out weightValue))
                    {
                        seenStates.Add(State.Weight);
                        result.Add(weightValue);
                        state = State.Weight;
                        continue;
                    }

                    FontSizeValue sizeValue;
                    if (!HasState(State.Size) && TryCreate(value, out sizeValue))
                    {
                        seenStates.Add(State.Size);
                        result.Add(sizeValue);
                        // A successful size ends the keyword part, so the following values are
                        // read as family names.
                        state = State.Family;
                        continue;
                    }

                    // Before any part is accepted, an unrecognised value is an error. After style,
                    // variant or weight, such a value is silently skipped.
                    if (state == State.None)
                    {
                        throw new CssParseException(value);
                    }
                }
            }

            // Without family tokens, no FontFamilyNameValue is added to the result.
            if (familyValues.Count == 0)
            {
                return result;
            }

            List<string> names = new List<string>();
            // Tracks whether the next token must start a name. It is true at the start and after
            // each comma.
            bool expectName = true;
            foreach (ComponentValue value in familyValues)
            {
                if (expectName)
                {
                    if (value.wjr() == TokenType.Comma)
                    {
                        throw new CssParseException(value);
                    }

                    // The first token after a comma starts a new name. A comma in this position,
                    // as a leading or doubled comma, throws instead.
                    names.Add(value.wjo());
                    expectName = false;
                }
                else if (value.wjr() == TokenType.Comma)
                {
                    expectName = true;
                }
                else
                {
                    // Further tokens are appended to the current name with the separator from
                    // PdfNamedAction.b. For example, Times New Roman , serif gives two names:
                    // Times, New and Roman joined with that separator, then serif.
                    names[names.Count - 1] = string.Concat(names[names.Count - 1], PdfNamedAction.b("", 2), value.wjo());
                }
            }

            // A trailing comma leaves a name expected but never supplied, so the whole value is
            // rejected.
            if (expectName)
            {
                throw new CssParseException(sourceValue);
            }

            result.Add(new FontFamilyNameValue(sourceValue, new StringListValue(names)));
            return result;
        }

        private bool HasState(State state)
        {
            return seenStates.Contains(state);
        }

        /// <summary>
        /// Each TryCreate overload turns a constructor's CssParseException into false, after
        /// passing it to ErrorLogger.ram. This lets the caller go on to the next parser.
        /// </summary>
        private bool TryCreate(ComponentValue value, out FontStyleValue result)
        {
            try
            {
                result = new FontStyleValue(sourceValue, new ComponentValue[] { value });
                return true;
            }
            catch (CssParseException exception)
            {
                ErrorLogger.ram(exception);
                result = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue value, out FontVariantParser result)
        {
            try
            {
                result = new FontVariantParser(sourceValue, new ComponentValue[] { value });
                return true;
            }
            catch (CssParseException exception)
            {
                ErrorLogger.ram(exception);
                result = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue value, out FontWeightValue result)
        {
            try
            {
                result = new FontWeightValue(sourceValue, new ComponentValue[] { value });
                return true;
            }
            catch (CssParseException exception)
            {
                ErrorLogger.ram(exception);
                result = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue value, out FontSizeValue result)
        {
            try
            {
                result = new FontSizeValue(sourceValue, new ComponentValue[] { value });
                return true;
            }
            catch (CssParseException exception)
            {
                ErrorLogger.ram(exception);
                result = null;
                return false;
            }
        }
    }
}
