    /// <summary>
    /// Turns one transform function token into a function object and hands it to non.umr on the
    /// ParserContext held in non, which RenderText and GetContext both expose. ParseFunction
    /// re-tokenizes the token's inner text with FontFamilyParser.ihk and picks a branch by token
    /// type. It reads that function's arguments in order through one CssLengthParser and keeps only
    /// each argument's numeric value. Rendering is non.ToString(), so the output reflects whatever
    /// functions were handed to non.umr before the call.
    /// </summary>
    internal class TransformProperty : CssValueNode
    {
        /// <summary>
        /// Each branch reads its arguments strictly left to right, one tokenizer call per argument,
        /// so the read order matches the function's argument order. A token type with no case here
        /// falls out of the switch without calling non.umr.
        /// </summary>
        private void ParseFunction(CssToken token)
        {
            // The tokenizer works on token.Value in FontFamilyParser.NumberType.Number mode, and
            // every argument read in the branches below comes from it.
            CssTokenizer tokenizer = FontFamilyParser.ihk(token.Value, FontFamilyParser.NumberType.Number);
            // One parser, created with true, is shared by every argument of every branch. Each
            // parsed result is reduced to NumericValue(), so a unit such as deg or px is not
            // carried into the function objects.
            ValueParser<CssLength2> lengthParser = new CssLengthParser(true);
            // The branch is chosen by token.Type, not by reading the function name from the text
            // again.
            switch (token.Type)
            {
                // matrix takes exactly six values in order a, b, c, d, e, f; each call to Next()
                // consumes the next argument.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionMatrix:
                {
                    float a = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    float b = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    float c = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    float d = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    float e = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    float f = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();

                    non.umr(new MatrixFunction(a, b, c, d, e, f));
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslate:
                {
                    float translateX = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    // After the required first argument, MoveNext decides the form. translate(5)
                    // yields TranslateFunction(5), and translate(5, 8) yields TranslateFunction(5,
                    // 8), with the second value read through __n4e07408562bedb8b60ce05c1 rather
                    // than Next.
                    if (tokenizer.MoveNext())
                    {
                        non.umr(new TranslateFunction(translateX, lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.__n4e07408562bedb8b60ce05c1()).NumericValue()));
                    }
                    else
                    {
                        non.umr(new TranslateFunction(translateX));
                    }
                    break;
                }
                // Single-argument functions such as this one read exactly one value with Next and
                // build their object directly.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleZ:
                {
                    non.umr(new ScaleZFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotate3D:
                {
                    // The rotate3d, scale3d, matrix3d and translate3d branches each call wer twice
                    // before reading any argument. The first call takes the TokenPattern for
                    // LeftRoundBracket and the second a one-element type array of the same kind.
                    // The one- and two-argument branches skip these calls.
                    tokenizer.wer(TokenPattern.GetOrCreate(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
                    tokenizer.wer(new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket });

                    // Four values are read in the order x, y, z, angle. The angle goes through the
                    // same parser as the axis values, so only its number reaches Rotate3DFunction.
                    var x = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var y = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var z = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var angle = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();

                    non.umr(new Rotate3DFunction(x, y, z, angle));
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScale:
                {
                    float scaleX = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    // Same one-or-two argument rule as translate: scale(2) gives ScaleFunction(2),
                    // and scale(2, 3) gives ScaleFunction(2, 3).
                    if (tokenizer.MoveNext())
                    {
                        non.umr(new ScaleFunction(scaleX, lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.__n4e07408562bedb8b60ce05c1()).NumericValue()));
                    }
                    else
                    {
                        non.umr(new ScaleFunction(scaleX));
                    }
                    break;
                }
                // Each single-argument branch consumes one token with Next, and any further
                // argument left in the tokenizer is not read by this method.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateY:
                    {
                        non.umr(new TranslateYFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                        break;
                    }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkewY:
                    {
                        non.umr(new SkewYFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                        break;
                    }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScale3D:
                {
                    // The same two wer calls as in rotate3d come before the x, y, z reads.
                    tokenizer.wer(TokenPattern.GetOrCreate(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
                    tokenizer.wer(new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket });

                    var x = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var y = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var z = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();

                    non.umr(new Scale3DFunction(x, y, z));
                    break;
                }
                // rotateX, rotateY, rotateZ and rotate each take one value, and like every branch
                // here they keep only its number.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateX:
                    {
                        non.umr(new RotateXFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                        break;
                    }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleX:
                {
                    non.umr(new ScaleXFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionScaleY:
                {
                    non.umr(new ScaleYFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateZ:
                    {
                        non.umr(new RotateZFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                        break;
                    }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotateY:
                    {
                        non.umr(new RotateYFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                        break;
                    }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateZ:
                    {
                        non.umr(new TranslateZFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                        break;
                    }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionMatrix3D:
                {
                    tokenizer.wer(TokenPattern.GetOrCreate(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
                    tokenizer.wer(new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket });

                    // Sixteen values are read row by row, m11 to m14 first and m41 to m44 last,
                    // and passed to Matrix3DFunction in that same order.
                    var m11 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m12 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m13 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m14 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m21 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m22 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m23 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m24 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m31 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m32 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m33 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m34 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m41 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m42 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m43 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var m44 = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();

                    non.umr(new Matrix3DFunction(m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42,
                        m43, m44));
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslateX:
                {
                    non.umr(new TranslateXFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionRotate:
                {
                    non.umr(new RotateFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkewX:
                    {
                        non.umr(new SkewXFunction(lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue()));
                        break;
                    }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionSkew:
                {
                    float skewX = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    // skew has the same optional second argument as translate and scale. With no
                    // further argument, only skewX is passed to SkewFunction.
                    if (tokenizer.MoveNext())
                    {
                        non.umr(new SkewFunction(skewX, lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.__n4e07408562bedb8b60ce05c1()).NumericValue()));
                    }
                    else
                    {
                        non.umr(new SkewFunction(skewX));
                    }
                    break;
                }
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFunctionTranslate3D:
                {
                    // As in the other three-dimensional branches, wer is called twice before the
                    // x, y, z reads.
                    tokenizer.wer(TokenPattern.GetOrCreate(LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket));
                    tokenizer.wer(new LanvoDex.General.Paper.Css.Parser.TokenType[] { LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket });

                    var x = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var y = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();
                    var z = lengthParser.__n5feceb66ffc86f38d952786c(tokenizer.Next()).NumericValue();

                    non.umr(new Translate3DFunction(x, y, z));
                    break;
                }
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        protected override string RenderText()
        {
            // The text comes entirely from non.ToString(), and nothing in this class formats it.
            return non.ToString();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static TransformProperty CreateDefault()
        {
            // Returns a fresh instance without calling ParseFunction, so this object has passed
            // nothing to non.umr.
            return new TransformProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ParserContext GetContext()
        {
            // Returns the non field, which ParseFunction passes functions to and RenderText turns
            // into text.
            return non;
        }
    }
