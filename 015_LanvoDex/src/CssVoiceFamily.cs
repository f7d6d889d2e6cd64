/*
 * Parses the voice-family property into a ReferenceVoice that holds a list of voice names.
 * TypedValue sends the token list to the nested valueParser, which walks it once with a cursor.
 * The parser turns each comma-separated entry into a VoiceName, taken either from quoted or plain
 * text or from a generic male, female or child keyword. An empty token list gives a ReferenceVoice
 * with no names, and any token out of place throws CssParseException.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class CssVoiceFamily : TypedStyleProperty<ReferenceVoice>
{
    #region Constructor
    internal CssVoiceFamily(TokenReader first, IList<TokenReader> tokens)
        : base(PropertyType.VoiceFamily, first, tokens)
    {
    }

    internal CssVoiceFamily(ReferenceVoice voices)
        : base(PropertyType.VoiceFamily, voices)
    {
    }

    private CssVoiceFamily()
    {
    }
    #endregion

    #region Overrides
    internal override ReferenceVoice TypedValue(IList<TokenReader> tokens)
    {
        // With no tokens there is no token to anchor the value, so TokenReader.Initial is used
        // along with an empty name array.
        if (tokens.Count == 0)
            return new ReferenceVoice(TokenReader.Initial, new ReferenceVoice.VoiceName[0]);

        // tokens[0] becomes the value's anchor token, and the names come from a single pass of
        // valueParser.
        return new ReferenceVoice(tokens[0], new valueParser(tokens).SetValue());
    }

    protected override TypedStyleProperty<ReferenceVoice> CreateInstance()
    {
        return new CssVoiceFamily();
    }
    #endregion

    #region Static methods
    public static CssVoiceFamily Initial
    {
        get { return new CssVoiceFamily(ReferenceVoice.Initial); }
    }
    #endregion

    #region valueParser
    /// <summary>
    /// Single-use cursor over the token list. m_index points at the last token consumed, so a
    /// second call to SetValue would find no tokens left.
    /// </summary>
    private class valueParser
    {
        #region Private fields
        private IList<TokenReader> m_tokens;
        private int m_index;

        #endregion

        #region Constructor
        public valueParser(IList<TokenReader> tokens)
        {
            m_tokens = tokens;
            // Starting at -1 makes the first GetNextToken pre-increment to index 0.
            m_index = -1;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// first is true while a name is expected. A name or keyword clears it, and a comma sets it
        /// again. For a, "b" the parser yields two names. Two names in a row, such as a b, throw at
        /// b. A comma where a name is expected, as in a leading comma or in a,,b, also throws.
        /// </summary>
        public ReferenceVoice.VoiceName[] SetValue()
        {
            List<ReferenceVoice.VoiceName> names = new List<ReferenceVoice.VoiceName>();
            bool first = true;
            while (HasMoreTokens())
            {
                TokenReader token = GetNextToken();
                TokenType type = token.Type;

                switch (type)
                {
                    case TokenType.Ident:
                    case TokenType.String:
                        if (first)
                        {
                            // Quote characters are trimmed from both ends of the content, so
                            // "Arial" and Arial give the same name.
                            names.Add(new ReferenceVoice.VoiceName(token.GetContent().Trim(new char[] { '\'', '"' })));
                            first = false;
                        }
                        else
                        {
                            throw new CssParseException(token);
                        }
                        break;
                    case TokenType.Comma:
                        if (first)
                            throw new CssParseException(token);
                        first = true;
                        break;
                    case TokenType.KeywordMale:
                    case TokenType.KeywordFemale:
                    case TokenType.KeywordChild:
                        if (first)
                        {
                            GenericVoice voice;
                            // The keyword token is mapped to a GenericVoice value, which is stored
                            // instead of a text name.
                            new EnumerationHelper<GenericVoice>().TryParse(token, out voice);
                            names.Add(new ReferenceVoice.VoiceName(voice));
                            first = false;
                        }
                        else
                        {
                            throw new CssParseException(token);
                        }
                        break;
                    default:
                        throw new CssParseException(token);
                }
            }

            return names.ToArray();
        }
        #endregion

        #region Private methods
        private bool HasMoreTokens()
        {
            // Returns true while some token remains after m_index. For 3 tokens, the calls at
            // index -1, 0 and 1 return true, and the call at index 2 returns false.
            return (m_index < m_tokens.Count - 1);
        }

        private TokenReader GetNextToken()
        {
            return m_tokens[++m_index];
        }
        #endregion
    }
    #endregion
}
