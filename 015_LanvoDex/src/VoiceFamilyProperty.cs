/*
 * Holds a voice-family declaration as a CssValueList of voice names. ParseValue hands the tokens
 * to the nested VoiceFamilyParser. The parser walks them once from left to right and returns one
 * list item per name or generic voice keyword. The first token becomes the list's source token,
 * and an empty declaration gives an empty list with an empty token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class VoiceFamilyProperty : CssPropertyValue<CssValueList>
{
    internal VoiceFamilyProperty(Token name, IList<Token> tokens) : base(PropertyType.VoiceFamily, name, tokens) { }

    internal VoiceFamilyProperty(CssValueList value) : base(PropertyType.VoiceFamily, value) { }

    private VoiceFamilyProperty() { }

    internal override CssValueList ParseValue(IList<Token> tokens)
    {
        if (tokens.Count == 0)
            return new CssValueList(Token.CreateEmpty(), new CssValueList.ListItem2[0]);
        else
            return new CssValueList(tokens[0], new VoiceFamilyParser(tokens).ParseVoiceNames());
    }

    protected override CssPropertyValue<CssValueList> CreateInstance()
    {
        return new VoiceFamilyProperty();
    }

    public static VoiceFamilyProperty Initial
    {
        get { return new VoiceFamilyProperty(CssValueList.Empty()); }
    }

    private class VoiceFamilyParser
    {
        private readonly IList<Token> _tokens;
        private int _position;

        public VoiceFamilyParser(IList<Token> tokens)
        {
            _tokens = tokens;
            // Starts before the first token, so that Next both advances and reads. With three
            // tokens, HasNext holds while the position is below 2.
            _position = -1;
        }

        public CssValueList.ListItem2[] ParseVoiceNames()
        {
            Token token = null;
            // Names and commas must alternate. A name is allowed only while expectName is true,
            // and a comma only while it is false.
            bool expectName = true;
            List<CssValueList.ListItem2> items = new List<CssValueList.ListItem2>();

            while (HasNext())
            {
                token = Next();
                switch (token.Kind)
                {
                    case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                        if (!expectName)
                            throw new UnexpectedTokenException(token);
                        // Quote characters are trimmed from both ends, so the string 'announcer'
                        // becomes announcer. Identifiers go through the same trim.
                        items.Add(new CssValueList.ListItem2(token.Value.Trim('\'', '"')));
                        expectName = false;
                        break;

                    case LanvoDex.General.Paper.Css.Parser.TokenType.Comma:
                        if (expectName)
                            throw new UnexpectedTokenException(token);
                        expectName = true;
                        break;

                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMale:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFemale:
                    case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordChild:
                        if (!expectName)
                            throw new UnexpectedTokenException(token);
                        LanvoDex.General.Paper.Css.Model.GenericVoice voice;
                        // The keyword is read into a GenericVoice and stored as a generic item
                        // rather than a name.
                        new ValueReader<GenericVoice>().Read(token, out voice);
                        items.Add(new CssValueList.ListItem2(voice));
                        expectName = false;
                        break;

                    default:
                        // Any other token kind, such as a number, ends parsing with an exception.
                        throw new UnexpectedTokenException(token);
                }
            }

            // expectName is not checked here, so a list ending in a comma still returns the names
            // read before it.
            return items.ToArray();
        }

        private bool HasNext()
        {
            return _position < _tokens.Count - 1;
        }

        private Token Next()
        {
            return _tokens[++_position];
        }
    }
}
