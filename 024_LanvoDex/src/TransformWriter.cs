/*
 * Turns one transform function token into a typed transform value and adds it to the npp sink,
 * which ToText renders and GetWriter hands out. ReadFunction tokenizes the function's content with
 * NumberType.Number, reads each argument as a float through a NumberParser, and picks the value
 * type from the function's token type. Arguments are read in the order they are written, so their
 * positions map straight onto constructor parameters. Each ReadFunction call adds to npp after the
 * previous ones; nothing here clears it.
 */
using System;

using LanvoDex.General.Paper.Css.Parser;

partial class TransformWriter : ComponentValue
{
    /// <summary>
    /// Each branch reads only as many arguments as its value type takes and returns right after
    /// adding that value to npp.
    /// </summary>
    private void ReadFunction(ComponentValue2 function)
    {
        // Arguments come from the function's own content via wiq(), tokenized as numbers, and each
        // is converted by a NumberParser created for this call.
        CssTokenizer tokens = TokenStreamFactory.iic(function.wiq(), TokenStreamFactory.NumberType.Number);
        NumberReaderBase<CssAngle> reader = new NumberParser(true);
        switch (function.wit())
        {
            case TokenType.KeywordFunctionMatrix:
            {
                // Six values in written order: arguments 1, 0, 0, 1, 10, 20 give a=1, b=0, c=0,
                // d=1, e=10, f=20.
                float a = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float b = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float c = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float d = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float e = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float f = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                npp.upq(new MatrixValue(a, b, c, d, e, f));
                return;
            }
            case TokenType.KeywordFunctionTranslate:
            {
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                // The second argument is optional. When MoveNext finds another token, its value
                // from __nd4735e3a265e16eee03f5971() becomes the second part; otherwise the
                // single-value constructor is used, so one argument 5 gives TranslatePairValue(5).
                if (tokens.MoveNext())
                {
                    npp.upq(new TranslatePairValue(x, reader.__n5feceb66ffc86f38d952786c(tokens.__nd4735e3a265e16eee03f5971()).iwo()));
                }
                else
                {
                    npp.upq(new TranslatePairValue(x));
                }
                return;
            }
            case TokenType.KeywordFunctionTranslateX:
                // Single-axis functions read exactly one argument.
                npp.upq(new TranslateXValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionTranslateY:
                npp.upq(new TranslateYValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionTranslateZ:
                npp.upq(new TranslateZValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionRotate:
                // Angle functions go through the same NumberReaderBase<CssAngle> reader and keep
                // only the float from iwo().
                npp.upq(new RotateValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionRotateX:
                npp.upq(new RotateXValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionRotateY:
                npp.upq(new RotateYValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionRotateZ:
                npp.upq(new RotateZValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionScale:
            {
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                // Same optional second value as translate: one argument 2 gives ScalePairValue(2),
                // two arguments give ScalePairValue(x, y).
                if (tokens.MoveNext())
                {
                    npp.upq(new ScalePairValue(x, reader.__n5feceb66ffc86f38d952786c(tokens.__nd4735e3a265e16eee03f5971()).iwo()));
                }
                else
                {
                    npp.upq(new ScalePairValue(x));
                }
                return;
            }
            case TokenType.KeywordFunctionScaleX:
                npp.upq(new ScaleXValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionScaleY:
                npp.upq(new ScaleYValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionScaleZ:
                npp.upq(new ScaleZValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionSkew:
            {
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                // Skew follows the same one-or-two argument rule.
                if (tokens.MoveNext())
                {
                    npp.upq(new SkewPairValue(x, reader.__n5feceb66ffc86f38d952786c(tokens.__nd4735e3a265e16eee03f5971()).iwo()));
                }
                else
                {
                    npp.upq(new SkewPairValue(x));
                }
                return;
            }
            case TokenType.KeywordFunctionSkewX:
                npp.upq(new SkewXValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionSkewY:
                npp.upq(new SkewYValue(reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo()));
                return;
            case TokenType.KeywordFunctionTranslate3D:
            {
                // Unlike the 2D forms, each 3D form calls wii twice with the left round bracket
                // type before any number is read. The first call passes a token from
                // TokenFactory.alsv and the second passes a type array.
                tokens.wii(TokenFactory.alsv(TokenType.LeftRoundBracket));
                tokens.wii(new TokenType[] { TokenType.LeftRoundBracket });
                // Three coordinates follow in written order, x then y then z.
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float y = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float z = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                npp.upq(new Translate3DValue(x, y, z));
                return;
            }
            case TokenType.KeywordFunctionRotate3D:
            {
                tokens.wii(TokenFactory.alsv(TokenType.LeftRoundBracket));
                tokens.wii(new TokenType[] { TokenType.LeftRoundBracket });
                // Four values: the axis x, y, z and then the angle, e.g. arguments 0, 0, 1, 45
                // give axis (0, 0, 1) and angle 45.
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float y = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float z = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float angle = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                npp.upq(new Rotate3DValue(x, y, z, angle));
                return;
            }
            case TokenType.KeywordFunctionScale3D:
            {
                // Same bracket calls and three-value read as the translate3d branch.
                tokens.wii(TokenFactory.alsv(TokenType.LeftRoundBracket));
                tokens.wii(new TokenType[] { TokenType.LeftRoundBracket });
                float x = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float y = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float z = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                npp.upq(new Scale3DValue(x, y, z));
                return;
            }
            case TokenType.KeywordFunctionMatrix3D:
            {
                tokens.wii(TokenFactory.alsv(TokenType.LeftRoundBracket));
                tokens.wii(new TokenType[] { TokenType.LeftRoundBracket });
                // Sixteen values read row by row, m11 to m14 first, and passed to Matrix3DValue in
                // the same order.
                float m11 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m12 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m13 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m14 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m21 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m22 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m23 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m24 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m31 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m32 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m33 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m34 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m41 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m42 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m43 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                float m44 = reader.__n5feceb66ffc86f38d952786c(tokens.wii()).iwo();
                npp.upq(new Matrix3DValue(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44));
                return;
            }
            // Function types not listed add nothing to npp and return without an error.
            default:
                return;
        }
    }

    /// <summary>
    /// The text is whatever npp.ToString() gives, so it reflects every value ReadFunction has
    /// added.
    /// </summary>
    protected override String ToText()
    {
        return npp.ToString();
    }

    /// <summary>
    /// Each call makes a new instance; no setup beyond the constructor happens here.
    /// </summary>
    public static TransformWriter Create()
    {
        return new TransformWriter();
    }

    /// <summary>
    /// Returns the same npp that ReadFunction adds to and ToText renders.
    /// </summary>
    public TransformFunctionSink GetWriter()
    {
        return npp;
    }
}
