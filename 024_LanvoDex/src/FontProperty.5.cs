/*
 * Expands the font shorthand into separate font declarations. ApplyFontDeclarations first checks
 * whether the leading term names a system font. If it does, it reads that font from
 * System.Drawing.SystemFonts and emits family, size and, where flagged, italic and bold. Otherwise
 * the nested FontParser walks the terms as a state machine: style, variant and weight come first
 * in any order, then size, an optional slash term and the comma-separated family names.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using CssFontStyle = LanvoDex.General.Paper.Css.Model.FontStyle;

internal partial class FontProperty : CssListPropertyBase
{
    internal FontProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.Font, term, terms)
    {
    }

    private FontProperty()
    {
    }

    /// <summary>
    /// An empty term list throws before anything is added. Items are appended to the given
    /// declarations list, and that same list is returned.
    /// </summary>
    protected override DeclarationList ApplyFontDeclarations(IList<CssTerm> terms, DeclarationList declarations)
    {
        if (terms.Count == 0)
        {
            throw new CssParseException(jea());
        }
        CssTerm term = terms[0];
        ReferToSystemFont systemFont;
        // The first term alone decides the path. If the resolver does not recognise it, every term
        // goes to FontParser and its items are appended in parse order.
        if (!new SystemFontResolver<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(term, out systemFont))
        {
            foreach (CssPropertyItem item in new FontParser(jea(), terms).Parse())
            {
                declarations.Add(item);
            }
            return declarations;
        }
        // Each recognised keyword maps to one SystemFonts property, for example StatusBar to
        // StatusFont.
        System.Drawing.Font font = null;
        switch (systemFont)
        {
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
        // Family and size are always emitted, with the size recorded in points. Style and weight
        // are added only for the Italic or Bold flags, so a regular font yields two items. No
        // variant is emitted. The Font is disposed after it has been read.
        declarations.Add(new FontFamilyDeclaration(new FontFamilyNames(new string[] { font.FontFamily.Name })));
        declarations.Add(new FontSizeDeclaration(new FontSizeValue(term, new CssLength(font.Size, CssUnitType.Pt))));
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            declarations.Add(new FontStyleDeclaration(CssFontStyle.Italic));
        }
        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            declarations.Add(new FontWeightDeclaration(new FontWeightValue(term, FontWeight.Bold)));
        }
        font.Dispose();
        return declarations;
    }

    /// <summary>
    /// Provides defaults for family, size, style and weight; no variant default is listed.
    /// </summary>
    protected override DeclarationList GetDefaultDeclarations()
    {
        return new DeclarationList()
        {
            FontFamilyDeclaration.aayo(),
            FontSizeDeclaration.usj(),
            FontStyleDeclaration.aaym(),
            FontWeightDeclaration.asyu()
        };
    }

    protected override CssPropertyGeneric<CssPropertyValue> CreateInstance()
    {
        return new FontProperty();
    }

    private partial class FontParser
    {
        /// <summary>
        /// Keeps the owner term, which is passed to every declaration built and to the
        /// trailing-comma error, and the terms that Parse walks.
        /// </summary>
        public FontParser(CssTerm owner, IList<CssTerm> terms)
        {
            usl = owner;
            usm = terms;
        }

        /// <summary>
        /// For italic bold 12pt / 14pt Arial, Times New Roman, the parser reads style, then weight,
        /// then size, which enters Family. The slash switches to Line, and 14pt becomes a
        /// FontFamilyTerm. The remaining terms build the names [Arial, Times New Roman]. If no
        /// family terms follow, no family declaration is added.
        /// </summary>
        public List<CssPropertyItem> Parse()
        {
            // usn records which of style, variant, weight and size were already taken. It is reset
            // on each call, so each of them is accepted at most once.
            usn = new List<State>();
            List<CssPropertyItem> list = new List<CssPropertyItem>();
            State state = State.None;
            List<CssTerm> familyTerms = new List<CssTerm>();
            foreach (CssTerm term in usm)
            {
                // This check runs before the state switch, so a slash in any state moves to Line
                // and the next term is handled by the Line case.
                if (term.yqj() == TokenType.OperatorDevide)
                {
                    state = State.Line;
                    continue;
                }
                FontStyleDeclaration style;
                FontVariantDeclaration variant;
                FontWeightDeclaration weight;
                FontSizeDeclaration size;
                switch (state)
                {
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        // Tries style, variant, weight and size in that order, skipping any
                        // already taken. The first parser that accepts the term wins.
                        if (!HasState(State.Style) && TryParseStyle(term, out style))
                        {
                            usn.Add(State.Style);
                            list.Add(style);
                            state = State.Style;
                            continue;
                        }
                        if (!HasState(State.Variant) && TryParseVariant(term, out variant))
                        {
                            usn.Add(State.Variant);
                            list.Add(variant);
                            state = State.Variant;
                            continue;
                        }
                        if (!HasState(State.Weight) && TryParseWeight(term, out weight))
                        {
                            usn.Add(State.Weight);
                            list.Add(weight);
                            state = State.Weight;
                            continue;
                        }
                        if (!HasState(State.Size) && TryParseSize(term, out size))
                        {
                            usn.Add(State.Size);
                            list.Add(size);
                            // Size ends the prefix. Later terms are collected as family terms
                            // unless a slash comes next.
                            state = State.Family;
                            continue;
                        }
                        // This throws only while still in None. After style, variant or weight, an
                        // unmatched term is skipped and adds nothing.
                        if (state == State.None)
                        {
                            throw new CssParseException(term);
                        }
                        continue;
                    case State.Line:
                        // Only the single term after the slash is wrapped here; collection of
                        // family terms then begins.
                        list.Add(new FontFamilyTerm(usl, new CssTerm[] { term }));
                        state = State.Family;
                        continue;
                    case State.Family:
                        familyTerms.Add(term);
                        continue;
                }
            }
            if (familyTerms.Count == 0)
            {
                return list;
            }
            // Commas separate the names, and adjacent words are joined with a space. A comma where
            // a name is expected throws, so a leading comma or a double comma fails.
            List<string> names = new List<string>();
            bool expectName = true;
            foreach (CssTerm term in familyTerms)
            {
                if (expectName)
                {
                    if (term.yqj() == TokenType.Comma)
                    {
                        throw new CssParseException(term);
                    }
                    names.Add(term.yqg());
                    expectName = false;
                }
                else if (term.yqj() == TokenType.Comma)
                {
                    expectName = true;
                }
                else
                {
                    names[names.Count - 1] = names[names.Count - 1] + " " + term.yqg();
                }
            }
            // Still expecting a name at the end means the list ended with a comma.
            if (expectName)
            {
                throw new CssParseException(usl);
            }
            list.Add(new FontFamilyDeclaration(usl, new FontFamilyNames(names)));
            return list;
        }

        private bool HasState(State state)
        {
            return usn.Contains(state);
        }

        /// <summary>
        /// Each TryParse method builds its declaration from a one-term array. A CssParseException
        /// from the constructor goes to ErrorLog.smh and becomes false with a null result, so the
        /// caller can try the next kind.
        /// </summary>
        private bool TryParseStyle(CssTerm term, out FontStyleDeclaration result)
        {
            try
            {
                result = new FontStyleDeclaration(usl, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException ex)
            {
                ErrorLog.smh(ex);
                result = null;
                return false;
            }
        }

        private bool TryParseVariant(CssTerm term, out FontVariantDeclaration result)
        {
            try
            {
                result = new FontVariantDeclaration(usl, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException ex)
            {
                ErrorLog.smh(ex);
                result = null;
                return false;
            }
        }

        private bool TryParseWeight(CssTerm term, out FontWeightDeclaration result)
        {
            try
            {
                result = new FontWeightDeclaration(usl, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException ex)
            {
                ErrorLog.smh(ex);
                result = null;
                return false;
            }
        }

        private bool TryParseSize(CssTerm term, out FontSizeDeclaration result)
        {
            try
            {
                result = new FontSizeDeclaration(usl, new CssTerm[] { term });
                return true;
            }
            catch (CssParseException ex)
            {
                ErrorLog.smh(ex);
                result = null;
                return false;
            }
        }
    }
}
