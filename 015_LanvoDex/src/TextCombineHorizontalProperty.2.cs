    /// <summary>
    /// Holds the horizontal text-combine value. ParseItems hands the whole token list to
    /// TextCombineValue, and CreateDefault uses TextCombineValue.now().
    /// </summary>
    internal class TextCombineHorizontalProperty : PropertyBase<TextCombineValue>
    {
        internal TextCombineHorizontalProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineHorizontal, nameToken, valueTokens)
        {
        }

        internal TextCombineHorizontalProperty(TextCombineValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineHorizontal, value)
        {
        }

        private TextCombineHorizontalProperty()
        {
        }

        internal override TextCombineValue ParseItems(System.Collections.Generic.IList<CssToken> tokens)
        {
            // Empty input throws, naming the owner token. Otherwise the list is passed on
            // unchanged and whole, with no per-token checks, so nothing in this method limits
            // which tokens are accepted.
            if (tokens.Count == 0)
            {
                throw new CssUnexpectedTokenException(GetOwner());
            }
            return new TextCombineValue(tokens);
        }

        protected override PropertyBase<TextCombineValue> CreateBlank()
        {
            return new TextCombineHorizontalProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static TextCombineHorizontalProperty CreateDefault()
        {
            return new TextCombineHorizontalProperty(TextCombineValue.now());
        }
    }
