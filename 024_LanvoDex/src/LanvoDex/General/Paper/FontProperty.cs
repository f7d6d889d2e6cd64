/*
 * Parses the font shorthand into a ValueList of separate font components. A leading
 * ReferToSystemFont keyword is expanded from the matching System.Drawing system font into family,
 * size, italic and bold components. Any other input goes to the nested FontShorthandParser. It
 * scans the tokens once to pick up style, variant, weight and size in any order, then builds a
 * family list from the tokens that follow the size.
 */
namespace LanvoDex.General.Paper {
    using LanvoDex.General.Paper.Css;
    using LanvoDex.General.Paper.Css.Model;
    using LanvoDex.General.Paper.Css.Parser;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    internal partial class FontProperty : ListPropertyParser {
        internal FontProperty(ValueDescriptor referTo, IList<ValueDescriptor> value) : 
                base(PropertyType.Font, referTo, value) {
        }
        private FontProperty() {
        }
        protected override ValueList ParseFontValues(IList<ValueDescriptor> tokens, ValueList components) {
            // An empty token list is rejected before tokens[0] is read, so that line cannot go out
            // of range.
            if (tokens.Count == 0) {
                throw new RuleException(ikz());
            }
            ValueDescriptor first = tokens[0];
            ReferToSystemFont systemFont;
            // Only the first token is checked for a system-font keyword, and in that case the
            // remaining tokens are ignored.
            if (!new EnumTermParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(first, out systemFont)) {
                foreach (Component component in new FontShorthandParser(ikz(), tokens).BuildFontComponents()) {
                    components.Add(component);
                }
                return components;
            }
            Font font = null;
            switch (systemFont) {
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
            // Components are appended in the order family, size, then optional style and weight.
            // For example, a bold 9 pt system font adds its family name, a size of 9 Pt and
            // FontWeight.Bold, and adds no FontStyleValue.
            components.Add(new FontFamilyValue(new FontFamilyNames(new string[] { font.FontFamily.Name })));
            components.Add(new FontSizeValue(new LengthValue(first, new Angle(font.Size, CssUnitType.Pt))));
            // Italic and bold are tested as bit flags because System.Drawing.FontStyle can combine
            // several styles.
            if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
                components.Add(new FontStyleValue(Css.Model.FontStyle.Italic));
            }
            if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
                components.Add(new FontWeightValue(new FontWeightKeyword(first, FontWeight.Bold)));
            }
            // The font is disposed only after all of its properties have been copied into
            // components.
            font.Dispose();
            return components;
        }
        /// <summary>
        /// The defaults cover family, size, style and weight, the same four kinds that a
        /// system-font expansion can produce.
        /// </summary>
        protected override ValueList DefaultValues() {
            ValueList list = new ValueList();
            list.Add(FontFamilyValue.ydo());
            list.Add(FontSizeValue.stu());
            list.Add(FontStyleValue.ydm());
            list.Add(FontWeightValue.aoaz());
            return list;
        }
        protected override Property<AnimationValue> CreateInstance() {
            return new FontProperty();
        }
        private partial class FontShorthandParser {
            /// <summary>
            /// The descriptor given here becomes the referTo of every value and family list that
            /// the parser builds, and it is used in the final error.
            /// </summary>
            public FontShorthandParser(ValueDescriptor referTo, IList<ValueDescriptor> value) {
                stw = referTo;
                values = value;
            }
            /// <summary>
            /// First pass: a divide operator forces the Line state. While state is None, Style,
            /// Variant or Weight, each token is tried as style, then variant, then weight, then
            /// size, and only kinds not yet recorded in stateHistory are tried. A size match moves
            /// the state to Family, so later tokens are collected as family tokens.
            /// </summary>
            public List<Component> BuildFontComponents() {
                // stateHistory is reset on each call so that every shorthand starts with all four
                // kinds available.
                stateHistory = new List<State>();
                List<Component> components = new List<Component>();
                State state = State.None;
                List<ValueDescriptor> familyTokens = new List<ValueDescriptor>();
                foreach (ValueDescriptor token in values) {
                    if (token.wgm() == TokenType.OperatorDevide) {
                        state = State.Line;
                        continue;
                    }
                    switch (state) {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        FontStyleValue style;
                        FontVariantValue variant;
                        FontWeightValue weight;
                        FontSizeValue size;
                        if (!HasState(State.Style) && TryParse(token, out style)) {
                            stateHistory.Add(State.Style);
                            components.Add(style);
                            state = State.Style;
                        } else if (!HasState(State.Variant) && TryParse(token, out variant)) {
                            stateHistory.Add(State.Variant);
                            components.Add(variant);
                            state = State.Variant;
                        } else if (!HasState(State.Weight) && TryParse(token, out weight)) {
                            stateHistory.Add(State.Weight);
                            components.Add(weight);
                            state = State.Weight;
                        } else if (!HasState(State.Size) && TryParse(token, out size)) {
                            stateHistory.Add(State.Size);
                            components.Add(size);
                            state = State.Family;
                        } else if (state == State.None) {
                            throw new RuleException(token);
                        }
                        break;
                    case State.Size:
                        break;
                    // After a divide, exactly one token is wrapped as a FamilyNameValue, and
                    // scanning then continues in the Family state.
                    case State.Line:
                        components.Add(new FamilyNameValue(stw, new ValueDescriptor[] { token }));
                        state = State.Family;
                        break;
                    case State.Family:
                        familyTokens.Add(token);
                        break;
                    }
                }
                if (familyTokens.Count == 0) {
                    return components;
                }
                // Second pass: commas separate names, and consecutive non-comma tokens are merged
                // into one name. For example, Times New Roman , serif gives two names, with the
                // first joined by the PdfNamedAction.b string. A leading comma or a double comma
                // throws at that token.
                List<string> names = new List<string>();
                bool expectName = true;
                foreach (ValueDescriptor token in familyTokens) {
                    if (expectName) {
                        if (token.wgm() == TokenType.Comma) {
                            throw new RuleException(token);
                        }
                        names.Add(token.wgj());
                        expectName = false;
                    } else if (token.wgm() == TokenType.Comma) {
                        expectName = true;
                    } else {
                        names[names.Count - 1] = string.Concat(names[names.Count - 1], LanvoDex.Actions.PdfNamedAction.b("", 7), token.wgj());
                    }
                }
                // If the list ends right after a comma, no name follows it, so the whole shorthand
                // is rejected with an error on stw.
                if (expectName) {
                    throw new RuleException(stw);
                }
                components.Add(new FontFamilyValue(stw, new FontFamilyNames(names)));
                return components;
            }
            private bool HasState(State state) {
                return stateHistory.Contains(state);
            }
            /// <summary>
            /// Each TryParse overload tests a single token by constructing the value. A
            /// RuleException from the constructor is logged through Logger.qxw and reported as
            /// false with a null value, so the scan can go on to the next kind.
            /// </summary>
            private bool TryParse(ValueDescriptor token, out FontStyleValue value) {
                try {
                    value = new FontStyleValue(stw, new ValueDescriptor[] { token });
                    return true;
                } catch (RuleException exception) {
                    Logger.qxw(exception);
                    value = null;
                    return false;
                }
            }
            private bool TryParse(ValueDescriptor token, out FontVariantValue value) {
                try {
                    value = new FontVariantValue(stw, new ValueDescriptor[] { token });
                    return true;
                } catch (RuleException exception) {
                    Logger.qxw(exception);
                    value = null;
                    return false;
                }
            }
            private bool TryParse(ValueDescriptor token, out FontWeightValue value) {
                try {
                    value = new FontWeightValue(stw, new ValueDescriptor[] { token });
                    return true;
                } catch (RuleException exception) {
                    Logger.qxw(exception);
                    value = null;
                    return false;
                }
            }
            private bool TryParse(ValueDescriptor token, out FontSizeValue value) {
                try {
                    value = new FontSizeValue(stw, new ValueDescriptor[] { token });
                    return true;
                } catch (RuleException exception) {
                    Logger.qxw(exception);
                    value = null;
                    return false;
                }
            }
        }
    }
}
