using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents CSS font property.
/// </summary>
/// <remarks>
/// Ref: http://www.w3.org/TR/CSS21/fonts.html#flexible-font
/// </remarks>
internal partial class FontProperty : ShorthandPropertyBase {
    internal FontProperty(CssToken name, IList<CssToken> values)
        : base(PropertyType.Font, name, values) {
    }

    private FontProperty() {
    }

    /// <summary>
    /// Gets the normalized values of current <see cref="FontProperty"/>.
    /// </summary>
    /// <param name="values">Raw CSS values.</param>
    /// <param name="declarations">An output for normalized values.</param>
    /// <remarks><![CDATA[
    /// <font> = 
    ///   {
    ///     [ 
    ///       <font-style> || <font-variant> || <font-weight> 
    ///     ]? 
    ///     <font-size> [ / <line-height> ]? <font-family>
    ///   }
    ///   | caption | icon | menu | message-box 
    ///   | small-caption | status-bar
    /// ]]></remarks>
    protected override ComponentValueList ParseInto(IList<CssToken> values, ComponentValueList declarations) {
        if (values.Count == 0) {
            throw new CssParseException(GetPropertyToken());
        }

        CssToken token = values[0];
        ReferToSystemFont systemFont;
        if (!new KeywordParser<ReferToSystemFont>().TryParse(token, out systemFont)) {
            foreach (Declaration declaration in new FontShorthandReader(GetPropertyToken(), values)
                .GetDeclarations()) {
                declarations.Add(declaration);
            }

            return declarations;
        }

        System.Drawing.Font font = null;
        switch (systemFont) {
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

        declarations.Add(new FontFamilyProperty(new FontFamilyValue(
            new string[] { font.FontFamily.Name })));
        declarations.Add(new FontSizeProperty(
            new FontSizeValue(token, new CssLength(font.Size, 
            CssUnitType.Pt))));
        if ((font.Style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic) {
            declarations.Add(new FontStyleProperty(FontStyle.Italic));
        }

        if ((font.Style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold) {
            declarations.Add(new FontWeightProperty(new FontWeightValue(token, 
                FontWeight.Bold)));
        }

        font.Dispose();
        return declarations;
    }

    /// <summary>
    /// Gets the default declarations.
    /// </summary>
    protected override ComponentValueList CreateDefaultDeclarations() {
        ComponentValueList declarations = new ComponentValueList();
        declarations.Add(FontFamilyProperty.CreateDefault());
        declarations.Add(FontSizeProperty.CreateDefault());
        declarations.Add(FontStyleProperty.CreateDefault());
        declarations.Add(FontWeightProperty.CreateDefault());
        return declarations;
    }

    protected override PropertyBase<IAnimationFactory> CreateInstance() {
        return new FontProperty();
    }

    /// <summary>
    /// Reads the components of a font shorthand value.
    /// </summary>
    private partial class FontShorthandReader {
        public FontShorthandReader(CssToken name, IList<CssToken> values) {
            this.propertyToken = name;
            this.tokens = values;
        }

        /// <summary>
        /// Gets final values of current style.
        /// </summary>
        /// <returns>The declarations read from the shorthand value.</returns>
        public List<Declaration> GetDeclarations() {
            states = new List<State>();
            List<Declaration> declarations = new List<Declaration>();
            State state = State.None;
            List<CssToken> familyTokens = new List<CssToken>();
            foreach (CssToken token in tokens) {
                if (token.GetTokenType() == TokenType.OperatorDevide) {
                    state = State.Line;
                    continue;
                }

                switch (state) {
                case State.None:
                case State.Style:
                case State.Variant:
                case State.Weight:
                    FontStyleProperty style;
                    FontVariantProperty variant;
                    FontWeightProperty weight;
                    FontSizeProperty size;
                    if (!HasState(State.Style) && TryCreate(token, out style)) {
                        states.Add(State.Style);
                        declarations.Add(style);
                        state = State.Style;
                    }
                    else if (!HasState(State.Variant) && TryCreate(token, out variant)) {
                        states.Add(State.Variant);
                        declarations.Add(variant);
                        state = State.Variant;
                    }
                    else if (!HasState(State.Weight) && TryCreate(token, out weight)) {
                        states.Add(State.Weight);
                        declarations.Add(weight);
                        state = State.Weight;
                    }
                    else if (!HasState(State.Size) && TryCreate(token, out size)) {
                        states.Add(State.Size);
                        declarations.Add(size);
                        state = State.Family;
                    }
                    else if (state == State.None) {
                        throw new CssParseException(token);
                    }

                    break;
                case State.Line:
                    declarations.Add(new LineHeightProperty(propertyToken, new CssToken[] { token }));
                    state = State.Family;
                    break;
                case State.Family:
                    familyTokens.Add(token);
                    break;
                }
            }

            if (familyTokens.Count == 0) {
                return declarations;
            }

            List<string> familyNames = new List<string>();
            bool expectName = true;
            foreach (CssToken token in familyTokens) {
                if (expectName) {
                    if (token.GetTokenType() == TokenType.Comma) {
                        throw new CssParseException(token);
                    }

                    familyNames.Add(token.GetText());
                    expectName = false;
                }
                else if (token.GetTokenType() == TokenType.Comma) {
                    expectName = true;
                }
                else {
                    familyNames[familyNames.Count - 1] = string.Concat(
                        familyNames[familyNames.Count - 1], "", 
                        token.GetText());
                }
            }

            if (expectName) {
                throw new CssParseException(propertyToken);
            }

            declarations.Add(new FontFamilyProperty(propertyToken, 
                new FontFamilyValue(familyNames)));
            return declarations;
        }

        /// <summary>
        /// Checks whether the <see cref="State"/> has already been read.
        /// </summary>
        /// <param name="state">A <see cref="State"/>.</param>
        /// <returns> 
        /// True if the <paramref name="state"/> has been read; otherwise false.
        /// </returns>
        private bool HasState(State state) {
            return states.Contains(state);
        }

        /// <summary>
        /// Attempts to create a <see cref="FontStyleProperty"/>, 
        /// returns false if parsing fails.
        /// </summary>
        /// <param name="token">Input raw CSS value.</param>
        /// <param name="property">Output attempted properties.</param>
        /// <returns> True if the property was created; otherwise false.</returns>
        private bool TryCreate(CssToken token, out FontStyleProperty property) {
            try {
                property = new FontStyleProperty(propertyToken, new CssToken[] { token });
                return true;
            }
            catch (CssParseException ex) {
                ContentWriter.LogException(ex);
                property = null;
                return false;
            }
        }

        /// <summary>
        /// Attempts to create a <see cref="FontVariantProperty"/>, 
        /// returns false if parsing fails.
        /// </summary>
        /// <param name="token">Input raw CSS value.</param>
        /// <param name="property">Output attempted properties.</param>
        /// <returns> True if the property was created; otherwise false.</returns>
        private bool TryCreate(CssToken token, out FontVariantProperty property) {
            try {
                property = new FontVariantProperty(propertyToken, 
                    new CssToken[] { token });
                return true;
            }
            catch (CssParseException ex) {
                ContentWriter.LogException(ex);
                property = null;
                return false;
            }
        }

        /// <summary>
        /// Attempts to create a <see cref="FontWeightProperty"/>, 
        /// returns false if parsing fails.
        /// </summary>
        /// <param name="token">Input raw CSS value.</param>
        /// <param name="property">Output attempted properties.</param>
        /// <returns> True if the property was created; otherwise false.</returns>
        private bool TryCreate(CssToken token, out FontWeightProperty property) {
            try {
                property = new FontWeightProperty(propertyToken, 
                    new CssToken[] { token });
                return true;
            }
            catch (CssParseException ex) {
                ContentWriter.LogException(ex);
                property = null;
                return false;
            }
        }

        /// <summary>
        /// Attempts to create a <see cref="FontSizeProperty"/>, 
        /// returns false if parsing fails.
        /// </summary>
        /// <param name="token">Input raw CSS value.</param>
        /// <param name="property">Output attempted properties.</param>
        /// <returns> True if the property was created; otherwise false.</returns>
        private bool TryCreate(CssToken token, out FontSizeProperty property) {
            try {
                property = new FontSizeProperty(propertyToken, 
                    new CssToken[] { token });
                return true;
            }
            catch (CssParseException ex) {
                ContentWriter.LogException(ex);
                property = null;
                return false;
            }
        }
    }
}
