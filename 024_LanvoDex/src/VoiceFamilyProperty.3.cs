/*
 * Parses the voice-family property: a comma-separated list whose entries are names (identifiers or
 * quoted strings) or the generic voices male, female and child. Parse passes the tokens to the
 * nested VoiceFamilyParser and wraps the resulting entries, with the first token, in a
 * VoiceFamilyValue. The parser is a single forward pass over the token list, and its expect flag
 * alternates between wanting an entry and wanting a comma.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceFamilyProperty : PropertyBase<VoiceFamilyValue>
{
    #region ctors

    internal VoiceFamilyProperty(CssToken unparsed, IList<CssToken> tokens)
        : base(PropertyType.VoiceFamily, unparsed, tokens)
    {
    }

    internal VoiceFamilyProperty(VoiceFamilyValue family)
        : base(PropertyType.VoiceFamily, family)
    {
    }

    private VoiceFamilyProperty()
    {
    }

    #endregion

    internal override VoiceFamilyValue Parse(IList<CssToken> tokens)
    {
        // An empty list yields a VoiceFamilyValue with no entries, tagged with CssToken.wif(),
        // since there is no first token.
        if (tokens.Count == 0)
            return new VoiceFamilyValue(CssToken.wif(), new VoiceFamilyValue.ct[] { });

        VoiceFamilyProperty.VoiceFamilyParser parser = new VoiceFamilyProperty.VoiceFamilyParser(tokens);
        VoiceFamilyValue.ct[] result = parser.ParseFamilies();
        VoiceFamilyValue value = new VoiceFamilyValue(tokens[0], result);

        return value;
    }

    protected override PropertyBase<VoiceFamilyValue> CreateEmpty()
    {
        return new VoiceFamilyProperty();
    }

    #region static

    public static VoiceFamilyProperty Initial()
    {
        return new VoiceFamilyProperty(VoiceFamilyValue.kvz());
    }

    #endregion

    /*
content_voice_family
  : [ name | generic_voice ] [ ',' [ name | generic_voice ] ]*
  ;
     */
    private class VoiceFamilyParser
    {
        public VoiceFamilyParser(IList<CssToken> tokens)
        {
            this.tokens = tokens;
            this.position = -1;
        }

        public VoiceFamilyValue.ct[] ParseFamilies()
        {
            List<VoiceFamilyValue.ct> result = new List<VoiceFamilyValue.ct>();
            // expect is true when an entry must come next and false when a comma must. It starts
            // true, so a leading comma or two names in a row throw.
            bool expect = true;

            while (this.HasMore())
            {
                CssToken token = this.NextToken();

                switch (token.wid())
                {
                    case TokenType.Ident:
                    case TokenType.String:
                        {
                            if (!expect)
                                throw new CssParseException(token);

                            result.Add(
                                new VoiceFamilyValue.ct(
                                    token.wia().Trim('\'', '"')
                                    )
                                );

                            expect = false;
                        }
                        break;
                    case TokenType.KeywordMale:
                    case TokenType.KeywordFemale:
                    case TokenType.KeywordChild:
                        {
                            if (!expect)
                                throw new CssParseException(token);

                            GenericVoice gv;
                            // The three keyword token types are mapped to GenericVoice by
                            // EnumTokenParser.
                            new EnumTokenParser<GenericVoice>().__n5feceb66ffc86f38d952786c(token, out gv);

                            result.Add(
                                new VoiceFamilyValue.ct(gv)
                                );
                            expect = false;
                        }
                        break;
                    case TokenType.Comma:
                        {
                            if (expect)
                                throw new CssParseException(token);

                            expect = true;
                        }
                        break;
                    // Any other token type, such as a number, throws CssParseException carrying
                    // that token.
                    default:
                        throw new CssParseException(token);
                }
            }

            // expect is not checked after the loop, so a trailing comma, as in a, b, is accepted
            // and yields two entries.
            return result.ToArray();
        }

        private bool HasMore()
        {
            // position starts at -1 and NextToken pre-increments it, so the first read is index 0.
            // With three tokens, HasMore is true while position is -1, 0 or 1.
            return this.position < this.tokens.Count - 1;
        }

        private CssToken NextToken()
        {
            return this.tokens[++this.position];
        }

        private IList<CssToken> tokens;
        private int position;
    }

}
