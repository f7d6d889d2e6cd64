/*
 * Parses the font shorthand into a DeclarationList of separate font parts. When the first token
 * reads as a system-font keyword, the matching System.Drawing system font supplies the family
 * name, a size in points, and italic or bold entries. Otherwise FontPartsParser walks the tokens
 * once as a small state machine. That walker accepts style, variant, weight and size in any order,
 * each at most once, and then gathers the remaining tokens into comma-separated family names. Its
 * setStates list is reset on each GetParts call and records which slots are already filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal partial class FontProperty
    : MultiValueProperty
{
    #region Constructors and Destructor

    internal FontProperty(ComponentValue resolveAt, IList<ComponentValue> tokens)
        : base(PropertyType.Font, resolveAt, tokens)
    {
    }

    private FontProperty()
        : base()
    {
    }

    #endregion // Constructors and Destructor

    #region Instance methods

    /// <summary>
    /// Appends the parsed parts to the caller's result and returns that same list. An empty token
    /// list throws at ResolveAt before anything is added.
    /// </summary>
    protected override DeclarationList ParseItems(IList<ComponentValue> tokens, DeclarationList result)
    {
        if (tokens.Count == 0)
            throw new CssParseException(this.ResolveAt);

        ComponentValue keyword = tokens[0];

        ReferToSystemFont referToSystemFont;
        // Only the first token decides between the system-font path and the general path. When it
        // is not a system-font keyword, all tokens, including that first one, go to
        // FontPartsParser.
        if (!new EnumReader<ReferToSystemFont>().TryParse(keyword, out referToSystemFont))
        {
            foreach (IFontPart part in new FontPartsParser(this.ResolveAt, tokens).GetParts())
            {
                result.Add(part);
            }

            return result;
        }

        // Each case reads one SystemFonts property. The font is used only to copy values out and
        // is disposed before returning.
        Font systemFontCache = null;
        switch (referToSystemFont)
        {
            case ReferToSystemFont.StatusBar:
                systemFontCache = SystemFonts.StatusFont;
                break;
            case ReferToSystemFont.Caption:
                systemFontCache = SystemFonts.CaptionFont;
                break;
            case ReferToSystemFont.Icon:
                systemFontCache = SystemFonts.IconTitleFont;
                break;
            case ReferToSystemFont.Menu:
                systemFontCache = SystemFonts.MenuFont;
                break;
            case ReferToSystemFont.MessageBox:
                systemFontCache = SystemFonts.MessageBoxFont;
                break;
            case ReferToSystemFont.SmallCaption:
                systemFontCache = SystemFonts.SmallCaptionFont;
                break;
        }

        result.Add(new FontFamilyItem(new StringListValue(new string[] { systemFontCache.FontFamily.Name })));
        // The size is stored as a CssLength that takes the font's Size number unchanged with the
        // unit set to Pt, and the keyword token is kept as the value's source.
        result.Add(new FontSizeProperty(
            new PropertyValue(
                keyword,
                new CssLength(
                    systemFontCache.Size,
                    CssUnitType.Pt)
                )
            ));

        // If keyword.font-style is italic
        if ((systemFontCache.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            result.Add(new FontStyleDeclaration(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
        }

        // If keyword.font-style is bold
        if ((systemFontCache.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            // Bold maps to FontWeight.Bold. A font that is neither italic nor bold adds no style
            // or weight entry.
            result.Add(new FontWeightDeclaration(
                new FontWeightValue(keyword, FontWeight.Bold))
                );
        }

        systemFontCache.Dispose();
        return result;
    }

    #endregion // Instance methods

    #region Class methods

    /// <summary>
    /// The default items are one default each of family, size, style and weight; no variant entry
    /// is included.
    /// </summary>
    protected override DeclarationList CreateDefaultItems()
    {
        DeclarationList items = new DeclarationList();
        items.Add(FontFamilyItem.CreateDefault());
        items.Add(FontSizeProperty.CreateDefault());
        items.Add(FontStyleDeclaration.CreateDefault());
        items.Add(FontWeightDeclaration.CreateDefault());
        return items;
    }

    protected override PropertyBase<BackgroundValue> CreateEmpty()
    {
        return new FontProperty();
    }

    #endregion // Class methods

    private class FontPartsParser
    {
        private readonly ComponentValue resolveAt;
        private readonly IList<ComponentValue> tokens;
        /// <summary>
        /// Holds the states filled during the current GetParts run. IsSet consults it, so it is
        /// only meaningful while GetParts runs.
        /// </summary>
        private List<State> setStates;

        public FontPartsParser(ComponentValue resolveAt, IList<ComponentValue> tokens)
        {
            this.resolveAt = resolveAt;
            this.tokens = tokens;
        }

        public List<IFontPart> GetParts()
        {
            setStates = new List<State>();
            List<IFontPart> parts = new List<IFontPart>();
            // previous is the walker's state: None before any part, Style, Variant or Weight after
            // those parts, Line right after a slash, and Family once names are being collected.
            State previous = State.None;
            List<ComponentValue> foundFamilyKeywords = new List<ComponentValue>();
            using (IEnumerator<ComponentValue> enumerator = tokens.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ComponentValue current = enumerator.Current;
                    // A slash is checked before the state switch, so it switches to Line from any
                    // state, including Family, and is itself never added to a part.
                    if (current.TokenType == TokenType.OperatorDevide)
                    {
                        previous = State.Line;
                        continue;
                    }

                    switch (previous)
                    {
                        case State.Line:
                            // The single token that follows a slash is wrapped as a
                            // FontFamilyDeclaration, and the walker then moves on to collecting
                            // family tokens.
                            parts.Add(new FontFamilyDeclaration(resolveAt, new[] { current }));
                            previous = State.Family;
                            break;
                        case State.Family:
                            foundFamilyKeywords.Add(current);
                            break;
                        case State.None:
                        case State.Style:
                        case State.Variant:
                        case State.Weight:
                            {
                                FontStyleDeclaration fontStyle;
                                FontVariantDeclaration fontVariant;
                                FontWeightDeclaration fontWeight;
                                FontSizeProperty fontSize;
                                // Checks run in the order style, variant, weight, size, and each
                                // one skips a slot that is already filled. A token accepted by
                                // several parsers therefore lands in the first unfilled slot.
                                if (!IsSet(State.Style)
                                    && IsFontStyle(current, out fontStyle))
                                {
                                    setStates.Add(State.Style);
                                    parts.Add(fontStyle);
                                    previous = State.Style;
                                }
                                else if (!IsSet(State.Variant)
                                    && IsFontVariant(current, out fontVariant))
                                {
                                    setStates.Add(State.Variant);
                                    parts.Add(fontVariant);
                                    previous = State.Variant;
                                }
                                else if (!IsSet(State.Weight)
                                    && IsFontWeight(current, out fontWeight))
                                {
                                    setStates.Add(State.Weight);
                                    parts.Add(fontWeight);
                                    previous = State.Weight;
                                }
                                else if (!IsSet(State.Size)
                                    && IsFontSize(current, out fontSize))
                                {
                                    setStates.Add(State.Size);
                                    parts.Add(fontSize);
                                    // After the size, the state jumps to Family, so later tokens
                                    // other than a slash are taken as family-name tokens.
                                    previous = State.Family;
                                }
                                else if (previous == State.None)
                                {
                                    throw new CssParseException(current);
                                }
                            }
                            break;
                    }
                }
            }

            // With no family tokens, the parts are returned without a FontFamilyItem.
            if (foundFamilyKeywords.Count == 0)
            {
                return parts;
            }

            List<string> fontFamilyNameList = new List<string>();
            // appendDevide is true when a new name is expected, that is, at the start and right
            // after a comma. Example: the tokens Times, New, Roman, comma, serif give the names
            // "Times New Roman" and "serif".
            bool appendDevide = true;
            foreach (ComponentValue keywordFontFamily in foundFamilyKeywords)
            {
                if (appendDevide)
                {
                    // A comma where a name is expected, such as a leading comma or two commas in a
                    // row, throws at that comma.
                    if (keywordFontFamily.TokenType == TokenType.Comma)
                    {
                        throw new CssParseException(keywordFontFamily);
                    }

                    fontFamilyNameList.Add(keywordFontFamily.TokenValue);
                    appendDevide = false;
                }
                else if (keywordFontFamily.TokenType == TokenType.Comma)
                {
                    appendDevide = true;
                }
                else
                {
                    // Further tokens with no comma between them extend the last name, joined with
                    // Constants.SPACE.
                    fontFamilyNameList[fontFamilyNameList.Count - 1] +=
                        Constants.SPACE +
                        keywordFontFamily.TokenValue;
                }
            }

            // A trailing comma leaves a name still expected and throws as well.
            if (appendDevide)
            {
                throw new CssParseException(resolveAt);
            }

            parts.Add(new FontFamilyItem(resolveAt, new StringListValue(fontFamilyNameList)));
            return parts;
        }

        private bool IsSet(State state)
        {
            return setStates.Contains(state);
        }

        /// <summary>
        /// Probes whether one token alone parses as a font style by constructing the declaration. A
        /// CssParseException is logged and turned into false with a null out value.
        /// </summary>
        private bool IsFontStyle(ComponentValue token, out FontStyleDeclaration fontStyle)
        {
            try
            {
                fontStyle = new FontStyleDeclaration(resolveAt, new[] { token });
                return true;
            }
            catch (CssParseException exception)
            {
                ErrorLogger.Log(exception);
                fontStyle = null;
                return false;
            }
        }

        /// <summary>
        /// Same probe as IsFontStyle, here for font-variant. IsFontWeight and IsFontSize below
        /// follow the same pattern, so each rejected candidate leaves an entry in ErrorLogger.
        /// </summary>
        private bool IsFontVariant(ComponentValue token, out FontVariantDeclaration fontVariant)
        {
            try
            {
                fontVariant = new FontVariantDeclaration(resolveAt, new[] { token });
                return true;
            }
            catch (CssParseException exception)
            {
                ErrorLogger.Log(exception);
                fontVariant = null;
                return false;
            }
        }

        private bool IsFontWeight(ComponentValue token, out FontWeightDeclaration fontWeight)
        {
            try
            {
                fontWeight = new FontWeightDeclaration(resolveAt, new[] { token });
                return true;
            }
            catch (CssParseException exception)
            {
                ErrorLogger.Log(exception);
                fontWeight = null;
                return false;
            }
        }

        private bool IsFontSize(ComponentValue token, out FontSizeProperty fontSize)
        {
            try
            {
                fontSize = new FontSizeProperty(resolveAt, new[] { token });
                return true;
            }
            catch (CssParseException exception)
            {
                ErrorLogger.Log(exception);
                fontSize = null;
                return false;
            }
        }
    }
}
