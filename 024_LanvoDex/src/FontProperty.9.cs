/*
 * Turns the value of the font shorthand into a list of single font declarations. ParseInto first
 * checks whether the first token is a system-font keyword. If it is, it reads the family, size,
 * italic flag and bold flag from the matching System.Drawing system font. Otherwise it passes all
 * tokens to the nested FontParser and copies each part that parser builds into the declaration
 * list. FontParser walks the tokens once as a small state machine, noting which of style, variant,
 * weight and size it has already taken, and then splits the remaining tokens into comma-separated
 * family names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

/*
<font>
--------------------------------------------------------------------------------
Introduction

This property is a shorthand notation setting the properties
'font-style', 'font-variant', 'font-weight', 'font-size', 'line-height',
and 'font-family'.

Formal syntax

[ <'font-style'> || <'font-variant'> || <'font-weight'> ]?
<'font-size'> [ / <'line-height'> ]? <'font-family'>
| caption
| icon
| menu
| message-box
| small-caption
| status-bar

Each system font keyword is a shorthand for the family, size, slant and
weight of the matching system font.
 */

internal partial class FontProperty : CssShorthandProperty
{
    /* #region Various constructors */

    internal FontProperty(CssValue sourceToken, IList<CssValue> tokens) :
        base(PropertyType.Font, sourceToken, tokens)
    {
    }

    /// <summary>
    /// Parameterless constructor, used only by CreateDefault to produce an empty instance.
    /// </summary>
    private FontProperty()
    {
    }

    /* #endregion Various constructors */

