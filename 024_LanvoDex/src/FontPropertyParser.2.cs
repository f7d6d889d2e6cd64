/*
 * Expands the font shorthand into a DeclarationList of longhand values. ParseFontValues first
 * checks whether the first token names a system font; if it does, it copies the family, the size
 * in points and the italic and bold flags from the matching System.Drawing font and stops.
 * Otherwise FontShorthandReader walks the tokens with a state machine. Style, variant and weight
 * may appear in any order, each at most once, until a size is found. The token after a slash
 * becomes its own item, and the remaining tokens are joined into a comma-separated family list.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontPropertyParser : ShorthandProperty
{
    /// <summary>
    /// Size is never the current state, because finding a size moves straight to Family; it is only
    /// recorded in the reader's found list.
    /// </summary>
    private enum State
    {
        None,
        Style,
        Variant,
        Weight,
        Size,
        Line,
        Family
    }

    internal FontPropertyParser(CssToken2 parent, IList<CssToken2> values) :
        base(PropertyType.Font, parent, values)
    {
    }

    private FontPropertyParser() { }

    protected override DeclarationList ParseFontValues(IList<CssToken2> values, DeclarationList result)
    {
        // An empty list has no first token, so it is rejected against the owning token.
        if (values.Count == 0)
        {
            throw new CssSyntaxException(GetOwner());
        }

        var first = values[0];
        ReferToSystemFont refersTo;
        // A system font keyword must be the first token, and the tokens after it are never read.
        if (new StructResolver<ReferToSystemFont>().TryParse(first, out refersTo))
        {
            Font font = null;
            switch (refersTo)
            {
                case ReferToSystemFont.Caption:
                    font = SystemFonts.CaptionFont;
                    break;
                case ReferToSystemFont.SmallCaption:
                    font = SystemFonts.SmallCaptionFont;
                    break;
                case ReferToSystemFont.Icon:
                    font = SystemFonts.IconTitleFont;
                    break;
                case ReferToSystemFont.MessageBox:
                    font = SystemFonts.MessageBoxFont;
                    break;
                case ReferToSystemFont.Menu:
                    font = SystemFonts.MenuFont;
                    break;
                case ReferToSystemFont.StatusBar:
                    font = SystemFonts.StatusFont;
                    break;
            }

            result.Add(new FontFamilyValue(new FontFamilyNames(new[] { font.FontFamily.Name })));
            // The font's Size is wrapped as a pt length, so a Size of 9 becomes 9pt.
            result.Add(new FontSizeProperty(new CssValue(first, new CssLength3(font.Size, CssUnitType.Pt))));
            // Only italic and bold are copied. When a flag is absent, no style or weight entry is
            // added, and underline or strikeout have no longhand here.
            if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
            {
                result.Add(new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
            }

            if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
            {
                result.Add(new FontWeightProperty(new FontWeightSpecifier(first, FontWeight.Bold)));
            }

            // The Font is disposed once its name, size and style have been copied, since nothing
            // here keeps a reference to it.
            font.Dispose();
            return result;
        }

        // Each declaration the reader builds is appended to the caller's list, and that same list
        // is returned.
        foreach (var value in new FontShorthandReader(GetOwner(), values).BuildValues())
        {
            result.Add(value);
        }

        return result;
    }

    protected override DeclarationList GetInitialValue()
    {
        // Size starts as inherit, while family, style and weight use their initial values; variant
        // has no entry.
        var result = new DeclarationList();
        result.Add(FontFamilyValue.CreateInitial());
        result.Add(FontSizeProperty.CreateInherit());
        result.Add(FontStyleValue.CreateInitial());
        result.Add(FontWeightProperty.CreateInitial());
        return result;
    }

    protected override CssPropertyBase<CssPropertyItemBase> CreateParser()
    {
        return new FontPropertyParser();
    }

    /// <summary>
    /// Holds the owning token, which is used for errors and for building each longhand, and the
    /// value tokens. The states list records which longhands have been found, so each one is taken
    /// only once.
    /// </summary>
    private class FontShorthandReader
    {
        private CssToken2 component;
        private IList<CssToken2> components;
        private List<State> states;

        public FontShorthandReader(CssToken2 component, IList<CssToken2> components)
        {
            this.component = component;
            this.components = components;
        }

        public List<Declaration2> BuildValues()
        {
            states = new List<State>();
            var result = new List<Declaration2>();
            var state = State.None;
            var familyTokens = new List<CssToken2>();
            foreach (var value in components)
            {
                // A slash is checked before the state switch, so it applies from any state,
                // including before a size is found. The slash itself is not stored.
                if (value.TokenType() == TokenType.OperatorDevide)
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
                        FontStyleValue fs;
                        // Candidates are tried in the order style, variant, weight, size, and any
                        // that is already found is skipped. A token that is valid for several
                        // candidates is therefore taken by the earliest one not yet found.
                        if (!Exists(State.Style) && TryParse(value, out fs))
                        {
                            states.Add(State.Style);
                            result.Add(fs);
                            state = State.Style;
                            break;
                        }

                        FontVariantValue fv;
                        if (!Exists(State.Variant) && TryParse(value, out fv))
                        {
                            states.Add(State.Variant);
                            result.Add(fv);
                            state = State.Variant;
                            break;
                        }

                        FontWeightProperty fw;
                        if (!Exists(State.Weight) && TryParse(value, out fw))
                        {
                            states.Add(State.Weight);
                            result.Add(fw);
                            state = State.Weight;
                            break;
                        }

                        FontSizeProperty fsize;
                        if (!Exists(State.Size) && TryParse(value, out fsize))
                        {
                            states.Add(State.Size);
                            result.Add(fsize);
                            // After a size, every later token except a slash is collected as
                            // family text.
                            state = State.Family;
                            break;
                        }

                        // A token that matches nothing is an error only before any longhand is
                        // found; after that, unmatched tokens in style, variant or weight state
                        // are dropped.
                        if (state == State.None)
                        {
                            throw new CssSyntaxException(value);
                        }

                        break;
                    }
                    case State.Size:
                        break;
                    case State.Line:
                        // Only the single token after the slash is taken here, and then family
                        // collection begins.
                        result.Add(new FontFamilyItem(component, new[] { value }));
                        state = State.Family;
                        break;
                    case State.Family:
                        familyTokens.Add(value);
                        break;
                }
            }

            // With no family tokens, the result holds only what was matched above, with no
            // FontFamilyValue.
            if (familyTokens.Count == 0)
            {
                return result;
            }

            var names = new List<string>();
            // hadComma starts true so that the first token opens a name. Tokens without a comma
            // between them are joined with a space, and a comma starts the next name. For example,
            // Times New Roman , serif gives the names "Times New Roman" and "serif".
            var hadComma = true;
            foreach (var value in familyTokens)
            {
                if (hadComma)
                {
                    if (value.TokenType() == TokenType.Comma)
                    {
                        // A leading comma, or two commas in a row, would leave a name empty, so it
                        // is rejected.
                        throw new CssSyntaxException(value);
                    }

                    names.Add(value.StringValue());
                    hadComma = false;
                }
                else if (value.TokenType() == TokenType.Comma)
                {
                    hadComma = true;
                }
                else
                {
                    names[names.Count - 1] = string.Concat(names[names.Count - 1], " ", value.StringValue());
                }
            }

            // A trailing comma leaves the last name empty, so the list is rejected against the
            // owning token.
            if (hadComma)
            {
                throw new CssSyntaxException(component);
            }

            result.Add(new FontFamilyValue(component, new FontFamilyNames(names)));
            return result;
        }

        private bool Exists(State state)
        {
            return states.Contains(state);
        }

        /// <summary>
        /// Each TryParse overload builds its longhand from the one token. It logs a
        /// CssSyntaxException and returns false, so a failed match does not stop the shorthand.
        /// Other exception types are not caught.
        /// </summary>
        private bool TryParse(CssToken2 value, out FontStyleValue result)
        {
            try
            {
                result = new FontStyleValue(component, new[] { value });
                return true;
            }
            catch (CssSyntaxException ex)
            {
                ErrorLogger.Log(ex);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssToken2 value, out FontVariantValue result)
        {
            try
            {
                result = new FontVariantValue(component, new[] { value });
                return true;
            }
            catch (CssSyntaxException ex)
            {
                ErrorLogger.Log(ex);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssToken2 value, out FontWeightProperty result)
        {
            try
            {
                result = new FontWeightProperty(component, new[] { value });
                return true;
            }
            catch (CssSyntaxException ex)
            {
                ErrorLogger.Log(ex);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssToken2 value, out FontSizeProperty result)
        {
            try
            {
                result = new FontSizeProperty(component, new[] { value });
                return true;
            }
            catch (CssSyntaxException ex)
            {
                ErrorLogger.Log(ex);
                result = null;
                return false;
            }
        }
    }
}
