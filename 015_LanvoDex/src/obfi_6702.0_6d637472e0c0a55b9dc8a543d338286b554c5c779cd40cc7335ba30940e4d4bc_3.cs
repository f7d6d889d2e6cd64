/// <summary>
/// Parses a transform declaration into an ordered list of transform function objects and writes it
/// back through that list's ToString. The list constructor walks the tokens in order, accepts none
/// only as the first token, and hands every other token to ParseFunction. ParseFunction tokenizes
/// the token's content into numbers and builds the function that matches the token kind, reading
/// its arguments in order. The parameterless constructor and CreateEmpty leave the list empty, the
/// same state a lone none produces. Functions returns the list field itself.
/// </summary>
internal class TransformValue : CssValue2 {
    /// <summary>
    /// The list is initialised at its declaration, so every constructor, including the
    /// parameterless one, starts with an empty list that ParseFunction appends to.
    /// </summary>
    private ValueList3 functions = new ValueList3();

    internal TransformValue() : base(TokenReader.Empty()) {
    }

    /// <summary>
    /// At least one token is required, because the base constructor receives A_0[0].
    /// </summary>
    internal TransformValue(System.Collections.Generic.IList<TokenReader> A_0) : base(A_0[0]) {
        for (int a = 0; a < A_0.Count; a++) {
            TokenReader b = A_0[a];
            // None at position 0 is skipped, so none alone leaves the list empty, and none
            // followed by functions still parses them. None at any later position, as in
            // rotate(10deg) none, throws for that token.
            if (b.Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone) {
                if (a == 0) {
                    continue;
                }
                throw new CssParseException(b);
            }
            ParseFunction(b);
        }
    }

