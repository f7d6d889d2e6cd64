/*
 * Walks a page's content-stream operators to track graphics and text state, collects the
 * positioned text fragments they draw, and searches those fragments for a string. ExtractTextFinds
 * handles each operator in turn. The q and Q operators call SaveGraphicsState and
 * RestoreGraphicsState, which push and pop several stacks together, while colour, matrix, font and
 * spacing operators update shared fields. Text-showing operators measure each fragment and append
 * it to a set of parallel per-fragment lists. Fragments on one baseline are passed to
 * SearchAndMeasureText whenever the baseline changes and once more at the end, and matches
 * accumulate in the findResults field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Exporting;
using LanvoDex.General.Find;
using LanvoDex.General.Render.ColorSpace;

namespace LanvoDex
{

    /// <summary>
    /// Represents a PDF page with additional settings.
    /// </summary>
    public abstract partial class PdfPageBase : IProvider2
    {
        #region Methods

        /// <summary>
        /// Falls back to ContentData when no operators are passed. The dict output maps a key built
        /// from the integer parts of each fragment's start x and y, joined by separator, to the
        /// decoded texts drawn at that truncated point.
        /// </summary>
        internal PdfTextFindCollection ExtractTextFinds(string searchText, ResourceNode resources, OperatorCollection operators, out Dictionary<string, ArrayList> dict)
        {
            string text = null;
            string[] operands = null;
            double pdCTM_scale = 0;
            float font_size = 0;
            string tmp_string = string.Empty;
            string tmp_string1 = string.Empty;
            float trailingSpace = 0;
            float leadingSpace = 0;
            string decodedText = null;
            float textWidth = 0;
            float endX = 0;
            Font font = null;

            // The dictionary is created before the early return, so the out parameter is always
            // assigned and is empty when there is nothing to process.
            dict = new Dictionary<string, ArrayList>();

            if (operators == null)
            {
                operators = ContentData;
            }

            // With neither operators nor ContentData, findResults is returned as it stands and no
            // state is touched.
            if (operators == null)
                return findResults;

            foreach (ContentOperator op in operators)
            {
                text = op.OperatorName();
                operands = op.Operands();

                // Every delimiter character is removed from the operator name and the result is
                // trimmed, so a name carrying stray delimiters still matches its case below.
                foreach (char ch in delimiters)
                {
                    if (text.Contains(ch.ToString()))
                    {
                        text = text.Replace(ch.ToString(), "");
                    }
                }

                switch (text.Trim())
                {
                    case "q":
                        SaveGraphicsState();
                        break;
                    case "Q":
                        RestoreGraphicsState();
                        break;
                    case "cm":
                        ApplyTransformOperands(operands);
                        break;
                    case "CS":
                        GraphicObject.SetStrokeColorSpace(ResolveColorSpace(operands));
                        break;
                    case "cs":
                        GraphicObject.SetFillColorSpace(ResolveColorSpace(operands));
                        break;
                    case "RG":
                        GraphicObject.SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                        SetFillColorOperands(operands, "RG", GraphicObject.GetStrokeColorSpace());
                        break;
                    case "rg":
                        GraphicObject.SetFillColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                        SetFillColorOperands(operands, "rg", GraphicObject.GetFillColorSpace());
                        break;
                    case "SC":
                    case "SCN":
                        SetFillColorOperands(operands, "SC", GraphicObject.GetStrokeColorSpace());
                        break;
                    case "sc":
                    case "scn":
                        SetFillColorOperands(operands, "sc", GraphicObject.GetFillColorSpace());
                        break;
                    case "G":
                        GraphicObject.SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                        SetFillColorOperands(operands, "G", GraphicObject.GetStrokeColorSpace());
                        break;
                    case "g":
                        GraphicObject.SetFillColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                        SetFillColorOperands(operands, "g", GraphicObject.GetFillColorSpace());
                        break;
                    case "K":
                        GraphicObject.SetStrokeColorSpace(PDFColorSpace.GetColorSpace("/DeviceCMYK"));
                        SetFillColorOperands(operands, "K", GraphicObject.GetStrokeColorSpace());
                        break;
                    case "k":
                        GraphicObject.SetFillColorSpace(PDFColorSpace.GetColorSpace("/DeviceCMYK"));
                        SetFillColorOperands(operands, "k", GraphicObject.GetFillColorSpace());
                        break;
                    case "Tm":
                        SetTextMatrixFromOperands(operands);
                        break;
                    case "Tc":
                        // Only the first operand is read.
                        charSpacing = float.Parse(operands[0]);
                        break;
                    case "T*":
                        NextLine();
                        // Besides moving to the next line, a newline is appended to
                        // accumulatedText.
                        accumulatedText += "\n";
                        break;
                    case "BT":
                        // BT starts a text object with an identity text matrix.
                        SetTextMatrix(new Matrix());
                        break;
                    case "ET":
                        // Resetting horizontalOffset makes the first fragment of the next text
                        // object start exactly at the matrix offset.
                        horizontalOffset = 0f;
                        break;
                    case "Td":
                    case "TD":
                        // Moves with fewer than two operands are ignored.
                        if (operands.Length <= 1)
                            break;

                        if (text.Trim() == "Td")
                        {
                            MoveToNextTextLine(operands, false);
                        }

                        if (text.Trim() == "TD")
                        {
                            MoveToNextTextLine(operands, true);
                        }
                        break;
                    case "Tf":
                        LoadFonts(operands, true, (PdfPageResources)null);
                        break;
                    case "Tz":
                        horizontalScale = float.Parse(operands[0]);
                        break;
                    case "Tw":
                        SetWordSpacing(operands);
                        break;
                    case "TL":
                        SetHorizontalScaling(operands);
                        break;
                    case "Tj":
                    case "TJ":
                    case "'":
                    case "\"":
                        // With no font size set, the fragment is skipped entirely: nothing is
                        // measured or recorded, and currentMatrix is not pushed.
                        if (scaleFactor == 0f)
                            break;

                        // The quote operator first moves to the next line by (0, -TextLeading), as
                        // PDF defines it, before its text is shown like Tj.
                        if (text.Trim() == "'")
                        {
                            string[] chs = new string[2];
                            chs[0] = "0";
                            chs[1] = (-TextLeading).ToString();
                            MoveToNextTextLine(chs, false);
                        }

                        // The default matrix shifts the origin by the canvas height, the same
                        // default SaveGraphicsState uses.
                        if (currentMatrix == null)
                        {
                            currentMatrix = new Matrix(1f, 0f, 0f, 1f, 0f, Canvas.Size.Height);
                        }
                        // Pushing here means any change ApplyMatrix makes from baseTransform lasts
                        // only for this fragment, because the matrix is popped back once the
                        // fragment is recorded.
                        matrixStack.Push(currentMatrix);

                        if (baseTransform != null)
                        {
                            ApplyMatrix(baseTransform.Elements[0], baseTransform.Elements[1], baseTransform.Elements[2], baseTransform.Elements[3], baseTransform.Elements[4], baseTransform.Elements[5]);
                        }

                        horizontalScale2 = (float)currentMatrix.OffsetX + horizontalOffset;
                        originY = (float)currentMatrix.OffsetY;
                        // The scale is the absolute determinant-like sum of the matrix's linear
                        // part. For example, elements [2,0,0,2] give 4, fontScale becomes 2, and a
                        // scaleFactor of 12 yields a font_size of 24.
                        pdCTM_scale = Math.Abs(currentMatrix.Elements[0] * currentMatrix.Elements[3]) + Math.Abs(currentMatrix.Elements[1] * currentMatrix.Elements[2]);

                        // A degenerate matrix would make fontScale and the font size zero, so it
                        // is treated as scale 1.
                        if (pdCTM_scale == 0d)
                        {
                            pdCTM_scale = 1d;
                        }

                        fontScale = (float)Math.Sqrt(pdCTM_scale);
                        font_size = Math.Abs(scaleFactor * fontScale);

                        tmp_string1 = string.Join("", operands);
                        string rawText = tmp_string1;
                        trailingSpace = 0f;
                        leadingSpace = 0f;
                        tmp_string1 = currentState.ParseText(text, tmp_string1, out trailingSpace, out leadingSpace);
                        tmp_string1 = currentState.NormalizeDelimiters(tmp_string1);
                        decodedText = currentState.DecodeName(tmp_string1, string.Empty, false);
                        textWidth = 0f;

                        // Fonts that are symbolic or carry explicit character widths are measured
                        // from those widths, with horizontalScale taken as a percentage (100 gives
                        // a factor of 1). Other fonts are measured with a System.Drawing font at
                        // the computed size.
                        if (currentState.IsSymbolic() || currentState.CharWidths != null)
                        {
                            textWidth += (float)currentState.MeasureStringWidth(tmp_string1, font_size, (float)(horizontalScale / 100f));
                        }
                        else
                        {
                            Font measureFont = currentState.ToDrawingFont(currentState.FindOrCreateFont(font_size));
                            textWidth += MeasureTextWidth(measureFont, decodedText);
                        }

                        // The second overload adds the extra width from charSpacing2 and
                        // wordSpacing, and trailing space is then added in units of the font size.
                        textWidth += MeasureTextWidth(decodedText, charSpacing2, wordSpacing, font_size, fontScale, currentState.IsSymbolic());
                        textWidth += trailingSpace * font_size;
                        endX = horizontalScale2 + textWidth;
                        // horizontalOffset holds only this fragment's width, not a running total.
                        // The next fragment therefore starts at the matrix OffsetX plus this
                        // width.
                        horizontalOffset = textWidth;

                        // The widths list holds each fragment's y. When the new fragment's y
                        // differs from the last one by more than 0.001, the fragments gathered so
                        // far form a completed line and are searched and cleared before this one
                        // is added.
                        if (fragmentTexts.Count != 0 && !(Math.Abs(originY - widths[widths.Count - 1]) <= 0.001f))
                        {
                            SearchAndMeasureText(findResults, searchText);
                            ResetTextState();
                        }

                        // These eight lists and the ones below grow together, so one index
                        // describes one fragment across all of them.
                        fragmentTexts.Add(rawText);
                        dashPattern.Add(horizontalScale2);
                        topPositions.Add(endX);
                        widths.Add(originY);
                        angles.Add(charSpacing2);
                        lineSpacings.Add(wordSpacing);
                        heights.Add(font_size);
                        baselines.Add(fontScale);

                        // The first fragment of each line sets the anchor point to its start
                        // position.
                        if (fragmentTexts.Count == 1)
                        {
                            anchorPoint = new PointF(horizontalScale2, originY);
                        }

                        stateHistory.Add(currentState);
                        flags2.Add(currentState.IsSymbolic());

                        // A null entry is still added for width-measured fonts so that fonts stays
                        // index-aligned with the other lists.
                        font = null;
                        if (!currentState.IsSymbolic() && currentState.CharWidths == null)
                        {
                            font = currentState.ToDrawingFont(currentState.FindOrCreateFont(font_size));
                        }

                        if (fonts == null)
                        {
                            fonts = new List<Font>();
                        }
                        fonts.Add(font);

                        // Only the integer part of each coordinate is kept by splitting on '.'.
                        // For example, x 72.25 and y 700.5 become "72", separator, "700".
                        string yPart = originY.ToString().Split(new char[] { '.' })[0];
                        string xPart = horizontalScale2.ToString().Split(new char[] { '.' })[0];
                        tmp_string = string.Concat(xPart, separator.ToString(), yPart);

                        // A repeated key appends to the existing list, so several fragments
                        // starting at the same truncated point share one entry.
                        if (dict.ContainsKey(tmp_string))
                        {
                            ArrayList list = dict[tmp_string];
                            list.Add(decodedText);
                            dict[tmp_string] = list;
                        }
                        else
                        {
                            ArrayList list = new ArrayList();
                            list.Add(decodedText);
                            dict.Add(tmp_string, list);
                        }

                        currentMatrix = matrixStack.Pop();
                        break;
                    case "Do":
                        ResolveFont(operands, pageResources, resources);
                        break;
                }
            }

            // The last line never meets a following baseline change, so it is searched here.
            if (fragmentTexts != null && fragmentTexts.Count > 0)
            {
                SearchAndMeasureText(findResults, searchText);
                ResetTextState();
            }

            return findResults;
        }

        /// <summary>
        /// Gets the graphics context of the page.
        /// </summary>
        public System.Drawing.Graphics PageGraphics
        {
            get
            {
                return PageGraphics2;
            }
        }

        /// <summary>
        /// Saves the current graphics state onto the graphics state stack.
        /// </summary>
        private void SaveGraphicsState()
        {
            // A Graphics state is pushed only when PageGraphics exists, so graphicsStates can be
            // shorter than the other stacks. RestoreGraphicsState therefore checks each stack on
            // its own.
            if (PageGraphics != null)
            {
                GraphicsState state = PageGraphics.Save();
                graphicsStates.Push(state);
            }

            if (stateStack == null)
            {
                stateStack = new Stack<FontLoader2>();
            }
            stateStack.Push(currentState);

            if (lineMatrixStack == null)
            {
                lineMatrixStack = new Stack<Matrix>();
            }
            lineMatrixStack.Push(baseTransform);

            // A matrix is always pushed, using the canvas-height default when none is set yet.
            if (currentMatrix == null)
            {
                currentMatrix = new Matrix(1f, 0f, 0f, 1f, 0f, Canvas.Size.Height);
            }

            matrixStack.Push(currentMatrix);
            // charSpacing2 is saved alongside the matrices so that Q brings it back as well.
            riseStack.Push(charSpacing2);
        }

        /// <summary>
        /// Restores the most recently saved state from the graphics state stack.
        /// </summary>
        private void RestoreGraphicsState()
        {
            // Each stack is popped only when non-empty, so an unmatched Q leaves the current
            // values in place instead of throwing on that stack.
            if (graphicsStates != null && graphicsStates.Count > 0 && PageGraphics != null)
            {
                PageGraphics.Restore(graphicsStates.Pop());
            }

            if (lineMatrixStack.Count > 0)
            {
                baseTransform = lineMatrixStack.Pop();
            }

            if (matrixStack.Count > 0)
            {
                currentMatrix = matrixStack.Pop();
            }

            if (stateStack.Count > 0)
            {
                currentState = stateStack.Pop();
            }

            if (riseStack.Count > 0)
            {
                charSpacing2 = riseStack.Pop();
            }
        }

        /// <summary>
        /// Composes two affine matrices in System.Drawing's row-vector order, so the result applies
        /// first and then second. For example, first translating x by 10 and second scaling by 2
        /// gives an OffsetX of 10 × 2 = 20.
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
