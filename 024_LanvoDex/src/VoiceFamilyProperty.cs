/// <summary>
/// Parses the VoiceFamily CSS property, a comma-separated list of voice names and generic voices,
/// into a VoiceFamilyValue. Parse handles the empty list itself and otherwise hands the tokens to
/// the nested VoiceNameParser, a one-pass cursor. The parser's result array goes into the value
/// together with the first token. Default uses VoiceFamilyValue.mff().
/// </summary>
internal class VoiceFamilyProperty : TypedCssProperty<VoiceFamilyValue> {
    internal VoiceFamilyProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.VoiceFamily, nameToken, tokens) {
    }
    internal VoiceFamilyProperty(VoiceFamilyValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.VoiceFamily, value) {
    }
    private VoiceFamilyProperty() {
    }
    internal override VoiceFamilyValue Parse(System.Collections.Generic.IList<CssTokenReader> tokens) {
        if (tokens.Count == 0)
            return new VoiceFamilyValue(CssTokenReader.zcy(), new VoiceFamilyValue.dm[0]);
        return new VoiceFamilyValue(tokens[0], new VoiceFamilyProperty.VoiceNameParser(tokens).ParseVoices());
    }
    protected override TypedCssProperty<VoiceFamilyValue> CreateEmpty30() {
        return new VoiceFamilyProperty();
    }
    public static VoiceFamilyProperty Default() {
        return new VoiceFamilyProperty(VoiceFamilyValue.mff());
    }
    private class VoiceNameParser {
        private readonly System.Collections.Generic.IList<CssTokenReader> tokens;
        /// <summary>
        /// Index of the last token consumed, which is -1 before the first call to Next.
        /// </summary>
        private int position;

        public VoiceNameParser(System.Collections.Generic.IList<CssTokenReader> tokens) {
            this.tokens = tokens;
            position = -1;
        }
        public VoiceFamilyValue.dm[] ParseVoices() {
            System.Collections.Generic.List<VoiceFamilyValue.dm> voices = new System.Collections.Generic.List<VoiceFamilyValue.dm>();
            // Enforces alternation between names and commas: a name or generic keyword is allowed
            // only while this is true, and a comma only while it is false. So "Anna", male parses,
            // while Anna Bob or a leading comma throws.
            bool expectingName = true;
            while (HasMore())
            {
                CssTokenReader token = Next();
                switch (token.zcw())
                {
                    case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                        if (!expectingName)
                            throw new UrlParseException(token);
                        // Trim strips every leading and trailing single or double quote, so 'Anna'
                        // and "Anna" both give Anna.
                        voices.Add(new VoiceFamilyValue.dm(token.zct().Trim('\'', '"')));
                        expectingName = false;
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.Comma:
                        if (expectingName)
                            throw new UrlParseException(token);
                        expectingName = true;
                        break;
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMale:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFemale:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordChild:
                        if (!expectingName)
                            throw new UrlParseException(token);
                        LanvoDex.General.Paper.Css.Model.GenericVoice genericVoice;
                        // Only the male, female and child keyword tokens reach this call, and its
                        // boolean result is not read.
                        new ValueTypeResolver<LanvoDex.General.Paper.Css.Model.GenericVoice>().__n5feceb66ffc86f38d952786c(token, out genericVoice);
                        voices.Add(new VoiceFamilyValue.dm(genericVoice));
                        expectingName = false;
                        break;
                    default:
                        throw new UrlParseException(token);
                }
            }
            return voices.ToArray();
        }
        private bool HasMore()
        {
            // True while at least one token remains after position.
            return position < tokens.Count - 1;
        }
        private CssTokenReader Next()
        {
            // Advances position first and then reads the token at the new index.
            return tokens[position = position + 1];
        }
    }
}
