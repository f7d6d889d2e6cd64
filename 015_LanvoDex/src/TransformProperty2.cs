/*
 * Turns transform function tokens into command objects and appends them to a shared output, which
 * can then be read back as text or as an object. AddFunction reads the token's Value as a stream
 * of numbers and parses each one with a CssValueParser. It then passes the resulting floats to the
 * constructor chosen by the token kind. Every AddFunction call appends to output, and BuildText
 * and GetOutput read that same field. Their result therefore reflects all functions added so far.
 */
using LanvoDex.General.Paper.Css.Parser;

internal partial class TransformProperty2 : CssExpression
{
    /// <summary>
    /// The number of NextValue calls in a case sets how many arguments are read: six for matrix,
    /// sixteen for matrix3d, four for rotate3d, three for scale3d and translate3d, and one for each
    /// single-axis form.
    /// </summary>
    private void AddFunction(Token token)
    {
        // One stream and one parser are built from the token's Value and reused for every argument
        // of this function.
        TokenStream stream = CssValues.CreateNumber(token.Value, CssValues.NumberType.Number);
        ValueParser<CssLength> parser = new CssValueParser(true);

        // d holds the first argument of the forms that take one or two values.
        float d;
        switch (token.Kind)
        {
            case TokenType.KeywordFunctionMatrix:
                // C# evaluates arguments left to right, so the numbers reach the constructor in
                // stream order.
                output.Add(new MatrixCommand(
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionMatrix3D:
                // The 3D forms push a left round bracket back onto the stream and consume it again
                // with TryConsume. This pair must stay ahead of the NextValue calls.
                stream.PushBack(TokenPattern.GetPattern(TokenType.LeftRoundBracket));
                stream.TryConsume(new TokenType[] { TokenType.LeftRoundBracket });
                output.Add(new Matrix3DFunction(
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionRotate:
                // Rotate and the per-axis rotations each take one value.
                output.Add(new RotateFunction(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionRotate3D:
                stream.PushBack(TokenPattern.GetPattern(TokenType.LeftRoundBracket));
                stream.TryConsume(new TokenType[] { TokenType.LeftRoundBracket });
                output.Add(new Rotate3DCommand(
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionRotateX:
                output.Add(new RotateXCommand(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionRotateY:
                output.Add(new RotateYCommand(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionRotateZ:
                output.Add(new RotateZCommand(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionScale:
                // After the first value, MoveNext reports whether another token remains, and if so
                // it becomes the second argument. For example, numbers 2 and 3 give
                // ScaleCommand(2, 3), while a lone 2 gives ScaleCommand(2).
                d = NextValue(stream, parser);

                if (stream.MoveNext())
                {
                    // MoveNext has already advanced the stream, so Current is parsed directly
                    // rather than through NextValue.
                    output.Add(new ScaleCommand(d, parser.Parse(stream.Current).Value()));
                }
                else
                {
                    output.Add(new ScaleCommand(d));
                }
                break;
            case TokenType.KeywordFunctionScale3D:
                stream.PushBack(TokenPattern.GetPattern(TokenType.LeftRoundBracket));
                stream.TryConsume(new TokenType[] { TokenType.LeftRoundBracket });
                output.Add(new Scale3DFunction(
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionScaleX:
                output.Add(new ScaleXFunction(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionScaleY:
                output.Add(new ScaleYCommand(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionScaleZ:
                output.Add(new ScaleZFunction(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionSkew:
                // Skew follows the same one-or-two-value pattern as scale.
                d = NextValue(stream, parser);

                if (stream.MoveNext())
                {
                    output.Add(new SkewFunction(d, parser.Parse(stream.Current).Value()));
                }
                else
                {
                    output.Add(new SkewFunction(d));
                }
                break;
            case TokenType.KeywordFunctionSkewX:
                output.Add(new SkewXFunction(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionSkewY:
                output.Add(new SkewYCommand(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionTranslate:
                // Translate follows the same one-or-two-value pattern as scale.
                d = NextValue(stream, parser);

                if (stream.MoveNext())
                {
                    output.Add(new TranslateFunction(d, parser.Parse(stream.Current).Value()));
                }
                else
                {
                    output.Add(new TranslateFunction(d));
                }
                break;
            case TokenType.KeywordFunctionTranslate3D:
                stream.PushBack(TokenPattern.GetPattern(TokenType.LeftRoundBracket));
                stream.TryConsume(new TokenType[] { TokenType.LeftRoundBracket });
                output.Add(new Translate3D(
                    NextValue(stream, parser),
                    NextValue(stream, parser),
                    NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionTranslateX:
                output.Add(new TranslateXCommand(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionTranslateY:
                output.Add(new TranslateYFunction(NextValue(stream, parser)));
                break;
            case TokenType.KeywordFunctionTranslateZ:
                output.Add(new TranslateZFunction(NextValue(stream, parser)));
                break;
            // Kinds that are not transform functions add nothing and raise no error.
            default:
                break;
        }
    }

    /// <summary>
    /// Reads the next token, parses it as a CssLength and returns only its numeric Value, so no
    /// unit is passed to the command.
    /// </summary>
    private static float NextValue(TokenStream stream, ValueParser<CssLength> parser)
    {
        return parser.Parse(stream.Next()).Value();
    }

    protected override string BuildText()
    {
        // The text is output's ToString, so it covers every function added so far.
        return output.ToString();
    }

    public static TransformProperty2 CreateInstance()
    {
        return new TransformProperty2();
    }

    public Output GetOutput()
    {
        return output;
    }
}
