/*
 * Expands a font shorthand into separate declarations. ParseDeclarations first checks whether the
 * first token names a system font. If it does, it copies that font's family, point size, italic
 * and bold from the matching SystemFonts entry. Otherwise every token goes to the nested
 * FontValueParser. That parser walks the tokens once with a small state machine covering style,
 * variant, weight, size, a slash-led line height and family tokens, then joins the family tokens
 * into comma-separated names. DefaultDeclarations supplies four preset items instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class FontProperty : ListParserBase
{
    internal FontProperty(CssTokenStream term, IList<CssTokenStream> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Font, term, values)
    {
    }

    private FontProperty()
    {
    }

    /// <summary>
    /// Appends to the given declarations list and returns that same list; it does not build a new
    /// one.
    /// </summary>
    protected override AnimationList ParseDeclarations(IList<CssTokenStream> values, AnimationList declarations)
    {
        // An empty value cannot be a shorthand, so it is rejected using the property's own term
        // token.
        if (values.Count == 0)
        {
            throw new ParseErrorException(iza());
        }
        CssTokenStream first = values[0];
        LanvoDex.General.Paper.Css.Model.ReferToSystemFont systemFont;
        // Only the first token is tested for a system-font keyword; any other first token sends
        // the whole list through the general parser.
        if (!new EnumMatcher<LanvoDex.General.Paper.Css.Model.ReferToSystemFont>().__n5feceb66ffc86f38d952786c(first, out systemFont))
        {
            // Parsed items are appended in the order the parser produced them, which follows token
            // order.
            using (List<IAnimationItem>.Enumerator enumerator = new FontValueParser(iza(), values).ParseFontValue().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IAnimationItem current = enumerator.Current;
                    declarations.Add(current);
                }
            }
            return declarations;
        }

        Font font = null;
        switch (systemFont)
        {
            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.StatusBar:
                font = SystemFonts.StatusFont;
                break;

            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.SmallCaption:
                font = SystemFonts.SmallCaptionFont;
                break;

            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Caption:
                font = SystemFonts.CaptionFont;
                break;

            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Menu:
                font = SystemFonts.MenuFont;
                break;

            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.MessageBox:
                font = SystemFonts.MessageBoxFont;
                break;

            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Icon:
                font = SystemFonts.IconTitleFont;
                break;
        }
        // A system font yields one family name and a size in points, both taken from the live Font
        // object.
        declarations.Add(new spr4304(new spr3745(new string[] { font.FontFamily.Name })));
        declarations.Add(new spr879(new spr864(first, new CssLength(font.Size, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt))));
        // Italic and bold are added only when set. A system font that is neither adds just the
        // family and size declarations.
        if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
        {
            declarations.Add(new spr5608(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
        }
        if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
        {
            declarations.Add(new spr5687(new spr2200(first, LanvoDex.General.Paper.Css.Model.FontWeight.Bold)));
        }
        // The Font is disposed once its name, size and style have been copied out, so the
        // declarations keep no reference to it.
        font.Dispose();
        return declarations;
    }

    /// <summary>
    /// Used when no value is given; it returns presets for family, size, style and weight in that
    /// order.
    /// </summary>
    protected override AnimationList DefaultDeclarations()
    {
        AnimationList list = new AnimationList();
        list.Add(spr4304.aarr());
        list.Add(spr879.uno());
        list.Add(spr5608.aarp());
        list.Add(spr5687.asre());
        return list;
    }

    protected override PropertyBase<BackgroundValue> CreateInstance()
    {
        return new FontProperty();
    }

    private partial class FontValueParser
    {
        /// <summary>
        /// Stores the property term, used for building items and reporting errors, and the raw
        /// tokens to parse.
        /// </summary>
        public FontValueParser(CssTokenStream term, IList<CssTokenStream> values)
        {
            this.term = term;
            this.values = values;
        }

        /// <summary>
        /// Runs a single pass over the tokens, then a second pass over the family tokens only.
        /// Items come back in the order they were recognised, with the family item last.
        /// </summary>
        public List<IAnimationItem> ParseFontValue()
        {
            // seenStates is reset on each call so that a keyword seen in an earlier run does not
            // block one in this run.
            this.seenStates = new List<FontProperty.State>();
            List<IAnimationItem> items = new List<IAnimationItem>();
            FontProperty.State state = FontProperty.State.None;
            List<CssTokenStream> familyTokens = new List<CssTokenStream>();
            using (IEnumerator<CssTokenStream> enumerator = this.values.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CssTokenStream token = enumerator.Current;
                    // A slash switches to line-height mode from any state, so the next token is
                    // read as the line height.
                    if (token.yjq() == LanvoDex.General.Paper.Css.Parser.TokenType.OperatorDevide)
                    {
                        state = FontProperty.State.Line;
                        continue;
                    }
                    // Style, variant and weight may appear in any order but at most once each.
                    // Size ends the keyword section by moving to Family.
                    switch (state)
                    {
                        case FontProperty.State.None:
                        case FontProperty.State.Style:
                        case FontProperty.State.Variant:
                        case FontProperty.State.Weight:
                        {
                            spr5608 style;
                            // Candidates are tried in the fixed order style, variant, weight,
                            // size. A token that parses as more than one kind is claimed by the
                            // first kind not yet seen.
                            if (!this.HasState(FontProperty.State.Style) && this.TryParseStyle(token, out style))
                            {
                                this.seenStates.Add(FontProperty.State.Style);
                                items.Add(style);
                                state = FontProperty.State.Style;
                                break;
                            }
                            spr610 variant;
                            if (!this.HasState(FontProperty.State.Variant) && this.TryParseVariant(token, out variant))
                            {
                                this.seenStates.Add(FontProperty.State.Variant);
                                items.Add(variant);
                                state = FontProperty.State.Variant;
                                break;
                            }
                            spr5687 weight;
                            if (!this.HasState(FontProperty.State.Weight) && this.TryParseWeight(token, out weight))
                            {
                                this.seenStates.Add(FontProperty.State.Weight);
                                items.Add(weight);
                                state = FontProperty.State.Weight;
                                break;
                            }
                            spr879 size;
                            if (!this.HasState(FontProperty.State.Size) && this.TryParseSize(token, out size))
                            {
                                this.seenStates.Add(FontProperty.State.Size);
                                items.Add(size);
                                // After the size, any token other than a slash is treated as part
                                // of the family.
                                state = FontProperty.State.Family;
                                break;
                            }
                            // An unmatched first token is an error. Once a keyword has been read,
                            // an unmatched token is passed over and the state is kept.
                            if (state == FontProperty.State.None)
                            {
                                throw new ParseErrorException(token);
                            }
                            break;
                        }

                        // Exactly one token is taken as the line height before parsing returns to
                        // collecting family tokens.
                        case FontProperty.State.Line:
                            items.Add(new spr2471(this.term, new CssTokenStream[] { token }));
                            state = FontProperty.State.Family;
                            break;

                        case FontProperty.State.Family:
                            familyTokens.Add(token);
                            break;
                    }
                }
            }

            // With no family tokens, the result has no family item at all, not an empty one.
            if (familyTokens.Count == 0)
            {
                return items;
            }

            // Names are rebuilt from tokens. For the tokens Times , New Roman the result is two
            // names: Times, and New joined to Roman with the separator returned by
            // PdfNamedAction.b.
            List<string> names = new List<string>();
            bool expectName = true;
            using (List<CssTokenStream>.Enumerator enumerator = familyTokens.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CssTokenStream token = enumerator.Current;
                    // expectName is true at the start and after each comma. A comma in that
                    // position, either leading or doubled, is rejected.
                    if (expectName)
                    {
                        if (token.yjq() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma)
                        {
                            throw new ParseErrorException(token);
                        }
                        names.Add(token.yjn());
                        expectName = false;
                    }
                    else if (token.yjq() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma)
                    {
                        expectName = true;
                    }
                    else
                    {
                        // A token that is not a comma, arriving after a name, extends that name
                        // rather than starting a new one. This is how unquoted multi-word names
                        // are assembled.
                        names[names.Count - 1] = names[names.Count - 1] + LanvoDex.Actions.PdfNamedAction.b("", 0) + token.yjn();
                    }
                }
            }
            // Ending while a name is still expected means the list ended on a comma, so the
            // property term is reported as the error.
            if (expectName)
            {
                throw new ParseErrorException(this.term);
            }
            items.Add(new spr4304(this.term, new spr3745(names)));
            return items;
        }

        private bool HasState(FontProperty.State state)
        {
            return this.seenStates.Contains(state);
        }

        /// <summary>
        /// Each Try method relies on the item's constructor throwing ParseErrorException when the
        /// token does not fit. The exception is passed to spr2791.shn, and the method returns false
        /// with a null result.
        /// </summary>
        private bool TryParseStyle(CssTokenStream token, out spr5608 result)
        {
            bool flag = false;
            try
            {
                result = new spr5608(this.term, new CssTokenStream[] { token });
                flag = true;
            }
            catch (ParseErrorException ex)
            {
                spr2791.shn(ex);
                result = null;
                flag = false;
            }
            return flag;
        }

        private bool TryParseVariant(CssTokenStream token, out spr610 result)
        {
            bool flag = false;
            try
            {
                result = new spr610(this.term, new CssTokenStream[] { token });
                flag = true;
            }
            catch (ParseErrorException ex)
            {
                spr2791.shn(ex);
                result = null;
                flag = false;
            }
            return flag;
        }

        private bool TryParseWeight(CssTokenStream token, out spr5687 result)
        {
            bool flag = false;
            try
            {
                result = new spr5687(this.term, new CssTokenStream[] { token });
                flag = true;
            }
            catch (ParseErrorException ex)
            {
                spr2791.shn(ex);
                result = null;
                flag = false;
            }
            return flag;
        }

        private bool TryParseSize(CssTokenStream token, out spr879 result)
        {
            bool flag = false;
            try
            {
                result = new spr879(this.term, new CssTokenStream[] { token });
                flag = true;
            }
            catch (ParseErrorException ex)
            {
                spr2791.shn(ex);
                result = null;
                flag = false;
            }
            return flag;
        }
    }
}
