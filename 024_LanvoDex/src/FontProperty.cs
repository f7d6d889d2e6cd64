/*
 * Turns the values of a font shorthand into separate font declarations. When the first term names
 * a system font, the matching SystemFonts font gives the family, a point size and italic and bold
 * flags. Any other input goes to the nested FontShorthandParser. It accepts style, variant, weight
 * and size in any order, each at most once. A slash switches it to a line term, and every term
 * after the size or line term is gathered into comma-separated family names. CreateDefaults
 * supplies family, size, style and weight defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontProperty : AnimationParserBase {
    /// <summary>
    /// Binds the parsed values to PropertyType.Font; the base class receives the name term and the
    /// raw value terms.
    /// </summary>
    internal FontProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> values) : base(PropertyType.Font, name, values) { }
    /// <summary>
    /// Used only by CreateEmpty to produce a blank instance.
    /// </summary>
    private FontProperty() { }
    /// <summary>
    /// Appends the parsed declarations to the passed-in list and returns that same list, so callers
    /// can collect several properties into one list.
    /// </summary>
    protected override DeclarationList Parse(System.Collections.Generic.IList<CssTerm> values, DeclarationList declarations) {
        CssTerm first;
        ReferToSystemFont systemFont;
        Font font;

        // An empty value list is reported against the property's name term, since there is no
        // value term to point at.
        if (values.Count == 0) {
            throw new CssParseException(GetNameTerm());
        }

        first = values[0];

        // Only the first term is checked for a system font keyword; in this branch any later terms
        // are not read.
        if (new EnumParser<ReferToSystemFont>().TryParse(first, out systemFont)) {
            font = null;

            switch (systemFont) {
                case ReferToSystemFont.StatusBar:
                    font = SystemFonts.StatusFont;
                    break;
                case ReferToSystemFont.MessageBox:
                    font = SystemFonts.MessageBoxFont;
                    break;
                case ReferToSystemFont.SmallCaption:
                    font = SystemFonts.SmallCaptionFont;
                    break;
                case ReferToSystemFont.Caption:
                    font = SystemFonts.CaptionFont;
                    break;
                case ReferToSystemFont.Menu:
                    font = SystemFonts.MenuFont;
                    break;
                case ReferToSystemFont.Icon:
                    font = SystemFonts.IconTitleFont;
                    break;
            }

            // The system font always yields exactly one family name.
            declarations.Add(new FontFamilyComponent(new FontFamilyNames(new string[] { font.FontFamily.Name })));
            // The size is taken in points from the system font and keeps the first term as its
            // source; for example, a 9-point menu font becomes a 9pt length.
            declarations.Add(new FontSizeProperty(new FontSizeValue(first, new CssLength(font.Size, CssUnitType.Pt))));

            // Only the italic and bold flags are carried over; a regular font adds no style or
            // weight declaration.
            if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
                declarations.Add(new FontStyleComponent(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
            }

            if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
                declarations.Add(new FontWeightComponent(new WeightValue(first, FontWeight.Bold)));
            }

            font.Dispose();
            return declarations;
        }

        // Every item the shorthand parser returns is added in the order it was produced.
        foreach (AnimationItem item in new FontShorthandParser(GetNameTerm(), values).Collect()) {
            declarations.Add(item);
        }

        return declarations;
    }
    /// <summary>
    /// No variant default is included in this list.
    /// </summary>
    protected override DeclarationList CreateDefaults() { return new DeclarationList { FontFamilyComponent.CreateDefault(), FontSizeProperty.CreateDefault(), FontStyleComponent.CreateDefault(), FontWeightComponent.CreateDefault() }; }
    protected override PropertyBase<IPropertyValue> CreateEmpty() { return new FontProperty(); }

    private partial class FontShorthandParser {
        public FontShorthandParser(CssTerm name, System.Collections.Generic.IList<CssTerm> values) {
            token = name;
            tokens = values;
        }

        /// <summary>
        /// seenStates is reset on each call, so every call starts with nothing seen.
        /// </summary>
        public System.Collections.Generic.List<AnimationItem> Collect() {
            seenStates = new System.Collections.Generic.List<State>();
            List<AnimationItem> items = new List<AnimationItem>();
            State state = State.None;
            List<CssTerm> familyTerms = new List<CssTerm>();

            foreach (CssTerm term in tokens) {
                FontStyleComponent style;
                FontVariantComponent variant;
                FontWeightComponent weight;
                FontSizeProperty size;

                // A slash switches to the line state from any state, so the next term is read as
                // the line term and not as a style, weight or size.
                if (term.GetTokenType() == TokenType.OperatorDevide) {
                    state = State.Line;
                    continue;
                }

                switch (state) {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        // Parsers are tried in the order style, variant, weight, size, and each
                        // kind is skipped once it has been seen. A keyword accepted by more than
                        // one parser therefore goes to the first one in that order.
                        if (!HasSeen(State.Style) && TryCreate(term, out style)) {
                            seenStates.Add(State.Style);
                            items.Add(style);
                            state = State.Style;
                        } else if (!HasSeen(State.Variant) && TryCreate(term, out variant)) {
                            seenStates.Add(State.Variant);
                            items.Add(variant);
                            state = State.Variant;
                        } else if (!HasSeen(State.Weight) && TryCreate(term, out weight)) {
                            seenStates.Add(State.Weight);
                            items.Add(weight);
                            state = State.Weight;
                        } else if (!HasSeen(State.Size) && TryCreate(term, out size)) {
                            seenStates.Add(State.Size);
                            items.Add(size);
                            // After the size, every later term that is not a slash is gathered as
                            // part of the family names.
                            state = State.Family;
                        } else if (state == State.None) {
                            throw new CssParseException(term);
                        }
                        break;
                    case State.Line:
                        // Only the single term after the slash is wrapped in this entry, and
                        // parsing then moves on to family names.
                        FontFamilyEntry entry = new FontFamilyEntry(token, new CssTerm[] { term });
                        items.Add(entry);
                        state = State.Family;
                        break;
                    case State.Family:
                        familyTerms.Add(term);
                        break;
                }
            }

            // With no family terms, no family component is added.
            if (familyTerms.Count != 0) {
                List<string> names = new List<string>();
                bool expectName = true;

                // Consecutive non-comma terms join into one name and a comma starts the next one.
                // For example, Times New Roman , serif gives two names: the three words joined
                // into the first, and serif as the second.
                foreach (CssTerm term in familyTerms) {
                    if (expectName) {
                        // A comma where a name is expected, whether leading or doubled, is an
                        // error.
                        if (term.GetTokenType() == TokenType.Comma) {
                            throw new CssParseException(term);
                        }

                        names.Add(term.GetText());
                        expectName = false;
                    } else if (term.GetTokenType() == TokenType.Comma) {
                        expectName = true;
                    } else {
                        // Appends this term to the last name, joined by the string returned by
                        // that call.
                        names[names.Count - 1] += LanvoDex.Actions.PdfNamedAction.b("", 6) + term.GetText();
                    }
                }

                // A trailing comma leaves a name still expected and is reported against the
                // property's name term.
                if (expectName) {
                    throw new CssParseException(token);
                }

                FontFamilyComponent family = new FontFamilyComponent(token, new FontFamilyNames(names));
                items.Add(family);
            }

            return items;
        }
        bool HasSeen(State seenState) {
            return seenStates.Contains(seenState);
        }
        /// <summary>
        /// Each overload builds its component from one term. A CssParseException is logged and
        /// turned into a false return; any other exception propagates.
        /// </summary>
        bool TryCreate(CssTerm term, out FontStyleComponent component) {
            try {
                component = new FontStyleComponent(token, new CssTerm[] { term });
                return true;
            } catch (CssParseException exception) {
                ErrorLog.Record(exception);
                component = null;
                return false;
            }
        }
        bool TryCreate(CssTerm term, out FontVariantComponent component) {
            try {
                component = new FontVariantComponent(token, new CssTerm[] { term });
                return true;
            } catch (CssParseException exception) {
                ErrorLog.Record(exception);
                component = null;
                return false;
            }
        }
        bool TryCreate(CssTerm term, out FontWeightComponent component) {
            try {
                component = new FontWeightComponent(token, new CssTerm[] { term });
                return true;
            } catch (CssParseException exception) {
                ErrorLog.Record(exception);
                component = null;
                return false;
            }
        }
        bool TryCreate(CssTerm term, out FontSizeProperty component) {
            try {
                component = new FontSizeProperty(token, new CssTerm[] { term });
                return true;
            } catch (CssParseException exception) {
                ErrorLog.Record(exception);
                component = null;
                return false;
            }
        }
    }
}