    /// <summary>
    /// Build model
    /// </summary>
    /// <param name="tokens"></param>
    /// <param name="declarations"></param>
    protected override DeclarationList ParseInto(IList<CssValue> tokens, DeclarationList declarations)
    {
        var firstToken = (CssValue)null;
        var systemFont = default(ReferToSystemFont);
        var font = (Font)null;

        // An empty value list has nothing to parse, so the error points at the property's own
        // source token.
        if (tokens.Count == 0) {
            throw new CssParseException(GetSourceToken());
        }

        firstToken = tokens[0];

        // Only the first token decides this path, and on this branch any tokens after a matching
        // keyword are never read.
        if (new EnumParser<ReferToSystemFont>().TryParse(firstToken, out systemFont)) {
            /* System fonts */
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

            declarations.Add(new FontFamilyValue(new FontFamilyList(new string[] { font.FontFamily.Name })));
            // The font's Size is taken as points, so a 9-point caption font becomes a font-size of
            // 9pt.
            declarations.Add(new FontSizeValue(new FontSizeTerm(firstToken, new CssLength2(font.Size, CssUnitType.Pt))));

            // Only the italic and bold flags become declarations. When a flag is absent, no style
            // or weight declaration is added at all.
            if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
                declarations.Add(new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
            }

            if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
                declarations.Add(new FontWeightValue(new FontWeightTerm(firstToken, FontWeight.Bold)));
            }

            // The Font is disposed only after its name, size and style have been read.
            font.Dispose();
            return declarations;
        } else {
            // The enumerator is disposed in finally, so it is released even if adding a part
            // throws.
            var enumerator = new FontParser(GetSourceToken(), tokens).BuildParts().GetEnumerator();

            try {
                while (enumerator.MoveNext()) {
                    var part = enumerator.Current;
                    declarations.Add(part);
                }
            } finally {
                enumerator.Dispose();
            }
            return declarations;
        }
    }

    /// <summary>
    /// The defaults cover family, size, style and weight only; no variant default is listed.
    /// </summary>
    protected override DeclarationList DefaultValues()
    {
        var defaults = new DeclarationList();

        defaults.Add(FontFamilyValue.CreateDefault());
        defaults.Add(FontSizeValue.CreateDefault());
        defaults.Add(FontStyleValue.CreateDefault());
        defaults.Add(FontWeightValue.CreateDefault());

        return defaults;
    }

    protected override CssProperty<IPropertyValue> CreateDefault()
    {
        return new FontProperty();
    }

    private class FontParser
    {
        public FontParser(CssValue sourceToken, IList<CssValue> tokens)
        {
            this.sourceToken = sourceToken;
            this.tokens = tokens;
        }

        /// <summary>
        /// Resets the states list on each call because HasState reads it. Parts are returned in the
        /// order they are recognised, with the family value last.
        /// </summary>
        public List<CssItem> BuildParts()
        {
            states = new List<State>();

            var parts = new List<CssItem>();
            var state = State.None;
            var familyTokens = new List<CssValue>();

            foreach (var token in tokens) {
                // A slash switches to line mode from any state, even inside the family list, and
                // the slash itself is not stored.
                if (token.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.OperatorDevide) {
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

                        // Tries style, then variant, then weight, then size, skipping any kind
                        // already seen, so each kind appears at most once. For "italic bold 12pt
                        // Arial" this yields style, weight, size, and then family tokens.
                        if (!HasState(State.Style) && TryParse(token, out style)) {
                            states.Add(State.Style);
                            parts.Add(style);
                            state = State.Style;
                        } else if (!HasState(State.Variant) && TryParse(token, out variant)) {
                            states.Add(State.Variant);
                            parts.Add(variant);
                            state = State.Variant;
                        } else if (!HasState(State.Weight) && TryParse(token, out weight)) {
                            states.Add(State.Weight);
                            parts.Add(weight);
                            state = State.Weight;
                        } else if (!HasState(State.Size) && TryParse(token, out size)) {
                            states.Add(State.Size);
                            parts.Add(size);
                            state = State.Family;
                        } else if (state == State.None) {
                            throw new CssParseException(token);
                        }
                        break;
                    case State.Line:
                        // Exactly one token after the slash is wrapped as a FontFamilyItem before
                        // parsing returns to family mode.
                        parts.Add(new FontFamilyItem(sourceToken, new CssValue[] { token }));
                        state = State.Family;
                        break;
                    case State.Family:
                        familyTokens.Add(token);
                        break;
                    default:
                        break;
                }
            }

            // When no tokens follow the size, no family declaration is added.
            if (familyTokens.Count == 0) {
                return parts;
            }

            var names = new List<string>();
            var expectName = true;

            // Commas separate names, and consecutive non-comma tokens merge into one name. For
            // "Times New Roman , serif" this gives two names, the first built from three tokens.
            foreach (var familyToken in familyTokens) {
                if (expectName) {
                    // A leading comma, or two commas in a row, throws here.
                    if (familyToken.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma) {
                        throw new CssParseException(familyToken);
                    }

                    names.Add(familyToken.GetText());
                    expectName = false;
                } else if (familyToken.GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma) {
                    expectName = true;
                } else {
                    // Appends the token's text to the last name, joined by the string that call
                    // returns.
                    names[names.Count - 1] = names[names.Count - 1] + LanvoDex.Actions.PdfNamedAction.b("", 15) + familyToken.GetText();
                }
            }

            // A trailing comma leaves expectName true, so it is rejected here.
            if (expectName) {
                throw new CssParseException(sourceToken);
            }

            parts.Add(new FontFamilyValue(sourceToken, new FontFamilyList(names)));
            return parts;
        }

        private bool HasState(State state)
        {
            return states.Contains(state);
        }

        /// <summary>
        /// Each TryParse builds the value from a single token. A CssParseException is reported and
        /// turned into false, so the caller can try the next kind.
        /// </summary>
        private bool TryParse(CssValue token, out FontStyleValue value)
        {
            try {
                value = new FontStyleValue(sourceToken, new CssValue[] { token });
                return true;
            } catch (CssParseException ex) {
                /* (E) Error handling via exception. */
                ErrorReporter.Report(ex);
                value = null;
                return false;
            }
        }

        private bool TryParse(CssValue token, out FontVariantValue value)
        {
            try {
                value = new FontVariantValue(sourceToken, new CssValue[] { token });
                return true;
            } catch (CssParseException ex) {
                /* (E) Error handling via exception. */
                ErrorReporter.Report(ex);
                value = null;
                return false;
            }
        }

        private bool TryParse(CssValue token, out FontWeightValue value)
        {
            try {
                value = new FontWeightValue(sourceToken, new CssValue[] { token });
                return true;
            } catch (CssParseException ex) {
                /* (E) Error handling via exception. */
                ErrorReporter.Report(ex);
                value = null;
                return false;
            }
        }

        private bool TryParse(CssValue token, out FontSizeValue value)
        {
            try {
                value = new FontSizeValue(sourceToken, new CssValue[] { token });
                return true;
            } catch (CssParseException ex) {
                /* (E) Error handling via exception. */
                ErrorReporter.Report(ex);
                value = null;
                return false;
            }
        }

        readonly CssValue sourceToken;
        readonly IList<CssValue> tokens;
        /// <summary>
        /// Kinds already matched during the current BuildParts call; this stays null until
        /// BuildParts runs.
        /// </summary>
        List<State> states;
    }
}
