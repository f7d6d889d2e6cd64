/*
 * Expands the font shorthand into longhand declarations. If the first value names a system font,
 * the matching System.Drawing.SystemFonts font supplies the family and size, plus italic style and
 * bold weight when those flags are set. Otherwise the nested FontValueParser scans the tokens with
 * a small state machine. Style, variant and weight come first in any order, then the size. The
 * token after a divide operator gets its own declaration, and the remaining tokens form a
 * comma-separated family list.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal partial class FontProperty : ShorthandProperty
{
    internal FontProperty(CssValue3 name, IList<CssValue3> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Font, name, values)
    {
    }

    private FontProperty()
    {
    }

    protected override PropertyList ParseValue(IList<CssValue3> values, PropertyList declarations)
    {
        // An empty list is rejected against the token returned by ivg(), before values[0] could be
        // read out of range.
        if (values.Count == 0)
        {
            throw new CssParseException(ivg());
        }
        CssValue3 value = values[0];
        ReferToSystemFont systemFont;
        // Only the first value is tested as a system-font keyword, and when it is one, the values
        // after it are not read.
        if (!new EnumParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(value, out systemFont))
        {
            foreach (Declaration declaration in new FontValueParser(ivg(), values).ParseDeclarations())
            {
                declarations.Add(declaration);
            }
            return declarations;
        }

        // Each SystemFonts getter is read once into font, so one object supplies every longhand
        // and can be disposed at the end.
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

        declarations.Add(new FontFamilyProperty(new FontFamilyValue((IList<string>)new string[]
        {
            font.FontFamily.Name
        })));
        // The size is carried in an Angle with point units, so a 9-point system font gives
        // FontSizeValue(value, Angle(9, Pt)).
        declarations.Add(new FontSizeProperty(new FontSizeValue(value, new Angle(font.Size, CssUnitType.Pt))));
        // Style and weight are added only when their flag is set, so a regular font yields just
        // family and size.
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            declarations.Add(new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
        }
        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            declarations.Add(new FontWeightProperty(new FontWeightValue(value, LanvoDex.General.Paper.Css.Model.FontWeight.Bold)));
        }
        // Disposed only after every declaration has copied the name, size and style flags it
        // needs.
        font.Dispose();
        return declarations;
    }

    /// <summary>
    /// A new list is built on each call, so additions by one caller do not show up in later
    /// defaults.
    /// </summary>
    protected override PropertyList DefaultDeclarations()
    {
        return new PropertyList
        {
            FontFamilyProperty.zrz(),
            FontSizeProperty.Default(),
            FontStyleProperty.zrx(),
            FontWeightProperty.aqvt()
        };
    }

    protected override PropertyBase<FontValueType> CreateInstance()
    {
        return new FontProperty();
    }

    private partial class FontValueParser
    {
        /// <summary>
        /// tti keeps the shorthand name token, which names each created longhand and is used for
        /// errors not tied to one token. ttj keeps the tokens to scan.
        /// </summary>
        public FontValueParser(CssValue3 name, IList<CssValue3> values)
        {
            tti = name;
            ttj = values;
        }

        public List<Declaration> ParseDeclarations()
        {
            // ttk is reset on each call and records which of style, variant, weight and size have
            // matched, so each is accepted at most once.
            ttk = new List<State>();
            List<Declaration> declarations = new List<Declaration>();
            State state = State.None;
            List<CssValue3> familyTokens = new List<CssValue3>();
            foreach (CssValue3 token in ttj)
            {
                // The divide operator is tested before the state switch, so it moves to Line from
                // any state, even inside the family part.
                if (token.xog() == TokenType.OperatorDevide)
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
                        FontStyleProperty style;
                        FontVariantProperty variant;
                        FontWeightProperty weight;
                        FontSizeProperty size;
                        // Candidates are tried in the order style, variant, weight, size, skipping
                        // any already seen, and the first constructor to accept the token wins.
                        // For example, italic bold 12pt Arial gives a style, then a weight, then a
                        // size, and Arial is then collected as a family token.
                        if (!HasState(State.Style) && TryCreate(token, out style))
                        {
                            ttk.Add(State.Style);
                            declarations.Add(style);
                            state = State.Style;
                        }
                        else if (!HasState(State.Variant) && TryCreate(token, out variant))
                        {
                            ttk.Add(State.Variant);
                            declarations.Add(variant);
                            state = State.Variant;
                        }
                        else if (!HasState(State.Weight) && TryCreate(token, out weight))
                        {
                            ttk.Add(State.Weight);
                            declarations.Add(weight);
                            state = State.Weight;
                        }
                        else if (!HasState(State.Size) && TryCreate(token, out size))
                        {
                            ttk.Add(State.Size);
                            declarations.Add(size);
                            // A size ends the prefix: the state jumps to Family, so later
                            // keyword-like tokens are treated as family names.
                            state = State.Family;
                        }
                        else if (state == State.None)
                        {
                            throw new CssParseException(token);
                        }
                        break;

                    case State.Line:
                        // The single token after the divide becomes its own declaration under the
                        // shorthand name, and the family part starts right after it.
                        declarations.Add(new FontFamilyListProperty(tti, (IList<CssValue3>)new CssValue3[]
                        {
                            token
                        }));
                        state = State.Family;
                        break;

                    case State.Family:
                        familyTokens.Add(token);
                        break;
                }
            }

            // Input ending right after the size, for example, has no family tokens and gets no
            // family declaration.
            if (familyTokens.Count == 0)
            {
                return declarations;
            }

            List<string> families = new List<string>();
            // expectName is true at the start and after each comma, so a leading or doubled comma
            // throws at that token.
            bool expectName = true;
            foreach (CssValue3 token in familyTokens)
            {
                if (expectName)
                {
                    if (token.xog() == TokenType.Comma)
                    {
                        throw new CssParseException(token);
                    }
                    families.Add(token.xod());
                    expectName = false;
                }
                else if (token.xog() == TokenType.Comma)
                {
                    expectName = true;
                }
                else
                {
                    // Further tokens before the next comma extend the current name, joined by the
                    // string from PdfNamedAction.b called with an empty string and 6. So Times New
                    // , serif yields two entries, the first built from Times and New.
                    families[families.Count - 1] = families[families.Count - 1] + LanvoDex.Actions.PdfNamedAction.b("", 6) + token.xod();
                }
            }

            // Still expecting a name here means the list ended with a comma, which is reported
            // against the name token.
            if (expectName)
            {
                throw new CssParseException(tti);
            }
            declarations.Add(new FontFamilyProperty(tti, new FontFamilyValue((IList<string>)families)));
            return declarations;
        }

        private bool HasState(State state)
        {
            // The list holds at most four distinct states, since each is added only after this
            // check fails.
            return ttk.Contains(state);
        }

        /// <summary>
        /// Trial parsing depends on the longhand constructor throwing CssParseException for an
        /// unsuitable token. That failure is logged through CssErrorLog.rtu and turned into false,
        /// while any other exception propagates. Each rejected guess is logged, so a token that
        /// fits only weight is logged once for each earlier candidate it fails.
        /// </summary>
        private bool TryCreate(CssValue3 token, out FontStyleProperty property)
        {
            try
            {
                property = new FontStyleProperty(tti, (IList<CssValue3>)new CssValue3[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrorLog.rtu(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(CssValue3 token, out FontVariantProperty property)
        {
            try
            {
                property = new FontVariantProperty(tti, (IList<CssValue3>)new CssValue3[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrorLog.rtu(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(CssValue3 token, out FontWeightProperty property)
        {
            try
            {
                property = new FontWeightProperty(tti, (IList<CssValue3>)new CssValue3[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrorLog.rtu(ex);
                property = null;
                return false;
            }
        }

        private bool TryCreate(CssValue3 token, out FontSizeProperty property)
        {
            try
            {
                property = new FontSizeProperty(tti, (IList<CssValue3>)new CssValue3[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrorLog.rtu(ex);
                property = null;
                return false;
            }
        }
    }
}
