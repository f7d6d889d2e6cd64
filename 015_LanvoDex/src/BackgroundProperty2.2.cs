    /// <summary>
    /// Parses the value tokens of a composite background declaration into a list of sub-items in
    /// one left-to-right pass. ParseItems sorts each token by its type. Identifiers and colors
    /// become BackgroundColorItem entries. The four position keywords take themselves plus the next
    /// token as a TextEmphasisPositionProperty. Strings and a fixed keyword set become
    /// BackgroundAttachmentItem entries. CreateDefaultItems supplies the same three kinds when no
    /// value is given, and CreateBlank returns an instance made by the private parameterless
    /// constructor.
    /// </summary>
    internal class BackgroundProperty2 : CompositeProperty
    {
        internal BackgroundProperty2(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, nameToken, valueTokens)
        {
        }

        private BackgroundProperty2()
        {
        }

        protected override DeclarationList ParseItems(System.Collections.Generic.IList<CssToken> tokens, DeclarationList items)
        {
            // An empty value list is rejected before the loop. The error names the owner token,
            // because there is no value token to name.
            if (tokens.Count == 0)
            {
                throw new CssUnexpectedTokenException(GetOwner());
            }
            for (int index = 0; index < tokens.Count; index++)
            {
                CssToken token = tokens[index];
                // Items are appended in token order with no duplicate check, so two color tokens
                // give two BackgroundColorItem entries.
                switch (token.Type())
                {
                    case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                        items.Add(new BackgroundColorItem(GetOwner(), new[]
                            {
                                token
                            }));
                        break;
                    // A position keyword always pairs with the token right after it, and the index
                    // skips past that token. If the keyword is the last token, parsing aborts,
                    // naming the keyword.
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBelow:
                        if (index + 1 >= tokens.Count)
                        {
                            throw new CssUnexpectedTokenException(token);
                        }
                        // The pre-increment inside the array initializer moves index onto the
                        // partner token, and the loop's own increment then steps past it. For
                        // [KeywordLeft, X, Ident] the items are (KeywordLeft, X) and then the
                        // Ident.
                        items.Add(new TextEmphasisPositionProperty(GetOwner(), new[]
                        {
                            token,
                            tokens[index = index + 1]
                        }));
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCircle:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDot:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDoubleCircle:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFilled:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOpen:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSesame:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTriangle:
                        items.Add(new BackgroundAttachmentItem(GetOwner(), new[]
                        {
                            token
                        }));
                        break;
                    // Any other token type stops parsing at once, and items already added stay in
                    // the list that was passed in.
                    default:
                        throw new CssUnexpectedTokenException(token);
                }
            }
            return items;
        }

        /// <summary>
        /// Defaults are added in the fixed order color, position, attachment, each from its class's
        /// static factory.
        /// </summary>
        protected override DeclarationList CreateDefaultItems()
        {
            var items = new DeclarationList();
            items.Add(BackgroundColorItem.qtr());
            items.Add(TextEmphasisPositionProperty.Initial());
            items.Add(BackgroundAttachmentItem.srw());

            return items;
        }

        protected override PropertyBase<PropertyValue> CreateBlank()
        {
            return new BackgroundProperty2();
        }
    }
