/*
 * Converts CSS transform-style values between the TransformStyle enum, text and tokens. ToCssValue
 * maps Flat and Preserve3D to resource strings and throws ArgumentException for any other value.
 * TryParse compares lowercased text, and TryParseToken checks the reader's current token type.
 * Both set Flat and return false when nothing matches.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using LanvoDex;

internal class TransformStyleParser : CssValueParser<TransformStyle>
    {
        public override string ToCssValue(TransformStyle A_0)
        {
            switch (A_0)
            {
                case TransformStyle.Flat:
                    return Resource.FlatName;
                case TransformStyle.Preserve3D:
                    return Resource.Preserve3D;
                default:
                    throw new ArgumentException(Resource.InvalidValue);
            }
        }

        public override bool TryParse(string A_0, out TransformStyle A_1)
        {
            // Lowercasing first lets spellings such as "Preserve-3D" or "FLAT" match.
            switch (A_0.ToLower())
            {
                case "flat":
                    A_1 = TransformStyle.Flat;
                    return true;
                case "preserve-3d":
                    A_1 = TransformStyle.Preserve3D;
                    return true;
                default:
                    // The out value must be assigned even on failure, so it falls back to Flat;
                    // callers should go by the return value.
                    A_1 = TransformStyle.Flat;
                    return false;
            }
        }

        public override bool TryParseToken(TokenReader A_0, out TransformStyle A_1)
        {
            // Decides by token type alone, without looking at the token's text.
            switch (A_0.CurrentTokenType())
            {
                case TokenType.KeywordFlat:
                    A_1 = TransformStyle.Flat;
                    return true;
                case TokenType.KeywordPreserve3D:
                    A_1 = TransformStyle.Preserve3D;
                    return true;
                default:
                    A_1 = TransformStyle.Flat;
                    return false;
            }
        }
    }
