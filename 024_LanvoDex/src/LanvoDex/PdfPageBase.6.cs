/*
 * Turns PDF content-stream operand strings into page rendering state: transformation matrices, the
 * text matrix and its position, leading and spacing values, and fill colours converted to RGB.
 * Matrix operands arrive as six strings a to f. Before they are combined with the existing
 * transform, b, c and f are negated, which matches conjugating the matrix by a y-axis flip. The
 * text methods share currentMatrix, lineWidth and leadingValue, so MoveTextPosition relies on a
 * text matrix having been set first. A helper bubble-sorts a float list while tracking the
 * original indices.
 */
namespace LanvoDex
{
    /// <summary>
    /// this class represents the base definition of a PDF page.
    /// </summary>
    public abstract partial class PdfPageBase : IAutomaticFieldCollection
    {
        /// <summary>
        /// The six operands are parsed with the current culture before the try block, so a short or
        /// malformed operand array throws out of this method instead of being caught below.
        /// </summary>
        private void ApplyCtm(string[] operands)
        {
            float a = System.Single.Parse(operands[0]);
            float b = System.Single.Parse(operands[1]);
            float c = System.Single.Parse(operands[2]);
            float d = System.Single.Parse(operands[3]);
            float e = System.Single.Parse(operands[4]);
            float f = System.Single.Parse(operands[5]);

            try
            {
                isInitialized = false;

                // isInitialized becomes true only for matrices shaped like 0 b c 0 with b >= 0 and
                // c < 0, such as 0 1 -1 0. When b and c are not exactly 1 and -1, the translation
                // is shifted: b=2, c=-2, e=10, f=5 gives e=8, f=7.
                if (b * c < 0)
                {
                    if (a == 0 & d == 0 && b >= 0 && c < 0)
                    {
                        isInitialized = true;

                        if (b != 1 || c != -1)
                        {
                            e += c;
                            f += b;
                        }
                    }
                }

                // Together with the -f passed below, the PDF matrix [a b c d e f] is used as [a -b
                // -c d e -f].
                b = -b;
                c = -c;

                // inverseTransform starts out as a translation by the canvas height, so the first
                // concatenation without graphics builds on that offset.
                if (inverseTransform == null)
                {
                    inverseTransform = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, 0f, Canvas.Size.Height);
                }

                if (PageGraphics != null)
                {
                    // The new matrix is combined with the current graphics transform, and
                    // inverseTransform is set to the result so that both stay in step.
                    PageGraphics.Transform = MultiplyMatrices2(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, -f), PageGraphics.Transform);
                    inverseTransform = PageGraphics.Transform;
                }
                else
                    inverseTransform = MultiplyMatrices2(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, -f), inverseTransform);
            }
            catch { }
        }

        /// <summary>
        /// The passed matrix object itself becomes currentMatrix. MoveTextPosition passes
        /// currentMatrix back after translating it in place, and each call resets lineWidth.
        /// </summary>
        private void SetTextMatrix(System.Drawing.Drawing2D.Matrix matrix)
        {
            currentMatrix = matrix;
            lineWidth = 0f;
            isHidden = true;
        }

        /// <summary>
        /// If parsing fails or an operand is missing, the exception is swallowed and the previous
        /// text matrix is kept.
        /// </summary>
        private void SetTextMatrixFromOperands(string[] operands)
        {
            try
            {
                this.SetTextMatrix(new System.Drawing.Drawing2D.Matrix(System.Single.Parse(operands[0]), System.Single.Parse(operands[1]), System.Single.Parse(operands[2]), System.Single.Parse(operands[3]), System.Single.Parse(operands[4]), System.Single.Parse(operands[5])));
            }
            catch { }
        }

        #region Instance Properties

        /// <summary>
        /// Gets or sets the text leading.
        /// </summary>
        public float TextLeading
        {
            get { return leadingValue; }
            set { leadingValue = value; }
        }

        #endregion

        /// <summary>
        /// Matrix.Translate prepends by default, so the offset is applied in text space. With
        /// setLeading, the leading becomes the negated y offset: ty=-12 gives a leading of 12.
        /// currentMatrix must already be set.
        /// </summary>
        private void MoveTextPosition(string[] operands, bool setLeading)
        {
            float a = float.Parse(operands[0]);
            float c = float.Parse(operands[1]);
            if (setLeading)
            {
                TextLeading = 0f - c;
            }
            lineWidth = 0f;
            currentMatrix.Translate(a, c);
            this.SetTextMatrix(currentMatrix);
        }

        /// <summary>
        /// Moves the text position vertically by the negated leading without changing the leading.
        /// With a leading of 12, the second operand is "-12". It is written with ToString and read
        /// back with float.Parse under the same culture.
        /// </summary>
        private void SetNegativeLeading()
        {
            string[] operands = new string[2];
            operands[0] = LanvoDex.Actions.PdfNamedAction.DecodeString("", 15);
            float c = -TextLeading;
            operands[1] = c.ToString();
            MoveTextPosition(operands, false);
        }

        private void SetWordSpacing(string[] operands)
        {
            baseline = float.Parse(operands[0]);
        }

        private void SetCharSpacing(string[] operands)
        {
            charSpacing = float.Parse(operands[0]);
        }

        /// <summary>
        /// Without PageGraphics, the values are folded into inverseTransform. With PageGraphics,
        /// the concatenation is skipped when a and b are both zero, but inverseTransform is still
        /// resynced to the graphics transform.
        /// </summary>
        private void ConcatenateMatrixValues(float a, float b, float c, float d, float e, float f)
        {
            if (PageGraphics == null)
            {
                inverseTransform = MultiplyMatrices(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, -f), inverseTransform);
                return;
            }
            if (a != 0f || b != 0f)
            {
                PageGraphics.Transform = MultiplyMatrices(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, -f), PageGraphics.Transform);
            }
            inverseTransform = PageGraphics.Transform;
        }

        /// <summary>
        /// Excutes the concatenation
        /// </summary>
        private System.Drawing.Drawing2D.Matrix MultiplyMatrices(System.Drawing.Drawing2D.Matrix first, System.Drawing.Drawing2D.Matrix second)
        {
            // Negates the off-diagonal terms of first and then forms the affine product
            // first×second in row-vector form. The ternaries only avoid producing -0. The offsets
            // are first's offsets passed through second's linear part plus second's offsets:
            // identity matrices with offsets (5,0) and (0,10) give (5,10).
            float softMaskType = first.Elements[1] != 0f ? -first.Elements[1] : first.Elements[1];
            float d = first.Elements[2] != 0f ? -first.Elements[2] : first.Elements[2];
            float secondM12 = second.Elements[1];
            float secondM21 = second.Elements[2];
            return new System.Drawing.Drawing2D.Matrix(
                first.Elements[0] * second.Elements[0] + softMaskType * secondM21,
                first.Elements[0] * secondM12 + softMaskType * second.Elements[3],
                d * second.Elements[0] + first.Elements[3] * secondM21,
                d * secondM12 + first.Elements[3] * second.Elements[3],
                first.OffsetX * second.Elements[0] + first.OffsetY * secondM21 + second.OffsetX,
                first.OffsetX * secondM12 + first.OffsetY * second.Elements[3] + second.OffsetY);
        }

        /// <summary>
        /// The colour-space name has the decoded string removed before lookup in the page
        /// resources. Any exception yields null, which sends SetColorOperands down its path for a
        /// missing colour space.
        /// </summary>
        private LanvoDex.General.Render.ColorSpace.PDFColorSpace ParseColorSpace(string[] operands)
        {
            string className;
            LanvoDex.General.Render.ColorSpace.PDFColorSpace resultColorSpace;
            className = operands[0];
            className = className.Replace(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1), string.Empty);
            resultColorSpace = null;
            try
            {
                resultColorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.Create(new PdfName(className), (PdfDictionary)RenderPage.ᜅ().GetResources(), pageResources2, pageResources2);
            }
            catch (System.Exception)
            {
            }

            return resultColorSpace;
        }

        private void SetColorOperands(string[] operands, string colorOperator, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace)
        {
            bool flag = false;

            // For an RGB space, any operand count other than 3 or 4 leaves the colour unchanged.
            if (operands.Length != 3 && operands.Length != 4 && colorSpace != null && colorSpace.SpaceKind == LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB)
            {
                return;
            }

            float[] components = new float[3];

            // Without a colour space, a first character that matches the decoded string gives
            // white. Otherwise the first operand is used as a gray level for all three channels.
            if (colorSpace == null)
            {
                string str = string.Join("", operands);
                if (str.Substring(0, 1) == LanvoDex.Actions.PdfNamedAction.DecodeString("", 14))
                {
                    components = new float[3] { 1f, 1f, 1f };
                }
                else
                {
                    float[] componentValue = new float[operands.Length];
                    for (int i = 0; i < operands.Length; i++)
                    {
                        float.TryParse(operands[i], out componentValue[i]);
                    }
                    components = new float[3] { componentValue[0], componentValue[0], componentValue[0] };
                }
                SetColorComponents(colorOperator, components);
                return;
            }

            // Operands are parsed with the invariant culture here. The caller's culture is
            // restored before the final colour call.
            System.Globalization.CultureInfo tmpCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            float[] componentValues = new float[operands.Length];
            for (int componentNum = 0; componentNum < operands.Length; componentNum++)
            {
                float.TryParse(operands[componentNum], out componentValues[componentNum]);
            }

            if (colorSpace.ColorSpace != LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB)
            {
                components = colorSpace.ToRGB(componentValues);
            }
            else if (componentValues.Length == 1 || colorSpace is LanvoDex.General.Render.ColorSpace.CalRGBColor || colorSpace.NumComponents == 2 || colorSpace.NumComponents == 4)
            {
                components = colorSpace.ToRGB(componentValues);
            }
            else
            {
                // Stored in reverse order because SetColorComponents reads index 2 as red:
                // operands "1 0 0" give {0,0,1} and a red of 255.
                components[2] = componentValues[0];
                components[1] = componentValues[1];
                components[0] = componentValues[2];
            }

            // A four-operand list ending in a name is applied before the culture is restored, and
            // the flag stops the second call. Either way, SetColorComponents runs exactly once.
            if (operands != null && operands.Length == 4 && operands[3][0] == '/')
            {
                SetColorComponents(colorOperator, components);
                flag = true;
            }

            System.Threading.Thread.CurrentThread.CurrentCulture = tmpCulture;

            if (!flag)
            {
                SetColorComponents(colorOperator, components);
            }
        }

        private void SetColorComponents(string colorDataString, float[] component)
        {
            // Values above 1 are taken as already on the 0–255 scale, and values up to 1 are
            // scaled: 0.5 becomes 127.5, and the byte cast gives 127.
            float r = component[2] > 1f ? component[2] : component[2] * 255f;
            float g = component[1] > 1f ? component[1] : component[1] * 255f;
            float b = component[0] > 1f ? component[0] : component[0] * 255f;

            // Only the operator that matches this decoded string changes the colour. Any other
            // operator is ignored.
            if (colorDataString == LanvoDex.Actions.PdfNamedAction.DecodeString("", 3))
            {
                GraphicObject.ᜀ(System.Drawing.Color.FromArgb(255, (byte)r, (byte)g, (byte)b));
            }
        }

        /// <summary>
        /// Sorts the list in place in ascending order and returns the original indices in sorted
        /// order: [3,1,2] becomes [1,2,3] and returns [1,2,0]. The strict comparison keeps equal
        /// values in their original order, and an empty list gives an empty array.
        /// </summary>
        private int[] SortWithIndices(System.Collections.Generic.List<float> sortArray)
        {
            int[] sortIndex = new int[sortArray.Count];
            float temp;
            int temp2;

            for (int i = 0; i < sortArray.Count; i++)
            {
                sortIndex[i] = i;
            }

            for (int i = 0; i < sortArray.Count; i++)
            {
                for (int j = 0; j < sortArray.Count - i - 1; j++)
                {
                    if (sortArray[j] > sortArray[j + 1])
                    {
                        temp = sortArray[j];
                        sortArray[j] = sortArray[j + 1];
                        sortArray[j + 1] = temp;
                        temp2 = sortIndex[j];
                        sortIndex[j] = sortIndex[j + 1];
                        sortIndex[j + 1] = temp2;
                    }
                }
            }

            return sortIndex;
        }
    }
}
