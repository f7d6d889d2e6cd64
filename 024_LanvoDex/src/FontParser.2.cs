/*
 * Expands the font shorthand into separate family, size, style, weight and variant declarations.
 * ParseValues first checks whether the leading token is a system font keyword. If it is, it copies
 * the family, size, italic and bold settings from the matching System.Drawing system font.
 * Otherwise it hands the tokens to the nested FontShorthandReader. That reader walks the tokens
 * once with a small state machine, filling each of style, variant, weight and size at most once,
 * then joins the trailing words into comma-separated family names. Every declaration produced is
 * appended to the caller's cache list, which is also returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Defines a class which handle the shorthand FONT property.
/// </summary>
/// <remarks>
/// <para>http://www.w3.org/TR/CSS2/fonts.html#font-shorthand</para>
/// <code>
/// Value: [ [ &lt;‘font-style’&gt; || &lt;‘font-variant’&gt; || &lt;‘font-weight’&gt; ]? &lt;‘font-size’&gt; [
/// / &lt;‘line-height’&gt; ]? &lt;‘font-family’&gt; ] | caption | icon | menu | message-box | small-caption |
/// status-bar
/// </code>
/// </remarks>
internal partial class FontParser
    : MultiValueCssProperty
{
    #region Constructs

    internal FontParser(CssValue2 token, IList<CssValue2> value)
        : base(PropertyType.Font, token, value)
    {
    }

    private FontParser()
    {
    }

    #endregion

    /// <summary>
    /// Only the first token decides between the system font form and the general form; with a
    /// system keyword, the remaining tokens are not read.
    /// </summary>
    protected override CssPropertyList ParseValues(IList<CssValue2> value, CssPropertyList cache)
    {
        // An empty value has no token to classify, so the error is reported against the property's
        // own token.
        if (value.Count == 0)
        {
            throw new CssParseException(GetToken());
        }

        var word = value[0];
        ReferToSystemFont referToSystemFont;

        if (!new EnumParser<ReferToSystemFont>().TryParse(word, out referToSystemFont))
        {
            // Not a system font keyword: read the general shorthand form.
            foreach (Declaration item in new FontShorthandReader(GetToken(), value).ReadValues())
            {
                cache.Add(item);
            }

            return cache;
        }

        Font systemFont = null;

        // The indicator of referring to the system font.
        switch (referToSystemFont)
        {
            case ReferToSystemFont.Caption:
                systemFont = SystemFonts.CaptionFont;
                break;
            case ReferToSystemFont.Icon:
                systemFont = SystemFonts.IconTitleFont;
                break;
            case ReferToSystemFont.Menu:
                systemFont = SystemFonts.MenuFont;
                break;
            case ReferToSystemFont.MessageBox:
                systemFont = SystemFonts.MessageBoxFont;
                break;
            case ReferToSystemFont.SmallCaption:
                systemFont = SystemFonts.SmallCaptionFont;
                break;
            case ReferToSystemFont.StatusBar:
                systemFont = SystemFonts.StatusFont;
                break;
        }

        // These declarations mirror the system font: its family name as a one-item list, and its
        // size recorded as a point length tied to the keyword token.
        cache.Add(new FontFamilyNamesDeclaration(new FontFamilyNames(new string[] { systemFont.FontFamily.Name })));
        cache.Add(new FontSizeParser(new FontSizeValue(word, new CssLength(systemFont.Size, CssUnitType.Pt))));

        // Italic and bold are tested as bit flags of the style; a regular font adds neither
        // declaration, so style and weight are left unset for it.
        if ((systemFont.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
        {
            cache.Add(new FontStyleDeclaration(LanvoDex.General.Paper.Css.Model.FontStyle.Italic));
        }

        if ((systemFont.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
        {
            cache.Add(new FontWeightDeclaration(new FontWeightValue(word, FontWeight.Bold)));
        }

        // The font is disposed once its family name, size and style have been copied out, since
        // nothing added to the cache refers to the Font object.
        systemFont.Dispose();
        return cache;
    }

    /// <summary>
    /// Defaults for the shorthand: family, size, style and weight each take their own initial
    /// value.
    /// </summary>
    protected override CssPropertyList GetInitialValues()
    {
        var initialValues = new CssPropertyList();
        initialValues.Add(FontFamilyNamesDeclaration.CreateDefault());
        initialValues.Add(FontSizeParser.CreateDefault());
        initialValues.Add(FontStyleDeclaration.CreateDefault());
        initialValues.Add(FontWeightDeclaration.CreateDefault());
        return initialValues;
    }

    protected override CssProperty<CssProperty2> CreateParser()
    {
        return new FontParser();
    }

    #region Private Classes

    /// <summary>
    /// Single-use helper: ReadValues resets ParsedStates on each call, and Token is the property
    /// token used both to build sub-declarations and to report errors about the whole value.
    /// </summary>
    private class FontShorthandReader
    {
        #region Constructs

        public FontShorthandReader(CssValue2 token, IList<CssValue2> values)
        {
            Token = token;
            Values = values;
        }

        #endregion

        #region Public Methods

        public List<Declaration> ReadValues()
        {
            ParsedStates = new List<State>();

            var fontItems = new List<Declaration>();
            var state = State.None;
            var fontFamilyList = new List<CssValue2>();

            // With tokens italic 12pt Arial, italic fills style, 12pt fills size and moves the
            // state to Family, and Arial is collected as a family word.
            foreach (CssValue2 token in Values)
            {
                // A slash switches to Line before the current state is considered, so the next
                // token is handled as the single item following the slash.
                if (token.GetTokenType() == TokenType.OperatorDevide)
                {
                    state = State.Line;
                    continue;
                }

                switch (state)
                {
                    // Style, variant, weight and size may come in any order; each token goes to
                    // the first of these, in this order, that is still unfilled and accepts it.
                    // Every rejected attempt logs a warning through CssErrors, so a size token can
                    // log up to three warnings before it is accepted.
                    case State.None:
                    case State.Style:
                    case State.Variant:
                    case State.Weight:
                        {
                            FontStyleDeclaration styleItem;
                            if (!HasParsed(State.Style) && TryParseStyle(token, out styleItem))
                            {
                                ParsedStates.Add(State.Style);
                                fontItems.Add(styleItem);

                                state = State.Style;
                                continue;
                            }

                            FontVariantDeclaration variantItem;
                            if (!HasParsed(State.Variant) && TryParseVariant(token, out variantItem))
                            {
                                ParsedStates.Add(State.Variant);
                                fontItems.Add(variantItem);

                                state = State.Variant;
                                continue;
                            }

                            FontWeightDeclaration weightItem;
                            if (!HasParsed(State.Weight) && TryParseWeight(token, out weightItem))
                            {
                                ParsedStates.Add(State.Weight);
                                fontItems.Add(weightItem);

                                state = State.Weight;
                                continue;
                            }

                            FontSizeParser sizeItem;
                            if (!HasParsed(State.Size) && TryParseFontSize(token, out sizeItem))
                            {
                                ParsedStates.Add(State.Size);
                                fontItems.Add(sizeItem);

                                // Size ends the optional prefix: every later token, apart from a
                                // slash, is gathered as part of a family name.
                                state = State.Family;
                                continue;
                            }

                            // A first token that fits none of the four is an error; after at least
                            // one match, an unmatched token is skipped without error.
                            if (state == State.None)
                            {
                                throw new CssParseException(token);
                            }

                            break;
                        }

                    case State.Line:
                        {
                            // Only the one token after the slash is wrapped here; the walk then
                            // goes back to collecting family words.
                            fontItems.Add(new FontFamilyDeclaration(Token, new CssValue2[] { token }));

                            state = State.Family;
                            break;
                        }

                    case State.Family:
                        {
                            fontFamilyList.Add(token);
                            break;
                        }
                }
            }

            // With no family words, as in a value of only 12pt, the result holds no family names
            // declaration.
            if (fontFamilyList.Count == 0)
            {
                return fontItems;
            }

            var familyList = new List<string>();
            bool newName = true;

            // Words between commas are joined with single spaces, so Times New Roman , serif
            // becomes the two names Times New Roman and serif. A comma at the start, or right
            // after another comma, throws at that comma.
            foreach (CssValue2 item in fontFamilyList)
            {
                if (newName)
                {
                    if (item.GetTokenType() == TokenType.Comma)
                    {
                        throw new CssParseException(item);
                    }

                    familyList.Add(item.GetValue());
                    newName = false;
                }
                else if (item.GetTokenType() == TokenType.Comma)
                {
                    newName = true;
                }
                else
                {
                    familyList[familyList.Count - 1] += " " + item.GetValue();
                }
            }

            // A trailing comma leaves newName set, meaning a name was expected but none came, so
            // the whole value is rejected.
            if (newName)
            {
                throw new CssParseException(Token);
            }

            fontItems.Add(new FontFamilyNamesDeclaration(Token, new FontFamilyNames(familyList)));

            return fontItems;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// ParsedStates holds at most one entry each for Style, Variant, Weight and Size, because
        /// each is added only after this check returns false.
        /// </summary>
        private bool HasParsed(State state)
        {
            return ParsedStates.Contains(state);
        }

        /// <summary>
        /// Each TryParse helper builds its declaration from the single token. It turns a
        /// CssParseException into a warning and a false result so the walk can try the next kind;
        /// other exception types still propagate.
        /// </summary>
        private bool TryParseStyle(CssValue2 token, out FontStyleDeclaration value)
        {
            try
            {
                value = new FontStyleDeclaration(Token, new CssValue2[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrors.Warn(ex);
                value = null;
                return false;
            }
        }

        private bool TryParseVariant(CssValue2 token, out FontVariantDeclaration value)
        {
            try
            {
                value = new FontVariantDeclaration(Token, new CssValue2[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrors.Warn(ex);
                value = null;
                return false;
            }
        }

        private bool TryParseWeight(CssValue2 token, out FontWeightDeclaration value)
        {
            try
            {
                value = new FontWeightDeclaration(Token, new CssValue2[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrors.Warn(ex);
                value = null;
                return false;
            }
        }

        private bool TryParseFontSize(CssValue2 token, out FontSizeParser value)
        {
            try
            {
                value = new FontSizeParser(Token, new CssValue2[] { token });
                return true;
            }
            catch (CssParseException ex)
            {
                CssErrors.Warn(ex);
                value = null;
                return false;
            }
        }

        #endregion

        #region Private Members

        private CssValue2 Token { get; set; }

        private IList<CssValue2> Values { get; set; }

        private List<State> ParsedStates { get; set; }

        #endregion
    }

    #endregion
}