    private void ParseFunction(TokenReader A_0) {
        // The whole content of the function token is split into number tokens. Each argument below
        // is read from this stream in order and turned into a float through Value on the parsed
        // length.
        TokenStream a = CssNumberParser.Tokenize(A_0.Content(), CssNumberParser.NumberType.Number);
        // One parser instance serves every argument read in this call.
        Parser2<CssLength> b = new LengthParser(true);
        switch (A_0.Kind()) {
        // Skew takes one or two arguments. The first is read with Next, and a second is used only
        // if MoveNext finds another token, which is then read with Current. So skew(10deg) uses
        // the one-argument constructor and skew(10deg, 20deg) the two-argument one.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkew:
            float m = b.Parse(a.Next()).Value();
            if (a.MoveNext()) {
                functions.Add(new SkewFunction(m, b.Parse(a.Current()).Value()));
            } else {
                functions.Add(new SkewFunction(m));
            }
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkewX:
            functions.Add(new SkewXFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkewY:
            functions.Add(new SkewYFunction(b.Parse(a.Next()).Value()));
            break;
        // Matrix reads six values in sequence and passes them positionally, so a1 is the first
        // number in the declaration and a6 the sixth.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionMatrix:
            float a1 = b.Parse(a.Next()).Value();
            float a2 = b.Parse(a.Next()).Value();
            float a3 = b.Parse(a.Next()).Value();
            float a4 = b.Parse(a.Next()).Value();
            float a5 = b.Parse(a.Next()).Value();
            float a6 = b.Parse(a.Next()).Value();
            functions.Add(new MatrixFunction(a1, a2, a3, a4, a5, a6));
            break;
        // Translate follows the same one-or-two argument pattern as skew: translate(5px) gives the
        // single-value constructor.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslate:
            float i = b.Parse(a.Next()).Value();
            if (a.MoveNext()) {
                functions.Add(new TranslateFunction(i, b.Parse(a.Current()).Value()));
            } else {
                functions.Add(new TranslateFunction(i));
            }
            break;
        // Each single-axis function reads only the first number from the stream, and any further
        // numbers are left unread.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateX:
            functions.Add(new TranslateXFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateY:
            functions.Add(new TranslateYFunction(b.Parse(a.Next()).Value()));
            break;
        // Scale uses the same optional second argument as skew and translate.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScale:
            float l = b.Parse(a.Next()).Value();
            if (a.MoveNext()) {
                functions.Add(new ScaleFunction(l, b.Parse(a.Current()).Value()));
            } else {
                functions.Add(new ScaleFunction(l));
            }
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleX:
            functions.Add(new ScaleXFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleY:
            functions.Add(new ScaleYFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleZ:
            functions.Add(new ScaleZFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotate:
            functions.Add(new RotateFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateX:
            functions.Add(new RotateXFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateY:
            functions.Add(new RotateYFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateZ:
            functions.Add(new RotateZFunction(b.Parse(a.Next()).Value()));
            break;
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateZ:
            functions.Add(new TranslateZFunction(b.Parse(a.Next()).Value()));
            break;
        // The 3D forms call Skip with LeftRoundBracket before reading their values. Translate3d
        // then reads three values, in the order they appear.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslate3D:
            a.Skip(TokenFilter.Of(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
            a.Skip(new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket });
            float a7 = b.Parse(a.Next()).Value();
            float a8 = b.Parse(a.Next()).Value();
            float a9 = b.Parse(a.Next()).Value();
            functions.Add(new Translate3DFunction(a7, a8, a9));
            break;
        // Rotate3d reads four values and passes them to Rotate3DFunction in the order they were
        // read.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotate3D:
            a.Skip(TokenFilter.Of(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
            a.Skip(new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket });
            float a10 = b.Parse(a.Next()).Value();
            float a11 = b.Parse(a.Next()).Value();
            float a12 = b.Parse(a.Next()).Value();
            float a13 = b.Parse(a.Next()).Value();
            functions.Add(new Rotate3DFunction(a10, a11, a12, a13));
            break;
        // Scale3d reads three values, in the same order as translate3d.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScale3D:
            a.Skip(TokenFilter.Of(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
            a.Skip(new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket });
            float a14 = b.Parse(a.Next()).Value();
            float a15 = b.Parse(a.Next()).Value();
            float a16 = b.Parse(a.Next()).Value();
            functions.Add(new Scale3DFunction(a14, a15, a16));
            break;
        // Matrix3d reads sixteen values one after another, a17 to a32, and passes them
        // positionally to Matrix3DFunction, so their order must match the order in the
        // declaration.
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionMatrix3D:
            a.Skip(TokenFilter.Of(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
            a.Skip(new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket });
            float a17 = b.Parse(a.Next()).Value();
            float a18 = b.Parse(a.Next()).Value();
            float a19 = b.Parse(a.Next()).Value();
            float a20 = b.Parse(a.Next()).Value();
            float a21 = b.Parse(a.Next()).Value();
            float a22 = b.Parse(a.Next()).Value();
            float a23 = b.Parse(a.Next()).Value();
            float a24 = b.Parse(a.Next()).Value();
            float a25 = b.Parse(a.Next()).Value();
            float a26 = b.Parse(a.Next()).Value();
            float a27 = b.Parse(a.Next()).Value();
            float a28 = b.Parse(a.Next()).Value();
            float a29 = b.Parse(a.Next()).Value();
            float a30 = b.Parse(a.Next()).Value();
            float a31 = b.Parse(a.Next()).Value();
            float a32 = b.Parse(a.Next()).Value();
            functions.Add(new Matrix3DFunction(a17, a18, a19, a20, a21, a22, a23, a24, a25, a26, a27, a28, a29, a30, a31, a32));
            break;
        // Kinds not listed add no function and raise no error, so such a token leaves the list
        // unchanged.
        default:
            break;
        }
    }

    /// <summary>
    /// The text comes from the list alone, so a leading none is not reproduced, and an empty list
    /// gives whatever ValueList3 prints when it is empty.
    /// </summary>
    protected override string BuildText() {
        return functions.ToString();
    }

    /// <summary>
    /// This gives the same empty state as a declaration of none on its own.
    /// </summary>
    public static TransformValue CreateEmpty() {
        return new TransformValue();
    }

    public ValueList3 Functions() {
        return functions;
    }
}
