/*
 * Expands the font shorthand into its separate component properties. ParseParts first checks
 * whether the first term names a system font. If it does, it reads that System.Drawing font and
 * emits a family part, a size part in points, and italic or bold parts as the font's style flags
 * dictate. Otherwise the nested FontShorthandParser walks the terms with a small state machine: it
 * takes style, variant, weight and size each at most once, then switches to collecting family
 * terms and joins them into a StringListValue. CreateDefaultParts supplies default family, size,
 * style and weight parts.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontProperty : ShorthandProperty
{
    internal FontProperty(CssTerm owner, IList<CssTerm> terms)
        : base(PropertyType.Font, owner, terms)
    {
    }
    private FontProperty()
    {
    }
    protected override AnimationItemList ParseParts(IList<CssTerm> terms, AnimationItemList parts)
    {
        CssTerm additionalValue = default(CssTerm);
        ReferToSystemFont systemFont = default(ReferToSystemFont);
        System.Drawing.Font font = default(System.Drawing.Font);
        // An empty term list is rejected before terms[0] is read.
        if (terms.Count == 0)
        {
            throw new CssParseException(itt());
        }
        additionalValue = terms[0];
        // Only the first term decides the system-font branch; when it matches, the remaining terms
        // are never looked at.
        if (new EnumParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(additionalValue, out systemFont))
        {
            font = null;
            // The chosen SystemFonts value is held in font until its name, size and style flags
            // have been copied into parts, and it is disposed at the end of this branch.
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
            parts.Add(new FontFamilyProperty(new StringListValue(new string[] { font.FontFamily.Name })));
            // Font.Size is taken as the number and tagged with the Pt unit; the first term is
            // passed along with the length.
            parts.Add(new FontSizeProperty(new SizeValue(additionalValue, new CssLength(font.Size, CssUnitType.Pt))));
            // The style flags are tested bitwise, so a bold italic font adds both a
            // FontStyleProperty and a FontWeightProperty, while a regular font adds neither.
            if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
            {
                parts.Add(new FontStyleProperty(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
            }
            if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
            {
                parts.Add(new FontWeightProperty(new FontWeightValue(additionalValue, FontWeight.Bold)));
            }
            font.Dispose();
            return parts;
        }
        // Values that are not system fonts go through the state machine, and its parts are
        // appended after whatever parts already held.
        foreach (AnimationStyleItem item in new FontShorthandParser(itt(), terms).CollectParts())
        {
            parts.Add(item);
        }
        return parts;
    }
    /// <summary>
    /// The defaults cover family, size, style and weight, but not variant.
    /// </summary>
    protected override AnimationItemList CreateDefaultParts()
    {
        AnimationItemList list = new AnimationItemList();
        list.Add(FontFamilyProperty.aaae());
        list.Add(FontSizeProperty.CreateDefault());
        list.Add(FontStyleProperty.aaac());
        list.Add(FontWeightProperty.arnk());
        return list;
    }
    protected override CssProperty<PropertyValue> CreateInstance()
    {
        return new FontProperty();
    }
    private partial class FontShorthandParser
    {
        /// <summary>
        /// txp is the owner term attached to every property created here, and txq holds the terms
        /// to scan.
        /// </summary>
        public FontShorthandParser(CssTerm owner, IList<CssTerm> terms)
        {
            txp = owner;
            txq = terms;
        }
        public List<AnimationStyleItem> CollectParts()
        {
            // txr records which of Style, Variant, Weight and Size have already been taken; it is
            // reset on each call.
            txr = new List<State>();
            List<AnimationStyleItem> result = new List<AnimationStyleItem>();
            // state decides where the next term goes: None, Style, Variant and Weight try the
            // single-value parts, Line takes the one term after '/', and Family collects family
            // terms.
            State state = State.None;
            List<CssTerm> familyTerms = new List<CssTerm>();
            using (IEnumerator<CssTerm> enumerator = txq.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CssTerm current = enumerator.Current;
                    // A '/' term is consumed and switches to Line, whatever the current state.
                    if (current.xuk() == TokenType.OperatorDevide)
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
                                FontStyleProperty style;
                                FontVariantProperty variant;
                                FontWeightProperty weight;
                                FontSizeProperty size;
                                // Candidates are tried in the fixed order style, variant, weight,
                                // size, skipping any kind already in txr, so a term that two
                                // parsers accept goes to the earlier one. Example, assuming each
                                // word parses only as its own kind: 'italic bold 12pt Arial'
                                // yields style, weight and size parts, and then Arial lands in
                                // familyTerms.
                                if (!HasState(State.Style) && TryCreate(current, out style))
                                {
                                    txr.Add(State.Style);
                                    result.Add(style);
                                    state = State.Style;
                                }
                                else if (!HasState(State.Variant) && TryCreate(current, out variant))
                                {
                                    txr.Add(State.Variant);
                                    result.Add(variant);
                                    state = State.Variant;
                                }
                                else if (!HasState(State.Weight) && TryCreate(current, out weight))
                                {
                                    txr.Add(State.Weight);
                                    result.Add(weight);
                                    state = State.Weight;
                                }
                                else if (!HasState(State.Size) && TryCreate(current, out size))
                                {
                                    txr.Add(State.Size);
                                    result.Add(size);
                                    // After the size, the state jumps straight to Family, so every
                                    // later term other than '/' is treated as part of the family
                                    // list.
                                    state = State.Family;
                                }
                                else if (state == State.None)
                                {
                                    // State is still None only when nothing has been accepted yet,
                                    // so a first term that fits none of the four kinds is a parse
                                    // error.
                                    throw new CssParseException(current);
                                }
                                break;
                            }
                        case State.Line:
                            // The one term after '/' becomes a FontFamilyItemProperty, and
                            // scanning moves on to family terms.
                            result.Add(new FontFamilyItemProperty(txp, new CssTerm[] { current }));
                            state = State.Family;
                            break;
                        case State.Family:
                            familyTerms.Add(current);
                            break;
                    }
                }
            }
            // Family terms are grouped into names at commas, and consecutive non-comma terms are
            // joined onto the current name. Example: 'Times New Roman , serif' gives two names;
            // the first is built by concatenating Times, New and Roman with the value from
            // PdfNamedAction.b between them. If familyTerms is empty, no family part is added.
            if (familyTerms.Count != 0)
            {
                List<string> names = new List<string>();
                // expectName is true at the start and after each comma, so a leading comma or two
                // commas in a row throw at the comma term.
                bool expectName = true;
                foreach (CssTerm term in familyTerms)
                {
                    if (expectName)
                    {
                        if (term.xuk() == TokenType.Comma)
                        {
                            throw new CssParseException(term);
                        }
                        names.Add(term.xuh());
                        expectName = false;
                    }
                    else if (term.xuk() == TokenType.Comma)
                    {
                        expectName = true;
                    }
                    else
                    {
                        names[names.Count - 1] = string.Concat(names[names.Count - 1], LanvoDex.Actions.PdfNamedAction.b("", 18), term.xuh());
                    }
                }
                // Ending with expectName still true means the list ended on a comma, which is
                // rejected with txp.
                if (expectName)
                {
                    throw new CssParseException(txp);
                }
                result.Add(new FontFamilyProperty(txp, new StringListValue(names)));
            }
            return result;
        }
        /// <summary>
        /// txr holds at most four entries, because each state is added only when HasState is false.
        /// </summary>
        private bool HasState(State state)
        {
            return txr.Contains(state);
        }
        /// <summary>
        /// Each TryCreate overload builds its property from the single term. It passes any
        /// CssParseException to CssErrorLogger.rwx and then returns false with a null out value;
        /// other exception types propagate.
        /// </summary>
        private bool TryCreate(CssTerm term, out FontStyleProperty property)
        {
            bool result = default(bool);
            try
            {
                property = new FontStyleProperty(txp, new CssTerm[] { term });
                result = true;
            }
            catch (CssParseException ex)
            {
                CssErrorLogger.rwx(ex);
                property = null;
                result = false;
            }
            return result;
        }
        private bool TryCreate(CssTerm term, out FontVariantProperty property)
        {
            bool result = default(bool);
            try
            {
                property = new FontVariantProperty(txp, new CssTerm[] { term });
                result = true;
            }
            catch (CssParseException ex)
            {
                CssErrorLogger.rwx(ex);
                property = null;
                result = false;
            }
            return result;
        }
        private bool TryCreate(CssTerm term, out FontWeightProperty property)
        {
            bool result = default(bool);
            try
            {
                property = new FontWeightProperty(txp, new CssTerm[] { term });
                result = true;
            }
            catch (CssParseException ex)
            {
                CssErrorLogger.rwx(ex);
                property = null;
                result = false;
            }
            return result;
        }
        /// <summary>
        /// A size attempt runs FontSizeProperty.Parse, so any keyword or length it accepts counts
        /// as the size.
        /// </summary>
        private bool TryCreate(CssTerm term, out FontSizeProperty property)
        {
            bool result = default(bool);
            try
            {
                property = new FontSizeProperty(txp, new CssTerm[] { term });
                result = true;
            }
            catch (CssParseException ex)
            {
                CssErrorLogger.rwx(ex);
                property = null;
                result = false;
            }
            return result;
        }
    }
}
