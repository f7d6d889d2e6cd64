/*
 * Page text search works in two stages: one step walks parsed content-stream operations and builds
 * text runs keyed by rounded vertical position and starting x, and another drives the search
 * itself. FindText clears earlier results and per-line lists, fetches the page resources,
 * serialises the page layers into memory and parses them into contentStream, then hands off to
 * ExecuteCommandFindText. The whole-word overload filters those finds by splitting each hit's
 * surrounding text into tokens, and the ignoreCase overload forwards to it. ProcessContent relies
 * on shared fields such as baseTransform, currentTransform, TransformStack, the spacing values and
 * TextRunTable, which its operator handlers read and update in stream order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Exporting;
using LanvoDex.General.Find;

namespace LanvoDex
{
    public abstract partial class PdfPageBase
    {
        #region extract text
        /// <summary>
        /// Handles each operation in order: it cleans the operator name, maps it to an integer code
        /// through a shared table, and runs the matching handler, so graphics-state and matrix
        /// handlers must run before the text operations that depend on them.
        /// </summary>
        private void ProcessContent(OperationCollection operations, PdfPageResources resources, bool isRoot = true)
        {
            int stringKey = 3;
            // With a null collection nothing is processed and no fields change.
            if (operations == null)
            {
                return;
            }

            foreach (ContentOperation operation in operations)
            {
                string op = operation.OperatorName;
                string[] operands = operation.Operands;
                // Every delimiter character is removed from the operator name before lookup, so a
                // name with stray delimiters still resolves to the same code.
                foreach (char delimiter in delimiters)
                {
                    if (op.Contains(delimiter.ToString()))
                    {
                        op = op.Replace(delimiter.ToString(), "");
                    }
                }

                // The code table is built only once, on first use, and reused by every later
                // operation and call.
                if (LookupTables.StringCodeTable34 == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(28);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 0);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 1);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 2);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 3);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 4);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 5);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 6);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 7);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 8);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 9);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 10);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 11);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 12);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 13);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 14);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 15);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 16);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 17);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 18);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 19);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 20);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 21);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 22);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 23);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 24);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 25);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 26);
                    table.Add(PdfNamedAction.DecryptString("", stringKey), 27);
                    LookupTables.StringCodeTable34 = table;
                }

                int code;
                // Operators that are not in the table are skipped silently, and their operands are
                // ignored.
                if (!LookupTables.StringCodeTable34.TryGetValue(op.Trim(), out code))
                {
                    continue;
                }

                switch (code)
                {
                    case 0:
                        SaveGraphicsState();
                        break;
                    case 1:
                        RestoreGraphicsState();
                        break;
                    case 2:
                        ApplyMatrixOperands(operands);
                        break;
                    case 3:
                        SetMatrixOperands(operands);
                        break;
                    case 4:
                        // Only the first operand is read, and float.Parse uses the current
                        // culture.
                        WordSpacing = float.Parse(operands[0]);
                        break;
                    case 5:
                        NextLine();
                        AccumulatedText += PdfNamedAction.DecryptString("", stringKey);
                        break;
                    case 6:
                        SetCurrentMatrix(new Matrix());
                        break;
                    case 7:
                    case 8:
                        // The move needs at least two operands; with fewer it is ignored, and the
                        // exact operator name decides whether MoveText gets false or true.
                        if (operands.Length > 1)
                        {
                            if (op.Trim() == PdfNamedAction.DecryptString("", stringKey))
                            {
                                MoveText(operands, false);
                            }
                            if (op.Trim() == PdfNamedAction.DecryptString("", stringKey))
                            {
                                MoveText(operands, true);
                            }
                        }
                        break;
                    case 9:
                        ProcessOperator(operands, true, resources);
                        break;
                    case 10:
                        TextScale = float.Parse(operands[0]);
                        break;
                    case 11:
                        SetCharacterSpacing(operands);
                        break;
                    case 22:
                        SetWordSpacing(operands);
                        break;
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                        {
                            // The first text run with no transform yet starts from a matrix that
                            // keeps x and y but shifts the origin down by the canvas height.
                            if (baseTransform == null)
                            {
                                baseTransform = new Matrix(1f, 0f, 0f, 1f, 0f, Canvas.Size.Height);
                            }

                            // The current base matrix is saved here and popped back at the end of
                            // this case, so changes made by ApplyMatrix for this one run do not
                            // stay in baseTransform.
                            TransformStack.Push(baseTransform);
                            if (currentTransform != null)
                            {
                                ApplyMatrix(currentTransform.Elements[0], currentTransform.Elements[1], currentTransform.Elements[2], currentTransform.Elements[3], currentTransform.Elements[4], currentTransform.Elements[5]);
                            }

                            // The run's left edge and baseline come from the translation part of
                            // the matrix after the current transform has been applied.
                            LineOriginX = baseTransform.OffsetX;
                            string text = string.Join("", operands);
                            float extraWidth = 0f;
                            text = TextFormatter.DecodeText(op, text, out extraWidth);
                            text = TextFormatter.NormalizeWhitespace(text);
                            PreviousOriginX = OriginY;
                            OriginY = baseTransform.OffsetY;
                            PreviousScale = ScaleFactor;
                            // The scale factor is the square root of |a·d| + |b·c| from the
                            // matrix. For example, a matrix scaling by 2 on both axes gives √4 =
                            // 2. A zero sum is replaced by 1, so the width math never collapses to
                            // zero.
                            double determinant = Math.Abs(baseTransform.Elements[0] * baseTransform.Elements[3]) + Math.Abs(baseTransform.Elements[1] * baseTransform.Elements[2]);
                            if (determinant == 0d)
                            {
                                determinant = 1d;
                            }

                            ScaleFactor = (float)Math.Sqrt(determinant);
                            float scale = Math.Abs(BaseScale * ScaleFactor);
                            extraWidth *= scale;
                            float width = 0f;
                            float charSpacingWidth = 0f;
                            // Character spacing counts the gaps between characters. For example,
                            // spacing 0.5 on "abcd" at scale 2 gives 0.5 × 3 × 2 = 3.
                            if (CharacterSpacing != 0f)
                            {
                                charSpacingWidth = CharacterSpacing * (text.Length - 1);
                                charSpacingWidth *= scale;
                            }

                            float wordSpacingWidth = 0f;
                            // Word spacing counts the spaces between words. For example, "a b c"
                            // splits into three words, which gives two gaps times WordSpacingBase
                            // times scale.
                            if (WordSpacingBase != 0f && text.IndexOf(PdfNamedAction.DecryptString("", stringKey)) >= 0)
                            {
                                string[] words = text.Split(new char[] { ' ' });
                                wordSpacingWidth = WordSpacingBase * (words.Length - 1);
                                wordSpacingWidth *= scale;
                            }

                            width += charSpacingWidth + wordSpacingWidth + extraWidth;
                            string fontKey = TextFormatter.ResolveFontName(text, string.Empty, false);
                            // When the formatter has resolved metrics or a width table, the text
                            // is measured with them, using TextScale as a percentage. Otherwise a
                            // fallback Font is measured through the drawing code.
                            if (TextFormatter.IsResolved() || TextFormatter.Widths != null)
                            {
                                width += (float)TextFormatter.MeasureStringLength(text, scale, (float)(TextScale / 100f));
                            }
                            else
                            {
                                Font font = TextFormatter.ResolveFontWithFallback(scale);
                                width += MeasureTextWidth(font, fontKey);
                            }

                            // XPosition marks where this run ends, so later runs can be placed
                            // after it.
                            XPosition = LineOriginX + width;
                            fontKey = ConvertMarkers(fontKey);
                            // The row is the integer part of OriginY as written in invariant
                            // culture. For example, 612.75 gives "612", so baselines that differ
                            // only in their fraction share a row.
                            int row = Convert.ToInt32(OriginY.ToString(CultureInfo.InvariantCulture).Split(new char[] { '.' })[0]);
                            float column = LineOriginX;
                            // Runs are keyed by row, separator and starting x, so text drawn at
                            // the same spot is merged instead of added again.
                            string runKey = string.Concat((object)row, (object)SeparatorChar.ToString(), (object)column);
                            // A missing key reads as null here, so the first run at a position is
                            // stored as given.
                            if (TextRunTable[runKey] == null)
                            {
                                TextRunInfo run = default(TextRunInfo);
                                run.Label = text;
                                run.Key = fontKey;
                                run.Weight = width;
                                TextRunTable.Add(runKey, run);
                            }
                            else
                            {
                                // For a repeated position, the label and key are appended, and the
                                // width is measured again over the combined text instead of being
                                // summed.
                                TextRunInfo run = (TextRunInfo)TextRunTable[runKey];
                                run.Key = string.Concat(run.Key, fontKey);
                                run.Label = string.Concat(run.Label, text);
                                if (TextFormatter.IsResolved() || TextFormatter.Widths != null)
                                {
                                    width = (float)TextFormatter.MeasureStringLength(run.Label, scale, (float)(TextScale / 100f));
                                }
                                else
                                {
                                    Font font = TextFormatter.ResolveFontWithFallback(scale);
                                    width = MeasureTextWidth(font, run.Key);
                                    // In the fallback path the combined width is multiplied by
                                    // 0.45 and parsed back from its string form before it is
                                    // stored.
                                    double adjusted = width * 0.45;
                                    width = float.Parse(adjusted.ToString());
                                }

                                run.Weight = width;
                                TextRunTable[runKey] = run;
                            }

                            baseTransform = TransformStack.Pop();
                        }
                        break;
                    case 27:
                        // The resources are passed on so the handler can look up what the operands
                        // name.
                        ProcessPageResource(operands, resources);
                        break;
                }
            }
        }

        /// <summary>
        /// Gives each search fresh per-line lists and clears LastPoint, so fonts, offsets and flags
        /// from an earlier search do not mix with the new one.
        /// </summary>
        private void ResetLists()
        {
            LineTexts = new List<string>();
            xPositions = new List<float>();
            LineHeights = new List<float>();
            LineAscents = new List<float>();
            GlyphOffsets = new List<float>();
            GlyphSpacings = new List<float>();
            LineDescents = new List<float>();
            LineOffsets = new List<float>();
            LineFlags = new List<bool>();
            fontList = new List<Font>();
            LineFormatters = new List<PdfTextFormatter>();
            LastPoint = PointF.Empty;
        }

        public PdfTextFindCollection FindText(string searchPatternText)
        {
            // A null pattern, or one that is only whitespace, returns null without touching
            // earlier results.
            if (searchPatternText == null || string.IsNullOrEmpty(searchPatternText.Trim()))
                return null;
            if (findResults != null)
                findResults.Clear();
            SearchPattern = searchPatternText;
            ResetLists();
            pageResources = PdfDrawingContext.GetInstance().GetPageResources(this);
            // The page layers are written into a memory buffer and parsed again, so the search
            // works on contentStream rather than on the live layers.
            using (MemoryStream stream = new MemoryStream())
            {
                PageLayers.WriteContents(stream);
                stream.Position = 0;
                contentStream = new ContentStreamParser(stream.ToArray()).Parse();
            }

            return ExecuteCommandFindText(searchPatternText);
        }

        public PdfTextFindCollection FindText(string searchPatternText, bool isSearchWholeWord)
        {
            // The whole-word search reuses the plain search results and keeps only the finds whose
            // own token matches the pattern exactly.
            if (isSearchWholeWord)
            {
                PdfTextFindCollection coll1 = new PdfTextFindCollection();

                PdfTextFindCollection coll2 = this.FindText(searchPatternText);
                // A null from the plain search, caused by a blank or null pattern, is passed
                // straight to the caller.
                if (coll2 == null)
                {
                    return null;
                }

                Dictionary<float, List<string>> dic = new Dictionary<float, List<string>>();

                // For each find, the tokens of its surrounding text that contain the pattern are
                // collected after splitting on both normal and non-breaking spaces, and the lists
                // are keyed by the find's Y.
                for (int i = 0; i < coll2.Finds.Length; ++i)
                {
                    string text = coll2.Finds[i].OuterText;

                    string[] textArray = text.Split(new char[] { '\u00A0', ' ' });

                    List<string> lst = new List<string>();

                    foreach (string str in textArray)
                    {
                        if (str == searchPatternText || str.Contains(searchPatternText))
                        {
                            lst.Add(str);
                        }
                    }

                    // If two finds share a Y, the add throws and is swallowed, so only the first
                    // find's token list is kept for that line.
                    try
                    {
                        dic.Add(coll2.Finds[i].Position.Y, lst);
                    }
                    catch
                    {}
                }

                // Finds on one line take that line's tokens in order, and a find is kept only if
                // its token equals the pattern. For example, pattern "cat" on the line "cat concat
                // cat" gives the tokens cat, concat, cat, so the first and third finds are kept
                // and the second is dropped.
                for (int i = 0; i < coll2.Finds.Length; ++i)
                {
                    PdfTextFind find = coll2.Finds[i];
                    float y = find.Position.Y;

                    List<string> lst = dic[y];
                    // Once a line's tokens are used up, any further finds at that Y are dropped.
                    if (lst.Count > 0)
                    {
                        if (lst[0] == searchPatternText)
                        {
                            coll1.Add(find);
                        }
                        lst.RemoveAt(0);
                        dic[y] = lst;
                    }
                }

                return coll1;
            }

            return FindText(searchPatternText);
        }

        // The matcher here (FindTextMatches) always ignores case, so ignoreCase changes nothing on this page copy.
        public PdfTextFindCollection FindText(string searchPatternText, bool isSearchWholeWord, bool ignoreCase)
        {
            return this.FindText(searchPatternText, isSearchWholeWord);
        }

        #endregion
    }
}
