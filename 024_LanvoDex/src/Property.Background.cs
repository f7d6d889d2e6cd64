/*
 * Splits a CSS background shorthand value into its longhand parts: colour, image, repeat,
 * attachment and position. ParseComponents walks the token list once and sorts each token by its
 * type. For each token it adds the matching longhand property to the component list it is given. A
 * position token may take the token after it as a second value. A following !important token marks
 * the component just added and is skipped, and CreateDefaultComponents builds one default
 * component for each of the five longhands.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundParser : CssShorthandProperty
    {
        #region Constructors

        /// <summary>
        /// Passes the Background property type, the property token and the raw value tokens to the
        /// base shorthand class.
        /// </summary>
        internal BackgroundParser(CssToken valeur_property, IList<CssToken> valeurs)
			: base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, valeur_property, valeurs)
        {
        }

        /// <summary>
        /// Has no arguments and sets nothing; NewInstance uses it to make a blank parser.
        /// </summary>
        private BackgroundParser()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills and returns the list it receives, adding one component per value token or position
        /// pair. It throws CssParseException on the first token type it does not accept. It also
        /// throws, naming the property token, if the list is still empty after the loop, as with an
        /// empty token list.
        /// </summary>
        protected override ComponentList ParseComponents(IList<CssToken> tokens, ComponentList components)
        {
            CssToken currentTokenValue;
            CssToken nextTokenValue = null;
            TokenType currentTokenType;
            TokenType nextTokenType;

            for (int i = 0; i < tokens.Count; i++)
            {
                currentTokenValue = tokens[i];
                currentTokenType = currentTokenValue.GetTokenType();
                switch (currentTokenType)
                {
                    // Every identifier, not only colour names, is read as background-color here,
                    // since the switch has no other identifier case; e.g. "red" becomes a
                    // BackgroundColorProperty.
                    case TokenType.Ident:
                    case TokenType.Hexcolor:
                        components.Add(new BackgroundColorProperty(GetPropertyToken(), new[] { currentTokenValue }));
                        // The extra i++ steps over the !important token so the loop never reaches
                        // it; reaching it would hit the Important case below and throw.
                        if (CssTokenHelper.IsImportantAt(tokens, i + 1))
                        {
                            components.GetComponent(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor).SetImportant(true);
                            i++;
                        }
                        continue;
                    // Both "none" and a url(...) value become background-image.
                    case TokenType.KeywordNone:
                    case TokenType.Url:
                        components.Add(new BackgroundImageProperty(GetPropertyToken(), new[] { currentTokenValue }));
                        if (CssTokenHelper.IsImportantAt(tokens, i + 1))
                        {
                            components.GetComponent(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage).SetImportant(true);
                            i++;
                        }
                        continue;
                    // The four repeat keywords become background-repeat.
                    case TokenType.KeywordRepeat:
                    case TokenType.KeywordRepeatX:
                    case TokenType.KeywordRepeatY:
                    case TokenType.KeywordNoRepeat:
                        components.Add(new BackgroundRepeatProperty(GetPropertyToken(), new[] { currentTokenValue }));
                        if (CssTokenHelper.IsImportantAt(tokens, i + 1))
                        {
                            components.GetComponent(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat).SetImportant(true);
                            i++;
                        }
                        continue;
                    // "scroll" and "fixed" become background-attachment.
                    case TokenType.KeywordScroll:
                    case TokenType.KeywordFixed:
                        components.Add(new BackgroundAttachmentProperty(GetPropertyToken(), new[] { currentTokenValue }));
                        if (CssTokenHelper.IsImportantAt(tokens, i + 1))
                        {
                            components.GetComponent(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment).SetImportant(true);
                            i++;
                        }
                        continue;
                    // Position values may come alone or in pairs, so the next token is checked
                    // before deciding how many to consume.
                    case TokenType.KeywordLeft:
                    case TokenType.KeywordRight:
                    case TokenType.KeywordTop:
                    case TokenType.KeywordBottom:
                    case TokenType.ValueEms:
                    case TokenType.ValueExs:
                    case TokenType.ValuePx:
                    case TokenType.ValueCm:
                    case TokenType.ValueMm:
                    case TokenType.ValueIn:
                    case TokenType.ValuePt:
                    case TokenType.ValuePc:
                    case TokenType.KeywordCenter:
                    case TokenType.Number:
                    case TokenType.ValuePercent:
                        // two next tokens are needed to compare them ( center center, 10px 10px, 5px bottom ...)
                        if (i < tokens.Count - 1)
                        {
                            nextTokenValue = tokens[i + 1];
                            nextTokenType = nextTokenValue.GetTokenType();
                        }
                        else
                        {
                            // The last token in the list is a single-value position, and with
                            // nothing after it there is no !important to check.
                            components.Add(new BackgroundPositionProperty(GetPropertyToken(), new[] { currentTokenValue }));
                            continue;
                        }

                        switch (nextTokenType)
                        {
                            case TokenType.KeywordLeft:
                            case TokenType.KeywordRight:
                            case TokenType.KeywordTop:
                            case TokenType.KeywordBottom:
                            case TokenType.ValueEms:
                            case TokenType.ValueExs:
                            case TokenType.ValuePx:
                            case TokenType.ValueCm:
                            case TokenType.ValueMm:
                            case TokenType.ValueIn:
                            case TokenType.ValuePt:
                            case TokenType.ValuePc:
                            case TokenType.KeywordCenter:
                            case TokenType.Number:
                            case TokenType.ValuePercent:
                                // Both tokens form one position, e.g. "center center" or "10px
                                // bottom"; i++ moves onto the second token so the !important check
                                // below looks past the pair.
                                components.Add(new BackgroundPositionProperty(GetPropertyToken(), new[] { currentTokenValue, nextTokenValue }));
                                i++;
                                if (CssTokenHelper.IsImportantAt(tokens, i + 1))
                                {
                                    components.GetComponent(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).SetImportant(true);
                                    i++;
                                }
                                continue;
                        }
                        // The next token is not a position value, e.g. "10px red": only "10px" is
                        // used here, and "red" is read as a colour on the next pass.
                        components.Add(new BackgroundPositionProperty(GetPropertyToken(), new[] { currentTokenValue }));
                        if (CssTokenHelper.IsImportantAt(tokens, i + 1))
                        {
                            components.GetComponent(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).SetImportant(true);
                            i++;
                        }
                        continue;
                    // Angle, time, frequency and generic dimension units are rejected, as is an
                    // !important token that does not directly follow a value, e.g. a leading
                    // "!important".
                    case TokenType.ValueDeg:
                    case TokenType.ValueRad:
                    case TokenType.ValueGrad:
                    case TokenType.ValueMs:
                    case TokenType.ValueS:
                    case TokenType.ValueHz:
                    case TokenType.ValueKhz:
                    case TokenType.ValueDimension:
                    case TokenType.Important:
                    default:
                        throw new CssParseException(currentTokenValue);
                }
            }

            // Also throws if every token was skipped or none matched, so a result always has at
            // least one component.
            if (components.GetSize() <= 0)
                throw new CssParseException(GetPropertyToken());

            return components;
        }

        /// <summary>
        /// Builds a fresh list with one component for each longhand, each created by that
        /// property's own factory method.
        /// </summary>
        protected override ComponentList CreateDefaultComponents()
        {
            var values = new ComponentList();
            {
                values.Add(BackgroundAttachmentProperty.CreateScroll());
                values.Add(BackgroundColorProperty.CreateDefault());
                values.Add(BackgroundImageProperty.CreateNone());
                values.Add(BackgroundRepeatProperty.CreateRepeat());
                values.Add(BackgroundPositionProperty.CreateTopLeft());
            }
            return values;
        }

        /// <summary>
        /// Returns a new blank parser made with the private constructor, with no tokens set.
        /// </summary>
        protected override PropertyBase<AnyValue> NewInstance()
        {
            return new BackgroundParser();
        }

        #endregion
    }
