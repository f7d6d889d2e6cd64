/*
 * Expands the font shorthand into separate declarations. Parse first checks whether the first term
 * is a system-font keyword. If it is, family, size, italic and bold are copied from the matching
 * System.Drawing font. If not, the nested ShorthandParser walks the terms in order as a small
 * state machine. It collects style, variant, weight and size one at a time, each at most once. The
 * family tokens that follow are then joined into a list of names. GetInitialValue gives the four
 * declarations the shorthand starts from.
 */
using System.Collections.Generic;
using System.Drawing;
using FontStyle = System.Drawing.FontStyle;
using ReferToSystemFont = LanvoDex.General.Paper.Css.Model.ReferToSystemFont;
using FontWeight = LanvoDex.General.Paper.Css.Model.FontWeight;
using SystemFonts = System.Drawing.SystemFonts;
using CssUnitType = LanvoDex.General.Paper.Css.Model.CssUnitType;
using PropertyType = LanvoDex.General.Paper.Css.Model.PropertyType;
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

internal partial class FontProperty : ShorthandPropertyBase
{
    internal FontProperty(ComponentValue term, IList<ComponentValue> value)
        : base(PropertyType.Font, term, value)
    { }

    private FontProperty()
    { }

    /// <summary>
    /// Parses one shorthand value. It keeps the term it was built with and passes that term as the
    /// owner of every value it creates and of the final parse exception.
    /// </summary>
    private class ShorthandParser
    {
        private ComponentValue propertyValue;
        private IList<ComponentValue> values;
        /// <summary>
        /// Holds the component states already accepted, so that style, variant, weight and size are
        /// each taken at most once. ParseComponents resets it on every call.
        /// </summary>
        private List<FontProperty.State> seenStates;

        public ShorthandParser(ComponentValue term, IList<ComponentValue> value)
        {
            propertyValue = term;
            values = value;
        }

        public List<Declaration> ParseComponents()
        {
            FontStyleValue style;
            FontVariantValue variant;
            FontWeightValue weight;
            FontSizeProperty size;
            List<string> names;
            bool state_comma;

            // The result list and the seen-state list start empty, so declarations come out in the
            // order their terms appeared.
            seenStates = new List<FontProperty.State>();
            List<Declaration> cov = new List<Declaration>();
            FontProperty.State previous_state = FontProperty.State.None;
            List<ComponentValue> families = new List<ComponentValue>();

            foreach (ComponentValue term in values)
            {
                // A divide operator, from any state, sends the next term to the Line branch. The
                // slash itself is never added to the output.
                if (term.www() == TokenType.OperatorDevide)
                {
                    previous_state = FontProperty.State.Line;
                    continue;
                }

                switch (previous_state)
                {
                    // Before the size is found, each term is tried as style, then variant, then
                    // weight, then size. A term that more than one of these accepts goes to the
                    // first one not yet seen.
                    case FontProperty.State.None:
                    case FontProperty.State.Style:
                    case FontProperty.State.Variant:
                    case FontProperty.State.Weight:

                        if (!Try(FontProperty.State.Style) && Try(term, out style))
                        {
                            seenStates.Add(FontProperty.State.Style);
                            cov.Add(style);
                            previous_state = FontProperty.State.Style;
                        }
                        else if (!Try(FontProperty.State.Variant) && Try(term, out variant))
                        {
                            seenStates.Add(FontProperty.State.Variant);
                            cov.Add(variant);
                            previous_state = FontProperty.State.Variant;
                        }
                        else if (!Try(FontProperty.State.Weight) && Try(term, out weight))
                        {
                            seenStates.Add(FontProperty.State.Weight);
                            cov.Add(weight);
                            previous_state = FontProperty.State.Weight;
                        }
                        else if (!Try(FontProperty.State.Size) && Try(term, out size))
                        {
                            seenStates.Add(FontProperty.State.Size);
                            cov.Add(size);
                            // Accepting the size moves the state straight to Family. Every later
                            // term is then gathered as part of the family, unless a slash comes
                            // first.
                            previous_state = FontProperty.State.Family;
                        }
                        else if (previous_state == FontProperty.State.None)
                        {
                            // A term that matches nothing throws only if no component has been
                            // accepted yet. Once any style, variant or weight has been seen, an
                            // unmatched term is dropped and the state stays the same.
                            throw new CssParseException(term);
                        }
                        break;

                    case FontProperty.State.Line:

                        // The one term after the slash becomes a FontFamilyName of its own. After
                        // it, the state moves to Family.
                        cov.Add(new FontFamilyName(propertyValue, new ComponentValue[] { term }));
                        previous_state = FontProperty.State.Family;
                        break;

                    case FontProperty.State.Family:

                        families.Add(term);
                        break;
                }
            }

            // With no family tokens, the result has no FontFamilyValue. For example, a value that
            // ends at its size yields only the components seen so far.
            if (families.Count == 0)
                return cov;

            names = new List<string>();
            // state_comma is true when a new name is expected. For the tokens Times New Roman ,
            // serif, the loop builds the names "Times New Roman" and "serif".
            state_comma = true;
            foreach (ComponentValue term2 in families)
            {
                if (state_comma)
                {
                    // A comma where a name should start is an error, whether at the very start or
                    // right after another comma.
                    if (term2.www() == TokenType.Comma)
                        throw new CssParseException(term2);

                    names.Add(term2.wwt());
                    state_comma = false;
                }
                else if (term2.www() == TokenType.Comma)
                {
                    state_comma = true;
                }
                else
                {
                    // A token that is not a comma continues the current name and is joined to it
                    // with one space.
                    names[names.Count - 1] += " " + term2.wwt();
                }
            }

            // A trailing comma leaves state_comma true, so an unfinished list such as Arial ,
            // throws.
            if (state_comma)
                throw new CssParseException(propertyValue);

            cov.Add(new FontFamilyValue(propertyValue, new FontFamilyNameList(names)));
            return cov;
        }

