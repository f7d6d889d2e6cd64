/*
 * Converts calibrated three-component RGB colors to display RGB. The dictionary constructor reads
 * WhitePoint, BlackPoint, Gamma and Matrix over identity defaults. It then builds AdaptationMatrix
 * from the dictionary white point and the white that MatrixHelper.RgbToXyz gives for 255,255,255,
 * and stores the adapted, sRGB-encoded white point in CombinedMatrix. ToRGB applies per-channel
 * gamma, Matrix, AdaptationMatrix and ToSrgb. It then rescales each channel against CombinedMatrix
 * and swaps the first and third values. MultiplyMatrices treats every 3x3 matrix as row-major and
 * multiplies a row vector by it.
 */
using System;
using System.Drawing.Imaging;
using LanvoDex.General.Render.Function;


namespace LanvoDex.General.Render.ColorSpace
{
    [Serializable]
    public class CalRGBColor : PDFColorSpace
    {
        /// <summary>
        /// These static 3x3 tables are row-major and are always the right-hand operand of
        /// MultiplyMatrices; the static constructor fills them.
        /// </summary>
        static readonly float[] RGB_TO_XYZ_LUV;

        static readonly float[] RGB_TO_XYZ_ADOBE;

        static readonly float[] XYZ_TO_RGB_SRGB;

        static readonly float[] XYZ_TO_RGB_PELLI;

        /// <summary>
        /// CombinedMatrix holds three encoded channel values, not a matrix: the dictionary white
        /// point passed through AdaptationMatrix and ToSrgb, which ToRGB uses to rescale each
        /// channel.
        /// </summary>
        internal float[] AdaptationMatrix;
        internal float[] CombinedMatrix;
        internal float[] WhitePoint;
        internal float[] FallbackRgb;
        internal float[] RgbMatrix;
        internal float[] GammaExponents;
        internal static PDFColorSpace DefaultRgb; // default instance


        #region "constructors"
        internal CalRGBColor(ContentStreamBase element)
        {
            ContentStreamBase obj;

            // Defaults are set before parsing and kept for any absent entry: white 1,1,1, fallback
            // 0,0,0, an identity Matrix and gamma 1 per channel.
            WhitePoint = new float[] {1.0f, 1.0f, 1.0f};
            FallbackRgb = new float[3];
            RgbMatrix = new float[] {1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f};
            GammaExponents = new float[] {1.0f, 1.0f, 1.0f};

            obj = MatrixHelper.GetEntry(element, "WhitePoint");
            if (obj is PdfItemHandle)
                obj = ((PdfItemHandle) obj).GetOrCreateObject();
            if (obj != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Each parsed entry must be an array with enough numbers; otherwise the as
                    // casts yield null and the access throws.
                    WhitePoint[i] = ((obj as PdfArray).GetItem(i) as PdfNumber).FloatValue();
                }
            }


            // The BlackPoint values become FallbackRgb, which ToRGB returns for input of the wrong
            // length.
            obj = MatrixHelper.GetEntry(element, "BlackPoint");
            if (obj is PdfItemHandle)
                obj = ((PdfItemHandle) obj).GetOrCreateObject();
            if (obj != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    FallbackRgb[i] = ((obj as PdfArray).GetItem(i) as PdfNumber).FloatValue();
                }
            }


