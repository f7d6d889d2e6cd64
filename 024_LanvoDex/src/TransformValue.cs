internal partial class TransformValue : CssValueBase
{
    /// <summary>
    /// Reads one transform function token and hands the matching function object to olo.wom. The
    /// function's inner tokens, from ykx(), are run through a number pattern. Each argument is
    /// taken in turn from that sequence, converted by the reader and reduced to a float with jkr(),
    /// so the order of values in the source decides which constructor parameter each fills. A token
    /// type not listed in the switch passes nothing to olo, and the method simply returns.
    /// </summary>
    private void ParseFunction(ComponentValue2 function) {
        // This sequence is the single cursor that every case below advances; it is built with
        // NumberType.Number.
        TokenSequence tokens = TokenPatterns.CreateNumberPattern(function.ykx(), TokenPatterns.NumberType.Number);
        // One reader, constructed with the flag true, converts every argument of this call.
        ILengthConverter<CssLength> reader = new ExpressionReader(true);
        switch (function.yla()) {
            // matrix reads six values in order; e.g. matrix(1, 0, 0, 1, 10, 20) gives a=1, b=0,
            // c=0, d=1, e=10, f=20.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionMatrix: {
                float a = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float b = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float c = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float d = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float e = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float f = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                olo.wom(new MatrixFunction(a, b, c, d, e, f));
                return;
            }
            // translate reads one value, then reads a second only when MoveNext() finds another
            // token, picking the one- or two-argument constructor. E.g. translate(5) gives just
            // x=5, and translate(5, 7) gives x=5 and 7. After MoveNext the second value comes from
            // __n4e07408562bedb8b60ce05c1() rather than ykp().
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslate: {
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                if (tokens.MoveNext()) {
                    olo.wom(new TranslateFunction(x, reader.__n5feceb66ffc86f38d952786c(tokens.__n4e07408562bedb8b60ce05c1()).jkr()));
                } else {
                    olo.wom(new TranslateFunction(x));
                }
                return;
            }
            // Each single-axis form in this switch, translateX through skewY, and plain rotate
            // reads one value; this method reads no token after it.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateX:
                olo.wom(new TranslateXFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateY:
                olo.wom(new TranslateYFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateZ:
                olo.wom(new TranslateZFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotate:
                olo.wom(new RotateFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateX:
                olo.wom(new RotateXFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateY:
                olo.wom(new RotateYFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateZ:
                olo.wom(new RotateZFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            // scale follows the same one-or-two-value rule as translate, e.g. scale(2) gives x=2
            // alone and scale(2, 3) gives x=2 and 3.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScale: {
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                if (tokens.MoveNext()) {
                    olo.wom(new ScaleFunction(x, reader.__n5feceb66ffc86f38d952786c(tokens.__n4e07408562bedb8b60ce05c1()).jkr()));
                } else {
                    olo.wom(new ScaleFunction(x));
                }
                return;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleX:
                olo.wom(new ScaleXFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleY:
                olo.wom(new ScaleYFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleZ:
                olo.wom(new ScaleZFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            // skew uses that one-or-two-value rule as well.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkew: {
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                if (tokens.MoveNext()) {
                    olo.wom(new SkewFunction(x, reader.__n5feceb66ffc86f38d952786c(tokens.__n4e07408562bedb8b60ce05c1()).jkr()));
                } else {
                    olo.wom(new SkewFunction(x));
                }
                return;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkewX:
                olo.wom(new SkewXFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkewY:
                olo.wom(new SkewYFunction(reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr()));
                return;
            // translate3d, rotate3d, scale3d and matrix3d read three, four, three and sixteen
            // values respectively.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslate3D: {
                tokens.ykp(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
                tokens.ykp(new LanvoDex.General.Paper.Css.Parser.TokenType[] {LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket});
                // Three values follow, taken as x, y and z in that order.
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float y = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float z = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                olo.wom(new Translate3DFunction(x, y, z));
                return;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotate3D: {
                tokens.ykp(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
                tokens.ykp(new LanvoDex.General.Paper.Css.Parser.TokenType[] {LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket});
                // The first three values fill x, y and z and the fourth fills angle, so
                // rotate3d(0, 0, 1, 45) gives z=1 and angle=45.
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float y = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float z = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float angle = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                olo.wom(new Rotate3DFunction(x, y, z, angle));
                return;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScale3D: {
                tokens.ykp(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
                tokens.ykp(new LanvoDex.General.Paper.Css.Parser.TokenType[] {LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket});
                // Three values, filled as x, y and z.
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float y = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float z = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                olo.wom(new Scale3DFunction(x, y, z));
                return;
            }
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionMatrix3D: {
                tokens.ykp(TokenMatcher.GetMatcher(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
                tokens.ykp(new LanvoDex.General.Paper.Css.Parser.TokenType[] {LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket});
                // Sixteen values are read into a1 through d4, four per group, so the n-th value
                // lands in group (n-1)/4+1 at position (n-1)%4 of a, b, c, d. E.g. for the 6th
                // value, 5/4+1=2 and 5%4=1, which is b2.
                float a1 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float b1 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float c1 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float d1 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float a2 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float b2 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float c2 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float d2 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float a3 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float b3 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float c3 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float d3 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float a4 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float b4 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float c4 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                float d4 = reader.__n5feceb66ffc86f38d952786c(tokens.ykp()).jkr();
                // The constructor receives the sixteen values in the order they were read.
                olo.wom(new Matrix3DFunction(a1, b1, c1, d1, a2, b2, c2, d2, a3, b3, c3, d3, a4, b4, c4, d4));
                return;
            }
        }
    }

    /// <summary>
    /// The text is olo's ToString(), so it reflects whatever functions have been passed to olo.wom.
    /// </summary>
    protected override string DescribeValue() {
        return olo.ToString();
    }

    /// <summary>
    /// The default is a blank instance; no function is parsed into it here.
    /// </summary>
    public static TransformValue CreateDefault() {
        return new TransformValue();
    }

    /// <summary>
    /// Gives out the same olo that ParseFunction feeds through wom.
    /// </summary>
    public TransformBuilder GetBuilder() {
        return olo;
    }
}
