/*
 * Expands the font shorthand into separate component declarations. If the first token names a
 * system font, the matching System.Drawing system font is read, and family, point size, italic and
 * bold items are taken from it. Otherwise FontPartsReader walks the tokens in a small state
 * machine. It collects style, variant, weight, size, the token after a slash, and a
 * comma-separated family list. CreateSubProperties provides the initial set of family, size, style
 * and weight.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#pragma warning disable 108

internal partial class FontShorthandProperty : CssListProperty
{
    #region Constructors

    internal FontShorthandProperty(CssToken textSnapshot, IList<CssToken> valueTokens)
        : base(PropertyType.Font, textSnapshot, valueTokens)
    { }

    private FontShorthandProperty()
    { }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Both branches append to the given declarations list and return that same list. An empty
    /// value throws against the property name token.
    /// </summary>
    protected override ComponentValueList ParseInto(IList<CssToken> valueTokens, ComponentValueList declarations)
    {
        if (valueTokens.Count == 0)
        {
            throw new CssParseException2(GetNameToken());
        }

        CssToken token = valueTokens[0];
        ReferToSystemFont system;

        // Only the first token is tested as a system-font keyword. In the system-font branch, any
        // remaining tokens are not read.
        if (!new ValueParser<ReferToSystemFont>().TryParse(token, out system))
        {
            foreach (CssItem declaration in new FontPartsReader(GetNameToken(), valueTokens).CollectParts())
            {
                declarations.Add(declaration);
            }
            return declarations;
        }

        // Each of the six ReferToSystemFont members maps to one SystemFonts property. For example,
        // Icon maps to IconTitleFont and StatusBar maps to StatusFont.
        Font font = null;
        switch (system)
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

        declarations.Add(new FontFamilyItem(new FamilyNameList(new string[] { font.FontFamily.Name })));

        // The Font's Size value is copied as a CssLength tagged with the Pt unit. Its token is the
        // system-font keyword token.
        declarations.Add(new FontSizeProperty(new CssFontSize(token, new CssLength(font.Size, CssUnitType.Pt))));

        // Style is a flags enum, so italic and bold are tested by masking.
        // System.Drawing.FontStyle is fully qualified because the model namespace also has a
        // FontStyle type. Neither flag produces an item when it is absent.
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            declarations.Add(new FontStyleItem(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
        }

        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            declarations.Add(new FontWeightItem(new FontWeightValue(token, FontWeight.Bold)));
        }

        // Disposed only after its family name, size and style have been copied into new items, so
        // nothing added above keeps a reference to the Font.
        font.Dispose();
        return declarations;
    }

    /// <summary>
    /// Initial sub-properties in the order family, size, style, weight. No variant item is included
    /// here.
    /// </summary>
    protected override ComponentValueList CreateSubProperties()
    {
        ComponentValueList declarations = new ComponentValueList();
        declarations.Add(FontFamilyItem.CreateInitial());
        declarations.Add(FontSizeProperty.CreateInitial());
        declarations.Add(FontStyleItem.CreateInitial());
        declarations.Add(FontWeightItem.CreateInitial());
        return declarations;
    }

    protected override CssPropertyBase2<CssValue3> CreateEmpty()
    {
        return new FontShorthandProperty();
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Holds the shorthand's name token and its value tokens. CollectParts turns them into
    /// component items.
    /// </summary>
    private class FontPartsReader
    {
        #region Constructors

        public FontPartsReader(CssToken textSnapshot, IList<CssToken> valueTokens)
        {
            this.textSnapshot = textSnapshot;
            this.valueTokens = valueTokens;
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// States None, Style, Variant and Weight behave the same way. Each token is offered to the
        /// style, variant, weight and size parsers in that order, but a parser is skipped once its
        /// slot is in foundStates. A token accepted by several parsers therefore goes to the first
        /// one whose slot is still free. Finding a size switches to Family, so every later token
        /// goes to the family list. A slash at any point switches to Line. The single token after
        /// the slash becomes a FontFamilyPart, and scanning then continues in Family.
        /// </summary>
        public List<CssItem> CollectParts()
        {
            FontStyleItem fontStyle;
            FontVariantItem fontVariant;
            FontWeightItem fontWeight;
            FontSizeProperty fontSize;

            // Recreated on each call, so HasState only reflects the current scan.
            foundStates = new List<State>();
            List<CssItem> declarations = new List<CssItem>();
            State state = State.None;
            List<CssToken> familyTokens = new List<CssToken>();

            using (IEnumerator<CssToken> enumerator = valueTokens.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    CssToken token = enumerator.Current;

                    if (token.GetTokenType() == TokenType.OperatorDevide)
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
                            if (!HasState(State.Style) && TryParse(token, out fontStyle))
                            {
                                foundStates.Add(State.Style);
                                declarations.Add(fontStyle);
                                state = State.Style;
                            }
                            else if (!HasState(State.Variant) && TryParse(token, out fontVariant))
                            {
                                foundStates.Add(State.Variant);
                                declarations.Add(fontVariant);
                                state = State.Variant;
                            }
                            else if (!HasState(State.Weight) && TryParse(token, out fontWeight))
                            {
                                foundStates.Add(State.Weight);
                                declarations.Add(fontWeight);
                                state = State.Weight;
                            }
                            else if (!HasState(State.Size) && TryParse(token, out fontSize))
                            {
                                foundStates.Add(State.Size);
                                declarations.Add(fontSize);
                                state = State.Family;
                            }
                            else if (state == State.None)
                            {
                                throw new CssParseException2(token);
                            }
                            break;

                        case State.Line:
                            declarations.Add(new FontFamilyPart(textSnapshot, new CssToken[] { token }));
                            state = State.Family;
                            break;

                        case State.Family:
                            familyTokens.Add(token);
                            break;
                    }
                }
            }

            // Family names are separated by commas. Non-comma tokens inside one name are joined
            // with no separator. For example, the tokens Times, New, Roman, comma, serif give the
            // two names "TimesNewRoman" and "serif".
            if (familyTokens.Count != 0)
            {
                List<string> familyNames = new List<string>();
                bool expectName = true;

                foreach (CssToken familyToken in familyTokens)
                {
                    if (expectName)
                    {
                        // A comma where a name is expected, such as a leading or doubled comma,
                        // throws at that comma.
                        if (familyToken.GetTokenType() == TokenType.Comma)
                        {
                            throw new CssParseException2(familyToken);
                        }

                        familyNames.Add(familyToken.GetText());
                        expectName = false;
                    }
                    else if (familyToken.GetTokenType() == TokenType.Comma)
                    {
                        expectName = true;
                    }
                    else
                    {
                        familyNames[familyNames.Count - 1] = string.Concat(familyNames[familyNames.Count - 1], "", familyToken.GetText());
                    }
                }

                // Ending on a comma leaves expectName true, so a trailing comma throws against the
                // name token. If there are no family tokens at all, no family item is added.
                if (expectName)
                {
                    throw new CssParseException2(textSnapshot);
                }

                declarations.Add(new FontFamilyItem(textSnapshot, new FamilyNameList(familyNames)));
            }

            return declarations;
        }

        /// <summary>
        /// Reads foundStates, so it is only valid during CollectParts.
        /// </summary>
        private bool HasState(State state)
        {
            return foundStates.Contains(state);
        }

        /// <summary>
        /// Each TryParse overload builds the item from the single token and treats a
        /// CssParseException2 from its constructor as rejection. The exception is logged and false
        /// is returned. Any other exception type propagates. Because each candidate parser is tried
        /// in turn, ordinary scanning logs an exception for every parser a token fails.
        /// </summary>
        private bool TryParse(CssToken token, out FontStyleItem result)
        {
            try
            {
                result = new FontStyleItem(textSnapshot, new CssToken[] { token });
                return true;
            }
            catch (CssParseException2 exception)
            {
                CssLogger.Log(exception);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssToken token, out FontVariantItem result)
        {
            try
            {
                result = new FontVariantItem(textSnapshot, new CssToken[] { token });
                return true;
            }
            catch (CssParseException2 exception)
            {
                CssLogger.Log(exception);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssToken token, out FontWeightItem result)
        {
            try
            {
                result = new FontWeightItem(textSnapshot, new CssToken[] { token });
                return true;
            }
            catch (CssParseException2 exception)
            {
                CssLogger.Log(exception);
                result = null;
                return false;
            }
        }

        private bool TryParse(CssToken token, out FontSizeProperty result)
        {
            try
            {
                result = new FontSizeProperty(textSnapshot, new CssToken[] { token });
                return true;
            }
            catch (CssParseException2 exception)
            {
                CssLogger.Log(exception);
                result = null;
                return false;
            }
        }

        #endregion

        #region Instance Fields

        /// <summary>
        /// The shorthand's name token, which is passed to every item built here and used for errors
        /// that have no specific token.
        /// </summary>
        private readonly CssToken textSnapshot;
        private readonly IList<CssToken> valueTokens;
        private List<State> foundStates;

        #endregion
    }

    #endregion
}