            obj = MatrixHelper.GetEntry(element, "Gamma");
            if (obj is PdfItemHandle)
                obj = ((PdfItemHandle) obj).GetOrCreateObject();
            if (obj != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    GammaExponents[i] = ((obj as PdfArray).GetItem(i) as PdfNumber).FloatValue();
                }
            }


            // Matrix needs at least nine numbers. Element i is row i/3, column i%3, so the first
            // three values are the row that multiplies X in ToRGB.
            obj = MatrixHelper.GetEntry(element, "Matrix");
            if (obj is PdfItemHandle)
                obj = ((PdfItemHandle) obj).GetOrCreateObject();
            if (obj != null)
            {
                for (int i = 0; i < 9; i++)
                {
                    RgbMatrix[i] = ((obj as PdfArray).GetItem(i) as PdfNumber).FloatValue();
                }
            }

            // Both white points are multiplied by RGB_TO_XYZ_LUV to give three responses each.
            float [] white = MatrixHelper.RgbToXyz( new float [] { 255f, 255f, 255f } );
            float [] sourceCone = MultiplyMatrices( WhitePoint, RGB_TO_XYZ_LUV, 3 );
            float [] targetCone = MultiplyMatrices( white, RGB_TO_XYZ_LUV, 3 );

            // The new array is zero-filled, so setting only indices 0, 4 and 8 makes a diagonal of
            // target-to-source ratios; a zero source response gives an infinite or NaN ratio.
            AdaptationMatrix = new float [9];
            AdaptationMatrix[0] = targetCone[0] / sourceCone[0];
            AdaptationMatrix[4] = targetCone[1] / sourceCone[1];
            AdaptationMatrix[8] = targetCone[2] / sourceCone[2];

            // Order matters because the left operand acts first on a row vector: RGB_TO_XYZ_LUV,
            // then the diagonal, then RGB_TO_XYZ_ADOBE.
            AdaptationMatrix = MultiplyMatrices( RGB_TO_XYZ_LUV, AdaptationMatrix, 3 );
            AdaptationMatrix = MultiplyMatrices( AdaptationMatrix, RGB_TO_XYZ_ADOBE, 3 );

            CombinedMatrix = MultiplyMatrices( WhitePoint, AdaptationMatrix, 3 );
            CombinedMatrix = ToSrgb( CombinedMatrix );
        }
        #endregion


        #region"Initialize the LuminST as new color space."

        public override int NumComponents
        {
            get { return 3; }
        }

        public override float[] ToRGB(float[] comp)
        {
            // Any other length returns the FallbackRgb array itself, so a caller that writes into
            // it changes the field.
            if (comp.Length == 3)
            {
                float [] rgb; // rgb values
                float [] XYZ;
                float X, Y, Z;

                X = Convert.ToSingle( Math.Pow( comp[0], GammaExponents[0] ) );
                Y = Convert.ToSingle( Math.Pow( comp[1], GammaExponents[1] ) );
                Z = Convert.ToSingle( Math.Pow( comp[2], GammaExponents[2] ) );

                XYZ = new float [] 
                { 
                    ( RgbMatrix[0] * X ) + ( RgbMatrix[3] * Y ) + ( RgbMatrix[6] * Z ),
                    ( RgbMatrix[1] * X ) + ( RgbMatrix[4] * Y ) + ( RgbMatrix[7] * Z ),
                    ( RgbMatrix[2] * X ) + ( RgbMatrix[5] * Y ) + ( RgbMatrix[8] * Z )
                };

                XYZ = MultiplyMatrices( XYZ, AdaptationMatrix, 3 );

                rgb = ToSrgb( XYZ );

                for ( int i = 0; i < rgb.Length; i++ )
                {
                    // Each channel goes to FunctionType0.Interpolate with the white's encoded
                    // channel value as the upper input bound and 0 to 1 as the output bounds; any
                    // result above 1 is then clamped.
                    rgb[i] = FunctionType0.Interpolate( rgb[i], 0f, CombinedMatrix[i], 0f, 1f );
                    if ( rgb[i] > 1 )
                        rgb[i] = 1f;
                }

                // This always runs here, because rgb has three entries; it swaps the first and
                // third values that ToSrgb produced.
                if ( rgb.Length == 3 )
                {
                    float tmp;

                    tmp = rgb[2];
                    rgb[2]=rgb[0];
                    rgb[0] = tmp;
                }

                return rgb;
            }
            return FallbackRgb;
        }

        float [] ToSrgb( float [] xyz )
        {
            // The row vector times XYZ_TO_RGB_SRGB gives linear values, which are clamped to 0..1
            // before encoding.
            float [] rgb = MultiplyMatrices( xyz, XYZ_TO_RGB_SRGB, 3 );
            for ( int i = 0; i < rgb.Length; i++ )
            {
                if ( rgb[i] < 0 )
                    rgb[i] = 0f;
                else if ( rgb[i] > 1 )
                    rgb[i] = 1f;

                // Values below 0.003928 are scaled by 12.92; the others become 1.055·v^(1/2.4) −
                // 0.055. So 1 maps to 1 and 0.5 maps to about 0.735.
                if ( rgb[i] < 0.003928 )
                    rgb[i] *= 12.92f;
                else
                    rgb[i] = (float) ( Math.Pow( rgb[i], 0.4166666666666667 ) * 1.055 - 0.055 );
            }
            return rgb;
        }

        public float[] FromRGB(float[] rgbvalue)
        {
            return new float[3];
        }

        public float[] FromCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        public override ColorSpaceType ColorSpace
        {
            get
            {
                return ColorSpaceType.RGB;
            }
        }

        #endregion

        #region"Private functions"


        public float[] ToCIEXYZ(float[] colorvalue)
        {
            return new float[3];
        }

        /// <summary>
        /// Multiplies a (rows×dimen) by b (dimen×cols), both row-major, summing into a zero-filled
        /// result. A 3-element vector times a 9-element matrix with dimen 3 gives rows 1 and cols
        /// 3, so three values. Integer division drops any extra elements.
        /// </summary>
        internal float[] MultiplyMatrices(float[] a, float[] b, int dimen)
        {
            int cols = b.Length / dimen;
            int rows = a.Length / dimen;
            float[] c = new float[rows * cols];

            for (int i = 0; i < rows; i++)
            {
                for (int j = 0; j < cols; j++)
                {
                    for (int k = 0; k < dimen; k++)
                    {
                        c[i * cols + j] += a[i * dimen + k] * b[k * cols + j];
                    }
                }
            }
            return c;
        }
        #endregion


   static CalRGBColor()
        {
            RGB_TO_XYZ_LUV = new float[]
                                {
                                    0.40024f, -0.2263f, 0f,
                                    0.7076f, 1.16532f, 0f,
                                    -0.08081f, 0.0457f, 0.91822f
                                };
            RGB_TO_XYZ_ADOBE = new float[]
                                {
                                    1.859936f, 0.361191f, 0f,
                                    -1.129382f, 0.638812f, 0f,
                                    0.219897f, -0.000006f, 1.089064f
                                };
            XYZ_TO_RGB_SRGB = new float[]
                                {
                                    3.24071f, -0.969258f, 0.0556352f,
                                    -1.53726f, 1.87599f, -0.203996f,
                                    -0.498571f, 0.0415557f, 1.05707f
                                };
            XYZ_TO_RGB_PELLI = new float[]
                                {
                                    2.04148f, -0.969258f, 0.0134455f,
                                    -0.564977f, 1.87599f, -0.118373f,
                                    -0.344713f, 0.0415557f, 1.01527f
                                };
            DefaultRgb = new PDFColorSpace(ColorSpaceType.RGB);
        }
    }
}
