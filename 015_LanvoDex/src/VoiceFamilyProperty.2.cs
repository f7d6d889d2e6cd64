/*
 * Holds the voice-family property as a list of voice terms. Parse returns no terms for an empty
 * token list. Otherwise it keeps the first token and hands all the tokens to the nested
 * VoiceFamilyParser. ReadVoices walks the tokens once with a cursor, switching between expecting a
 * term and expecting a comma, and throws on the first token that does not fit.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class VoiceFamilyProperty : PropertyBase<VoiceFamilyValue> 
{
    internal VoiceFamilyProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.VoiceFamily, other, value) 
    {
    }

    internal VoiceFamilyProperty(VoiceFamilyValue voice)
        : base (PropertyType.VoiceFamily, voice) 
    {
    }

    private VoiceFamilyProperty()
        : base() 
    {
    }

    internal override VoiceFamilyValue Parse(IList<CssToken> value) 
    {
        if (value.Count == 0) 
        {
            // An empty list gives an empty token and zero terms rather than an error.
            return new VoiceFamilyValue(CssToken.CreateEmpty(), new VoiceFamilyValue.VoiceTerm[0]);
        }
        return new VoiceFamilyValue(value[0], new VoiceFamilyProperty.VoiceFamilyParser(value).ReadVoices());
    }

    protected override PropertyBase<VoiceFamilyValue> CreateBlank() 
    {
        return new VoiceFamilyProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static VoiceFamilyProperty Initial() 
    {
        return new VoiceFamilyProperty (VoiceFamilyValue.Default());
    }

    /**
     * Helper class for retrieving VoiceNames from a Lexical Unit list.
     */
    private partial class VoiceFamilyParser 
    {
        /// <summary>
        /// The cursor starts at -1 so that the first Next() returns tokens[0].
        /// </summary>
        public VoiceFamilyParser(IList<CssToken> tokens) 
        {
            this.tokens = tokens;
            position = -1;
        }

        /// <summary>
        /// A string "Alice", a comma and male give two terms: the name Alice and the generic voice
        /// read from male. Two identifiers with no comma between them throw at the second one. A
        /// trailing comma ends the loop while a term is expected and is accepted.
        /// </summary>
        public VoiceFamilyValue.VoiceTerm[] ReadVoices() 
        {
            CssToken lu = default (CssToken);
            TokenType type = default (TokenType);
            List<VoiceFamilyValue.VoiceTerm> names;
            bool ident;
            GenericVoice genVoice;
            names = new List<VoiceFamilyValue.VoiceTerm>();
            ident = true;
            while (HasNext()) 
            {
                lu = Next();
                // ident is true whenever a term is expected, which holds at the start and after
                // each comma.
                if (ident) 
                {
                    type = lu.Type();
                    switch (type) 
                    {
                        // A comma where a term is expected, as with a leading or doubled comma, is
                        // rejected, and so is an at-keyword.
                        case TokenType.Atkeyword:
                        case TokenType.Comma:
                        {
                            throw new CssUnexpectedTokenException (lu);
                        }
                        case TokenType.Ident:
                        case TokenType.String:
                        {
                            // Single and double quotes are trimmed from both ends, however many
                            // there are.
                            names.Add(new VoiceFamilyValue.VoiceTerm(lu.Value().Trim(new char[] {'\'', '"'})));
                            ident = false;
                            break;
                        }
                        default:
                        {
                            switch (lu.Type()) 
                            {
                                // Only the male, female and child keywords become generic voices;
                                // any other token type throws.
                                case TokenType.KeywordMale:
                                case TokenType.KeywordFemale: 
                                case TokenType.KeywordChild:
                                {
                                    new StructReader<GenericVoice>().Read(lu, out genVoice);
                                    names.Add(new VoiceFamilyValue.VoiceTerm(genVoice));
                                    ident = false;
                                    break;
                                }
                                default:
                                {
                                    throw new CssUnexpectedTokenException (lu);
                                }
                            }
                            break;
                        }
                    }
                }
                else 
                {
                    // After a term, only a comma may follow.
                    if (lu.Type() != TokenType.Comma) 
                    {
                        throw new CssUnexpectedTokenException (lu);
                    }
                    ident = true;
                }
            }
            // Terms keep the order in which they appear in the tokens.
            return names.ToArray();
        }

        private bool HasNext() 
        {
            // True while position is before the last index. For an empty list, Count - 1 is -1, so
            // nothing is read.
            return position < tokens.Count - 1;
        }

        private CssToken Next() 
        {
            return tokens[++position];
        }
    }
}