        /// <summary>
        /// Reports whether this component was already accepted. It does not test a term.
        /// </summary>
        bool Try(FontProperty.State state)
        {
            return seenStates.Contains(state);
        }

        /// <summary>
        /// Builds a style from the single term. A CssParseException is logged and becomes a false
        /// result with a null output, so the caller can go on to the next candidate. The three
        /// overloads below follow the same pattern.
        /// </summary>
        bool Try(ComponentValue term, out FontStyleValue style)
        {
            try
            {
                style = new FontStyleValue(propertyValue, new ComponentValue[] { term });
                return (true);
            }
            catch (CssParseException ex)
            {
                CssLog.rnb(ex);
            }

            style = null;
            return (false);
        }

        bool Try(ComponentValue term, out FontVariantValue variant)
        {
            try
            {
                variant = new FontVariantValue(propertyValue, new ComponentValue[] { term });
                return (true);
            }
            catch (CssParseException ex)
            {
                CssLog.rnb(ex);
            }

            variant = null;
            return (false);
        }

        bool Try(ComponentValue term, out FontWeightValue weight)
        {
            try
            {
                weight = new FontWeightValue(propertyValue, new ComponentValue[] { term });
                return (true);
            }
            catch (CssParseException ex)
            {
                CssLog.rnb(ex);
            }

            weight = null;
            return (false);
        }

        bool Try(ComponentValue term, out FontSizeProperty size)
        {
            try
            {
                size = new FontSizeProperty(propertyValue, new ComponentValue[] { term });
                return (true);
            }
            catch (CssParseException ex)
            {
                CssLog.rnb(ex);
            }

            size = null;
            return (false);
        }
    }

    /// <summary>
    /// An empty value throws. Otherwise only the first term decides between the system-font path
    /// and the shorthand path.
    /// </summary>
    protected override DeclarationList Parse(IList<ComponentValue> value, DeclarationList cov)
    {
        ComponentValue term;
        ReferToSystemFont systemFont;
        Font font;

        if (value.Count == 0)
            throw new CssParseException(ite());

        term = value[0];
        if (!new ValueParser<ReferToSystemFont>().__n5feceb66ffc86f38d952786c(term, out systemFont))
        {
            // Every declaration from the shorthand parser is appended to the caller's list, and
            // that same list is returned.
            foreach (Declaration declaration in new ShorthandParser(ite(), value).ParseComponents())
                cov.Add(declaration);
            return cov;
        }

        font = null;
        // Maps each system-font keyword to the matching SystemFonts property. Name, size and style
        // are then read from that font.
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

        cov.Add(new FontFamilyValue(new FontFamilyNameList(new string[] { font.FontFamily.Name })));
        // The system font's size goes into a CssLength in points.
        cov.Add(new FontSizeProperty(new FontSizeValue(term, new CssLength(font.Size, CssUnitType.Pt))));

        // Only italic and bold are carried over, and each is added only when its flag is set in
        // the font's style bits.
        if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
            cov.Add(new FontStyleValue(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));

        if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
            cov.Add(new FontWeightValue(new FontWeightKeyword(term, FontWeight.Bold)));

        // The font is disposed only after every value needed has been copied into declarations.
        font.Dispose();
        return cov;
    }

    /// <summary>
    /// Starts from the initial family, size, style and weight declarations, in that order.
    /// </summary>
    protected override DeclarationList GetInitialValue()
    {
        DeclarationList cov = new DeclarationList();
        cov.Add(FontFamilyValue.ywj());
        cov.Add(FontSizeProperty.CreateInitial());
        cov.Add(FontStyleValue.ywh());
        cov.Add(FontWeightValue.apgs());
        return (cov);
    }

    protected override PropertyBase<FontPropertyValue> Create()
    {
        return new FontProperty();
    }
}
