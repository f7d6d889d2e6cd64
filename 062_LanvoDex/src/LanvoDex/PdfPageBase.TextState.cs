/*
 * Walks a page's content operators to build up AccumulatedText, and keeps the transform, spacing
 * and font state used along the way. ProcessContent cleans each operator name and looks it up in a
 * shared code table, then either appends fixed and resolved text or hands the operands to helper
 * methods. SaveGraphicsState and RestoreGraphicsState push and pop currentTransform and
 * baseTransform as a pair. The matrix helpers parse six string operands, negate the vertical
 * offset and compose the result with baseTransform. MeasureTextWidth and MeasureSpacingWidth give
 * widths in points from GDI+ measurement and spacing arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Threading;
using LanvoDex.Actions;
using LanvoDex.Exporting;

namespace LanvoDex
{
    public abstract partial class PdfPageBase : IPdfWrapper
    {
        /// <summary>
        /// A null list returns at once. foreach casts every element to ContentOperator, so an
        /// element of another type throws InvalidCastException. Operators missing from the table
        /// are skipped without changing any state.
        /// </summary>
        private void ProcessContent(ElementList A_0, PdfPageResources A_1)
        {
            string operatorName = null;
            string[] operands = null;
            float operandValue = 0f;

            CultureInfo culture;

            if (A_0 == null)
            {
                return;
            }

            foreach (ContentOperator element in A_0)
            {
                operatorName = element.GetOperatorName();
                operands = element.GetOperands();
                // Replace removes every occurrence of a delimiter, so one pass per delimiter
                // character is enough. Trim then strips outer whitespace, and the result becomes
                // the lookup key.
                char[] chars = delimiters;
                foreach (char delimiter in chars)
                {
                    if (operatorName.Contains(delimiter.ToString()) == true)
                    {
                        operatorName = operatorName.Replace(delimiter.ToString(), "");
                    }
                }
                string key = operatorName.Trim();

                // The table is static and is built on the first call only, so every page shares
                // it. The default string comparer is ordinal and case-sensitive, so "tf" does not
                // match "Tf".
                if (LookupTables.StringCodeTable33 == null)
                {
                    LookupTables.StringCodeTable33 = new Dictionary<string, int>(9)
                    {
                        { "Tf", 0 },{ "cm", 1 },{ "q", 2 },{ "Tz", 3 },{ "Tc", 4 },{ "Tw", 5 },{"w",6 },{ "TL", 7 },{"Td",8 }
                    };
                }
                int code;
                if (LookupTables.StringCodeTable33.TryGetValue(key, out code) == false)
                {
                    continue;
                }
                switch (code)
                {

                    case 0:
                        {
                            AccumulatedText += PdfNamedAction.DecryptString("", 14);
                            break;
                        }
                    case 1:
                    case 2:
                        {
                            // Only the second operand is read, and only when there are at least
                            // two. float.Parse here uses the current culture, so the thread
                            // culture is switched to invariant just for this parse and a period
                            // always reads as the decimal separator. Math.Abs makes -2 act like 2,
                            // and only an exact zero skips the append.
                            if (operands.Length > 1)
                            {
                                culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                                System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                                operandValue = float.Parse(operands[1]);
                                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                                operandValue = Math.Abs(operandValue);
                                if (operandValue > 0f)
                                {
                                    AccumulatedText += PdfNamedAction.DecryptString("", 14);
                                }
                            }
                            break;
                        }
                    case 3:
                        {
                            ParsePageKey(operands);
                            break;
                        }
                    case 4:
                    case 5:
                        {
                            // Cases 4/5 and 6/7 behave the same. ResolvePageContent receives the
                            // operator name with delimiters removed but not trimmed, and its
                            // result goes through ConvertMarkers before it is appended.
                            AccumulatedText += PdfNamedAction.DecryptString("", 14);
                            string content = ResolvePageContent(operands, operatorName, A_1);
                            content = ConvertMarkers(content);
                            AccumulatedText += content;
                            break;
                        }
                    case 6:
                    case 7:
                        {
                            AccumulatedText += PdfNamedAction.DecryptString("", 14);
                            string text = ResolvePageContent(operands, operatorName, A_1);
                            text = ConvertMarkers(text);
                            AccumulatedText += text;
                            break;
                        }
                    case 8:
                        {
                            ProcessPageResource(operands, A_1);
                            break;
                        }
                }
            }
        }




        public System.Drawing.Graphics PageGraphics
        {
            get
            {
                return this.graphics;
            }
        }




        /// <summary>
        /// The first call creates matrixStack and a base transform that translates by the canvas
        /// height. RestoreGraphicsState reads matrixStack.Count without a null check, so it needs
        /// this method to have run at least once.
        /// </summary>
        private void SaveGraphicsState()
        {
            if (matrixStack == null)
            {
                matrixStack = new Stack<Matrix>();
            }
            if (baseTransform == null)
            {
                baseTransform = new Matrix(1,0,
                               0,1,
                               0,Canvas.Size.Height);
            }
            matrixStack.Push(currentTransform);
            TransformStack.Push(baseTransform);
        }

        /// <summary>
        /// Each stack is popped only if it has entries, so a restore with no matching save leaves
        /// the current matrices as they are.
        /// </summary>
        private void RestoreGraphicsState()
        {
            if (matrixStack.Count > 0)
            {
                currentTransform = matrixStack.Pop();
            }
            if (TransformStack.Count > 0)
            {
                baseTransform = TransformStack.Pop();
            }
        }



        /// <summary>
        /// Multiplies two GDI+ affine matrices in row-vector order, so the result applies A_0 first
        /// and then A_1. For example, A_0 as a translation by (5,0) and A_1 as a uniform scale by 2
        /// give an OffsetX of 5*2 = 10.
        /// </summary>
        private Matrix MultiplyMatrices(Matrix A_0, Matrix A_1)
        {
            return new Matrix(A_0.Elements[0] * A_1.Elements[0] + A_0.Elements[1] * A_1.Elements[2],
                               A_0.Elements[0] * A_1.Elements[1] + A_0.Elements[1] * A_1.Elements[3],
                               A_0.Elements[2] * A_1.Elements[0] + A_0.Elements[3] * A_1.Elements[2],
                               A_0.Elements[2] * A_1.Elements[1] + A_0.Elements[3] * A_1.Elements[3],
                               A_0.OffsetX * A_1.Elements[0] + A_0.OffsetY * A_1.Elements[2] + A_1.OffsetX,
                               A_0.OffsetX * A_1.Elements[1] + A_0.OffsetY * A_1.Elements[3] + A_1.OffsetY);
        }

        /// <summary>
        /// All six operands are parsed outside the try block with the current culture, so a missing
        /// or malformed operand throws to the caller. Only the flag logic and the composition are
        /// guarded.
        /// </summary>
        private void ApplyMatrixOperands(string[] A_0)
        {
            float m11, m12, m21, m22, dx, dy;
            m11 = float.Parse(A_0[0]);
            m12 = float.Parse(A_0[1]);
            m21 = float.Parse(A_0[2]);

            m22 = float.Parse(A_0[3]);
            dx = float.Parse(A_0[4]);
            dy = float.Parse(A_0[5]);

            try
            {
                // isLayerVisible is reset on every call and set only when m11 and m22 are zero,
                // m12 >= 0 and m21 < 0. For example, operands 0 1 -1 0 10 20 become the matrix
                // (0,1,1,0,9,-20) before composition.
                isLayerVisible = false;
                if (m11 == 0 && m22 == 0)
                {
                    if (m12 >= 0 && m21 < 0)
                    {
                        isLayerVisible = true;
                        dx += m21;
                        m21 = -m21;
                    }
                }
                baseTransform = this.MultiplyMatrices(new Matrix(m11, m12, m21, m22, dx, -dy), baseTransform);
            }
            catch
            {
            }
        }

        /// <summary>
        /// hasCurrentMatrix records that currentTransform has been set at least once.
        /// </summary>
        private void SetCurrentMatrix(Matrix A_0)
        {
            currentTransform = A_0;
            hasCurrentMatrix = true;
        }

        /// <summary>
        /// Parsing is inside the try, so any failure leaves currentTransform unchanged. Unlike
        /// ApplyMatrixOperands, dy keeps its sign here and the matrix replaces currentTransform
        /// instead of being composed.
        /// </summary>
        private void SetMatrixOperands(string[] A_0)
        {
            try
            {
                float m11, m12, m21, m22, dx, dy;
                m11 = float.Parse(A_0[0]);
                m12 = float.Parse(A_0[1]);
                m21 = float.Parse(A_0[2]);

                m22 = float.Parse(A_0[3]);
                dx = float.Parse(A_0[4]);
                dy = float.Parse(A_0[5]);
                SetCurrentMatrix(new Matrix(m11, m12, m21, m22, dx, dy));
            }
            catch
            {
            }
        }

        /// <summary>
        /// The getter and setter pass straight through to WordSpacing, so TextLeading and
        /// WordSpacing hold a single shared value.
        /// </summary>
        public float TextLeading
        {
            get
            {
                return WordSpacing;
            }
            set
            {
                WordSpacing = value;
            }
        }

        /// <summary>
        /// When A_1 is true the leading becomes the negated vertical offset, so operands "0" "-12"
        /// set TextLeading to 12. Translate changes currentTransform in place with the default
        /// prepend order, so currentTransform must not be null here.
        /// </summary>
        private void MoveText(string[] A_0, bool A_1)
        {

            float offsetX = float.Parse(A_0[0]);
            float offsetY = float.Parse(A_0[1]);
            if (A_1)
            {
                TextLeading = -offsetY;
            }
            currentTransform.Translate(offsetX, offsetY);

            SetCurrentMatrix(currentTransform);
        }

        /// <summary>
        /// The offset is formatted and then parsed with the current culture, so the value stays the
        /// same. A leading of 12 moves the text by (0,-12), and passing false leaves the leading
        /// unchanged.
        /// </summary>
        private void NextLine()
        {
            string[] operands = { "0", (-TextLeading).ToString() };
            MoveText(operands, false);
        }

        /// <summary>
        /// Only the first operand is used. An empty array throws IndexOutOfRangeException.
        /// </summary>
        private void SetCharacterSpacing(string[] A_0)
        {
            WordSpacingBase = float.Parse(A_0[0]);
        }

        private void SetWordSpacing(string[] A_0)
        {
            CharacterSpacing = float.Parse(A_0[0]);
        }

        /// <summary>
        /// The vertical offset is negated before composition, as in ApplyMatrixOperands, but the
        /// multiply goes through MultiplyDecomposed.
        /// </summary>
        private void ApplyMatrix(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
        {
            baseTransform = MultiplyDecomposed(new Matrix(A_0, A_1, A_2, A_3, A_4, -A_5), baseTransform);
        }

        /// <summary>
        /// Works like MultiplyMatrices but first flips the sign of A_0's m12 and m21. The zero
        /// checks keep a zero element as positive zero. For example, A_0 = (1,2,3,1,0,0) with an
        /// identity A_1 gives (1,-2,-3,1,0,0).
        /// </summary>
        private Matrix MultiplyDecomposed(Matrix A_0, Matrix A_1)
        {
            float negatedM12;
            if (A_0.Elements[1] != 0)
            {
                negatedM12 = -A_0.Elements[1];
            }
            else
            {
                negatedM12 = A_0.Elements[1];
            }

            float negatedM21, m12, m21;
            if (A_0.Elements[2] != 0)
            {
                negatedM21 = -A_0.Elements[2];
            }
            else
            {
                negatedM21 = A_0.Elements[2];
            }
            m12 = A_1.Elements[1];
            m21 = A_1.Elements[2];
            return new Matrix(A_0.Elements[0] * A_1.Elements[0] + negatedM12 * m21,
                               A_0.Elements[0] * m12 + negatedM12 * A_1.Elements[3],
                               negatedM21 * A_1.Elements[0] + A_0.Elements[3] * m21,
                               negatedM21 * m12 + A_0.Elements[3] * A_1.Elements[3],
                               A_0.OffsetX * A_1.Elements[0] + A_0.OffsetY * m21 + A_1.OffsetX,
                               A_0.OffsetX * m12 + A_0.OffsetY * A_1.Elements[3] + A_1.OffsetY);
        }

        /// <summary>
        /// Only the first operand that contains the marker fragment is handled, after which the
        /// method returns. When no operand matches, no state changes. The previous resource name
        /// and scale are saved before being replaced, and the last operand always becomes
        /// BaseScale.
        /// </summary>
        private void ProcessOperator(string[] A_0, bool A_1, PdfPageResources A_2)
        {
            for (int i = 0; i < A_0.Length; ++i)
            {
                if (!A_0[i].Contains(PdfNamedAction.DecryptString("", 5)))
                {
                    continue;
                }
                this.fontFamily = currentResourceName;
                previousFontSize = BaseScale;
                currentResourceName = A_0[i].Replace(PdfNamedAction.DecryptString("", 5), "");
                BaseScale = float.Parse(A_0[A_0.Length - 1]);
                // Resources passed by the caller take priority. The page's own resources are used
                // only when the name differs from the previous one, which avoids reloading the
                // same font.
                if (A_2 != null && A_2.ContainsKey(currentResourceName))
                {
                    FontResolver resolver = A_2[currentResourceName] as FontResolver;
                    TextFormatter = new PdfFontResource(this, resolver.Root);
                    if (TextFormatter != null)
                    {
                        TextFormatter.LoadFontData();
                    }
                    return;
                }
                if (pageResources.ContainsKey(currentResourceName) && this.fontFamily != currentResourceName)
                {
                    FontResolver resolver = pageResources[currentResourceName] as FontResolver;
                    TextFormatter = new PdfFontResource(this, resolver.Root);
                    if (TextFormatter != null)
                    {
                        TextFormatter.LoadFontData();
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Measures on a 1x1 bitmap with PageUnit set to points and a copy of GenericTypographic,
        /// so the width does not depend on any real device.
        /// </summary>
        private float MeasureTextWidth(Font A_0, string A_1)
        {
            float width = 0;
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (System.Drawing.Graphics measureGraphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    measureGraphics.PageUnit = GraphicsUnit.Point;
                    StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Near;
                    format.FormatFlags = StringFormatFlags.LineLimit | StringFormatFlags.NoClip | StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox;
                    // When the fragment is present, the pieces are measured joined together, and
                    // the fragment's own width, measured with MeasureTrailingSpaces, is added once
                    // per gap. Three pieces from the split add two fragment widths. Setting
                    // FormatFlags replaces the earlier flags instead of adding to them.
                    if (A_1.IndexOf(PdfNamedAction.DecryptString("", 6)) >= 0)
                    {
                        string[] words = A_1.Split(' ');
                        string joined = String.Join("", words);
                        SizeF size1 = measureGraphics.MeasureString(joined, A_0, new PointF(0, 0), format);
                        float joinedWidth = size1.Width;

                        format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
                        SizeF size2 = measureGraphics.MeasureString(PdfNamedAction.DecryptString("", 6), A_0, new PointF(0, 0), format);
                        float spacesWidth = size2.Width * (words.Length - 1);
                        width += (joinedWidth + spacesWidth);
                    }
                    else
                    {
                        SizeF size = measureGraphics.MeasureString(A_1, A_0, new PointF(0, 0), format);
                        width += size.Width;
                    }
                }
            }
            return width;
        }

        /// <summary>
        /// A_5 picks A_3 or A_4 as the scale. With "ab c", A_1=1, A_2=2 and a scale of 0.5, the
        /// width is 3*1*0.5 + 2*1*0.5 = 2.5. An empty string splits into one piece, so the result
        /// is -A_1 times the scale.
        /// </summary>
        private float MeasureSpacingWidth(string A_0, float A_1, float A_2, float A_3, float A_4, bool A_5)
        {
            float width = 0;

            if (A_5 == true)
            {
                width = width + (A_0.Length - 1) * A_1 * A_3;
                string[] words = A_0.Split(new char[] { ' ' });
                if (words.Length > 1)
                {
                    width = width + A_2 * (words.Length - 1) * A_3;
                }
            }
            else
            {
                width = width + (A_0.Length - 1) * A_1 * A_4;
                string[] parts = A_0.Split(new char[] { ' ' });
                if (parts.Length > 1)
                {
                    width = width + A_2 * (parts.Length - 1) * A_4;
                }
            }
            return width;
        }

    }
}
