/*
 * Handles PDF content-stream operators for the page: parsing string operands into transform
 * matrices, text-positioning state and fill colours. Transform operators compose a new matrix with
 * PageGraphics.Transform when a Graphics object exists, and otherwise with the cached
 * currentMatrix, so the two stay in step. Text operators share baseTransform, horizontalOffset and
 * the leading value, and NextLine reuses MoveToNextTextLine. Colour operands go through
 * SetFillColorOperands, which produces an rgb array whose index 2 is red, and SetBrushColor scales
 * it to bytes.
 */
using System;
using System.Threading;
using System.Globalization;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
namespace LanvoDex
{
    public abstract partial class PdfPageBase : PdfCollectionBase
    {

        /// <summary>
        /// The six operands are parsed before the try block, so parse failures reach the caller,
        /// while failures during composition are swallowed and leave the transform as it was.
        /// </summary>
        private void ApplyTransformOperands(string[] parameters)
        {
            float a = float.Parse(parameters[0]), b = float.Parse(parameters[1]), c = float.Parse(parameters[2]),
                d = float.Parse(parameters[3]), e = float.Parse(parameters[4]), f = float.Parse(parameters[5]);
            try
            {
                isTextMode = false;
                // isTextMode is set only for a pure 90-degree rotation, meaning a and d are zero,
                // b is positive and c is negative. Unless b is 1 and c is -1, the translation is
                // shifted by (c, b); for example, b=2, c=-2 moves e by -2 and f by +2.
                if (b * c < 0 && a == 0 && d == 0 && b >= 0 && c < 0)
                {
                    isTextMode = true;
                    if (b != 1 || c != -1)
                    {
                        e += c;
                        f += b;
                    }
                }
                // b and c are negated here and f at construction, flipping PDF's y-up space into
                // the y-down device space.
                b = -b; c = -c;
                if (this.currentMatrix == null)
                {
                    // Lazily starts from a y-flip that maps PDF y=0 to the bottom of the canvas.
                    this.currentMatrix = new Matrix(1, 0, 0, 1, 0, Canvas.Size.Height);
                }
                if (this.PageGraphics != null)
                {
                    PageGraphics.Transform = MultiplyMatrices2(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, -f), PageGraphics.Transform);
                    this.currentMatrix = PageGraphics.Transform;
                }
                else
                {
                    this.currentMatrix = MultiplyMatrices2(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, -f), this.currentMatrix);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the text matrix and resets horizontalOffset to 0, so the next glyph run starts
        /// at the new origin. It also sets isClipped.
        /// </summary>
        private void SetTextMatrix(System.Drawing.Drawing2D.Matrix matrix)
        {
            this.baseTransform = matrix;
            horizontalOffset = 0;
            this.isClipped = true;
        }

        private void SetTextMatrixFromOperands(string[] parameters)
        {
            // Any parse failure is ignored, leaving the previous text matrix in place.
            try
            {
                float a = float.Parse(parameters[0]), b = float.Parse(parameters[1]), c = float.Parse(parameters[2]),
                d = float.Parse(parameters[3]), e = float.Parse(parameters[4]), f = float.Parse(parameters[5]);
                this.SetTextMatrix(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads and writes the charSpacing field, so leading and that field share one value.
        /// </summary>
        public float TextLeading
        {
            get
            {
                return this.charSpacing;
            }
            set
            {
                this.charSpacing = value;
            }
        }

        /// <summary>
        /// When trans is true, leading is also set to -ty; for example, operands (0, -14) give a
        /// leading of 14.
        /// </summary>
        private void MoveToNextTextLine(string[] parameters, bool trans)
        {
            float tx = float.Parse(parameters[0]);
            float ty = float.Parse(parameters[1]);
            if (trans)
            {
                this.TextLeading = -ty;
            }
            horizontalOffset = 0;
            // Matrix.Translate prepends by default, so the offset is in text space, and the same
            // matrix object is then passed back to SetTextMatrix.
            this.baseTransform.Translate(tx, ty);
            this.SetTextMatrix(this.baseTransform);
        }

        private void NextLine()
        {
            // Moves down by the current leading and passes trans=false so the leading itself is
            // kept.
            this.MoveToNextTextLine(new string[] { PdfNamedAction.b("㈁", 5), (-TextLeading).ToString() }, false);
        }

        private void SetWordSpacing(string[] parameters)
        {
            this.wordSpacing = float.Parse(parameters[0]);
        }

        private void SetHorizontalScaling(string[] parameters)
        {
            this.charSpacing2 = float.Parse(parameters[0]);
        }

        /// <summary>
        /// Same composition as ApplyTransformOperands, but with MultiplyMatrices and no text-mode
        /// detection; only F is negated here, while MultiplyMatrices flips B and C.
        /// </summary>
        private void ApplyMatrix(float A, float B, float C, float D, float E, float F)
        {
            if (PageGraphics != null)
            {
                PageGraphics.Transform = MultiplyMatrices(new System.Drawing.Drawing2D.Matrix(A, B, C, D, E, -F), PageGraphics.Transform);
                this.currentMatrix = PageGraphics.Transform;
            }
            else
            {
                this.currentMatrix = MultiplyMatrices(new System.Drawing.Drawing2D.Matrix(A, B, C, D, E, -F), this.currentMatrix);
            }
        }

        /// <summary>
        /// Returns val1 × val2 in the Matrix row-vector layout, after negating val1's second and
        /// third elements. Non-zero values are negated so that zero stays +0. For example, val1 =
        /// (1,2,3,4,5,6) with an identity val2 gives (1,-2,-3,4,5,6).
        /// </summary>
        private Matrix MultiplyMatrices(Matrix val1, Matrix val2)
        {
            float m12 = 0;
            if (val1.Elements[1] == 0)
            {
                m12 = val1.Elements[1];
            }
            else
            {
                m12 = -val1.Elements[1];
            }

            float v11 = 0;
            if (val1.Elements[2] == 0)
            {
                v11 = val1.Elements[2];
            }
            else
            {
                v11 = -val1.Elements[2];
            }

            float v21 = val2.Elements[1];
            float v42 = val2.Elements[2];
            return new Matrix(val1.Elements[0] * val2.Elements[0] + m12 * v42, val1.Elements[0] * v21 + m12 * val2.Elements[3], v11 * val2.Elements[0] + val1.Elements[3] * v42, v11 * v21 + val1.Elements[3] * val2.Elements[3], val1.OffsetX * val2.Elements[0] + val1.OffsetY * v42 + val2.OffsetX, val1.OffsetX * v21 + val1.OffsetY * val2.Elements[3] + val2.OffsetY);
        }

        private PDFColorSpace ResolveColorSpace(string[] parameters)
        {
            string expr = parameters[0];
            expr = expr.Replace(PdfNamedAction.b("⤅", 9), string.Empty);
            return null;
        }

        private void SetFillColorOperands(string[] parameters, string op, PDFColorSpace colorSpace)
        {
            float[] rgb = null;
            CultureInfo oldCulture;
            bool handled = false;

            // An RGB colour space only accepts three or four operands; any other count leaves the
            // colour unchanged.
            if (parameters.Length != 3 && parameters.Length != 4 &&
                    colorSpace != null && colorSpace.ColorSpace == ColorSpaceType.RGB)
            {
                return;
            }

            rgb = new float[3];
            if (colorSpace == null)
            {
                string opData = string.Join("", parameters);
                // With no colour space, a marker as the first character selects white; otherwise
                // the first operand is used as a grey level for all three channels.
                if (opData.Substring(0, 1) == PdfNamedAction.b("☈", 12))
                {
                    rgb = new float[] { 1f, 1f, 1f };
                }
                else
                {
                    float[] fVals = new float[parameters.Length];
                    int index = 0;

                    while (index < parameters.Length)
                    {
                        // Unparseable operands stay 0.
                        float.TryParse(parameters[index], out fVals[index]);
                        ++index;
                    }

                    rgb = new float[] { fVals[0], fVals[0], fVals[0] };
                }
            }
            else
            {
                oldCulture = Thread.CurrentThread.CurrentCulture;
                // Parsing runs under the invariant culture so '.' is read as the decimal
                // separator; the previous culture is restored afterwards.
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

                float[] values = new float[parameters.Length];
                int index = 0;
                while (index < parameters.Length)
                {
                    float.TryParse(parameters[index], out values[index]);
                    ++index;
                }

                if (colorSpace.ColorSpace != ColorSpaceType.RGB || values.Length == 1 ||
                        colorSpace is CalRGBColor || colorSpace.NumComponents == 2 || colorSpace.NumComponents == 4)
                {
                    rgb = colorSpace.ToRGB(values);
                }
                else
                {
                    // The direct RGB path stores the channels reversed, so rgb[2] holds red, which
                    // matches the order SetBrushColor reads. For example, (1, 0, 0.5) gives [0.5,
                    // 0, 1].
                    rgb[2] = values[0];
                    rgb[1] = values[1];
                    rgb[0] = values[2];
                }

                if (parameters != null && parameters.Length == 4 && parameters[3][0] == '/')
                {
                    this.SetBrushColor(op, rgb);
                    handled = true;
                }
                Thread.CurrentThread.CurrentCulture = oldCulture;
            }

            if (!handled)
            {
                this.SetBrushColor(op, rgb);
            }
        }

        /// <summary>
        /// A component of 1 or less is treated as being in the 0–1 range and scaled by 255, for
        /// example 0.5 becomes 127 after the byte cast. Larger values are taken as already on the
        /// 0–255 scale, so 2 stays 2.
        /// </summary>
        private void SetBrushColor(string op, float[] rgb)
        {
            float component2 = rgb[2];
            if (component2 <= 1.0f)
            {
                component2 = component2 * 255.0f;
            }
            float component1 = rgb[1];
            if (component1 <= 1.0f)
            {
                component1 = component1 * 255.0f;
            }
            float component0 = rgb[0];
            if (component0 <= 1.0f)
            {
                component0 = component0 * 255.0f;
            }
            // Only this operator applies a fill colour; for any other op the computed colour is
            // discarded.
            if (op == PdfNamedAction.b("稈缊缌怎稐稒笔瀖", 12))
            {
                GraphicObject.SetFillColor(System.Windows.Media.Color.FromArgb((byte)255, (byte)component2, (byte)component1, (byte)component0));
            }
        }

    }
}
