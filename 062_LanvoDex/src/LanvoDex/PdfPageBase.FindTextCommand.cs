/*
 * Scans the page's content stream for a search pattern and returns the page's find-result
 * collection. Each operation's operator name is stripped of delimiter characters, trimmed and
 * mapped to a code through a lazily built shared table; names not in the table are skipped. The
 * matched codes update the graphics state, text matrix and spacing, or record a text run. Each
 * text run's position, measured end, spacing, size and formatter go into parallel lists. When a
 * run starts at a new vertical origin, the lists gathered so far are searched with FindTextMatches
 * and cleared. The last group is searched after the loop ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Find;

namespace LanvoDex
{
    public abstract partial class PdfPageBase
    {
        public PdfTextFindCollection ExecuteCommandFindText(string searchPatternText)
        {
            // With no content stream the findResults field is returned as it stands and nothing is
            // searched.
            if (contentStream == null)
                return findResults;

            // The enumerator is walked by hand and disposed in the finally block if it implements
            // IDisposable, the same cleanup a foreach would do.
            IEnumerator enumerator = contentStream.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ContentOperation operation = (ContentOperation)enumerator.Current;
                    string normalText = operation.OperatorName;
                    string[] subTexts = operation.Operands;

                    // Every delimiter character is removed from the operator name before the
                    // lookup, so the key depends only on the remaining characters.
                    char[] delimiterChars = delimiters;
                    for (int index = 0; index < delimiterChars.Length; index++)
                    {
                        char c = delimiterChars[index];
                        if (normalText.Contains(c.ToString()))
                            normalText = normalText.Replace(c.ToString(), "");
                    }

                    string operatorKey = normalText.Trim();

                    // The table is built only on the first call and then kept in LookupTables, so
                    // later calls and later pages reuse it.
                    if (LookupTables.StringCodeTable35 == null)
                    {
                        Dictionary<string, int> table = new Dictionary<string, int>(18);
                        table.Add(PdfNamedAction.DecryptString("", 2), 0);
                        table.Add(PdfNamedAction.DecryptString("", 2), 1);
                        table.Add(PdfNamedAction.DecryptString("", 2), 2);
                        table.Add(PdfNamedAction.DecryptString("", 2), 3);
                        table.Add(PdfNamedAction.DecryptString("", 2), 4);
                        table.Add(PdfNamedAction.DecryptString("", 2), 5);
                        table.Add(PdfNamedAction.DecryptString("", 2), 6);
                        table.Add(PdfNamedAction.DecryptString("", 2), 7);
                        table.Add(PdfNamedAction.DecryptString("", 2), 8);
                        table.Add(PdfNamedAction.DecryptString("", 2), 9);
                        table.Add(PdfNamedAction.DecryptString("", 2), 10);
                        table.Add(PdfNamedAction.DecryptString("", 2), 11);
                        table.Add(PdfNamedAction.DecryptString("", 2), 12);
                        table.Add(PdfNamedAction.DecryptString("", 2), 13);
                        table.Add(PdfNamedAction.DecryptString("", 2), 14);
                        table.Add(PdfNamedAction.DecryptString("", 2), 15);
                        table.Add(PdfNamedAction.DecryptString("", 2), 16);
                        table.Add(PdfNamedAction.DecryptString("", 2), 17);
                        LookupTables.StringCodeTable35 = table;
                    }

                    int operatorCode;
                    // Operators whose key is not in the table do nothing here and the loop moves
                    // on to the next operation.
                    if (!LookupTables.StringCodeTable35.TryGetValue(operatorKey, out operatorCode))
                        continue;

                    switch (operatorCode)
                    {
                        case 0:
                            SaveGraphicsState();
                            break;
                        case 1:
                            RestoreGraphicsState();
                            break;
                        case 2:
                            ApplyMatrixOperands(subTexts);
                            break;
                        case 3:
                            SetMatrixOperands(subTexts);
                            break;
                        case 4:
                            // Only the first operand is parsed, so this case needs at least one
                            // operand.
                            WordSpacing = float.Parse(subTexts[0]);
                            break;
                        case 5:
                            NextLine();
                            AccumulatedText += PdfNamedAction.DecryptString("", 2);
                            break;
                        case 6:
                            SetCurrentMatrix(new Matrix());
                            break;
                        case 7:
                        case 8:
                            // A single operand or none leaves the position unchanged. Otherwise
                            // the trimmed name picks whether MoveText runs with false or with
                            // true.
                            if (subTexts.Length <= 1)
                                break;
                            if (normalText.Trim() == PdfNamedAction.DecryptString("", 2))
                                MoveText(subTexts, false);
                            if (normalText.Trim() == PdfNamedAction.DecryptString("", 2))
                                MoveText(subTexts, true);
                            break;
                        case 9:
                            ProcessOperator(subTexts, true, null);
                            break;
                        case 10:
                            TextScale = float.Parse(subTexts[0]);
                            break;
                        case 11:
                            SetCharacterSpacing(subTexts);
                            break;
                        case 12:
                            SetWordSpacing(subTexts);
                            break;
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                            {
                                // For one of these names a vertical move by the negative text
                                // leading comes before the text is handled. For example, a
                                // TextLeading of 12 gives a second operand of "-12".
                                if (normalText.Trim() == PdfNamedAction.DecryptString("", 2))
                                {
                                    string[] moveOperands = new string[2];
                                    moveOperands[0] = PdfNamedAction.DecryptString("", 2);
                                    moveOperands[1] = (-TextLeading).ToString();
                                    MoveText(moveOperands, false);
                                }

                                // The base transform is created on first use as an identity scale
                                // whose vertical offset is the canvas height.
                                if (baseTransform == null)
                                {
                                    SizeF canvasSize = Canvas.Size;
                                    baseTransform = new Matrix(1f, 0f, 0f, 1f, 0f, canvasSize.Height);
                                }
                                // The current base transform is pushed before the current matrix
                                // is applied to it, and the popped value is stored back into
                                // baseTransform once the run has been recorded.
                                TransformStack.Push(baseTransform);

                                if (currentTransform != null)
                                {
                                    ApplyMatrix(currentTransform.Elements[0], currentTransform.Elements[1], currentTransform.Elements[2],
                                        currentTransform.Elements[3], currentTransform.Elements[4], currentTransform.Elements[5]);
                                }

                                LineOriginX = baseTransform.OffsetX;
                                OriginY = baseTransform.OffsetY;
                                // This is the sum of the absolute products |a·d| + |b·c| of the
                                // matrix elements, and its square root is taken as the scale. For
                                // example, a matrix of (2,0,0,2) gives 4, so ScaleFactor is 2. A
                                // BaseScale of 12 then gives a font size of 24.
                                double determinant = Math.Abs(baseTransform.Elements[0] * baseTransform.Elements[3])
                                    + Math.Abs(baseTransform.Elements[1] * baseTransform.Elements[2]);
                                ScaleFactor = (float)Math.Sqrt(determinant);
                                float fontSize = Math.Abs(BaseScale * ScaleFactor);

                                string rawText = string.Join("", subTexts);
                                // lineText keeps the operands joined but not decoded, and that is
                                // the text stored for matching. The decoded and normalized forms
                                // are used only to measure the width and for ConvertMarkers.
                                string lineText = rawText;
                                float horizontalOffset = 0f;
                                rawText = TextFormatter.DecodeText(normalText, rawText, out horizontalOffset);
                                rawText = TextFormatter.NormalizeWhitespace(rawText);
                                string measuredText = TextFormatter.ResolveFontName(rawText, string.Empty, false);
                                ConvertMarkers(measuredText);

                                float width = 0f;
                                // A formatter that is resolved or has a width table is measured
                                // from its own metrics, with TextScale read as a percentage, so
                                // 100 becomes a factor of 1. Any other formatter is measured with
                                // a fallback Font.
                                if (TextFormatter.IsResolved() || TextFormatter.Widths != null)
                                {
                                    width += (float)TextFormatter.MeasureStringLength(rawText, fontSize, (float)(TextScale / 100f));
                                }
                                else
                                {
                                    Font measureFont = TextFormatter.ResolveFontWithFallback(fontSize);
                                    width += MeasureTextWidth(measureFont, measuredText);
                                }
                                width += MeasureSpacingWidth(measuredText, CharacterSpacing, WordSpacingBase, fontSize, ScaleFactor, TextFormatter.IsResolved());
                                // The decoder's horizontal offset is in text-space units, so it is
                                // scaled by the font size before being added to the run's end
                                // position.
                                width += horizontalOffset * fontSize;
                                float lineEndX = LineOriginX + width;

                                // A change of vertical origin from the last recorded run closes
                                // the current line. Its runs are searched and the lists are reset
                                // before the new run is added. The count check keeps the index
                                // from falling to -1 when the lists are empty.
                                if (LineTexts.Count != 0 && OriginY != LineAscents[LineAscents.Count - 1])
                                {
                                    FindTextMatches(findResults, searchPatternText);
                                    ResetLists();
                                }

                                // These lists are indexed together, with one entry per text run,
                                // so every list must gain exactly one entry here.
                                LineTexts.Add(lineText);
                                xPositions.Add(LineOriginX);
                                LineHeights.Add(lineEndX);
                                LineAscents.Add(OriginY);
                                GlyphSpacings.Add(CharacterSpacing);
                                GlyphOffsets.Add(WordSpacingBase);
                                LineDescents.Add(fontSize);
                                LineOffsets.Add(ScaleFactor);

                                // LastPoint is set to the origin of the first run in each group.
                                if (LineTexts.Count == 1)
                                    LastPoint = new PointF(LineOriginX, OriginY);

                                LineFormatters.Add(TextFormatter);
                                LineFlags.Add(TextFormatter.IsResolved());

                                Font lineFont = null;
                                // fontList gets null for runs measured from formatter metrics and
                                // gets a Font only for fallback-measured runs, so it stays aligned
                                // with the other lists.
                                if (!TextFormatter.IsResolved() && TextFormatter.Widths == null)
                                    lineFont = TextFormatter.ResolveFontWithFallback(fontSize);

                                if (fontList == null)
                                    fontList = new List<Font>();
                                fontList.Add(lineFont);

                                baseTransform = TransformStack.Pop();
                            }
                            break;
                        case 17:
                            // This case passes its operands to ApplyFindTextResource along with
                            // the page resources.
                            ApplyFindTextResource(subTexts, pageResources);
                            break;
                    }
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }

            // The final group is never closed by a change of vertical origin, so it is searched
            // here.
            if (LineTexts != null && LineTexts.Count > 0)
            {
                FindTextMatches(findResults, searchPatternText);
                ResetLists();
            }
            return findResults;
        }
    }
}
