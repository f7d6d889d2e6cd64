/*
 * Expands the font shorthand into separate font declarations. ParseItems first checks whether the
 * first value names a system font; if so, it copies that font's family, point size, italic and
 * bold flags from System.Drawing.SystemFonts. Otherwise it hands the values to FontItemReader.
 * That reader walks the values once as a small state machine, picking up style, variant, weight
 * and size in any order before the size, then one value after a slash. It then collects the family
 * names, which it joins and validates at the end.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontShorthandParser : ShorthandParserBase {
    internal FontShorthandParser(ComponentValue source, IList<ComponentValue> values) : base(PropertyType.Font, source, values) {
    }

    private FontShorthandParser() {
    }

    protected override DeclarationList ParseItems(IList<ComponentValue> values, DeclarationList items) {
        if (values.Count == 0) {
            throw new CssParseException(GetPropertyToken());
        }
        ComponentValue first = values[0];
        ReferToSystemFont systemFont;
        // Only the first value is checked for a system-font keyword, and when it matches, any
        // further values are not read.
        if (new EnumParser<ReferToSystemFont>().TryParse(first, out systemFont)) {
            System.Drawing.Font font = null;
            switch (systemFont) {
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
            items.Add(new FontFamilyProperty(new FamilyNameList(new string[] { font.FontFamily.Name })));
            // The first value serves as the source token for the size and weight values built from
            // the system font.
            items.Add(new FontSizeProperty(new FontSizeValue(first, new CssMeasure(font.Size, CssUnitType.Pt))));
            // Italic and bold are flag bits of FontStyle, so each is tested with a mask, and a
            // plain font adds neither a style nor a weight declaration.
            if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
                items.Add(new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
            }
            if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
                items.Add(new FontWeightProperty(new FontWeightValue(first, FontWeight.Bold)));
            }
            // The font is disposed only after its family, size and style have been read.
            font.Dispose();
            return items;
        }
        foreach (Declaration item in new FontItemReader(GetPropertyToken(), values).BuildFontItems()) {
            items.Add(item);
        }
        return items;
    }

    protected override DeclarationList CreateDefaultItems() {
        DeclarationList items = new DeclarationList();
        items.Add(FontFamilyProperty.CreateDefault());
        items.Add(FontSizeProperty.CreateDefault());
        items.Add(FontStyleProperty.CreateDefault());
        items.Add(FontWeightProperty.CreateDefault());
        return items;
    }

    protected override PropertyParserBase<CssValue> CreateInstance() {
        return new FontShorthandParser();
    }

    private partial class FontItemReader {
        public FontItemReader(ComponentValue source, IList<ComponentValue> values) {
            Source = source;
            Values = values;
        }

        /// <summary>
        /// SeenStates is reset on every call, so each build starts with no property kinds recorded.
        /// </summary>
        public List<Declaration> BuildFontItems() {
            SeenStates = new List<State>();
            List<Declaration> items = new List<Declaration>();
            State state = State.None;
            List<ComponentValue> familyValues = new List<ComponentValue>();
            foreach (ComponentValue value in Values) {
                // A slash in any state moves to Line, so the single value after it becomes a
                // FontFamilyReference.
                if (value.GetTokenType() == TokenType.OperatorDevide) {
                    state = State.Line;
                    continue;
                }
                switch (state) {
                // Candidate kinds are tried in the order style, variant, weight, size, and each is
                // accepted at most once. For "italic bold 12pt Arial" the first three values
                // become style, weight and size, and Arial is left for the family list.
                case State.None:
                case State.Style:
                case State.Variant:
                case State.Weight:
                    FontStyleProperty style;
                    if (!HasSeen(State.Style) && TryCreate(value, out style)) {
                        SeenStates.Add(State.Style);
                        items.Add(style);
                        state = State.Style;
                        break;
                    }
                    FontVariantProperty variant;
                    if (!HasSeen(State.Variant) && TryCreate(value, out variant)) {
                        SeenStates.Add(State.Variant);
                        items.Add(variant);
                        state = State.Variant;
                        break;
                    }
                    FontWeightProperty weight;
                    if (!HasSeen(State.Weight) && TryCreate(value, out weight)) {
                        SeenStates.Add(State.Weight);
                        items.Add(weight);
                        state = State.Weight;
                        break;
                    }
                    FontSizeProperty size;
                    // Size ends the prefix by moving the state to Family, so every later value
                    // other than a slash is collected toward the family names.
                    if (!HasSeen(State.Size) && TryCreate(value, out size)) {
                        SeenStates.Add(State.Size);
                        items.Add(size);
                        state = State.Family;
                        break;
                    }
                    // A value matching no kind is an error only before anything has been
                    // recognized; after a style, variant or weight it is skipped.
                    if (state == State.None) {
                        throw new CssParseException(value);
                    }
                    break;
                case State.Line:
                    FontFamilyReference reference = new FontFamilyReference(Source, new ComponentValue[] { value });
                    items.Add(reference);
                    state = State.Family;
                    break;
                case State.Family:
                    familyValues.Add(value);
                    break;
                }
            }
            // With no family values, the items are returned without a FontFamilyProperty and
            // without an error.
            if (familyValues.Count == 0) {
                return items;
            }
            List<string> names = new List<string>();
            bool expectName = true;
            // Commas separate names, and consecutive non-comma values are appended to the current
            // name with the separator string from PdfNamedAction.b, so "Times New Roman, serif"
            // yields two names. A leading comma or two commas in a row throws at that comma.
            foreach (ComponentValue value in familyValues) {
                if (expectName) {
                    if (value.GetTokenType() == TokenType.Comma) {
                        throw new CssParseException(value);
                    }
                    names.Add(value.GetText());
                    expectName = false;
                } else if (value.GetTokenType() == TokenType.Comma) {
                    expectName = true;
                } else {
                    names[names.Count - 1] = string.Concat(names[names.Count - 1], LanvoDex.Actions.PdfNamedAction.b("", 13), value.GetText());
                }
            }
            // A trailing comma leaves a name still expected, and the error is reported at the
            // shorthand's source token.
            if (expectName) {
                throw new CssParseException(Source);
            }
            items.Add(new FontFamilyProperty(Source, new FamilyNameList(names)));
            return items;
        }

        private bool HasSeen(State state) {
            return SeenStates.Contains(state);
        }

        /// <summary>
        /// Each TryCreate overload builds its property from the single value. A CssParseException
        /// from the constructor is logged through ErrorLog and turned into false with a null
        /// result, so the caller can try the next kind.
        /// </summary>
        private bool TryCreate(ComponentValue value, out FontStyleProperty property) {
            try {
                property = new FontStyleProperty(Source, new ComponentValue[] { value });
                return true;
            } catch (CssParseException ex) {
                ErrorLog.Log(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue value, out FontVariantProperty property) {
            try {
                property = new FontVariantProperty(Source, new ComponentValue[] { value });
                return true;
            } catch (CssParseException ex) {
                ErrorLog.Log(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue value, out FontWeightProperty property) {
            try {
                property = new FontWeightProperty(Source, new ComponentValue[] { value });
                return true;
            } catch (CssParseException ex) {
                ErrorLog.Log(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(ComponentValue value, out FontSizeProperty property) {
            try {
                property = new FontSizeProperty(Source, new ComponentValue[] { value });
                return true;
            } catch (CssParseException ex) {
                ErrorLog.Log(ex);
                property = null;
                return false;
            }
        }
    }
}
