/*
 * Expands the CSS font shorthand into separate longhand items. BuildFontItems first checks whether
 * the first term names a system font; if it does, it copies the family, point size and italic or
 * bold flags from the matching SystemFonts font, and otherwise it hands every term to
 * FontTokenParser. The parser walks the terms with a small state machine: style, variant, weight
 * and size in any order, an optional line height after a slash, then a comma-separated family
 * list. CreateDefaultItems supplies a fixed set of family, size, style and weight items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
internal partial class FontShorthandFactory : PropertyBuilderBase
{
    internal FontShorthandFactory(CssTerm source, System.Collections.Generic.IList<CssTerm> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Font, source, values)
    {
    }
    private FontShorthandFactory()
        : base()
    {
    }
    /// <summary>
    /// An empty term list throws CssParseException. Only the first term is checked as a system font
    /// keyword, and when it matches, the remaining terms are not read.
    /// </summary>
    protected override PropertyList BuildFontItems(System.Collections.Generic.IList<CssTerm> values, PropertyList items)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(imf());
        }
        CssTerm term = values[0];
        LanvoDex.General.Paper.Css.Model.ReferToSystemFont systemFont;
        // When the resolver does not map the first term to a ReferToSystemFont, the whole list is
        // parsed as an ordinary shorthand and its items are appended to items in order.
        if (!new LookupResolver<LanvoDex.General.Paper.Css.Model.ReferToSystemFont>().__n5feceb66ffc86f38d952786c(term, out systemFont))
        {
            foreach (PropertyItem item in new FontTokenParser(imf(), values).ParseFontParts())
            {
                items.Add(item);
            }
            return items;
        }
        // Each keyword selects its SystemFonts property; for example, Icon maps to IconTitleFont
        // and StatusBar maps to StatusFont.
        Font font = null;
        switch (systemFont)
        {
            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Caption:
                font = SystemFonts.CaptionFont;
                break;
            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Icon:
                font = SystemFonts.IconTitleFont;
                break;
            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.Menu:
                font = SystemFonts.MenuFont;
                break;
            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.MessageBox:
                font = SystemFonts.MessageBoxFont;
                break;
            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.SmallCaption:
                font = SystemFonts.SmallCaptionFont;
                break;
            case LanvoDex.General.Paper.Css.Model.ReferToSystemFont.StatusBar:
                font = SystemFonts.StatusFont;
                break;
        }
        // The family is a one-entry list that holds the system font's family name.
        items.Add(new FontFamilyValue(new FamilyNameList(new string[1]
        {
            font.FontFamily.Name
        })));
        // font.Size is stored as a length in Pt with the first term as its source, so a size of 9
        // becomes 9pt.
        items.Add(new FontSizeValue(new LengthValue(term, new Length2(font.Size, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt))));
        // Style and weight items are added only when the font carries the Italic or Bold flag.
        // Other style flags are not checked.
        if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
        {
            items.Add(new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
        }
        if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
        {
            items.Add(new FontWeightValue(new WeightKeywordTerm(term, LanvoDex.General.Paper.Css.Model.FontWeight.Bold)));
        }
        // The Font taken from SystemFonts is disposed once its name, size and style have been
        // copied into items.
        font.Dispose();
        return items;
    }

    /// <summary>
    /// Returns four items in the order family, size, style, weight. No variant or line-height item
    /// is included.
    /// </summary>
    protected override PropertyList CreateDefaultItems()
    {
        PropertyList obj = new PropertyList();
        obj.Add(FontFamilyValue.yez());
        obj.Add(FontSizeValue.sve());
        obj.Add(FontStyleValue.yex());
        obj.Add(FontWeightValue.aodp());
        return obj;
    }
    /// <summary>
    /// Returns a blank instance through the private parameterless constructor.
    /// </summary>
    protected override ValuePropertyBase<PropertyBuilderItem> CreateEmpty()
    {
        return new FontShorthandFactory();
    }

    private partial class FontTokenParser
    {
        /// <summary>
        /// The source term is attached to every value the parser builds, and values are the terms
        /// it walks.
        /// </summary>
        public FontTokenParser(CssTerm source, System.Collections.Generic.IList<CssTerm> values)
        {
            sourceValue = source;
            valueList = values;
        }

        /// <summary>
        /// Example: for italic 12pt / 14pt Arial, with italic accepted as a style and 12pt as a
        /// size, italic sets Style, 12pt adds the size and moves to Family, the slash moves to
        /// Line, 14pt becomes the line height, and Arial is collected as the family.
        /// </summary>
        public System.Collections.Generic.List<PropertyItem> ParseFontParts()
        {
            // seenStates is reset on every call, so style, variant, weight and size are each
            // accepted at most once per parse.
            seenStates = new System.Collections.Generic.List<FontShorthandFactory.State>();
            System.Collections.Generic.List<PropertyItem> obj = new System.Collections.Generic.List<PropertyItem>();
            FontShorthandFactory.State state = FontShorthandFactory.State.None;
            System.Collections.Generic.List<CssTerm> list = new System.Collections.Generic.List<CssTerm>();
            FontStyleValue styleValue;
            FontVariantValue variantValue;
            FontWeightValue weightValue;
            FontSizeValue sizeValue;
            foreach (CssTerm current in valueList)
            {
                // A slash switches to Line from any state and adds no item of its own, so the next
                // term is read as the line height.
                if (current.whw() == LanvoDex.General.Paper.Css.Parser.TokenType.OperatorDevide)
                {
                    state = FontShorthandFactory.State.Line;
                    continue;
                }
                switch (state)
                {
                    case FontShorthandFactory.State.None:
                    case FontShorthandFactory.State.Style:
                    case FontShorthandFactory.State.Variant:
                    case FontShorthandFactory.State.Weight:
                        // Parsers are tried in the fixed order style, variant, weight, size, and
                        // any kind already seen is skipped. The term goes to the first parser that
                        // accepts it.
                        if (!HasSeen(FontShorthandFactory.State.Style) && TryParseStyle(current, out styleValue))
                        {
                            seenStates.Add(FontShorthandFactory.State.Style);
                            obj.Add(styleValue);
                            state = FontShorthandFactory.State.Style;
                        }
                        else if (!HasSeen(FontShorthandFactory.State.Variant) && TryParseVariant(current, out variantValue))
                        {
                            seenStates.Add(FontShorthandFactory.State.Variant);
                            obj.Add(variantValue);
                            state = FontShorthandFactory.State.Variant;
                        }
                        else if (!HasSeen(FontShorthandFactory.State.Weight) && TryParseWeight(current, out weightValue))
                        {
                            seenStates.Add(FontShorthandFactory.State.Weight);
                            obj.Add(weightValue);
                            state = FontShorthandFactory.State.Weight;
                        }
                        else if (!HasSeen(FontShorthandFactory.State.Size) && TryParseSize(current, out sizeValue))
                        {
                            seenStates.Add(FontShorthandFactory.State.Size);
                            obj.Add(sizeValue);
                            // A size ends the prefix: every later term is collected for the family
                            // list unless a slash comes first.
                            state = FontShorthandFactory.State.Family;
                        }
                        else if (state == FontShorthandFactory.State.None)
                        {
                            // Only an unmatched first term is an error. After something has
                            // matched, a term that no parser accepts is skipped silently.
                            throw new CssParseException(current);
                        }
                        break;
                    case FontShorthandFactory.State.Line:
                        // Exactly one term after the slash becomes the line height, and the terms
                        // after it are family terms.
                        LineHeightValue item = new LineHeightValue(sourceValue, new CssTerm[1]
                        {
                            current
                        });
                        obj.Add(item);
                        state = FontShorthandFactory.State.Family;
                        break;
                    case FontShorthandFactory.State.Family:
                        // Family terms are kept raw, commas included, for the name pass below.
                        list.Add(current);
                        break;
                }
            }
            // With no family terms, the items are returned without a FontFamilyValue.
            if (list.Count == 0)
            {
                return obj;
            }
            System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>();
            // flag is true while a new name is expected, which is at the start and right after
            // each comma.
            bool flag = true;
            foreach (CssTerm current2 in list)
            {
                if (flag)
                {
                    // A comma where a name should start is rejected, as with a leading comma or
                    // two commas in a row.
                    if (current2.whw() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma)
                    {
                        throw new CssParseException(current2);
                    }
                    // The name text comes from the term's wht() value.
                    list2.Add(current2.wht());
                    flag = false;
                }
                else if (current2.whw() == LanvoDex.General.Paper.Css.Parser.TokenType.Comma)
                {
                    // A comma closes the current name, and the next non-comma term starts a new
                    // list entry.
                    flag = true;
                }
                else
                {
                    // A non-comma term that follows a name is appended to that name, so a
                    // multi-word family stays one list entry.
                    list2[list2.Count - 1] = list2[list2.Count - 1] + "" + current2.wht();
                }
            }
            // The flag is still set at the end only when the last term was a comma, as in Arial
            // followed by a trailing comma. That case is rejected.
            if (flag)
            {
                throw new CssParseException(sourceValue);
            }
            // For Arial , Sans the list holds two names, Arial and Sans, in that order.
            obj.Add(new FontFamilyValue(sourceValue, new FamilyNameList(list2)));
            return obj;
        }

        /// <summary>
        /// Reports whether a kind was already accepted during the current ParseFontParts call.
        /// </summary>
        private bool HasSeen(FontShorthandFactory.State state)
        {
            return seenStates.Contains(state);
        }

        /// <summary>
        /// Builds a style value from the single term. A CssParseException is logged through
        /// ErrorLog.qzb and turned into false with a null value, while any other exception
        /// propagates.
        /// </summary>
        private bool TryParseStyle(CssTerm term, out FontStyleValue value)
        {
            bool result;
            try
            {
                value = new FontStyleValue(sourceValue, new CssTerm[1]
                {
                    term
                });
                result = true;
            }
            catch (CssParseException ex)
            {
                ErrorLog.qzb(ex);
                value = null;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same pattern as TryParseStyle, but for a variant value.
        /// </summary>
        private bool TryParseVariant(CssTerm term, out FontVariantValue value)
        {
            bool result;
            try
            {
                value = new FontVariantValue(sourceValue, new CssTerm[1]
                {
                    term
                });
                result = true;
            }
            catch (CssParseException ex)
            {
                ErrorLog.qzb(ex);
                value = null;
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Same pattern as TryParseStyle, but for a weight value.
        /// </summary>
        private bool TryParseWeight(CssTerm term, out FontWeightValue value)
        {
            bool result;
            try
            {
                value = new FontWeightValue(sourceValue, new CssTerm[1]
                {
                    term
                });
                result = true;
            }
            catch (CssParseException ex)
            {
                ErrorLog.qzb(ex);
                value = null;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Same pattern as TryParseStyle, but for a size value. Success here is what moves the
        /// parser into the family state.
        /// </summary>
        private bool TryParseSize(CssTerm term, out FontSizeValue value)
        {
            bool result;
            try
            {
                value = new FontSizeValue(sourceValue, new CssTerm[1]
                {
                    term
                });
                result = true;
            }
            catch (CssParseException ex)
            {
                ErrorLog.qzb(ex);
                value = null;
                result = false;
            }
            return result;
        }
    }
}
