/*
 * Walks a page's content-stream operations to rebuild text position, font and colour state, and
 * gathers the shown text fragments for a text search. FindText2 dispatches on each cleaned
 * operator name. q and Q call SaveState and RestoreState, which push and pop matching stacks of
 * graphics state, text state, matrices and character spacing. Text operators update matrices,
 * leading and spacing, and show-text operators measure each fragment and append it to parallel
 * lists. When the baseline changes, and once at the end, CollectFindResults matches searchText
 * against the gathered group and InitializeCollections clears it for the next group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Find;
using LanvoDex.General.Render.ColorSpace;

namespace LanvoDex
{
    /// <summary>
    /// Represents a  page in the PDF document.
    /// </summary>
    public abstract partial class PdfPageBase : IPageNumberHost
    {
        #region Properties

		/// <summary>
		/// Gets the graphic object of this page.
		/// </summary>
		public System.Drawing.Graphics PageGraphics
        {
            // May be null; SaveState and RestoreState skip the Graphics save and restore in that
            // case.
            get
            {
                return this.graphics;
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Builds search results for searchText by replaying operations and returns the findResults
        /// field, which collects results across calls rather than being created here.
        /// </summary>
        internal PdfTextFindCollection FindText2(string searchText, PageContentReader reader, RecordList operations)
        {
			// Callers can pass their own operation list; null falls back to the page's own
			// contents.
			if (operations == null)
			{
                operations = this.contents;
			}

            if (operations == null)
            {
                // With no operations at all, the current findResults are returned unchanged.
                return findResults;
            }

            foreach (ContentOperation operation in operations)
            {
                string text = operation.OperatorName;
                string[] itext = operation.Operands;

                // Every character in delimiters is removed from the operator name, and the result
                // is then trimmed, so matching works on the bare operator.
                foreach (char inChars in this.delimiters)
                {
                    if (text.Contains(inChars.ToString()))
                    {
                        text = text.Replace(inChars.ToString(), "");
                    }
                }

                string key = text.Trim();

                // q and Q must stay paired: each q pushes one entry per stack, and each Q pops one
                // entry from every non-empty stack.
                if (key == "q")
                {
                    this.SaveState();
                }
                else if (key == "Q")
                {
                    this.RestoreState();
                }
                else if (key == "cm")
                {
                    this.ApplyCtm(itext);
                }
                else if (key == "CS")
                {
                    GraphicObject.SetStrokeColorSpace(this.ParseColorSpace(itext));
                }
                else if (key == "cs")
                {
                    GraphicObject.SetFillColorSpace(this.ParseColorSpace(itext));
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    GraphicObject.SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                    this.SetColorOperands(itext, PdfNamedAction.DecodeString("ß", 9), GraphicObject.GetStrokeColorSpace());
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    GraphicObject.SetFillColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                    this.SetColorOperands(itext, PdfNamedAction.DecodeString("ß", 9), GraphicObject.GetFillColorSpace());
                }
                else if (key == PdfNamedAction.DecodeString("", 9) || key == PdfNamedAction.DecodeString("", 9))
                {
                    this.SetColorOperands(itext, PdfNamedAction.DecodeString("ß", 9), GraphicObject.GetStrokeColorSpace());
                }
                else if (key == PdfNamedAction.DecodeString("", 9) || key == PdfNamedAction.DecodeString("", 9))
                {
                    this.SetColorOperands(itext, PdfNamedAction.DecodeString("ß", 9), GraphicObject.GetFillColorSpace());
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    GraphicObject.SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                    this.SetColorOperands(itext, PdfNamedAction.DecodeString("ß", 9), GraphicObject.GetStrokeColorSpace());
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    GraphicObject.SetFillColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                    this.SetColorOperands(itext, PdfNamedAction.DecodeString("ß", 9), GraphicObject.GetFillColorSpace());
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    GraphicObject.SetStrokeColorSpace(PDFColorSpace.GetColorSpace(PdfNamedAction.DecodeString("", 9)));
                    this.SetColorOperands(itext, PdfNamedAction.DecodeString("ß", 9), GraphicObject.GetStrokeColorSpace());
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    GraphicObject.SetFillColorSpace(PDFColorSpace.GetColorSpace(PdfNamedAction.DecodeString("", 9)));
                    this.SetColorOperands(itext, PdfNamedAction.DecodeString("ß", 9), GraphicObject.GetFillColorSpace());
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    this.SetTextMatrixFromOperands(itext);
                }
                else if (key == "TL")
                {
                    // Only the first operand is read; the stored leadingValue is used when later
                    // line moves are computed.
                    this.leadingValue = float.Parse(itext[0]);
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    this.SetNegativeLeading();
                    this.pageText += PdfNamedAction.DecodeString("!", 9);
                }
                else if (key == "BT")
                {
                    // A fresh identity Matrix resets the text matrix at the start of each text
                    // object.
                    this.SetTextMatrix(new Matrix());
                }
                else if (key == PdfNamedAction.DecodeString("", 9))
                {
                    // Resetting lineWidth makes the next fragment start exactly at the matrix
                    // offset instead of after the previous fragment's width.
                    this.lineWidth = 0f;
                }
                else if (key == "Td" || key == PdfNamedAction.DecodeString("", 9))
                {
                    // Fewer than two operands means there is no x and y pair, so the move is
                    // ignored; the decoded variant passes true to MoveTextPosition.
                    if (itext.Length > 1)
                    {
                        if (text.Trim() == "Td")
                        {
                            this.MoveTextPosition(itext, false);
                        }
                        if (text.Trim() == PdfNamedAction.DecodeString("", 9))
                        {
                            this.MoveTextPosition(itext, true);
                        }
                    }
                }
                else if (key == "Tf")
                {
                    // The true and null arguments are passed through to ApplyFontState unchanged.
                    this.ApplyFontState(itext, true, null);
                }
                else if (key == "Tz")
                {
                    // Stored as a percentage; the width measurement below divides it by 100, so
                    // 100 gives a factor of 1.
                    this.horizontalScale2 = float.Parse(itext[0]);
                }
                else if (key == "Tw")
                {
                    this.SetWordSpacing(itext);
                }
                else if (key == "Tc")
                {
                    this.SetCharSpacing(itext);
                }
                else if (key == "Tj" || key == PdfNamedAction.DecodeString("", 9) || key == PdfNamedAction.DecodeString("", 9) || key == PdfNamedAction.DecodeString("", 9))
                {
                    // With no font size set, the fragment cannot be measured, so it is skipped
                    // entirely and nothing is added to the lists.
                    if (this.currentSize == 0f)
                    {
                        continue;
                    }

                    // For this decoded variant, the code first moves to the next line by building
                    // a two-operand move whose second operand is the negated TextLeading, then
                    // shows the text.
                    if (text.Trim() == PdfNamedAction.DecodeString("", 9))
                    {
                        string[] nextLine = new string[2];
                        nextLine[0] = PdfNamedAction.DecodeString("", 9);
                        nextLine[1] = (-TextLeading).ToString();
                        this.MoveTextPosition(nextLine, false);
                    }

                    // The default matrix has an identity scale with a vertical offset of the
                    // canvas height.
                    if (this.inverseTransform == null)
                    {
                        this.inverseTransform = new Matrix(1f, 0f, 0f, 1f, 0f, Canvas.Size.Height);
                    }
                    // The reference pushed here is popped back into inverseTransform at the end of
                    // this branch, after currentMatrix has been concatenated for measuring.
                    this.matrixStack2.Push(this.inverseTransform);

                    if (this.currentMatrix != null)
                    {
                        this.ConcatenateMatrixValues(this.currentMatrix.Elements[0], this.currentMatrix.Elements[1], this.currentMatrix.Elements[2], this.currentMatrix.Elements[3], this.currentMatrix.Elements[4], this.currentMatrix.Elements[5]);
                    }

                    // Adding lineWidth places this fragment after the previous fragment shown on
                    // the same matrix offset.
                    float x = this.inverseTransform.OffsetX + this.lineWidth;
                    // x is formatted with a decoded format string and parsed back, so currentX
                    // keeps only the precision that format produces.
                    this.currentX = float.Parse(x.ToString(PdfNamedAction.DecodeString("", 9)));
                    this.bottomMargin = this.inverseTransform.OffsetY;
                    // The scale factor is |a·d| + |b·c| from the matrix elements. For example,
                    // (2,0,0,2) gives 4 and a square root of 2, so a size of 12 becomes a fontSize
                    // of 24. A 90° rotation (0,1,-1,0) gives 1. A zero result is forced to 1 so
                    // fontSize cannot collapse to 0.
                    double scale = Math.Abs(this.inverseTransform.Elements[0] * this.inverseTransform.Elements[3]) + Math.Abs(this.inverseTransform.Elements[1] * this.inverseTransform.Elements[2]);
                    if (scale == 0d)
                    {
                        scale = 1d;
                    }

                    this.horizontalScale = (float)Math.Sqrt(scale);
                    float fontSize = Math.Abs(this.currentSize * this.horizontalScale);
                    string operandText = string.Join("", itext);
                    string rawText = operandText;
                    float offset = 0f;
                    float secondOffset = 0f;
                    // The offsets parsed from the operand are returned separately; offset is later
                    // multiplied by fontSize and added to the width.
                    operandText = this.currentState.ParseOperandWithOffsets(text, operandText, out offset, out secondOffset);
                    operandText = this.currentState.ReplaceSpecialSequence(operandText);
                    string decodedText = this.currentState.DecodeOperand(operandText, string.Empty, false);
                    float width = 0f;

                    // Loaded font data or explicit GlyphWidths give glyph-based widths; otherwise
                    // a GDI Font of the computed size is created and the decoded text is measured
                    // with it.
                    if (this.currentState.GetIsLoaded() || this.currentState.GlyphWidths != null)
                    {
                        width += (float)this.currentState.MeasureStringWidth(operandText, fontSize, this.horizontalScale2 / 100f);
                    }
                    else
                    {
                        Font measureFont = this.currentState.GetOrCreateFont(fontSize);
                        width += this.MeasureFontTextWidth(measureFont, decodedText);
                    }

                    // Spacing and baseline adjustments from MeasureTextWidth are added on top of
                    // the glyph width.
                    width += this.MeasureTextWidth(decodedText, this.charSpacing, this.baseline, fontSize, this.horizontalScale, this.currentState.GetIsLoaded());
                    width += offset * fontSize;
                    float endX = this.currentX + width;
                    // The width is kept so that a following fragment on the same offset starts at
                    // endX.
                    this.lineWidth = width;

                    // A baseline more than 0.251 away from the previous fragment's stored baseline
                    // starts a new line. For example, 700.0 followed by 700.2 stays together,
                    // while 700.0 followed by 688.0 flushes the collected group to
                    // CollectFindResults first.
                    if (this.lineTexts.Count != 0 && !(Math.Abs(this.bottomMargin - this.glyphXs[this.glyphXs.Count - 1]) <= 0.251f))
                    {
                        this.CollectFindResults(this.findResults, searchText);
                        this.InitializeCollections();
                    }

                    // These lists are parallel: index i in each describes fragment i, so every
                    // list must receive exactly one entry per fragment. glyphWidths stores the
                    // start x, glyphHeights the end x, and glyphXs the baseline, as the names
                    // stand.
                    this.lineTexts.Add(rawText);
                    this.glyphWidths.Add(this.currentX);
                    this.glyphHeights.Add(endX);
                    this.glyphXs.Add(this.bottomMargin);
                    this.glyphSpacings.Add(this.charSpacing);
                    this.fontSizes.Add(this.baseline);
                    this.glyphYs.Add(fontSize);
                    this.glyphAscents.Add(this.horizontalScale);

                    if (this.lineTexts.Count == 1)
                    {
                        // The first fragment of a group fixes origin at its start point.
                        this.origin = new PointF(this.currentX, this.bottomMargin);
                    }

                    this.graphicStates.Add(this.currentState);
                    this.glyphFlags.Add(this.currentState.GetIsLoaded());
                    Font font = null;
                    // fontCache2 receives null when glyph-based metrics exist, so it still gains
                    // one entry per fragment and stays aligned with the other lists.
                    if (!this.currentState.GetIsLoaded() && this.currentState.GlyphWidths == null)
                    {
                        font = this.currentState.GetOrCreateFont(fontSize);
                    }

                    if (this.fontCache2 == null)
                    {
                        this.fontCache2 = new List<Font>();
                    }
                    this.fontCache2.Add(font);
                    // This restores the reference pushed before measuring, so later operators see
                    // the matrix from before this fragment's concatenation.
                    this.inverseTransform = this.matrixStack2.Pop();
                }
                else if (key == "Do")
                {
                    // XObject references are resolved through pageResources3 and the same reader.
                    this.ResolveResourceObject(itext, this.pageResources3, reader);
                }
            }

            // The last group never meets a baseline change, so it is flushed here.
            if (this.lineTexts != null && this.lineTexts.Count > 0)
            {
                this.CollectFindResults(this.findResults, searchText);
                this.InitializeCollections();
            }

            return this.findResults;
        }

        /// <summary>
        /// Pushes one entry onto each stack that RestoreState pops. The Graphics state is pushed
        /// only when PageGraphics exists, which is why RestoreState checks that stack's count.
        /// </summary>
        private void SaveState()
        {
            if (PageGraphics != null)
            {
                System.Drawing.Drawing2D.GraphicsState state = PageGraphics.Save();
                this.graphicsStates.Push(state);
            }

            if (this.stateStack == null)
            {
                this.stateStack = new Stack<TextOperandParser>();
            }
            this.stateStack.Push(this.currentState);

            if (this.matrixStack == null)
            {
                this.matrixStack = new Stack<Matrix>();
            }
            this.matrixStack.Push(this.currentMatrix);

            // The first save with no transform creates the default canvas-height matrix; when
            // contents holds exactly two operations, isBlank is also set.
            if (this.inverseTransform == null)
            {
                if (this.contents.Count == 2)
                {
                    this.isBlank = true;
                }
                this.inverseTransform = new Matrix(1f, 0f, 0f, 1f, 0f, Canvas.Size.Height);
            }

            this.matrixStack2.Push(this.inverseTransform);
            // Despite its name, opacityStack holds charSpacing values.
            this.opacityStack.Push(this.charSpacing);
        }

        /// <summary>
        /// Each stack is popped only when it is non-empty, so a Q with no matching q leaves that
        /// piece of state as it is.
        /// </summary>
        private void RestoreState()
        {
            if (this.graphicsStates != null && this.graphicsStates.Count > 0 && PageGraphics != null)
            {
                PageGraphics.Restore(this.graphicsStates.Pop());
            }

            if (this.matrixStack.Count > 0)
            {
                this.currentMatrix = this.matrixStack.Pop();
            }

            if (this.matrixStack2.Count > 0)
            {
                this.inverseTransform = this.matrixStack2.Pop();
            }

            if (this.stateStack.Count > 0)
            {
                this.currentState = this.stateStack.Pop();
            }

            if (this.opacityStack.Count > 0)
            {
                this.charSpacing = this.opacityStack.Pop();
            }
        }

        /// <summary>
        /// Multiplies two affine matrices in System.Drawing element order (m11, m12, m21, m22, dx,
        /// dy), so the result applies first and then second. For example, a translation of
        /// (1,0,0,1,5,0) followed by a scale of (2,0,0,2,0,0) gives (2,0,0,2,10,0), because the
        /// offset 5 is scaled to 10.
        /// </summary>
        private Matrix MultiplyMatrices2(Matrix first, Matrix second)
        {
            return new Matrix(
                first.Elements[0] * second.Elements[0] + first.Elements[1] * second.Elements[2],
                first.Elements[0] * second.Elements[1] + first.Elements[1] * second.Elements[3],
                first.Elements[2] * second.Elements[0] + first.Elements[3] * second.Elements[2],
                first.Elements[2] * second.Elements[1] + first.Elements[3] * second.Elements[3],
                first.OffsetX * second.Elements[0] + first.OffsetY * second.Elements[2] + second.OffsetX,
                first.OffsetX * second.Elements[1] + first.OffsetY * second.Elements[3] + second.OffsetY);
        }
        #endregion
    }
}
