/*
 * Holds a voice-family declaration as a list of voice names. Parse returns an empty list with the
 * empty token when there are no tokens. Otherwise the nested ValueReader walks the tokens, keeping
 * the first token as the value token. The reader accepts names, given as identifiers or strings,
 * and the generic male, female and child keywords, alternating with commas. Any other token, two
 * names in a row or a comma where a name is expected raises a syntax error.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VoiceFamilyValueParser : CssPropertyBase<VoiceFamilyValue>
{
    internal VoiceFamilyValueParser(CssToken2 name, IList<CssToken2> tokens)
        : base(PropertyType.VoiceFamily, name, tokens)
    {
    }

    internal VoiceFamilyValueParser(VoiceFamilyValue value)
        : base(PropertyType.VoiceFamily, value)
    {
    }

    private VoiceFamilyValueParser()
    {
    }

    internal override VoiceFamilyValue Parse(IList<CssToken2> tokens)
    {
        if (tokens.Count == 0)
        {
            // An empty declaration is not an error here; it yields a value with no names.
            return new VoiceFamilyValue(CssToken2.Empty, new VoiceFamilyValue.VoiceName[0]);
        }
        return new VoiceFamilyValue(tokens[0], new ValueReader(tokens).ReadValues());
    }

    protected override CssPropertyBase<VoiceFamilyValue> CreateEmpty()
    {
        return new VoiceFamilyValueParser();
    }

    public static VoiceFamilyValueParser CreateDefault()
    {
        return new VoiceFamilyValueParser(VoiceFamilyValue.CreateDefault());
    }

    /// <summary>
    /// Walks a token list once, front to back; each instance is meant for a single ReadValues call.
    /// </summary>
    private class ValueReader
    {
        private readonly IList<CssToken2> tokens;
        private int position;

        public ValueReader(IList<CssToken2> tokens)
        {
            this.tokens = tokens;
            // Starts before the first token, so Next pre-increments to index 0 and HasNext
            // compares with the last index.
            position = -1;
        }

        public VoiceFamilyValue.VoiceName[] ReadValues()
        {
            List<VoiceFamilyValue.VoiceName> names = new List<VoiceFamilyValue.VoiceName>();
            // True while a name is wanted. It starts true so the first token must be a name and
            // flips after each name or comma. For example, "voice-a", male passes, while male
            // female fails on the second keyword.
            bool expectName = true;
            while (HasNext())
            {
                CssToken2 token = Next();
                TokenType type = token.Type;
                if (type == TokenType.Ident || type == TokenType.String)
                {
                    if (!expectName)
                    {
                        throw new CssSyntaxException(token);
                    }
                    // Quote characters are trimmed from both ends, so a string token "voice-a" is
                    // stored as voice-a.
                    names.Add(new VoiceFamilyValue.VoiceName(token.Text.Trim(new char[] { '\'', '"' })));
                    expectName = false;
                }
                else if (type == TokenType.Comma)
                {
                    // A comma first, or two commas in a row, is rejected.
                    if (expectName)
                    {
                        throw new CssSyntaxException(token);
                    }
                    expectName = true;
                }
                else if (type == TokenType.KeywordMale || type == TokenType.KeywordFemale || type == TokenType.KeywordChild)
                {
                    if (!expectName)
                    {
                        throw new CssSyntaxException(token);
                    }
                    GenericVoice voice;
                    new StructResolver<GenericVoice>().TryParse(token, out voice);
                    names.Add(new VoiceFamilyValue.VoiceName(voice));
                    expectName = false;
                }
                else
                {
                    // Any other token type, such as a number, ends parsing with an error naming
                    // that token.
                    throw new CssSyntaxException(token);
                }
            }
            return names.ToArray();
        }

        private bool HasNext()
        {
            // True while at least one token remains after the current position.
            return position < tokens.Count - 1;
        }

        private CssToken2 Next()
        {
            return tokens[++position];
        }
    }
}
