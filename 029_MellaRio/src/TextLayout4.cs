/*
 * Recalculates row heights for a window of sheet rows by measuring cell text with GDI+ on an
 * off-screen Graphics. RenderSheet and RenderSheetOnImage create that Graphics and hand it to
 * AutoFitRows. AutoFitRows walks each row block in the row range and finds the merged ranges, by a
 * linear scan or, when there are more than 1024 ranges, through an index keyed by row. It measures
 * each qualifying cell with MeasureTextHeight or MeasureWrappedLines, which lean on
 * GetFontRowHeight, GetFontHeight and MeasureShrunkTextHeight. The tallest height in each row is
 * scaled by 1440 divided by rii(), capped at 8190 and written back with SetWidth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

internal class TextLayout4
    {
        /// <summary>
        /// Builds the Graphics that the layout code measures against; the caller owns the returned
        /// object and must dispose it, as RenderSheetOnImage does with its using block.
        /// </summary>
        private static Graphics CreateMeasureGraphics()
        {
            using (Bitmap map4 = new Bitmap(800, 600))
            {
                return Graphics.FromImage(map4);
            }
        }

        /// <summary>
        /// Recalculates row heights with the grow-only flag off, so every processed row takes its
        /// computed height even when that is smaller than its current one.
        /// </summary>
        internal static void RenderSheet(Allocator A_0, int A_1, int A_2, int A_3, int A_4, FlagSet A_5)
        {
            RenderSheetOnImage(A_0, A_1, A_2, A_3, A_4, A_5, false);
        }

        /// <summary>
        /// A_6 becomes the grow-only flag of AutoFitRows: when true, a row's height is written only
        /// if the new value exceeds its current Length(). The Graphics is disposed after
        /// AutoFitRows returns.
        /// </summary>
        internal static void RenderSheetOnImage(Allocator A_0, int A_1, int A_2, int A_3, int A_4, FlagSet A_5, bool A_6)
        {
            using (Graphics graphics4 = CreateMeasureGraphics())
            {
                AutoFitRows(graphics4, A_0, A_1, A_2, A_3, A_4, A_5, A_6);
            }
        }

        /// <summary>
        /// Rewrites text character by character. Each '/' becomes 'W', and other non-space
        /// characters are copied as they are. A space is always copied, but after 'l', 'r' or 'd'
        /// that letter is first repeated, and after '%' or '&amp;' an extra space is added. For
        /// example, "l r" becomes "ll r" and "% x" becomes "%  x". A space at index 0 has no
        /// preceding character and is copied alone.
        /// </summary>
        internal static string UnescapeText(string A_0)
        {
            StringBuilder builder4 = new StringBuilder();
            char[] chArray4 = A_0.ToCharArray();
            for (int num5 = 0; num5 < A_0.Length; num5++)
            {
                char ch3 = chArray4[num5];
                if (ch3 != ' ')
                {
                    if (ch3 != '/')
                    {
                        builder4.Append(chArray4[num5]);
                    }
                    else
                    {
                        builder4.Append('W');
                    }
                    continue;
                }
                // The index check keeps the lookback at num5 - 1 inside the array for a leading
                // space.
                if (num5 != 0)
                {
                    char ch4 = chArray4[num5 - 1];
                    if (ch4 > 'd')
                    {
                        if (ch4 == 'l' || ch4 == 'r')
                        {
                            builder4.Append(chArray4[num5 - 1]);
                        }
                    }
                    else if (ch4 == '%' || ch4 == '&')
                    {
                        builder4.Append(chArray4[num5]);
                    }
                    else if (ch4 == 'd')
                    {
                        builder4.Append(chArray4[num5 - 1]);
                    }
                }
                builder4.Append(chArray4[num5]);
            }
            return builder4.ToString();
        }

        /// <summary>
        /// Fills and returns the same list A_1 that is passed in, recursing on the rest of the
        /// string after each cut. Text without "&lt;br/&gt;" is added whole as the final segment,
        /// which ends the recursion.
        /// </summary>
        internal static List<string> SplitSegments(string A_0, List<string> A_1)
        {
            if (A_0.IndexOf("<br/>") == -1)
            {
                A_1.Add(A_0);
                return A_1;
            }
            // The cut position comes from "<br>", while the recursion test above looks for
            // "<br/>". The cut keeps the marker at the front of the remainder, and the next call
            // then removes its first two characters as a separate segment.
            int index = A_0.IndexOf("<br>");
            if (index != 0)
            {
                A_1.Add(A_0.Substring(0, index));
                A_0 = A_0.Substring(index);
                SplitSegments(A_0, A_1);
                return A_1;
            }
            A_1.Add(A_0.Substring(0, 2));
            A_0 = A_0.Substring(2);
            SplitSegments(A_0, A_1);
            return A_1;
        }
        /// <summary>
        /// Estimates a cell's height as a line count times the line height A_3. Each text segment
        /// adds its pixel width divided by (A_4 + 4), plus one. For example, a 250-pixel segment in
        /// a 60-pixel column gives 250 / 64 = 3, plus 1, so 4 lines, and with A_3 = 17 the result
        /// is 68. Segments equal to "&lt;br/&gt;" add nothing.
        /// </summary>
        private static int MeasureWrappedLines(System.Drawing.Graphics A_0, Cell A_1, CellFormat7 A_2, int A_3, int A_4, int A_5)
        {
            int num = 0;
            string str = A_1.DisplayText();
            List<string> list = new List<string>();
            list = SplitSegments(str, list);
            for (int i = 0; i < list.Count; i++)
            {
                // The width is truncated to int before the integer division below, so fractional
                // pixels never add a line.
                float width = A_0.MeasureString(list[i], new System.Drawing.Font(A_2.Rules().FontName(), A_2.Rules().IntegerSize(), System.Drawing.FontStyle.Regular)).Width;
                if (list[i] != "<br/>")
                {
                    num += ((int)width / (A_4 + 4)) + 1;
                }
            }
            return (num * A_3);
        }
        /// <summary>
        /// Returns a pixel height for text that is shrunk or rotated; null or empty text gives 0.
        /// Unshrunk text with rotation 0 or 255 takes the plain font row height without measuring.
        /// A_3 is the available width and A_4 is extra width added to the rotated extent.
        /// </summary>
        private static int MeasureTextHeight(System.Drawing.Graphics A_0, CellFormat7 A_1, string A_2, float A_3, int A_4, bool A_5)
        {
            if (A_2 == null)
            {
                return 0;
            }
            if (A_2 == "")
            {
                return 0;
            }
            if (!A_1.IsShrunk() && (A_1.Rotation() == 0 || A_1.Rotation() == 255))
            {
                return GetFontRowHeight(A_0, A_1.Rules());
            }
            FontInfo2 a = A_1.Rules();
            // The appended space turns a final line break into a line that has characters, so the
            // measured range also covers that last line.
            if (A_2[A_2.Length - 1] == '\n')
            {
                A_2 += " ";
            }
            int num6 = a.IntegerSize();
            System.Drawing.FontStyle regular = System.Drawing.FontStyle.Regular;
            if (a.IsBold())
            {
                regular |= System.Drawing.FontStyle.Bold;
            }
            if (a.IsItalic())
            {
                regular |= System.Drawing.FontStyle.Italic;
            }
            if (a.IsStrikeout())
            {
                regular |= System.Drawing.FontStyle.Strikeout;
            }
            if (a.UnderlineKind() != 0)
            {
                regular |= System.Drawing.FontStyle.Underline;
            }
            // Only when A_5 is set and the font name is exactly a single space does the text pass
            // through UnescapeText before measuring.
            if (A_5 && a.FontName() == " ")
            {
                A_2 = UnescapeText(A_2);
            }
            int descentHeight;
            System.Drawing.Font font = new System.Drawing.Font(a.FontName(), num6, regular);
            try
            {
                System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, A_2.Length) };
                float x = 0f;
                float y = 0f;
                float width = 600f;
                // Shrunk text is measured at the cell width, reduced by 2 for widths of 100 or
                // more, or by 1 for Justify or Distributed alignment. All other text gets a
                // 600-pixel layout width so that the measurement itself causes little wrapping.
                if (A_1.IsShrunk())
                {
                    if (A_3 >= 100f)
                    {
                        A_3 -= 2f;
                    }
                    else
                    {
                        ItemKind alignment = A_1.VerticalAlignment();
                        if (alignment == ItemKind.Justify || alignment == ItemKind.Distributed)
                        {
                            A_3--;
                        }
                    }
                }
                else
                {
                    A_3 = 600f;
                }

                // The variable named width holds 600 and serves as the height of the layout
                // rectangle.
                System.Drawing.RectangleF layoutRect = new System.Drawing.RectangleF(x, y, A_3, width);
                System.Drawing.StringFormat format = new System.Drawing.StringFormat();

                format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
                format.Trimming = System.Drawing.StringTrimming.None;

                format.SetMeasurableCharacterRanges(ranges);

                System.Drawing.Region[] regionArray = A_0.MeasureCharacterRanges(A_2, font, layoutRect, format);

                System.Drawing.RectangleF layoutRectangle = regionArray[0].GetBounds(A_0);

                // The measured height is scaled by 1.1 and rounded, and fonts of size 20 or more,
                // or results above 100, gain one more pixel. This mirrors the padding in
                // GetFontRowHeight.
                int num7 = (int)(((layoutRectangle.Height * 1.1) + 0.5f));
                if (a.IntegerSize() >= 20 || num7 > 100)
                {
                    num7++;
                }

                // Shrunk fonts of size 10 or more use the padded measured height directly. Smaller
                // fonts convert the measured height into a line count: one line falls back to
                // GetFontRowHeight, and more lines are remeasured through MeasureShrunkTextHeight.
                if (A_1.IsShrunk())
                {
                    if (num6 >= 10)
                    {
                        descentHeight = num7;
                    }
                    else
                    {
                        int lineHeight = GetFontHeight(A_0, a);
                        float height = layoutRectangle.Height;
                        // Above 100 pixels the height is bumped by one and the count becomes floor
                        // + 1 instead of the ceiling. With lineHeight 17, a height of 101 becomes
                        // 102, which gives 7 lines rather than the 6 that the ceiling would give.
                        if (height > 100f)
                        {
                            height++;
                        }
                        int lineCount = (int)Math.Ceiling(height * 1d / lineHeight);
                        if (height > 100f)
                        {
                            lineCount = (int)(height * 1d / lineHeight) + 1;
                        }
                        if (lineCount == 1)
                        {
                            descentHeight = GetFontRowHeight(A_0, a);
                        }
                        else
                        {
                            // The string holds one space per counted line and stands in for the
                            // real text in the shrunk-font remeasure.
                            StringBuilder lines = new StringBuilder();
                            for (int i = 0; i < lineCount; i++)
                            {
                                lines.Append(" ");
                            }
                            descentHeight = MeasureShrunkTextHeight(A_0, A_1, lines.ToString(), A_3);
                        }
                    }
                }
                else
                {
                    // Rotated text is measured unrotated and then projected. At 90 degrees the
                    // height is simply the text width plus A_4. At other angles it is width·sin +
                    // height·cos + 6.5; at 45 degrees with a width of 100 and a height of 20 this
                    // gives 70.7 + 14.1 + 6.5, which truncates to 91.
                    int angle = Math.Abs(A_1.Rotation());
                    if (angle == 90)
                    {
                        descentHeight = (int)(layoutRectangle.Width + 0.5) + A_4;
                    }
                    else
                    {
                        int textWidth = (int)(layoutRectangle.Width + 0.5) + A_4;
                        int textHeight = (int)(font.GetHeight(A_0) * 1.1 + 0.5);
                        descentHeight = (int)(textWidth * Math.Sin(Math.PI * angle / 180d) + textHeight * Math.Cos(Math.PI * angle / 180d) + 6.5);
                    }
                }
            }

            finally
            {

                // The Font is disposed on every path, including when measuring throws.
                if (font != null)
                    font.Dispose();

            }

            return descentHeight;
        }

        /// <summary>
        /// Measures A_2 in a regular-style font and returns its height scaled by 1.1 and rounded.
        /// Except for the font named "Ravie", sizes below 10 are enlarged by 1.1 and capped at 10,
        /// so size 8 becomes 9 and size 9 becomes 10. The layout width is A_3 only when the format
        /// is shrunk and 600 otherwise.
        /// </summary>
        private static int MeasureShrunkTextHeight(System.Drawing.Graphics A_0, CellFormat7 A_1, string A_2, float A_3)
        {
            if (A_2 == "")
            {
                return 0;
            }
            int num = A_1.Rules().IntegerSize();
            if (A_1.Rules().FontName() != "Ravie" && num < 10)
            {
                num = (int)(num * 1.1 + 0.5);
                if (num > 10)
                {
                    num = 10;
                }
            }
            int num2 = 0;
            System.Drawing.Font font = new System.Drawing.Font(A_1.Rules().FontName(), num);
            try
            {
                System.Drawing.CharacterRange[] ranges = new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, A_2.Length) };
                float x = 0f;
                float y = 0f;
                float width = 600f;
                if (!A_1.IsShrunk())
                {
                    A_3 = 600f;
                }
                System.Drawing.RectangleF layoutRect = new System.Drawing.RectangleF(x, y, A_3, width);
                System.Drawing.StringFormat format = new System.Drawing.StringFormat();
                format.SetMeasurableCharacterRanges(ranges);
                System.Drawing.Region[] regionArray = new System.Drawing.Region[1];
                regionArray = A_0.MeasureCharacterRanges(A_2, font, layoutRect, format);
                System.Drawing.RectangleF layoutRectangle = regionArray[0].GetBounds(A_0);
                int num5 = (int)(((layoutRectangle.Height * 1.1) + 0.5f));
                num2 = num5;
            }
            finally
            {
                if (font != null)
                    font.Dispose();
            }
            return num2;
        }

        /// <summary>
        /// Returns the selection-event format of the block found for row A_1, or the fallback A_2
        /// when FindBlockIndex reports -1.
        /// </summary>
        private static CellFormat7 GetRowFormat(Allocator A_0, int A_1, CellFormat7 A_2)
        {
            int num = A_0.Cells().FindBlockIndex(A_1);
            if (num == -1)
            {
                return A_2;
            }
            Track a = A_0.Cells().BlockAt(num);
            return a.GetSelectionEvent();
        }

        /// <summary>
        /// Turns the font's line height into a row height: GetHeight scaled by 1.1 and rounded,
        /// plus fixed pixel adjustments. One pixel is added for size 20 or more, results above 100,
        /// or 12-point bold. Two more go to size 8, and one more to other sizes below 10. If
        /// GetHeight returned 12.6 for size 8, the result would be 14 + 2 = 16.
        /// </summary>
        private static int GetFontRowHeight(System.Drawing.Graphics A_0, FontInfo2 A_1)
        {
            int num5 = A_1.IntegerSize();
            System.Drawing.FontStyle regular = System.Drawing.FontStyle.Regular;
            if (A_1.IsBold())
            {
                regular |= System.Drawing.FontStyle.Bold;
            }
            if (A_1.IsItalic())
            {
                regular |= System.Drawing.FontStyle.Italic;
            }
            if (A_1.UnderlineKind() != 0)
            {
                regular |= System.Drawing.FontStyle.Underline;
            }
            if (A_1.IsStrikeout())
            {
                regular |= System.Drawing.FontStyle.Strikeout;
            }
            string text1 = A_1.FontName();
            System.Drawing.Font font1 = new System.Drawing.Font(text1, num5, regular);
            try
            {

                float height = font1.GetHeight(A_0);
                int num4 = (int)((height * 1.1 + 0.5f));
                if (A_1.IntegerSize() >= 20 || num4 > 100 || (A_1.IntegerSize() == 12 && A_1.IsBold()))
                {
                    num4++;
                }
                if (A_1.IntegerSize() == 8)
                {
                    num4 += 2;
                }
                else if (A_1.IntegerSize() < 10)
                {
                    num4++;
                }
                return num4;
            }
            finally
            {
                if (font1 != null)
                    font1.Dispose();
            }
        }

        /// <summary>
        /// Unlike GetFontRowHeight, returns the font's line height rounded up with no padding.
        /// MeasureTextHeight divides by it to count lines.
        /// </summary>
        private static int GetFontHeight(System.Drawing.Graphics A_0, FontInfo2 A_1)
        {
            int num6 = A_1.IntegerSize();
            System.Drawing.FontStyle regular = System.Drawing.FontStyle.Regular;
            if (A_1.IsBold())
            {
                regular |= System.Drawing.FontStyle.Bold;
            }
            if (A_1.IsItalic())
            {
                regular |= System.Drawing.FontStyle.Italic;
            }
            if (A_1.UnderlineKind() != 0)
            {
                regular |= System.Drawing.FontStyle.Underline;
            }
            if (A_1.IsStrikeout())
            {
                regular |= System.Drawing.FontStyle.Strikeout;
            }
            string text1 = A_1.FontName();
            System.Drawing.Font font1 = new System.Drawing.Font(text1, num6, regular);
            try
            {
                float height = font1.GetHeight(A_0);
                return (int)Math.Ceiling((double)height);
            }
            finally
            {
                if (font1 != null)
                    font1.Dispose();
            }
        }

        /// <summary>
        /// Linear search for the first range in Notifier() whose X span contains A_1 and whose Y
        /// span contains A_2. AutoFitRows passes the row as A_1 and the column as A_2. On no match
        /// it returns false with A_3 set to the default value.
        /// </summary>
        private static bool FindMergedRange(Allocator A_0, int A_1, int A_2, out RangeBounds A_3)
        {
            int index = 0;
            while (index < A_0.Notifier().Count)
            {
                RangeBounds a = A_0.Notifier()[index];

                if ((a.FirstX <= A_1) && (a.LastX >= A_1) && (a.FirstY <= A_2) && (a.LastY >= A_2))
                {
                    A_3 = a;
                    return true;
                }
                index++;
            }
            A_3 = default(RangeBounds);
            return false;
        }

        /// <summary>
        /// Looks up the list of range indices stored under key A_2, the row in AutoFitRows. It
        /// returns the first of those ranges whose Y span contains A_3, boxed, or null when the key
        /// is absent or nothing matches.
        /// </summary>
        private static object FindMergedRangeInColumn(Allocator A_0, Hashtable A_1, int A_2, int A_3)
        {
            object obj3 = A_1[A_2];
            if (obj3 == null)
                return null;
            IntStack a = (IntStack)obj3;

            for (int i = 0; i < a.Count(); i++)
            {
                RangeBounds rangeNo = A_0.Notifier()[a[i]];
                if (((rangeNo.FirstY <= A_3) && (rangeNo.LastY >= A_3)))
                {
                    return rangeNo;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the per-row lookup used for large range counts. Each range overlapping the X
        /// window A_1..A_2 pushes its Notifier index under every X key inside that overlap. For
        /// example, a range spanning X 3..5 in a window of 4..10 is stored under keys 4 and 5. A_3
        /// and A_4 do not affect the result.
        /// </summary>
        private static Hashtable BuildMergedRangeIndex(Allocator A_0, int A_1, int A_2, int A_3, int A_4)
        {
            Hashtable hashtable = new Hashtable();
            for (int j = 0; j < A_0.Notifier().Count; j++)
            {
                RangeBounds rangeNo = A_0.Notifier()[j];
                if (rangeNo.LastX >= A_1 && rangeNo.FirstX <= A_2)
                {
                    for (int i = rangeNo.FirstX; i <= rangeNo.LastX; i++)
                    {
                        if (i >= A_1 && i <= A_2)
                        {
                            object obj3 = hashtable[i];
                            if (obj3 == null)
                            {
                                obj3 = new IntStack(4);
                                hashtable[i] = obj3;
                            }
                            ((IntStack)obj3).Push(j);
                        }
                    } 
                }
            }

            return hashtable;
        }

        /// <summary>
        /// Forwards with the grow-only flag off.
        /// </summary>
        private static void AutoFitRows(System.Drawing.Graphics A_0, Allocator A_1, int A_2, int A_3, int A_4, int A_5, FlagSet A_6)
        {
            AutoFitRows(A_0, A_1, A_2, A_3, A_4, A_5, A_6, false);
        }

        /// <summary>
        /// Main pass. A_2..A_3 bound the block channels (rows) and A_4..A_5 bound the cell columns.
        /// A_6 supplies the skip and merge switches, and A_7 restricts writes to heights that grow.
        /// </summary>
        private static void AutoFitRows(System.Drawing.Graphics A_0, Allocator A_1, int A_2, int A_3, int A_4, int A_5, FlagSet A_6, bool A_7)
        {
            // Sum of two context values plus 2, passed to MeasureTextHeight as extra width for
            // rotated text.
            var lastIndex = A_1.Context().rig() + A_1.Context().rif() + 2;
            A_1.Context().rhx();
            // Cache of column widths keyed by column, shared by the width lookups below. Whichever
            // of GetColumnWidthPixels or GetColumnWidth2 fills a column first supplies its value
            // for the rest of the pass.
            Hashtable textFormatObj = new Hashtable();
            // Heights keyed by format index, seeded with the default font row height under keys -1
            // and 15. Both the row-format heights and the unrotated cell heights are stored here
            // under the same keys, so either path can reuse a value written by the other.
            Hashtable hashtableRowHeight = new Hashtable();
            int num5 = GetFontRowHeight(A_0, A_1.Context().rid());
            hashtableRowHeight.Add(-1, num5);
            hashtableRowHeight.Add(15, num5);
            int indentUnit = 0;
            CellRunList cells = A_1.Cells();
            Worksheet2 rows = A_1.Document();
            RangeBounds rangeNo = default(RangeBounds);
            bool flag11 = false;
            // When filters exist, their current range is kept so that selected rows inside its X
            // span can be skipped below.
            if (rows.FilterCount() != 0)
            {
                flag11 = true;
                rangeNo = rows.Filters().CurrentRange;
            }
            Hashtable hashtable2 = null;
            // Above 1024 merged ranges, the per-row index replaces the linear FindMergedRange scan
            // for each cell.
            if (A_1.Notifier().Count > 1024)
            {
                hashtable2 = BuildMergedRangeIndex(A_1, A_2, A_3, A_4, A_5);
            }
            for (int blockIndex = 0; blockIndex < cells.Count; blockIndex++)
            {
                Track track = cells.BlockAt(blockIndex);
                if (track.channel < A_2 || track.channel > A_3)
                {
                    continue;
                }
                if (hashtable2 != null)
                {
                    // Drops the index entry keyed one below the current channel, so later lookups
                    // for that key return null.
                    hashtable2.Remove(track.channel - 1);
                }
                if (track.IsSelected() && A_6.Underline())
                {
                    continue;
                }
                if (A_6.Italic() && !track.IsEnabled())
                {
                    continue;
                }
                // Each row starts at the default font row height and only grows through the
                // maximum taken over its cells.
                int rowHeight = num5;
                if (track.IsSelected() && flag11 && track.channel >= rangeNo.FirstX && track.channel <= rangeNo.LastX)
                {
                    continue;
                }
                if (track.HasSelection())
                {
                    int formatIndex = track.Velocity();
                    if (hashtableRowHeight[formatIndex] == null)
                    {
                        CellFormat7 rowFormat = A_1.Context().rhv().yqz(formatIndex);
                        rowHeight = GetFontRowHeight(A_0, track.GetSelectionEvent().Rules());
                        // Heights for shrunk row formats are not cached, so they are recomputed
                        // for each row that uses them.
                        if (!rowFormat.IsShrunk())
                        {
                            hashtableRowHeight[formatIndex] = rowHeight;
                        }
                    }
                    else
                    {
                        rowHeight = (int)hashtableRowHeight[formatIndex];
                    }
                }

                ArrayList events = track.Events();
                for (int i = 0; i < events.Count; i++)
                {
                    Cell cell = (Cell)events[i];
                    // The break on columns past A_5 relies on events being ordered by ascending
                    // column.
                    if (cell.Column() < A_4)
                    {
                        continue;
                    }
                    if (cell.Column() > A_5)
                    {
                        break;
                    }
                    bool flag7 = false;
                    RangeBounds item;
                    if (hashtable2 != null)
                    {
                        object found = FindMergedRangeInColumn(A_1, hashtable2, cell.Row(), cell.Column());
                        if (found == null)
                        {
                            item = default(RangeBounds);
                        }
                        else
                        {
                            item = (RangeBounds)found;
                            flag7 = true;
                        }
                    }
                    else
                    {
                        flag7 = FindMergedRange(A_1, cell.Row(), cell.Column(), out item);
                    }
                    // Cells inside a merged range are skipped except when the range spans a single
                    // X value, A_6.Bold() is set, and the cell is the range's first cell at
                    // (FirstX, FirstY).
                    if (flag7 && (item.FirstX != item.LastX || !A_6.Bold() || cell.Row() != item.FirstX || cell.Column() != item.FirstY))
                    {
                        continue;
                    }

                    int num3 = cell.ComputeIndex();
                    cell.IsFormula();
                    CellFormat7 format = A_1.Context().rhv().yqz(num3);
                    int cellHeight;
                    // Only string cells that are shrunk or rotated get width-aware measurement.
                    // Every other cell is measured once per format index and reused from the cache
                    // after that, whatever its text.
                    if (cell.ValueKind() == ValueKind8.String && (format.IsShrunk() || format.Rotation() != 0))
                    {
                        string str = cell.DisplayText();
                        if (str == null || str == "")
                        {
                            continue;
                        }
                        object num = textFormatObj[cell.Column()];
                        if (num == null)
                        {
                            num = A_1.GetColumnWidthPixels(cell.Column());
                            textFormatObj[cell.Column()] = num;
                        }
                        int num1 = (int)num;
                        // A qualifying merged cell measures across the width of every column in
                        // the range, from FirstY to LastY.
                        if (flag7)
                        {
                            for (int column = item.FirstY + 1; column <= item.LastY; column++)
                            {
                                object columnWidth = textFormatObj[column];
                                if (columnWidth == null)
                                {
                                    columnWidth = A_1.GetColumnWidth2(column);
                                    textFormatObj[column] = columnWidth;
                                }
                                num1 += (int)columnWidth;
                            }
                        }
                        // Center-across text widens over following cells that are adjacent, blank
                        // and also center-across, and stops at the first cell that breaks the run.
                        if (format.VerticalAlignment() == ItemKind.CenterAcross)
                        {
                            int lastColumn = cell.Column();
                            for (int j = i + 1; j < events.Count; j++)
                            {
                                Cell next = (Cell)events[j];
                                if (lastColumn + 1 != next.Column() || next.ValueKind() != ValueKind8.Blank || next.CloneRange().VerticalAlignment() != ItemKind.CenterAcross)
                                {
                                    break;
                                }
                                object nextWidth = textFormatObj[next.Column()];
                                if (nextWidth == null)
                                {
                                    nextWidth = A_1.GetColumnWidthPixels(next.Column());
                                    textFormatObj[next.Column()] = nextWidth;
                                }
                                num1 += (int)nextWidth;
                                lastColumn = next.Column();
                            }
                        }
                        if (format.Indent() != 0)
                        {
                            int indentWidth = indentUnit * format.Indent();
                            if (num1 > indentWidth)
                            {
                                num1 -= indentWidth;
                            }
                        }
                        // Rotated text goes through MeasureTextHeight. Shrunk, unrotated text is
                        // estimated as line count times the default row height, using the combined
                        // width.
                        if (format.Rotation() != 0)
                        {
                            cellHeight = MeasureTextHeight(A_0, format, str, num1, lastIndex, cell.ValueKind() == ValueKind8.String);
                        }
                        else
                        {
                            cellHeight = MeasureWrappedLines(A_0, cell, format, num5, num1, A_1.Context().rii());
                        }
                    }
                    else if (hashtableRowHeight[num3] == null)
                    {
                        cellHeight = MeasureWrappedLines(A_0, cell, format, num5, int.MaxValue, A_1.Context().rii());
                        hashtableRowHeight[num3] = cellHeight;
                    }
                    else
                    {
                        cellHeight = (int)hashtableRowHeight[num3];
                    }
                    if (cellHeight > rowHeight)
                    {
                        rowHeight = cellHeight;
                    }
                }

                // Scales the pixel height by 1440 divided by rii(); with rowHeight 20 and rii() 96
                // this gives 300. The cap of 8190 keeps the value within the ushort that SetWidth
                // takes.
                int newHeight = (int)(rowHeight * 72 * 20f / A_1.Context().rii() + 0.5);
                if (newHeight > 8190d)
                {
                    newHeight = 8190;
                }
                // In grow-only mode, a row whose current Length() already equals or exceeds the
                // new height keeps its value.
                if (!A_7 || track.Length() < newHeight)
                {
                    track.SetWidth((ushort)newHeight);
                }
                // Every processed row has its enabled state reset, to true only when aoos is set
                // and Bold() is not.
                if (A_6.aoos && !A_6.Bold())
                {
                    track.SetEnabled(true);
                }
                else
                {
                    track.SetEnabled(false);
                }
            }
        }

    }
