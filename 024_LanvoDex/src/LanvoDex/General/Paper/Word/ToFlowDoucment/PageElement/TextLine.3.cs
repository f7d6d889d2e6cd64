/*
 * Groups word elements into rows held in dml and answers layout questions about them: aggregate
 * geometry, text, fonts, and which neighbouring words lie near a given position. Aggregates
 * (center, spacing, location, density, font style) are cached in fields and only recomputed by
 * Recalculate when the dirty flag dme is set. Each add or remove path sets dme through the
 * invalidation override. The line enumerates itself: GetEnumerator resets and returns this same
 * object, so every foreach over a line shares one cursor kept in dml. The selection methods walk
 * rows and columns and collect sprូ position entries into sprᤎ results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// TextLine
    /// </summary>
    internal partial class TextLine : sprὨ, sprᮂ, System.Collections.IEnumerator, System.Collections.IEnumerable
    {
        /// <summary>
        /// TextLine
        /// </summary>
        internal TextLine()
        {
            // Starts dirty so the first aggregate getter runs Recalculate before returning
            // anything.
            dme = true;
            // Row storage that every other member reads or changes.
            dml = new sprṛ();
        }

        /// <summary>
        /// TextLine
        /// </summary>
        /// <param name="list"></param>
        internal TextLine(System.Collections.ArrayList list)
        {
            dme = true;
            dml = new sprṛ();
            // Each element goes through AddWord so it gets this line passed to ᜅ; the foreach cast
            // throws InvalidCastException if the list holds something that is not an sprὨ.
            foreach (sprὨ wordChar in list)
            {
                this.AddWord(wordChar);
            }
        }

        /// <summary>
        /// AddWord
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        internal virtual bool AddWord(sprὨ word)
        {
            dml.ᜇ(word);
            // Hands this line to the word before invalidating, so the word is linked back to this
            // line.
            word.ᜅ(this);
            // Marks cached aggregates stale; the result is always true.
            __n6235e2d6b703075f237d6e78();
            return true;
        }

        /// <summary>
        /// AddWord
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        internal void AddLine(TextLine word)
        {
            // Enumerates the other line through its own shared cursor and re-adds each element
            // here, so each element is also passed this line through ᜅ.
            foreach (sprូ wordInfo in word)
            {
                this.AddWord(wordInfo.ᜇ());
            }
        }

        /// <summary>
        /// getCharsList
        /// </summary>
        /// <returns></returns>
        internal System.Collections.ArrayList GetCharsList()
        {
            // Flattens row-major, e.g. rows [a, b] and [c] give [a, b, c].
            ArrayList returnList = new ArrayList();
            for (int i = 0; i < dml.ᜋ(); i++)
            {
                for (int j = 0; j < dml.ᜀ(i).Count; j++)
                {
                    returnList.Add(dml.ᜀ(i)[j]);
                }
            }
            return returnList;
        }


        /// <summary>
        /// Invalidation: drops the cached font style and sets dme so the next getter recomputes,
        /// then runs the base step.
        /// </summary>
        internal override void __n6235e2d6b703075f237d6e78()
        {
            dmf = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            dme = true;
            base.__n6235e2d6b703075f237d6e78();
        }

        /// <summary>
        /// paintOn
        /// </summary>
        /// <param name="cs"></param>
        internal override void ᜀ(sprᰬ cs)
        {
            // Reading ᜂ() may itself trigger Recalculate; the anchor text is placed two units
            // right of the line's location.
            PointF basePos = new PointF(this.ᜂ().X + 2, this.ᜂ().Y);
            spr᪘ anchoText = spr᪘.ᜁ(this.ᜂ(),
                                          basePos);
            anchoText.ᜀ(new sprᜉ(sprḉ.ᜡ));
            cs.ᜁ(anchoText);

            // Each element paints itself onto the same target after the anchor is drawn.
            foreach (sprូ wordInfo in this)
            {
                wordInfo.ᜇ().ᜀ(cs);
            }
        }

        /// <summary>
        /// SortCharsInSameLine
        /// </summary>
        /// <returns></returns>
        internal sprᤎ SortWords(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum sortDimension, bool AtRow)
        {
            // dmk is reused across calls, so the returned object is the same instance each time
            // and a later call refills a result a caller may still hold.
            if (dmk == null)
            {
                dmk = new sprᤎ(sortDimension, AtRow);
            }
            else
            {
                dmk.ᜅ();
                dmk.ᜀ(sortDimension, AtRow);
            }

            for (int row = 0; row < RowCount(); row++)
            {
                for (int col = 0; col < dml.ᜀ(row).Count; col++)
                {
                    // Every (row, column) position is added before the ordering call below runs
                    // with the same settings.
                    dmk.ᜄ(new sprូ(row, col, dml));
                }
            }
            dmk.ᜀ(sortDimension, AtRow);
           
            return dmk;
        }

        /// <summary>
        /// AddWords
        /// </summary>
        /// <param name="list"></param>
        internal virtual void AddWords(System.Collections.ArrayList list)
        {
            // The whole list is stored in one call, each word then gets this line passed to ᜅ, and
            // invalidation runs once rather than per word.
            dml.ᜁ(list);
            foreach (sprὨ word in list)
            {
                word.ᜅ(this);
            }
            __n6235e2d6b703075f237d6e78();
        }

        /// <summary>
        /// Has Picture
        /// </summary>
        /// <returns></returns>
        internal bool HasPicture()
        {
            bool returnValue = false;

            foreach (sprូ wordInfo in this)
            {
                // Stops at the first element that is an sprẞ; breaking leaves the shared cursor
                // mid-way until the next GetEnumerator resets it.
                if (wordInfo.ᜇ() is sprẞ)
                {
                    returnValue = true;
                    break;
                }
            }

            return returnValue;
        }

        internal void RemoveWord(sprὨ word)
        {
            // Invalidates after removal; the removed word is not passed anything here.
            dml.ᜅ(word);
            __n6235e2d6b703075f237d6e78();
        }

        /// <summary>
        /// Clears out all the items in a selection.
        /// </summary>
        void sprᮂ.ᜀ()
        {
            // Clears the shared cursor, as Reset does.
            dml.ᜅ();
        }

        public override void Reset()
        {
            dml.ᜅ();
        }

        void System.Collections.IEnumerator.Reset()
        {
            Reset();
        }

        bool sprᮂ.ᜁ()
        {
            return dml.ᜁ();
        }

        bool sprᮂ.ᜂ()
        {
            return dml.ᜄ();
        }

        /// <summary>
        /// Keeps calling dml.ᜄ while it returns false and dml.ᜁ returns true; the result is the
        /// last dml.ᜄ outcome.
        /// </summary>
        public override bool __nb90eea43b1018d208bd0d121()
        {
            bool flag = dml.ᜄ();
            for (; !flag && dml.ᜁ(); flag = dml.ᜄ())
            {
            }
            return flag;
        }

        internal sprᮂ ResetSelection()
        {
            // Returns this same object after clearing its cursor, so callers get no separate copy.
            sprᮂ result = this as sprᮂ;
            result.ᜀ();
            return result;
        }

        public override System.Collections.IEnumerator GetEnumerator()
        {
            // The enumerator is this object, so nesting two loops over the same line, or
            // recomputing it mid-loop, resets the outer loop's position.
            System.Collections.IEnumerator result = this as System.Collections.IEnumerator;
            result.Reset();
            return result;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        internal bool IsCursorValid()
        {
            return dml.ᜃ();
        }

        /// <summary>
        /// Get Parts of Text Line which across a rectangle
        /// </summary>
        /// <param name="rc">related rectangle</param>
        /// <returns>the text across rectangle</returns>
        internal sprᤎ SelectAcross(RectangleF rc)
        {
            // Defaults to also requiring sw.ᜅ for each overlapping word.
            return SelectAcross(rc, true);
        }

        internal spr᜴ SplitAcross(RectangleF rc)
        {
            // Rate 2 with blnFindAll false applies IsLargerThan, so only words whose overlap with
            // rc exceeds 2 in both width and height are taken.
            sprᤎ acrossWords = SelectIntersecting(rc, 2, false);
            spr᜴ textLines = new spr᜴();
            foreach (sprូ wordInfo in acrossWords)
            {
                ((TextLine)textLines).AddWord(wordInfo.ᜇ());
                // After a word is copied into the new line, ᜆ is called on its entry here; nested
                // lines left with no words are then pruned.
                wordInfo.ᜆ();
            }
            RemoveEmptyLines();
            return textLines;
        }

        /// <summary>
        /// Get Parts of Text Line which across a rectangle
        /// </summary>
        /// <param name="rc">related rectangle</param>
        /// <param name="blnFindAll">apply the additional rectangle test to each overlapping word</param>
        /// <returns>the text across rectangle</returns>
        internal sprᤎ SelectAcross(RectangleF rc, bool blnFindAll)
        {
            sprᤎ acrossWords = null;

            if (rc.IsEmpty)
            {
                // An empty rectangle yields null, not an empty selection, so callers must check
                // for null.
                return null;
            }

            acrossWords = new sprᤎ();
            // dml.ᜊ and dml.ᜂ bracket the enumeration, the same pairing Recalculate uses.
            dml.ᜊ();

            foreach (sprូ wordInfo in this)
            {
                RectangleF wordRc = RectangleF.Intersect(wordInfo.ᜇ().ᜆ(), rc);
                // A word must overlap rc; with blnFindAll set it must also pass sw.ᜅ against rc.
                if (!wordRc.IsEmpty && (!blnFindAll || sw.ᜅ(wordInfo.ᜇ().ᜆ(), rc)))
                {
                    acrossWords.ᜄ(wordInfo);
                }
            }

            dml.ᜂ();
            return acrossWords;
        }

        /// <summary>
        /// Get Parts of Text Line which across a rectangle
        /// </summary>
        /// <param name="rc">related rectangle</param>
        /// <param name="intersectRate">related intersectRate</param>
        /// <returns>the text across rectangle</returns>
        internal sprᤎ SelectIntersecting(RectangleF rc, float intersectRate)
        {
            // Defaults to the ratio test in IsAcross.
            return SelectIntersecting(rc, intersectRate, true);
        }

        /// <summary>
        /// Get Parts of Text Line which across a rectangle
        /// </summary>
        /// <param name="rc">related rectangle</param>
        /// <param name="intersectRate">related intersectRate</param>
        /// <returns>the text across rectangle</returns>
        internal sprᤎ SelectIntersectingDeep(RectangleF rc, float intersectRate)
        {
            sprᤎ nIndx = new sprᤎ();
            sprᤎ lints = SelectIntersecting(rc, intersectRate);

            foreach (sprូ nItemt in lints)
            {
                if (nItemt.ᜇ() is TextLine)
                {
                    // Nested lines are searched recursively with the same rectangle and rate; only
                    // their matching contents are merged in, never the nested line entry itself.
                    nIndx.ᜀ(((TextLine)nItemt.ᜇ()).SelectIntersectingDeep(rc, intersectRate));
                    continue;
                }
                nIndx.ᜄ(nItemt);
            }

            return nIndx;
        }

        /// <summary>
        /// Get Parts of Text Line which across a rectangle
        /// </summary>
        /// <param name="rc">related rectangle</param>
        /// <param name="intersectRate">related intersectRate</param>
        /// <param name="blnFindAll">use the overlap ratio test instead of the minimum size test</param>
        /// <returns>the text across rectangle</returns>
        internal sprᤎ SelectIntersecting(RectangleF rc, float intersectRate, bool blnFindAll)
        {
            sprᤎ acrossWords = null;

            if (rc.IsEmpty)
            {
                return null;
            }

            acrossWords = new sprᤎ();
            dml.ᜊ();

            foreach (sprូ wordInfo in this)
            {
                RectangleF wordRc = RectangleF.Intersect(wordInfo.ᜇ().ᜆ(), rc);
                // blnFindAll picks IsAcross; otherwise intersectRate is reused as a minimum side
                // length for the overlap.
                if (!wordRc.IsEmpty && (blnFindAll ? IsAcross(wordInfo, intersectRate, wordRc, rc) : IsLargerThan(intersectRate, wordRc)))
                {
                    acrossWords.ᜄ(wordInfo);
                }
            }

            dml.ᜂ();
            return acrossWords;
        }

        /// <summary>
        /// Three tests in order: sw.ᜀ of the overlap over sw.ᜀ of rc above the rate, e.g. 30 over
        /// 100 at rate 0.25 passes; else sw.ᜆ(word, rc) exactly 1 with sw.ᜇ(word, rc) above the
        /// rate; else the same pair with the arguments swapped.
        /// </summary>
        private static bool IsAcross(sprូ wordInfo, float intersectRate, RectangleF intersection, RectangleF rc)
        {
            RectangleF wordRect = wordInfo.ᜇ().ᜆ();
            if (sw.ᜀ(intersection) / sw.ᜀ(rc) > intersectRate)
            {
                return true;
            }
            if (sw.ᜆ(wordRect, rc) == 1f && sw.ᜇ(wordRect, rc) > intersectRate)
            {
                return true;
            }
            if (sw.ᜆ(rc, wordRect) != 1f)
            {
                return false;
            }
            return sw.ᜇ(rc, wordRect) > intersectRate;
        }

        /// <summary>
        /// Both sides must strictly exceed size: at size 2 a 3 by 5 overlap passes and a 3 by 2
        /// overlap fails.
        /// </summary>
        private static bool IsLargerThan(float size, RectangleF rect)
        {
            if (rect.Width > size)
            {
                return rect.Height > size;
            }
            return false;
        }

        internal sprᤎ SelectPreviousRow(sprូ point, float HorElementDistance, float VerElementDistance)
        {
            // Backward, stopping at the first row that yields matches; non-adjacent rows are
            // skipped rather than ending the search.
            return SelectRows(point.ᜀ(), point.ᜈ(), HorElementDistance, VerElementDistance, false, true);
        }

        internal sprᤎ SelectPreviousRowStrict(sprូ point, float HorElementDistance, float VerElementDistance)
        {
            // As SelectPreviousRow, but the first non-adjacent row ends the search.
            return SelectRows(point.ᜀ(), point.ᜈ(), HorElementDistance, VerElementDistance, false, true, true);
        }

        internal sprᤎ SelectNextRowStrict(sprូ point, float HorElementDistance, float VerElementDistance)
        {
            // Forward searches already stop at a gap, so the strict flag adds no extra stop here.
            return SelectRows(point.ᜀ(), point.ᜈ(), HorElementDistance, VerElementDistance, true, true, true);
        }

        internal sprᤎ SelectNextRow(sprូ point, float HorElementDistance, float VerElementDistance)
        {
            return SelectRows(point.ᜀ(), point.ᜈ(), HorElementDistance, VerElementDistance, true, true);
        }

        internal sprᤎ SelectBelow(sprូ point, float HorElementDistance, float VerElementDistance)
        {
            bool passBackspaceRowFlag = true;
            bool withLastRowFlag = false;
            // Forward through every adjacent row until the first gap, collecting matches from each
            // row.
            sprᤎ selection = SelectRows(point.ᜀ(), point.ᜈ(), HorElementDistance, VerElementDistance, passBackspaceRowFlag, withLastRowFlag);
            // Also takes nearby words in the point's own row, using point.ᜀ as the row and point.ᜈ
            // as the column.
            System.Collections.ArrayList returnRow = FindColumns(point.ᜇ(), (GetRow(point.ᜀ())), VerElementDistance, HorElementDistance);
            foreach (int i in returnRow)
            {
                // The starting word itself is excluded.
                if (i != point.ᜈ())
                {
                    selection.ᜃ(new sprូ(point.ᜀ(), i, dml));
                }
            }
            return selection;
        }

        internal sprᤎ SelectAbove(sprូ point, float HorElementDistance, float VerElementDistance)
        {
            bool passBackspaceRowFlag = false;
            bool withLastRowFlag = false;
            // Backward through all rows; non-adjacent rows are skipped, not treated as a stop.
            sprᤎ selection = SelectRows(point.ᜀ(), point.ᜈ(), HorElementDistance, VerElementDistance, passBackspaceRowFlag, withLastRowFlag);
            System.Collections.ArrayList returnRow = FindColumns(point.ᜇ(), (GetRow(point.ᜀ())), VerElementDistance, HorElementDistance);
            foreach (int i in returnRow)
            {
                if (i != point.ᜈ())
                {
                    selection.ᜃ(new sprូ(point.ᜀ(), i, dml));
                }
            }
            return selection;
        }

        internal sprᤎ SelectRightBounded(sprូ point, float HorElementDistance, float VerElementDistance)
        {
            bool ignoreInnerBlank = true;
            bool withLastRowFlag = false;
            // With ignoreInnerBlank set, a row's scan ends at the first cell reaching past the
            // reference word's right edge, and the left-edge test is dropped.
            sprᤎ selection = SelectInColumn(point.ᜀ(), point.ᜈ(), HorElementDistance, VerElementDistance, ignoreInnerBlank, withLastRowFlag);
            return selection;
        }

        internal sprᤎ SelectLeftBounded(sprូ point, float HorElementDistance, float VerElementDistance)
        {
            bool ignoreInnerBlank = false;
            bool withLastRowFlag = false;
            // Without ignoreInnerBlank, every cell is scanned but must start at or right of the
            // reference word's left edge.
            sprᤎ selection = SelectInColumn(point.ᜀ(), point.ᜈ(), HorElementDistance, VerElementDistance, ignoreInnerBlank, withLastRowFlag);
            return selection;
        }

        /// <summary>
        /// Removes nested text lines that no longer hold any words
        /// </summary>
        internal virtual bool RemoveEmptyLines()
        {
            // Depth-first, so a nested line is judged empty only after its own empty children are
            // pruned.
            foreach (sprូ wordInfo in this)
            {
                if (wordInfo.ᜇ() is TextLine)
                {
                    TextLine textLine = (TextLine)wordInfo.ᜇ();
                    textLine.RemoveEmptyLines();
                    if (textLine.WordCount() == 0)
                    {
                        wordInfo.ᜆ();
                    }
                }
            }
            // Calls the base invalidation directly, so this class's override does not reset dme or
            // dmf here.
            base.__n6235e2d6b703075f237d6e78();

            return dml.ᜍ();
        }

        internal sprូ GetWordInfo(int col, int row)
        {
            // Builds a position entry over dml from the two indices in the order given.
            return new sprូ(col, row, dml);
        }

        internal void Normalize()
        {
            dml.ᜈ();
        }


        internal bool IsEmpty()
        {
            // Rows can exist with no elements; a line with zero rows, or only such rows, counts as
            // empty.
            for (int i = 0; i < dml.ᜋ(); i++)
            {
                if (GetRow(i).ᜌ() > 0)
                {
                    return false;
                }
            }
            return true;
        }

        internal void RefreshWord(sprὨ word)
        {
            dml.ᜆ(word);

        }

        /// <summary>
        /// Runs dml.ᜉ, then passes this line to RefreshWord on the object from ᜦ(); that cast
        /// throws InvalidCastException if the object is not a TextLine.
        /// </summary>
        private void NotifyParent()
        {
            dml.ᜉ();
            if (ᜦ() != null)
            {
                ((TextLine)ᜦ()).RefreshWord(this);
            }
        }

        /// <summary>
        /// Takes the first element's style and switches to Mixed at the first difference, e.g. A,
        /// A, B gives Mixed; empty input gives Undefined.
        /// </summary>
        internal static LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle(System.Collections.IEnumerable nlist)
        {
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle returnValue = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            bool first = true;
            foreach (sprូ wordInfo in nlist)
            {
                if (first)
                {
                    returnValue = wordInfo.ᜇ().ᜈ();
                    first = false;
                }
                else if (returnValue != wordInfo.ᜇ().ᜈ())
                {
                    returnValue = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
                    break;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Plain mean of each element's ᜑ point, e.g. (0,0) and (4,2) give (2,1); empty input gives
        /// NaN coordinates, which Recalculate avoids by checking IsEmpty first.
        /// </summary>
        internal static PointF GetAverageCenter(System.Collections.IEnumerable nlist)
        {
            PointF returnValue = new PointF();
            float x = 0;
            float y = 0;
            float nIndx = 0;

            foreach (sprូ item in nlist)
            {
                sprὨ word = item.ᜇ();
                x += word.ᜑ().X;
                y += word.ᜑ().Y;
                nIndx++;
            }

            returnValue = new PointF(x / nIndx, y / nIndx);
            return returnValue;
        }

        /// <summary>
        /// Mean of each element's ᜍ, e.g. 2 and 4 give 3; empty input divides by zero.
        /// </summary>
        internal static float GetAverageSpace(System.Collections.IEnumerable nlist)
        {
            float space = 0;
            int nIndx = 0;
            foreach (sprូ item in nlist)
            {
                sprὨ word = item.ᜇ();
                space += word.ᜍ();
                nIndx++;
            }
            return space / nIndx;
        }

        /// <summary>
        /// spr᭱ elements count their full area; others are weighted by ᜐ(), e.g. a 10 by 2 word
        /// with 0.5 adds 10, and in a 20 by 5 box the density is 10 / 100 = 0.1.
        /// </summary>
        internal static float GetDensity(System.Collections.IEnumerable words, float width, float height)
        {
            float len = 0;

            foreach (sprូ item in words)
            {
                sprὨ word = item.ᜇ();
                if (word is spr᭱)
                {
                    len += word.ᜆ().Width * word.ᜆ().Height;
                    continue;
                }
                len += word.ᜐ() * word.ᜆ().Width * word.ᜆ().Height;
            }

            // A zero-area box returns 0 instead of dividing.
            if (width * height == 0)
            {
                return 0;
            }

            return len / (width * height);
        }


        private sprᤎ SelectInColumn(int start, int end, float intersectMax, float verticalMax, bool ignoreInnerBlank, bool withLastRow)
        {
            sprᤎ selection = new sprᤎ();
            // start is the row and end the column of the reference word.
            sprὨ word = GetRow(start).ᜀ(end);
            for (int row = 0; row < RowCount(); row++)
            {
                bool hasNext = dml.ᜀ(row).Count != 0;
                int col = 0;
                while (hasNext)
                {
                    // The reference cell itself is never selected.
                    if (row != start || col != end)
                    {
                        sprὨ cell = GetRow(row).ᜀ(col);
                        // sprᮏ cells are skipped but do not end the row's scan.
                        if (!(cell is sprᮏ))
                        {
                            if (ignoreInnerBlank)
                                hasNext = cell.ᜆ().Right <= word.ᜆ().Right;
                            if (hasNext)
                            {
                                // Near vertically means sw.ᜆ holds or sw.kzb is below verticalMax;
                                // near horizontally means sw.ᜅ holds or sw.kzc is within
                                // intersectMax.
                                bool verticalNear = sw.ᜆ(word, cell) || sw.kzb(word, cell) < verticalMax;
                                bool horizontalNear = sw.ᜅ(word, cell) || sw.kzc(word, cell) <= intersectMax;
                                bool leftAligned = ignoreInnerBlank || cell.ᜆ().Left >= word.ᜆ().Left;
                                if (verticalNear && horizontalNear && leftAligned)
                                {
                                    selection.ᜄ(new sprូ(row, col, dml));
                                    // With withLastRow set, the first match ends the whole search.
                                    if (withLastRow)
                                        return selection;
                                }
                            }
                        }
                    }
                    // Ends the row once hasNext is false or the last column is passed.
                    hasNext = hasNext && col + 1 < dml.ᜀ(row).Count;
                    col++;
                }
            }

            return selection;
        }

        private sprᤎ SelectRows(int start, int end, float intersectMax, float verticalMax, bool forward, bool firstRowOnly)
        {
            return SelectRows(start, end, intersectMax, verticalMax, forward, firstRowOnly, false);
        }

        private sprᤎ SelectRows(int start, int end, float intersectMax, float verticalMax, bool forward, bool firstRowOnly, bool stopAtGap)
        {
            sprᤎ selection = new sprᤎ();
            // start is a row index and end a column index; the reference word and its row drive
            // every comparison below.
            sprὨ word = GetRow(start).ᜀ(end);
            sprᤦ baseRow = GetRow(start);
            int nIndx = start;
            while (true)
            {
                if (forward)
                {
                    nIndx++;
                    if (nIndx >= RowCount())
                        break;
                }
                else
                {
                    nIndx--;
                    if (nIndx < 0)
                        break;
                }

                sprᤦ row = GetRow(nIndx);
                // Rows with no elements and rows with an empty rectangle are passed over, not
                // treated as gaps.
                if (row.ᜌ() == 0)
                    continue;

                System.Drawing.RectangleF rect = row.ᜆ();
                if (rect.IsEmpty)
                    continue;

                // A row counts as adjacent when sw.kzc to the base row is within intersectMax or
                // sw.ᜅ holds.
                bool adjacent = sw.kzc(baseRow, row) <= intersectMax || sw.ᜅ((sprὨ)baseRow, (sprὨ)row);
                if (!adjacent)
                {
                    // A gap ends forward searches and strict ones; backward non-strict searches
                    // keep looking further up.
                    if (forward || stopAtGap)
                        break;
                    continue;
                }

                System.Collections.ArrayList foundRow = FindColumns(word, row, verticalMax, intersectMax);
                // An adjacent row with no matching column is skipped without ending the search.
                if (foundRow.Count == 0)
                    continue;

                foreach (int foundCol in foundRow)
                {
                    selection.ᜄ(new sprូ(nIndx, foundCol, dml));
                }

                // Stops after the first row that contributes any columns.
                if (firstRowOnly)
                    break;
            }

            return selection;
        }

        private System.Collections.ArrayList FindColumns(sprὨ word, sprᤦ row, float VerElementDistance, float HorElementDistance)
        {
            ArrayList retCols = new ArrayList();
            sprὨ cell;
            for (int col = 0; col < row.ᜌ(); col++)
            {
                cell = row.ᜀ(col);

                if (cell is sprᮏ)
                {
                    continue;
                }
                // Horizontal distance must be strictly below its limit, unlike the inclusive test
                // for row adjacency in SelectRows.
                if (sw.kzc(word, cell) < HorElementDistance && (sw.ᜆ(word, cell) || sw.kzb(word, cell) < VerElementDistance))
                {
                    retCols.Add(col);
                }
            }
            return retCols;
        }

        private void Recalculate()
        {
            // Clearing dme first keeps the getters called below, such as ᜆ() in CalculateDensity,
            // from re-entering Recalculate.
            dme = false;
            // Empty lines reset every cached value instead of computing averages over nothing.
            if (IsEmpty())
            {
                dmg = new PointF();
                dmh = 0;
                dmi = new PointF();
                dmj = 0;
                dmf = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
                return;
            }

            dml.ᜊ();
            // NotifyParent runs before the averages, so dml.ᜉ has run before any aggregate is
            // read.
            NotifyParent();
            // These helpers enumerate this, so they move the shared cursor.
            CalculateCenter();
            CalculateSpace();
            CalculateLocation();
            CalculateDensity();
            CalculateFontStyle();
            dml.ᜂ();
        }

        private void CalculateCenter()
        {
            dmg = GetAverageCenter(this);
        }

        private void CalculateSpace()
        {
            dmh = GetAverageSpace(this);
        }

        private void CalculateLocation()
        {
            // Throws when there are no rows or row 0 is empty, even if later rows hold words.
            if (dml.ᜋ() == 0)
            {
                throw new InvalidOperationException();
            }
            if (dml.ᜀ(0).Count == 0)
            {
                throw new InvalidOperationException();
            }

            // The location is the first element's own location, not a bounding-box corner.
            dmi = ((sprὨ)dml.ᜀ(0)[0]).ᜂ();
        }

        private void CalculateDensity()
        {
            dmj = GetDensity(this, ᜆ().Width, ᜆ().Height);
        }

        private void CalculateFontStyle()
        {
            dmf = GetFontStyle(this);
        }

        internal int RowCount()
        {
            return dml.ᜋ();
        }

        internal sprᤦ GetRow(int i)
        {
            // Each call wraps the row in a new sprᤦ.
            return new sprᤦ(dml.ᜀ(i));
        }

        internal void SetRow(int i, sprᤦ row)
        {
            // Stores row.dmo() back at index i.
            dml.ᜀ(i, row.dmo());
        }

        internal override RectangleF ᜆ()
        {
            if (dme)
            {
                Recalculate();
            }
            // The rectangle comes from dml.ᜌ() each call; only the refresh is conditional.
            return dml.ᜌ();
        }

        internal override string ᜋ()
        {
            int pos;
            StringBuilder sb = new StringBuilder();
            for (pos = 0; pos < dml.ᜋ(); pos++)
            {
                foreach (sprὨ word in dml.ᜀ(pos))
                {
                    sb.Append(word.ᜋ());
                }
                // Appending an empty string adds nothing, so rows are joined with no separator.
                sb.Append("");
            }

            return sb.ToString();
        }

        internal override PointF ᜑ()
        {
            if (dme)
            {
                Recalculate();
            }

            return dmg;
        }

        internal override float ᜍ()
        {
            if (dme)
            {
                Recalculate();
            }

            return dmh;
        }


        internal override PointF ᜂ()
        {
            if (dme)
            {
                Recalculate();
            }

            return dmi;
        }

        internal override void ᜀ(PointF value)
        {
            // Overwrites the cached location without clearing dme, so if the line is dirty the
            // next ᜂ() call recomputes and replaces this value.
            dmi = value;
        }

        internal override float ᜐ()
        {
            if (dme)
            {
                Recalculate();
            }

            return dmj;
        }

        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜈ()
        {
            if (dme)
            {
                Recalculate();
            }

            return dmf;
        }

        internal double GetMetric()
        {
            return dml.ᜆ();
        }

        /// <summary>
        /// Both this and the override below return dml.ᜇ(), the same value through either route.
        /// </summary>
        sprូ sprᮂ.ᜃ()
        {
            return dml.ᜇ();
        }

        public override Object __n956e6de7a9f35b6174829277()
        {
            return dml.ᜇ();
        }

        /// <summary>
        /// Nested lines count as one element each; their inner words are not counted.
        /// </summary>
        internal int WordCount()
        {
            int n = 0;
            for (int i = 0; i < dml.ᜋ(); i++)
            {
                n += dml.ᜀ(i).Count;
            }
            return n;
        }


        internal override bool ᜎ()
        {
            return true;
        }

        internal override float ᜉ()
        {
            // Compares each row's absolute ᜉ against the signed value kept so far, e.g. rows 3,
            // -5, 4 give 3, then -5, then 4; no rows gives 0.
            float value = float.NegativeInfinity;
            for (int i = 0; i < RowCount(); i++)
            {
                if (value < Math.Abs(this.GetRow(i).ᜉ()))
                {
                    value = this.GetRow(i).ᜉ();
                }
            }
            return value == float.NegativeInfinity ? 0 : value;
        }


        internal override string ᜏ()
        {
            string firstFontName = string.Empty;
            if (IsEmpty())
            {
                return string.Empty;
            }

            // Starts from the element at row 0, column 0.
            firstFontName = this.GetRow(0).ᜀ(0).ᜏ();

            foreach (sprូ item in this)
            {
                string curFontName = item.ᜇ().ᜏ();
                if (firstFontName != curFontName)
                {
                    // The first differing font name replaces the result with a fixed marker string
                    // and ends the scan.
                    firstFontName = "字体会过多";
                    break;
                }
            }

            return firstFontName;
        }

        internal override float ᜅ()
        {
            float value = 0;
            for (int i = 0; i < RowCount(); i++)
            {
                value += this.GetRow(i).ᜅ();
            }

            // Empty lines return 0; otherwise the sum is divided by the row count, so rows 2 and 4
            // give 3.
            if (IsEmpty())
            {
                return 0;
            }

            return value / RowCount();
        }

        internal override bool ᜊ()
        {
            return true;
        }

        /// <summary>
        /// Runs once per type before first use.
        /// </summary>
        static TextLine()
        {
            dmm = -1;
            dmn = float.PositiveInfinity;
        }
    }
}
