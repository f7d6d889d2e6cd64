/*
 * Collects gn values through ᜀ(int, gn), keyed by the caller's index, and updates running maxima
 * and all-rows/any-row flags as each one arrives. feh() builds and caches one sprᜏ per position up
 * to fei() by folding every row's go at that position through BuildColumn and MergeCellIntoColumn.
 * The width routines (FitColumns, ᜁ(float), ᜄ(float), ᜉ/feq, ᜃ(float) and ᜀ(float, AdjustType,
 * sprᤡ)) read values from those cached columns and write results into every row's go at a column
 * index through SetCellWidth. GetColumnOffsets and fer turn running width sums into edge lists,
 * which fet uses to assign spans and ᜀ(int, go)/ᜁ(int, go) use to measure spanned widths. Most
 * loops look rows up by 0..Count-1, so keys must run consecutively from zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;


namespace Spire.Layouting
{
    internal class sprᤡ : IDisposable
    {
        /// <summary>
        /// Returns the cached columns, rebuilding them when the list is empty, shorter than
        /// maxColumnCount, or when fef has been set from outside. fef is cleared before the
        /// rebuild, so one request causes one rebuild. RebuildColumns creates fei() entries, so
        /// while fei() stays below maxColumnCount the length test stays true and every call
        /// rebuilds. A list nulled by Dispose is recreated here.
        /// </summary>
        internal List<sprᜏ> feh()
        {
            if (this.columns == null)
            {
                this.columns = new List<sprᜏ>();
            }

            if (this.columns.Count <= 0 || this.columns.Count < this.maxColumnCount || this.fef)
            {
                this.fef = false;
                this.RebuildColumns();
            }

            return this.columns;
        }

        /// <summary>
        /// maxCellCount is the largest ᜍ() among the rows added so far, and RebuildColumns builds
        /// exactly this many columns.
        /// </summary>
        internal ushort fei()
        {
            return this.maxCellCount;
        }

        public bool ᜌ()
        {
            return this.allRowsAutoFit;
        }

        public bool ᜦ()
        {
            return this.allRowsShrinkable;
        }

        public bool ᜢ()
        {
            return this.allRowsExpandable;
        }

        public int ᜠ()
        {
            return this.rows.Count;
        }

        public bool ᜥ()
        {
            return this.anyRowFloating;
        }

        /// <summary>
        /// True as soon as one column has ᜄ() false and ᜎ() true; once the list is built, feh()
        /// returns the cached list on every step.
        /// </summary>
        public bool ᜟ()
        {
            for (int i = 0; i < this.feh().Count; i++)
            {
                if (!this.feh()[i].ᜄ() && this.feh()[i].ᜎ())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as ᜟ(), but tests ᜆ() in place of ᜎ().
        /// </summary>
        public bool ᜧ()
        {
            for (int i = 0; i < this.feh().Count; i++)
            {
                if (!this.feh()[i].ᜄ() && this.feh()[i].ᜆ())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a fresh offset list on each call; the snapshot kept in fee only changes through
        /// fes().
        /// </summary>
        public ArrayList fej()
        {
            return this.GetColumnOffsets();
        }

        public bool fek()
        {
            return this.cellCountsEqual;
        }

        public bool ᜎ()
        {
            return this.rowValuesEqual;
        }

        /// <summary>
        /// fed starts at float.MaxValue and takes the first row's width, so a positive fed below
        /// float.MaxValue means at least one row has been added; an empty table therefore never
        /// reports equal widths.
        /// </summary>
        public bool ᜐ()
        {
            return this.widthsEqual && this.fed > 0f && this.fed != float.MaxValue;
        }

        public bool ᜈ()
        {
            return this.columnCountsEqual;
        }

        public bool fel()
        {
            return this.rowValueIsZero;
        }

        public bool ᜋ()
        {
            return this.hasSpecialRow;
        }

        public WelriTec.LayoutType fem()
        {
            return this.layoutType;
        }

        public void ᜀ(WelriTec.LayoutType A_0)
        {
            this.layoutType = A_0;
        }

        /// <summary>
        /// ᜣ() runs only so that feh() builds the columns; its sum is discarded. The result is true
        /// when any column's ᜇ() exceeds maxRowValue. The loop bound fei() matches the number of
        /// columns RebuildColumns creates.
        /// </summary>
        public bool fen()
        {
            this.ᜣ();
            for (int i = 0; i < this.fei(); i++)
            {
                if (this.feh()[i].ᜇ() > this.ᜡ())
                {
                    return true;
                }
            }
            return false;
        }

        public float ᜣ()
        {
            return this.GetColumnsWidth();
        }

        public float ᜡ()
        {
            return this.maxRowValue;
        }

        public float feo()
        {
            return this.ᜤ();
        }

        public int ᜍ()
        {
            return this.maxColumnCount;
        }

        public gn ᜁ(int A_0)
        {
            return this.ᜂ(A_0);
        }

        /// <summary>
        /// Cache filled by RebuildColumns through feh(); code that needs current values must go
        /// through feh() rather than this field.
        /// </summary>
        private List<sprᜏ> columns = new List<sprᜏ>();
        /// <summary>
        /// Refilled on each rebuild with the columns whose ᜆ() is true; ᜀ(float) splits its amount
        /// among exactly these.
        /// </summary>
        private List<sprᜏ> flaggedColumns = new List<sprᜏ>();
        private bool rowValuesEqual = true;
        private bool cellCountsEqual = true;
        private bool widthsEqual = true;
        private bool columnCountsEqual = true;
        private bool allRowsAutoFit = true;
        private bool allRowsShrinkable = true;
        private bool allRowsExpandable = true;
        /// <summary>
        /// Holds the first added row's ᜈ() value; it stays float.MaxValue until a row arrives,
        /// which ᜐ() relies on.
        /// </summary>
        internal float fed = float.MaxValue;
        /// <summary>
        /// Offset snapshot written by fes(); it is not refreshed when column widths change.
        /// </summary>
        internal ArrayList fee = new ArrayList();

        private bool rowValueIsZero;
        private bool anyRowFloating;
        private float maxRowValue;
        private ushort maxCellCount;
        private bool hasSpecialRow;
        private ushort maxColumnCount;
        /// <summary>
        /// Setting this forces the next feh() call to rebuild the column list.
        /// </summary>
        internal bool fef;
        /// <summary>
        /// Keyed by the index passed to ᜀ(int, gn); Dictionary.Add throws on a repeated key.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, gn> rows = new System.Collections.Generic.Dictionary<int, gn>();
        private WelriTec.LayoutType layoutType = WelriTec.LayoutType.AutoFit;

        public sprᤡ()
        {
            this.rows = new System.Collections.Generic.Dictionary<int, gn>();
        }

        /// <summary>
        /// Clears and drops the column cache, disposes each non-null stored row, and drops the
        /// offset snapshot. Afterwards rows and fee are null: feh() rebuilds an empty column list,
        /// but any method that reads rows needs a new instance.
        /// </summary>
        public void Dispose()
        {
            if (this.columns != null)
            {
                this.columns.Clear();
                this.columns = null;
            }

            if (this.rows != null)
            {
                foreach (KeyValuePair<int, gn> kvp in this.rows)
                {
                    if (kvp.Value != null)
                    {
                        kvp.Value.Dispose();
                    }
                }

                this.rows.Clear();
                this.rows = null;
            }

            if (this.fee != null)
            {
                this.fee.Clear();
                this.fee = null;
            }
        }

        /// <summary>
        /// Acts only when every added row reported ᜊ() true. It fits this instance's own columns
        /// with fAutoFit true, so the proportional branch in FitColumns never runs from here, and
        /// the returned width is discarded.
        /// </summary>
        public void ᜂ(float width)
        {
            if (this.ᜦ())
            {
                this.FitColumns(width, this, true);
            }
        }

        /// <summary>
        /// First asks each row of spᵉ for an sprᜊ at the given width and keeps one entry per ᜁ()
        /// key, while raising spᵉ.maxRowValue. When spᵉ's columns sum to more than
        /// tableAvailableWidth, it picks columns to shrink, merges in the kept entries and hands
        /// them to ShrinkCells. The return value is the new column sum after shrinking,
        /// tableAvailableWidth after proportional scaling, or 0 when the columns fit and fAutoFit
        /// is true. Widths are always written to this instance's rows, even when spᵉ is a different
        /// table.
        /// </summary>
        private float FitColumns(float tableAvailableWidth, sprᤡ spᵉ, bool fAutoFit)
        {
            float result = 0f;
            Dictionary<int, sprᜊ> requiredCells = new Dictionary<int, sprᜊ>();
            // The count comes from this instance while the lookup uses spᵉ; both callers keep them
            // equal, since ᜂ(float) passes this and ᜁ(float) gives markedTable one row per row
            // here.
            int count = this.ᜠ();
            for (int i = 0; i < count; i++)
            {
                gn p = spᵉ.rows[i];
                sprᜊ cp = p.ᜂ(tableAvailableWidth);
                // Only entries reporting ᜃ() take part. When two rows give the same key, the
                // stored entry takes the ᜅ(), ᜀ() and ᜂ() values of whichever has the larger ᜅ(),
                // so each key ends with its widest request.
                if (cp.ᜃ())
                {
                    int key = (int)cp.ᜁ().Value;
                    if (requiredCells.ContainsKey(key))
                    {
                        if (requiredCells[key].ᜅ() < cp.ᜅ())
                        {
                            requiredCells[key].ᜀ(cp.ᜅ());
                            requiredCells[key].ᜁ(cp.ᜀ());
                            requiredCells[key].ᜂ(cp.ᜂ());
                        }
                    }
                    else
                    {
                        requiredCells.Add(key, cp);
                    }
                }
                spᵉ.maxRowValue = Math.Max(spᵉ.maxRowValue, p.ᜄ());
            }

            float fTotalWidth = spᵉ.ᜣ();
            if (fTotalWidth > tableAvailableWidth)
            {
                List<sprᜏ> t = new List<sprᜏ>();
                t.AddRange(spᵉ.feh());
                // fWidth is the available width shared evenly among the columns, and half is half
                // of that share.
                float fWidth = tableAvailableWidth / t.Count;
                float half = fWidth / 2f;
                float fTotal = fTotalWidth - tableAvailableWidth;
                Dictionary<int, sprᜊ> delta;
                // The excess is measured against that share. With 300 available over 3 columns,
                // fWidth is 100 and half is 50: a total of 340 leaves 40, so only the widest
                // column shrinks; 400 leaves 100, at most 150, so the widest and later columns
                // wider than 100 shrink; 500 leaves 200, so every column wider than 100 shrinks.
                if (fTotal <= half)
                {
                    delta = this.GetWidestColumn(t);
                }
                else if (fTotal > half && fTotal <= half * 3f)
                {
                    delta = this.GetWidestAndWiderColumns(t, fWidth);
                }
                else
                {
                    delta = this.GetColumnsWiderThan(t, fWidth, true);
                }

                if (delta.Count > 0 || requiredCells.Count > 0)
                {
                    List<sprᜊ> listSp = new List<sprᜊ>();
                    if (delta.Count > 0)
                    {
                        // A kept entry whose key is already among the chosen columns only sets
                        // ᜀ(true) on the chosen entry; other kept entries join the list. With no
                        // chosen columns, the kept entries are shrunk on their own.
                        if (requiredCells.Count > 0)
                        {
                            foreach (KeyValuePair<int, sprᜊ> kv in requiredCells)
                            {
                                if (delta.ContainsKey(kv.Key))
                                {
                                    delta[kv.Key].ᜀ(true);
                                }
                                else
                                {
                                    delta.Add(kv.Key, kv.Value);
                                }
                            }
                        }
                        listSp.AddRange(delta.Values);
                    }
                    else
                    {
                        listSp.AddRange(requiredCells.Values);
                    }
                    this.ShrinkCells(listSp, fTotal, fWidth);
                    listSp.Clear();
                    listSp = null;
                }

                delta.Clear();
                delta = null;
                t.Clear();
                t = null;
                // Reads the column sum again so that the caller sees the width after shrinking.
                result = spᵉ.ᜣ();
            }
            else if (!fAutoFit)
            {
                result = tableAvailableWidth;
                float columnsWidth = 0f;
                for (int i = 0; i < spᵉ.feh().Count; i++)
                {
                    columnsWidth += spᵉ.feh()[i].ᜁ();
                }

                for (int i = 0, columnCount = spᵉ.fei(); i < columnCount; i++)
                {
                    float width = spᵉ.feh()[i].ᜁ() / columnsWidth * tableAvailableWidth;
                    if (float.IsNaN(width))
                    {
                        width = 0f;
                    }
                    this.SetCellWidth((ushort)spᵉ.feh()[i].ᜊ(), width);
                }
            }

            requiredCells.Clear();
            requiredCells = null;
            return result;
        }

        /// <summary>
        /// Splits every row into two new tables using the column flags: go values at positions
        /// whose column has ᜎ() true go to markedTable, the rest to remainingTable, each renumbered
        /// from 0. Remaining columns are sized first, marked columns get what is left through
        /// FitColumns, and any gap that remains is added to one remaining column. All widths are
        /// written to this instance's rows through the column indices ᜊ() of the split tables.
        /// </summary>
        public void ᜁ(float A_0)
        {
            int rowIndex = 0;
            sprᤡ markedTable = new sprᤡ();
            sprᤡ remainingTable = new sprᤡ();

            foreach (KeyValuePair<int, gn> kvp in this.rows)
            {
                gn markedRow = kvp.Value.ᜐ();
                gn remainingRow = kvp.Value.ᜐ();
                int markedIndex = 0;
                int remainingIndex = 0;

                for (int i = 0; i < kvp.Value.ᜍ(); i++)
                {
                    go item = kvp.Value.ᜁ(i);
                    // Looks up the column by the go's position i in the row; fei() is the largest
                    // ᜍ() of any row, so the column list covers every position.
                    if (this.feh()[i].ᜎ())
                    {
                        markedRow.ᜀ(markedIndex, item);
                        markedIndex++;
                    }
                    else
                    {
                        remainingRow.ᜀ(remainingIndex, item);
                        remainingIndex++;
                    }
                }

                markedTable.ᜀ(rowIndex, markedRow);
                remainingTable.ᜀ(rowIndex, remainingRow);
                rowIndex++;
            }

            float remainingWidth = this.ᜀ(A_0, Spire.Layouting.AdjustType.AdjustBasedOnCellWidth, remainingTable);
            // This sums the marked table's ᜂ() values for its first non-empty row only, as the
            // lower bound for the marked columns.
            float markedMinWidth = this.SumRowColumnValues(markedTable);
            // If sizing by cell width leaves the marked columns no more than their lower bound,
            // the remaining columns are sized again using the larger of ᜅ() and ᜇ(). Example: 500
            // available, 320 used, lower bound 200: 180 is at most 200, so the second sizing runs.
            if (A_0 - remainingWidth <= markedMinWidth)
            {
                remainingWidth = this.ᜀ(A_0, Spire.Layouting.AdjustType.AdjustBasedOnTextWidth, remainingTable);
            }

            // With fAutoFit false, marked columns that fit get exactly A_0 - remainingWidth back,
            // which makes the next difference zero; only the shrinking branch of FitColumns can
            // leave a positive gap.
            float markedWidth = this.FitColumns(A_0 - remainingWidth, markedTable, false);
            if (A_0 - remainingWidth - markedWidth > 0f)
            {
                // AdjustBasedOnMaxCellWidth adds the whole gap to a single remaining column rather
                // than spreading it.
                this.ᜀ(A_0 - remainingWidth - markedWidth, Spire.Layouting.AdjustType.AdjustBasedOnMaxCellWidth, remainingTable);
            }
        }

        /// <summary>
        /// Runs only when the built columns number exactly maxColumnCount. Columns with ᜄ() true
        /// are left out of the grouping, and the rest are grouped by whether ᜁ() is above, below or
        /// equal to ᜇ(). Too wide a total shrinks the above-ᜇ() group; otherwise the spare width
        /// first lifts below-ᜇ() columns, then grows columns toward ᜅ(), then spreads what remains.
        /// </summary>
        public void ᜄ(float A_0)
        {
            int count = this.feh().Count;
            if (count != this.ᜍ())
            {
                return;
            }

            List<sprᜏ> ltAtMinimum = new List<sprᜏ>();
            List<sprᜏ> ltBelowMinimum = new List<sprᜏ>();
            List<sprᜏ> ltAboveMinimum = new List<sprᜏ>();
            for (int i = 0; i < count; i++)
            {
                sprᜏ cp = this.feh()[i];
                if (cp.ᜄ())
                {
                    continue;
                }

                if (cp.ᜁ() > cp.ᜇ())
                {
                    ltAboveMinimum.Add(cp);
                }
                else if (cp.ᜁ() < cp.ᜇ())
                {
                    ltBelowMinimum.Add(cp);
                }
                else
                {
                    ltAtMinimum.Add(cp);
                }
            }

            float totalWidth = this.ᜣ();
            if (totalWidth > A_0)
            {
                float excess = totalWidth - A_0;
                // Shrinking happens only if some column sits above its ᜇ(); otherwise the total is
                // left as it is.
                if (ltAboveMinimum.Count > 0)
                {
                    // Uses the default ordering of sprᜏ, so the visiting order comes from that
                    // type's comparison.
                    ltAboveMinimum.Sort();
                    List<sprᜏ> ltAboveMaximum = new List<sprᜏ>();
                    for (int i = 0; i < ltAboveMinimum.Count; i++)
                    {
                        sprᜏ cp = ltAboveMinimum[i];
                        float target;
                        // A column that is wider than ᜅ(), with ᜅ() above ᜇ(), first stops at ᜅ()
                        // and is queued for the second pass. Example: ᜁ() 120, ᜅ() 100, ᜇ() 60
                        // with an excess of 30: it goes to 100, and 10 is left for later columns.
                        if (cp.ᜁ() > cp.ᜅ() && cp.ᜁ() > cp.ᜇ() && cp.ᜅ() > cp.ᜇ())
                        {
                            target = cp.ᜅ();
                            ltAboveMaximum.Add(cp);
                        }
                        else
                        {
                            target = cp.ᜇ();
                        }

                        float reducible = cp.ᜁ() - target;
                        // When a column can give more than is still needed, it gives only the
                        // excess and the loop stops; otherwise it drops to its target and the
                        // excess shrinks by what it gave.
                        if (reducible > excess)
                        {
                            cp.ᜅ(target + (reducible - excess));
                            excess = 0f;
                            break;
                        }
                        cp.ᜅ(target);
                        excess -= reducible;
                    }

                    // The second pass takes the columns that stopped at ᜅ() down toward ᜇ(), in
                    // the same way, until the excess is gone.
                    if (excess > 0f && ltAboveMaximum.Count > 0)
                    {
                        for (int i = 0; i < ltAboveMaximum.Count; i++)
                        {
                            sprᜏ cp = ltAboveMaximum[i];
                            float minWidth = cp.ᜇ();
                            float reducible = cp.ᜁ() - minWidth;
                            if (reducible > excess)
                            {
                                cp.ᜅ(minWidth + (reducible - excess));
                                excess = 0f;
                                break;
                            }
                            cp.ᜅ(minWidth);
                            excess -= reducible;
                        }
                    }

                    ltAboveMaximum.Clear();
                    ltAboveMaximum = null;

                    // Any excess still left is taken from all columns, including those with ᜄ()
                    // true, in proportion to their width: 10 over widths 40 and 60 removes 4 and
                    // 6.
                    if (excess > 0f)
                    {
                        float currentWidth = this.ᜣ();
                        for (int i = 0; i < count; i++)
                        {
                            sprᜏ cp = this.feh()[i];
                            cp.ᜅ(cp.ᜁ() - excess * (cp.ᜁ() / currentWidth));
                        }
                    }
                }
            }
            else
            {
                float remaining = A_0 - totalWidth;
                if (ltBelowMinimum.Count > 0)
                {
                    // The below-ᜇ() columns are visited from the end of their sorted order. Each
                    // is raised to ᜇ() until the spare width runs out; the last one reached gets
                    // only what is left.
                    ltBelowMinimum.Sort();
                    for (int i = ltBelowMinimum.Count - 1; i >= 0; i--)
                    {
                        sprᜏ cp = ltBelowMinimum[i];
                        float needed = cp.ᜇ() - cp.ᜁ();
                        if (needed > remaining)
                        {
                            cp.ᜅ(cp.ᜁ() + remaining);
                            remaining = 0f;
                            break;
                        }
                        cp.ᜅ(cp.ᜇ());
                        remaining -= needed;
                    }
                }

                if (remaining > 0f)
                {
                    // Columns with ᜄ() false split into those still under ᜅ() and all others; the
                    // first group grows toward ᜅ(), visited from the end of the order sprអ gives.
                    ArrayList ltCanGrow = new ArrayList();
                    ArrayList ltOthers = new ArrayList();
                    for (int i = 0; i < count; i++)
                    {
                        sprᜏ cp = this.feh()[i];
                        if (cp.ᜄ())
                        {
                            continue;
                        }

                        if (cp.ᜁ() < cp.ᜅ())
                        {
                            ltCanGrow.Add(cp);
                        }
                        else
                        {
                            ltOthers.Add(cp);
                        }
                    }

                    if (ltCanGrow.Count > 0)
                    {
                        ltCanGrow.Sort(new sprអ());
                        for (int i = ltCanGrow.Count - 1; i >= 0; i--)
                        {
                            sprᜏ cp = ltCanGrow[i] as sprᜏ;
                            float room = cp.ᜅ() - cp.ᜁ();
                            if (room > remaining)
                            {
                                cp.ᜅ(cp.ᜁ() + remaining);
                                remaining = 0f;
                                break;
                            }
                            // Sets the column to its own ᜅ(), the full growth to its upper value.
                            cp.ᜅ(cp.ᜅ());
                            remaining -= room;
                        }
                    }

                    // Spare width left after growth goes to ltOthers in proportion to their ᜁ()
                    // when some column could grow: 30 over others of 100 and 200 adds 10 and 20.
                    // If every column was growable, ltOthers is empty and the leftover stays
                    // unplaced. With no growable column, the leftover is spread over all columns
                    // by width.
                    if (remaining > 0f)
                    {
                        if (ltCanGrow.Count > 0)
                        {
                            float othersWidth = 0f;
                            for (int i = 0; i < ltOthers.Count; i++)
                            {
                                sprᜏ cp = ltOthers[i] as sprᜏ;
                                othersWidth += cp.ᜁ();
                            }

                            for (int i = 0; i < ltOthers.Count; i++)
                            {
                                sprᜏ cp = ltOthers[i] as sprᜏ;
                                cp.ᜅ(cp.ᜁ() + remaining * (cp.ᜁ() / othersWidth));
                            }
                        }
                        else
                        {
                            float currentWidth = this.ᜣ();
                            for (int i = 0; i < count; i++)
                            {
                                sprᜏ cp = this.feh()[i];
                                cp.ᜅ(cp.ᜁ() + remaining * (cp.ᜁ() / currentWidth));
                            }
                        }
                    }

                    ltCanGrow.Clear();
                }
            }

            ltAtMinimum.Clear();
            ltBelowMinimum.Clear();
            ltAboveMinimum.Clear();
        }

        /// <summary>
        /// True when any built column reports ᜉ().
        /// </summary>
        public bool ᜊ()
        {
            for (int i = 0, count = this.feh().Count; i < count; i++)
            {
                if (this.feh()[i].ᜉ())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Widens each column with ᜉ() true to its ᜇ() and takes the sum of those increases, each
        /// rounded to a whole number, from the other columns in equal shares. A column whose
        /// reduced width would fall below its ᜇ() keeps its width, and its share is added to the
        /// shares of the columns after it. A marked column already wider than ᜇ() adds a negative
        /// term, which widens the others.
        /// </summary>
        public void ᜉ()
        {
            if (!this.ᜊ())
            {
                return;
            }

            List<sprᜏ> ltMarked = new List<sprᜏ>();
            List<sprᜏ> ltOthers = new List<sprᜏ>();
            float share = 0f;
            for (int i = 0; i < this.feh().Count; i++)
            {
                sprᜏ cp = this.feh()[i];
                if (cp.ᜉ())
                {
                    ltMarked.Add(cp);
                }
                else
                {
                    ltOthers.Add(cp);
                }
            }

            if (ltMarked.Count > 0)
            {
                float extra = 0f;
                foreach (sprᜏ cp in ltMarked)
                {
                    extra += (float)Math.Round((double)(cp.ᜇ() - cp.ᜁ()));
                    this.SetCellWidth((ushort)cp.ᜊ(), cp.ᜇ());
                }
                // With no other columns this float division gives infinity or NaN, but the guard
                // below then skips the loop.
                share = extra / ltOthers.Count;
            }

            if (ltOthers.Count > 0 && share != 0f)
            {
                for (int i = 0, count = ltOthers.Count; i < count; i++)
                {
                    float width = ltOthers[i].ᜁ() - share;
                    if (width >= ltOthers[i].ᜇ())
                    {
                        this.SetCellWidth((ushort)ltOthers[i].ᜊ(), width);
                    }
                    else
                    {
                        // Spreads the skipped share over the columns still to come: a share of 10
                        // with two left becomes 15. On the last column the divisor is zero, which
                        // for floats gives infinity rather than throwing, and the loop then ends.
                        share += share / (count - (i + 1));
                    }
                }
            }

            ltMarked.Clear();
            ltOthers.Clear();
        }

        /// <summary>
        /// Adds an equal part of A_0 to each column that was flagged at the last rebuild; with none
        /// flagged, the division gives infinity but nothing is written.
        /// </summary>
        public void ᜀ(float A_0)
        {
            float width = A_0 / this.flaggedColumns.Count;
            for (int i = 0; i < this.flaggedColumns.Count; i++)
            {
                this.SetCellWidth((ushort)this.flaggedColumns[i].ᜊ(), width, true);
            }
        }

        /// <summary>
        /// Sizes A_2's columns by the rule A_1 chooses and writes each width to this instance's
        /// rows at the column's ᜊ() index. It returns the sum of the widths set or counted, which
        /// is 0 for AdjustBasedOnMaxCellWidth. The first call to A_2.ᜣ() only makes sure A_2's
        /// columns are built.
        /// </summary>
        public float ᜀ(float A_0, Spire.Layouting.AdjustType A_1, sprᤡ A_2)
        {
            float totalWidth = 0f;
            float width = 0f;
            float limit = 0f;
            A_2.ᜣ();

            switch (A_1)
            {
                case Spire.Layouting.AdjustType.AdjustBasedOnCellWidth:
                    for (int i = 0, count = A_2.fei(); i < count; i++)
                    {
                        sprᜏ cp = A_2.feh()[i];
                        // A column with ᜋ() true whose ᜏ() is below ᜅ() or ᜇ() takes the larger of
                        // those two. Otherwise the tests run in order, each overriding the last:
                        // ᜍ() if it exceeds ᜏ(), then ᜇ() if ᜅ() exceeds ᜏ(), then the larger of
                        // ᜇ() and ᜏ() whenever ᜏ() is nonzero. Example: ᜏ() 80 with ᜇ() 50 gives
                        // 80.
                        if (cp.ᜋ() && (cp.ᜏ() < cp.ᜅ() || cp.ᜏ() < cp.ᜇ()))
                        {
                            width = cp.ᜅ() > cp.ᜇ() ? cp.ᜅ() : cp.ᜇ();
                        }
                        else
                        {
                            limit = cp.ᜏ();
                            if (cp.ᜍ() > limit)
                            {
                                width = cp.ᜍ();
                            }
                            if (cp.ᜅ() > limit)
                            {
                                width = cp.ᜇ();
                            }
                            if (limit != 0f)
                            {
                                width = cp.ᜇ() > limit ? cp.ᜇ() : limit;
                            }
                        }

                        // width is not reset for each column, so when ᜏ() is zero and neither
                        // earlier test passes, the previous column's width is written again.
                        this.SetCellWidth((ushort)cp.ᜊ(), width);
                        totalWidth += width;
                    }
                    break;

                case Spire.Layouting.AdjustType.AdjustBasedOnTextWidth:
                    for (int i = 0, count = A_2.fei(); i < count; i++)
                    {
                        sprᜏ cp = A_2.feh()[i];
                        width = cp.ᜅ() > cp.ᜇ() ? cp.ᜅ() : cp.ᜇ();
                        this.SetCellWidth((ushort)cp.ᜊ(), width);
                        totalWidth += width;
                    }
                    break;

                case Spire.Layouting.AdjustType.AdjustBasedOnMaxCellWidth:
                    {
                        // The first column is the starting candidate, valued at ᜁ() when its ᜆ()
                        // is true and at ᜏ() otherwise. A later column replaces it only when its
                        // ᜏ() is larger and its ᜆ() is false, and A_0 is then added to the chosen
                        // column's cells. A_2 needs at least one column here.
                        sprᜏ first = A_2.feh()[0];
                        float maxValue = first.ᜆ() ? first.ᜁ() : first.ᜏ();
                        int target = 0;
                        for (int i = 1; i < A_2.feh().Count; i++)
                        {
                            sprᜏ cp = A_2.feh()[i];
                            if (cp.ᜏ() > maxValue && !cp.ᜆ())
                            {
                                maxValue = cp.ᜏ();
                                target = i;
                            }
                        }
                        this.SetCellWidth((ushort)A_2.feh()[target].ᜊ(), A_0, true);
                    }
                    break;

                case Spire.Layouting.AdjustType.AdjustBasedOnEmptyCol:
                    for (int i = 0, count = A_2.fei(); i < count; i++)
                    {
                        sprᜏ cp = A_2.feh()[i];
                        // Columns with ᜅ() above ᜏ(), or with ᜆ() true, are set to the larger of
                        // ᜅ() and ᜇ(); the rest keep their width but still count toward the total.
                        if (cp.ᜅ() > cp.ᜏ() || cp.ᜆ())
                        {
                            width = Math.Max(cp.ᜅ(), cp.ᜇ());
                            this.SetCellWidth((ushort)cp.ᜊ(), width);
                            totalWidth += width;
                        }
                        else
                        {
                            totalWidth += cp.ᜁ();
                        }
                    }
                    break;
            }

            return totalWidth;
        }

        /// <summary>
        /// Sums the column ᜂ() values at every position where the row's ᜂ(j) is true, for the first
        /// row that has any cells; rows with no cells are passed over, and the loop stops after the
        /// first non-empty one.
        /// </summary>
        private float SumRowColumnValues(sprᤡ table)
        {
            float total = 0f;
            table.ᜣ();
            for (int i = 0; i < table.ᜠ(); i++)
            {
                gn row = table.rows[i];
                for (int j = 0, cellCount = row.ᜍ(); j < cellCount; j++)
                {
                    if (row.ᜂ(j))
                    {
                        total += table.feh()[j].ᜂ();
                    }
                }

                if (row.ᜍ() != 0)
                {
                    break;
                }
            }
            return total;
        }

        /// <summary>
        /// A small excess (at most averageWidth) is taken from all cells in proportion to ᜅ(): 30
        /// over cells of 200 and 100 removes 20 and 10. A larger excess first walks the sorted
        /// cells, setting each to ᜀ() and the last to ᜅ() minus whatever excess is left, and stops
        /// where a width minus fhi reaches the cell's ᜂ() floor. In that case a second pass
        /// recomputes every cell from the original excess.
        /// </summary>
        private void ShrinkCells(List<sprᜊ> cells, float excess, float averageWidth)
        {
            if (cells.Count <= 0)
            {
                return;
            }

            if (excess <= averageWidth)
            {
                float total = 0f;
                for (int i = 0; i < cells.Count; i++)
                {
                    total += cells[i].ᜅ();
                }

                for (int i = 0, count = cells.Count; i < count; i++)
                {
                    sprᜊ cell = cells[i];
                    float newWidth = cell.ᜅ() - excess * (cell.ᜅ() / total);
                    this.SetCellWidth(cell.ᜁ().Value, newWidth);
                }
                return;
            }

            // Keeps the original excess, because the walk below uses up excess while the second
            // pass starts over from the full amount.
            float remaining = excess;
            cells.Sort();
            float width = 0f;
            float limit = 0f;
            for (int i = 0, count = cells.Count; i < count; i++)
            {
                sprᜊ cell = cells[i];
                width = 0f;
                if (i == count - 1)
                {
                    width = cell.ᜅ() - excess;
                }
                else
                {
                    excess -= cell.ᜅ() - cell.ᜀ();
                    width = cell.ᜀ();
                }

                // Reaching the floor stops the walk and records ᜂ() as limit; the width that
                // caused the stop is not written.
                if (width - cell.fhi <= cell.ᜂ())
                {
                    width -= cell.fhi;
                    limit = cell.ᜂ();
                    break;
                }

                this.SetCellWidth(cell.ᜁ().Value, width);
            }

            // Returns when the walk finished without a stop and ended above zero; a stop at a
            // floor always leaves width at or below limit, so the second pass runs.
            if (!(width <= limit))
            {
                return;
            }

            List<sprᜊ> resizable = new List<sprᜊ>();
            float resizableTarget = 0f;
            float resizableWidth = 0f;
            for (int i = 0, count = cells.Count; i < count; i++)
            {
                sprᜊ cell = cells[i];
                // Cells whose ᜀ() is at most the average share are set to ᜀ(), and their reduction
                // counts against the excess; wider cells are scaled together.
                if (cell.ᜀ() <= averageWidth)
                {
                    remaining -= cell.ᜅ() - cell.ᜀ();
                    this.SetCellWidth(cell.ᜁ().Value, cell.ᜀ());
                }
                else
                {
                    resizableTarget += cell.ᜀ();
                    resizableWidth += cell.ᜅ();
                    resizable.Add(cell);
                }
            }

            if (resizable.Count > 0)
            {
                // Scales the wider cells' ᜀ() values so that their widths drop by the excess still
                // owed. Example: ᜀ() values summing to 300, ᜅ() values summing to 360, 100 still
                // owed: (300 - (100 - 60)) / 300 gives 260/300, so the cells end at 260, which is
                // 360 - 100.
                float ratio = (resizableTarget - (remaining - (resizableWidth - resizableTarget))) / resizableTarget;
                for (int i = 0, count = resizable.Count; i < count; i++)
                {
                    sprᜊ cell = resizable[i];
                    this.SetCellWidth(cell.ᜁ().Value, cell.ᜀ() * ratio);
                }
            }
        }

        /// <summary>
        /// Keeps one sprᜊ and overwrites its fields from any column whose ᜁ() beats the stored ᜅ(),
        /// so ties keep the earlier column. It is keyed by the column's ᜊ(), and the result holds
        /// at most one entry.
        /// </summary>
        private Dictionary<int, sprᜊ> GetWidestColumn(List<sprᜏ> columnList)
        {
            sprᜊ widest = new sprᜊ();
            for (int i = 0, count = columnList.Count; i < count; i++)
            {
                if (!widest.ᜃ() || widest.ᜅ() < columnList[i].ᜁ())
                {
                    widest.ᜀ(new ushort?((ushort)columnList[i].ᜊ()));
                    widest.ᜀ(columnList[i].ᜁ());
                    widest.ᜁ(columnList[i].ᜇ());
                    widest.ᜂ(columnList[i].ᜂ());
                    widest.fhi = columnList[i].ᜈ();
                }
            }

            Dictionary<int, sprᜊ> result = new Dictionary<int, sprᜊ>();
            if (widest.ᜃ())
            {
                result.Add((int)widest.ᜁ().Value, widest);
            }
            return result;
        }

        /// <summary>
        /// Picks the widest column as GetWidestColumn does, but keyed by list position, then adds
        /// every later column strictly wider than minWidth. With widths 80, 150, 60, 120 and a
        /// minWidth of 100, positions 1 and 3 are chosen; columns before the widest are never
        /// added.
        /// </summary>
        private Dictionary<int, sprᜊ> GetWidestAndWiderColumns(List<sprᜏ> columnList, float minWidth)
        {
            sprᜊ widest = new sprᜊ();
            for (int i = 0, count = columnList.Count; i < count; i++)
            {
                if (!widest.ᜃ() || widest.ᜅ() < columnList[i].ᜁ())
                {
                    widest.ᜀ(new ushort?((ushort)i));
                    widest.ᜀ(columnList[i].ᜁ());
                    widest.ᜁ(columnList[i].ᜇ());
                    widest.ᜂ(columnList[i].ᜂ());
                    widest.fhi = columnList[i].ᜈ();
                }
            }

            Dictionary<int, sprᜊ> result = new Dictionary<int, sprᜊ>();
            if (widest.ᜃ())
            {
                result.Add((int)widest.ᜁ().Value, widest);
                for (int i = widest.ᜁ().Value + 1, count = columnList.Count; i < count; i++)
                {
                    if (columnList[i].ᜁ() > minWidth)
                    {
                        sprᜊ cell = new sprᜊ();
                        cell.ᜀ(new ushort?((ushort)i));
                        cell.ᜀ(columnList[i].ᜁ());
                        cell.ᜁ(columnList[i].ᜇ());
                        cell.ᜂ(columnList[i].ᜂ());
                        cell.fhi = columnList[i].ᜈ();
                        result.Add((int)cell.ᜁ().Value, cell);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// With allColumns true, every column strictly wider than minWidth is chosen, keyed by list
        /// position: with a minWidth of 100, widths 100 and 101 give only the second.
        /// </summary>
        private Dictionary<int, sprᜊ> GetColumnsWiderThan(List<sprᜏ> columnList, float minWidth, bool allColumns)
        {
            if (!allColumns)
            {
                return this.GetWidestAndWiderColumns(columnList, minWidth);
            }

            Dictionary<int, sprᜊ> result = new Dictionary<int, sprᜊ>();
            for (int i = 0, count = columnList.Count; i < count; i++)
            {
                if (columnList[i].ᜁ() > minWidth)
                {
                    sprᜊ cell = new sprᜊ();
                    cell.ᜀ(new ushort?((ushort)i));
                    cell.ᜀ(columnList[i].ᜁ());
                    cell.ᜁ(columnList[i].ᜇ());
                    cell.ᜂ(columnList[i].ᜂ());
                    cell.fhi = columnList[i].ᜈ();
                    result.Add((int)cell.ᜁ().Value, cell);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs feq() only when every row reported ᜅ() true and some row reported ffk().
        /// </summary>
        public void fep()
        {
            if (this.ᜌ() && this.ᜋ())
            {
                this.feq();
            }
        }

        /// <summary>
        /// Applies the same widen-and-share rule as ᜉ(), but it is gated by hasSpecialRow rather
        /// than by a ᜉ() column, and it loops to fei() rather than feh().Count.
        /// </summary>
        public void feq()
        {
            if (!this.ᜋ())
            {
                return;
            }

            List<sprᜏ> ltMarked = new List<sprᜏ>();
            List<sprᜏ> ltOthers = new List<sprᜏ>();
            int columnCount = this.fei();
            float share = 0f;
            for (int i = 0; i < columnCount; i++)
            {
                sprᜏ cp = this.feh()[i];
                if (cp.ᜉ())
                {
                    ltMarked.Add(cp);
                }
                else
                {
                    ltOthers.Add(cp);
                }
            }

            if (ltMarked.Count > 0)
            {
                float extra = 0f;
                foreach (sprᜏ cp in ltMarked)
                {
                    extra += (float)Math.Round((double)(cp.ᜇ() - cp.ᜁ()));
                    this.SetCellWidth((ushort)cp.ᜊ(), cp.ᜇ());
                }
                share = extra / ltOthers.Count;
            }

            if (ltOthers.Count > 0 && share != 0f)
            {
                for (int i = 0, count = ltOthers.Count; i < count; i++)
                {
                    float width = ltOthers[i].ᜁ() - share;
                    if (width >= ltOthers[i].ᜇ())
                    {
                        this.SetCellWidth((ushort)ltOthers[i].ᜊ(), width);
                    }
                    else
                    {
                        share += share / (count - (i + 1));
                    }
                }
            }

            ltMarked.Clear();
            ltOthers.Clear();
        }

        /// <summary>
        /// Calls ᜑ() on every stored row in dictionary order.
        /// </summary>
        public void ᜀ(bool A_0)
        {
            foreach (KeyValuePair<int, gn> kvp in this.rows)
            {
                kvp.Value.ᜑ();
            }
        }

        /// <summary>
        /// Passes both values to every row, looking rows up by index 0..Count-1.
        /// </summary>
        public void ᜀ(float A_0, float A_1)
        {
            for (int i = 0, count = this.ᜠ(); i < count; i++)
            {
                gn row = this.rows[i];
                row.ᜀ(A_0, A_1);
            }
        }

        /// <summary>
        /// Gives each go, through ᜈ(), the width that ᜁ(int, go) measures from the edges in fer()
        /// for its position and span. Each of those calls rebuilds fer() from the current rows.
        /// </summary>
        public void ᜏ()
        {
            for (int i = 0, count = this.rows.Count; i < count; i++)
            {
                gn row = this.rows[i];
                for (int j = 0, cellCount = row.ᜍ(); j < cellCount; j++)
                {
                    go cell = row.ᜁ(j);
                    cell.ᜈ(this.ᜁ(j, cell));
                }
            }
        }

        /// <summary>
        /// Edges start at 0 and add each column's ᜁ(), with the running sum rounded to 2 decimals,
        /// so the list has one more entry than there are columns. Widths 10.004 and 20 give 0, 10,
        /// 30. A NaN width counts as 1, and the sort keeps the list ascending even if a width is
        /// negative.
        /// </summary>
        private ArrayList GetColumnOffsets()
        {
            ArrayList offsets = new ArrayList();
            float offset = 0f;
            offsets.Add(offset);
            foreach (sprᜏ cp in this.feh())
            {
                float width = float.IsNaN(cp.ᜁ()) ? 1f : cp.ᜁ();
                offset = (float)Math.Round((double)(offset + width), 2);
                offsets.Add(offset);
            }
            offsets.Sort();
            return offsets;
        }

        /// <summary>
        /// Collects, across all rows, every distinct running sum of ᜋ() along a row, rounded to 4
        /// decimals, plus 0, in ascending order. Rows [50, 50] and [100] give 0, 50, 100.
        /// </summary>
        internal ArrayList fer()
        {
            ArrayList offsets = new ArrayList();
            float offset = 0f;
            for (int i = 0, count = this.rows.Count; i < count; i++)
            {
                gn row = this.rows[i];
                offset = 0f;
                for (int j = 0, cellCount = row.ᜍ(); j < cellCount; j++)
                {
                    go cell = row.ᜄ(j);
                    offset = (float)Math.Round((double)(offset + cell.ᜋ()), 4);
                    if (!offsets.Contains(offset))
                    {
                        offsets.Add(offset);
                    }
                }
            }

            offset = 0f;
            if (!offsets.Contains(offset))
            {
                offsets.Add(offset);
            }
            offsets.Sort();
            return offsets;
        }

        public void fes()
        {
            this.fee = this.GetColumnOffsets();
        }

        /// <summary>
        /// Looks up the stored row by key; a key that is not present throws KeyNotFoundException.
        /// </summary>
        public gn ᜂ(int A_0)
        {
            return this.rows[A_0];
        }

        /// <summary>
        /// Returns the built column's ᜁ() when the column list is complete and covers A_0.
        /// Otherwise it takes the largest value over rows holding a go at A_0, skipping merged,
        /// continued or spanning ones. Each counts as ᜊ() when that is nonzero, as the larger of
        /// fgh() and ᜃ() when ᜊ() is zero with an Auto or None type, and as fgh() otherwise. It
        /// returns 0 when no row contributes.
        /// </summary>
        public float ᜃ(int A_0)
        {
            this.ᜣ();
            float num = 0f;

            if (this.feh().Count > A_0 && this.feh().Count == this.maxColumnCount)
            {
                return this.feh()[A_0].ᜁ();
            }

            foreach (KeyValuePair<int, gn> kvp in this.rows)
            {
                if (!kvp.Value.ᜂ(A_0))
                {
                    continue;
                }

                go item = kvp.Value.ᜄ(A_0);
                if (item.ᜅ() != WelriTec.Documents.CellMerge.None || item.fgi() != 1 || item.ᜌ() == WelriTec.Documents.CellMerge.Continue)
                {
                    continue;
                }

                if (item.ᜊ() == 0f && (item.ᜁ() == WelriTec.FtsWidth.Auto || item.ᜁ() == WelriTec.FtsWidth.None))
                {
                    num = System.Math.Max(num, System.Math.Max(item.fgh(), item.ᜃ()));
                }
                else if (item.ᜊ() != 0f)
                {
                    num = System.Math.Max(num, item.ᜊ());
                }
                else
                {
                    num = System.Math.Max(num, item.fgh());
                }
            }

            return num;
        }

        /// <summary>
        /// Folds every row's go at grid position A_0 into one sprᜏ. Single-span go values with
        /// merge None feed result, Start feeds mergeStart, and Continue feeds mergeContinue. Go
        /// values with ᜀ() true and a span below 1 also feed mergeContinue, and multi-span Start go
        /// values feed spanStart. Result falls back to the other accumulators when its ᜁ() ends at
        /// or below zero. The four flags cover every row with a go at A_0, including vertically
        /// continued ones.
        /// </summary>
        private sprᜏ BuildColumn(int A_0)
        {
            sprᜏ result = new sprᜏ();
            sprᜏ mergeStart = new sprᜏ();
            sprᜏ mergeContinue = new sprᜏ();
            sprᜏ spanStart = new sprᜏ();
            bool autoWidthOnly = true;
            bool anyCellPreferred = false;
            bool noCellSpacing = true;
            bool anyCellFitText = false;
            bool? autoWidthApplied = null;

            foreach (KeyValuePair<int, gn> kvp in this.rows)
            {
                gn row = kvp.Value;
                if (!row.ᜂ(A_0))
                {
                    continue;
                }

                int cellIndex = 0;
                int offset = 0;
                // When a row's ᜏ() equals its ᜍ(), or for position 0, the go index is the position
                // itself. Otherwise spans are added up until they reach A_0: spans 2, 1 put
                // position 2 at index 1.
                if (row.ᜏ() == row.ᜍ() || A_0 == 0)
                {
                    cellIndex = A_0;
                }
                else
                {
                    for (int i = 1; i <= A_0; i++)
                    {
                        offset += row.ᜁ(i - 1).fgi();
                        if (offset == A_0)
                        {
                            cellIndex = i;
                            break;
                        }
                    }
                }

                // No go starts exactly at A_0 in this row, because A_0 falls inside a span, so the
                // row is passed over.
                if (cellIndex != A_0 && cellIndex == 0)
                {
                    continue;
                }

                go cell = row.ᜄ(cellIndex);
                if (cell.fgj())
                {
                    anyCellPreferred = true;
                }
                if (cell.fgl() != 0f)
                {
                    noCellSpacing = false;
                }
                if (cell.ᜐ())
                {
                    anyCellFitText = true;
                }
                if (cell.ᜁ() == WelriTec.FtsWidth.Point || cell.ᜁ() == WelriTec.FtsWidth.Percentage)
                {
                    autoWidthOnly = false;
                }

                // Go values with ᜌ() Continue set the flags above but add nothing to any width.
                if (cell.ᜌ() == WelriTec.Documents.CellMerge.Continue)
                {
                    continue;
                }

                if (cell.fgi() == 1)
                {
                    switch (cell.ᜅ())
                    {
                        case WelriTec.Documents.CellMerge.None:
                            this.MergeCellIntoColumn(cell, ref result, ref autoWidthApplied);
                            break;
                        case WelriTec.Documents.CellMerge.Start:
                            this.MergeCellIntoColumn(cell, ref mergeStart, ref autoWidthApplied);
                            break;
                        case WelriTec.Documents.CellMerge.Continue:
                            this.MergeCellIntoColumn(cell, ref mergeContinue, ref autoWidthApplied);
                            break;
                    }
                }
                else if (cell.ᜀ() && cell.fgi() < 1)
                {
                    this.MergeCellIntoColumn(cell, ref mergeContinue, ref autoWidthApplied);
                }
                else if (cell.fgi() > 1 && cell.ᜅ() == WelriTec.Documents.CellMerge.Start)
                {
                    this.MergeCellIntoColumn(cell, ref spanStart, ref autoWidthApplied);
                }
            }

            // Only when the unmerged go values gave no positive ᜁ() does the mergeStart
            // accumulator replace ᜁ(); the other values take the larger of the two, and ᜊ() is
            // taken only if still zero. mergeContinue is then tried the same way.
            if (result.ᜁ() <= 0f)
            {
                result.ᜅ(mergeStart.ᜁ());
                result.ᜀ(System.Math.Max(result.ᜇ(), mergeStart.ᜇ()));
                result.ᜂ(System.Math.Max(result.ᜂ(), mergeStart.ᜂ()));
                result.ᜃ(System.Math.Max(result.ᜈ(), mergeStart.ᜈ()));
                result.ᜄ(System.Math.Max(result.ᜏ(), mergeStart.ᜏ()));
                result.ᜆ(System.Math.Max(result.ᜅ(), mergeStart.ᜅ()));
                result.ᜁ(System.Math.Max(result.ᜍ(), mergeStart.ᜍ()));
                if (result.ᜊ() == 0 && mergeStart.ᜊ() > 0)
                {
                    result.ᜀ(mergeStart.ᜊ());
                }
            }

            if (result.ᜁ() <= 0f)
            {
                result.ᜅ(mergeContinue.ᜁ());
                result.ᜀ(System.Math.Max(result.ᜇ(), mergeContinue.ᜇ()));
                result.ᜂ(System.Math.Max(result.ᜂ(), mergeContinue.ᜂ()));
                result.ᜃ(System.Math.Max(result.ᜈ(), mergeContinue.ᜈ()));
                result.ᜄ(System.Math.Max(result.ᜏ(), mergeContinue.ᜏ()));
                result.ᜆ(System.Math.Max(result.ᜅ(), mergeContinue.ᜅ()));
                result.ᜁ(System.Math.Max(result.ᜍ(), mergeContinue.ᜍ()));
                if (result.ᜊ() == 0 && mergeContinue.ᜊ() > 0)
                {
                    result.ᜀ(mergeContinue.ᜊ());
                }
            }

            // spanStart can supply only the ᜊ() index, never a width.
            if (result.ᜁ() <= 0f && result.ᜊ() == 0 && spanStart.ᜊ() > 0)
            {
                result.ᜀ(spanStart.ᜊ());
            }

            result.ᜀ(autoWidthOnly);
            result.ᜄ(anyCellPreferred);
            result.ᜃ(noCellSpacing);
            result.ᜂ(anyCellFitText);

            return result;
        }

        /// <summary>
        /// Finds a go at grid position A_0 using the same lookup as BuildColumn and returns the
        /// first one, in row order, whose span equals A_1; it returns null if no row has one.
        /// </summary>
        private go FindCell(int A_0, int A_1)
        {
            foreach (KeyValuePair<int, gn> kvp in this.rows)
            {
                gn row = kvp.Value;
                if (!row.ᜂ(A_0))
                {
                    continue;
                }

                int cellIndex = 0;
                int offset = 0;
                if (row.ᜏ() == row.ᜍ() || A_0 == 0)
                {
                    cellIndex = A_0;
                }
                else
                {
                    for (int i = 1; i <= A_0; i++)
                    {
                        offset += row.ᜁ(i - 1).fgi();
                        if (offset == A_0)
                        {
                            cellIndex = i;
                            break;
                        }
                    }
                }

                if (cellIndex != A_0 && cellIndex == 0)
                {
                    continue;
                }

                go cell = row.ᜄ(cellIndex);
                if (cell.fgi() == A_1)
                {
                    return cell;
                }
            }

            return null;
        }

        /// <summary>
        /// A_2 carries one state across every go folded into the same accumulator: null before
        /// anything is set, true after an Auto or None width raised ᜁ(), false once a Point or
        /// Percentage width was seen. Auto values raise ᜁ() to the larger of fgh() and ᜃ() only
        /// while no fixed width has been seen. Example: Auto 40, then Point 30, gives 40 and then
        /// 30; a later Auto 50 takes the last branch with ᜊ() 0, so 30 stays.
        /// </summary>
        private void MergeCellIntoColumn(go A_0, ref sprᜏ A_1, ref bool? A_2)
        {
            if (A_0 == null)
            {
                return;
            }

            A_1.ᜀ(A_0.ᜎ());

            bool isAutoWidth = A_0.ᜊ() == 0f
                && (A_0.ᜁ() == WelriTec.FtsWidth.Auto || A_0.ᜁ() == WelriTec.FtsWidth.None);

            if (isAutoWidth && (!A_2.HasValue || A_2.Value))
            {
                float f1 = System.Math.Max(A_0.fgh(), A_0.ᜃ());
                if (A_1.ᜁ() < f1)
                {
                    A_1.ᜅ(f1);
                    A_2 = true;
                }
            }
            else if (A_0.ᜁ() == WelriTec.FtsWidth.Point || A_0.ᜁ() == WelriTec.FtsWidth.Percentage)
            {
                if (!A_2.HasValue || A_2.Value)
                {
                    // The first fixed width replaces any auto-derived ᜁ() outright; later fixed
                    // widths keep the largest.
                    A_1.ᜅ(A_0.ᜊ());
                }
                else
                {
                    A_1.ᜅ(System.Math.Max(A_1.ᜁ(), A_0.ᜊ()));
                }
                A_2 = false;
            }
            else
            {
                A_1.ᜅ(System.Math.Max(A_1.ᜁ(), A_0.ᜊ()));
            }

            // Every other value only grows, taking the larger of the accumulator and the go.
            A_1.ᜀ(System.Math.Max(A_1.ᜇ(), A_0.ᜃ()));
            A_1.ᜂ(System.Math.Max(A_1.ᜂ(), A_0.ᜈ()));
            A_1.ᜃ(System.Math.Max(A_1.ᜈ(), A_0.ᜏ()));
            A_1.ᜄ(System.Math.Max(A_1.ᜏ(), A_0.ᜍ()));
            A_1.ᜆ(System.Math.Max(A_1.ᜅ(), A_0.fgh()));
            A_1.ᜁ(System.Math.Max(A_1.ᜍ(), A_0.fgl()));
        }

        /// <summary>
        /// Each narrow column (ᜁ() below 0.3, under Fixed layout, or AutoFit with ᜄ() false) gets
        /// the width that an earlier spanning go leaves over. The walk goes back from the column
        /// before it with the span growing from 2, adding up the widths passed, and the first go
        /// found by FindCell there sets the column to its ᜊ() minus those widths. Example: the
        /// neighbour is 60 wide and a two-span go there has ᜊ() 100, so the column becomes 40.
        /// </summary>
        internal void ᜃ(float A_0)
        {
            if (!this.HasNarrowColumn())
            {
                return;
            }

            this.ᜣ();
            List<sprᜏ> ltNarrow = new List<sprᜏ>();
            for (int i = 0, count = this.feh().Count; i < count; i++)
            {
                sprᜏ cp = this.feh()[i];
                bool layoutAllows = this.fem() == WelriTec.LayoutType.Fixed
                    || (!cp.ᜄ() && this.fem() == WelriTec.LayoutType.AutoFit);
                if (layoutAllows && cp.ᜁ() < 0.3f)
                {
                    ltNarrow.Add(cp);
                }
            }

            for (int i = 0, count = ltNarrow.Count; i < count; i++)
            {
                sprᜏ cp = ltNarrow[i];
                int columnIndex = cp.ᜊ();
                // ᜊ() is used as the column's position in feh(); positions at or below 0 have
                // nothing before them and are passed over.
                if (columnIndex <= 0)
                {
                    continue;
                }

                float coveredWidth = 0f;
                int span = 2;
                for (int start = columnIndex - 1; start >= 0; start--, span++)
                {
                    coveredWidth += this.feh()[start].ᜁ();
                    go cell = this.FindCell(start, span);
                    if (cell != null)
                    {
                        cp.ᜅ(cell.ᜊ() - coveredWidth);
                        break;
                    }
                }
            }

            ltNarrow.Clear();
            ltNarrow = null;
        }

        /// <summary>
        /// Uses the same test as the filter in ᜃ(float), so that method can return early without
        /// building a list.
        /// </summary>
        private bool HasNarrowColumn()
        {
            for (int i = 0, count = this.feh().Count; i < count; i++)
            {
                sprᜏ cp = this.feh()[i];
                if (cp.ᜁ() < 0.3f)
                {
                    if (this.fem() == WelriTec.LayoutType.Fixed)
                    {
                        return true;
                    }
                    if (!cp.ᜄ() && this.fem() == WelriTec.LayoutType.AutoFit)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs only when every row had the same ᜄ() and the rows' ᜍ() counts differed. For each go
        /// it searches the column edges, from its start edge onward, for the edge whose distance
        /// matches the go's ᜊ() to 2 decimals, and sets that edge count as its span when above 1.
        /// Later go values in the row then start past the spanned edges. Example: edges 0, 50, 100,
        /// 150 and a first go of 100 give a span of 2, and the next go starts at edge 2.
        /// </summary>
        public void fet()
        {
            if (!this.rowValuesEqual || this.cellCountsEqual)
            {
                return;
            }

            ArrayList arrayList = this.GetColumnOffsets();
            int count = arrayList.Count;
            if (count <= this.fei())
            {
                return;
            }

            for (int i = 0; i < this.rows.Count; i++)
            {
                gn p = this.rows[i];
                int extraSpan = 0;
                int totalCols = p.ᜍ();

                for (int j = 0; j < totalCols; j++)
                {
                    go wp = p.ᜄ(j);
                    int start = j + extraSpan;
                    int end = start;
                    // start can reach count when spans push past the last edge; the remaining
                    // cells of the row are then left as they are.
                    if (start >= count)
                    {
                        break;
                    }
                    float oldWidth = (float)arrayList[start];

                    // If no edge matches, end stops at count, so the span becomes count minus
                    // start.
                    while (end < count)
                    {
                        if (Math.Round((double)((float)arrayList[end] - oldWidth), 2) == Math.Round((double)wp.ᜊ(), 2))
                        {
                            break;
                        }
                        end++;
                    }

                    int cspan = end - start;
                    if (cspan > 1)
                    {
                        wp.ᜀ(cspan);
                        extraSpan += cspan - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Width of a go placed at column A_0 across fgi() columns, taken from the column edges:
        /// edges 0, 50, 120, 200 with A_0 1 and a span of 2 give 150. If the span runs past the
        /// last edge, the go's own ᜊ() is returned.
        /// </summary>
        public float ᜀ(int A_0, go A_1)
        {
            ArrayList offsets = this.GetColumnOffsets();
            if (A_0 + A_1.fgi() < offsets.Count)
            {
                return (float)offsets[A_0 + A_1.fgi()] - (float)offsets[A_0];
            }
            return A_1.ᜊ();
        }

        /// <summary>
        /// Does the same with the row-based edges from fer(), rounding to 4 decimals and falling
        /// back to ᜋ().
        /// </summary>
        public float ᜁ(int A_0, go A_1)
        {
            ArrayList offsets = this.fer();
            if (A_0 + A_1.fgi() < offsets.Count)
            {
                return (float)Math.Round((double)((float)offsets[A_0 + A_1.fgi()] - (float)offsets[A_0]), 4);
            }
            return A_1.ᜋ();
        }

        /// <summary>
        /// The sum of ᜁ() over the built columns, read by ᜣ() and used as the table total by the
        /// fitting methods.
        /// </summary>
        private float GetColumnsWidth()
        {
            float total = 0f;
            foreach (sprᜏ cp in this.feh())
            {
                total += cp.ᜁ();
            }
            return total;
        }

        /// <summary>
        /// Clears both lists first, so flaggedColumns always matches the columns just built.
        /// </summary>
        private void RebuildColumns()
        {
            this.columns.Clear();
            this.flaggedColumns.Clear();
            for (int i = 0; i < this.fei(); i++)
            {
                sprᜏ column = this.BuildColumn(i);
                this.columns.Add(column);
                if (column.ᜆ())
                {
                    this.flaggedColumns.Add(column);
                }
            }
        }

        /// <summary>
        /// Returns the largest row sum of the go values' ᜊ(), or 0 when there are no rows.
        /// </summary>
        public float ᜤ()
        {
            float maxWidth = 0f;
            foreach (KeyValuePair<int, gn> kvp in this.rows)
            {
                float rowWidth = 0f;
                for (int j = 0; j < kvp.Value.ᜍ(); j++)
                {
                    rowWidth += kvp.Value.ᜁ(j).ᜊ();
                }
                maxWidth = System.Math.Max(maxWidth, rowWidth);
            }
            return maxWidth;
        }

        /// <summary>
        /// For each go in A_0 whose ᜌ() is Continue, searches A_1 from its highest index down for
        /// the first row whose go at the running span offset is not Continue, and copies its values
        /// across. If that go has a Percentage type and this one does not, only four values are
        /// copied, leaving the span and the remaining values as they are. The offset passed to ᜃ()
        /// includes the current go's own span, and go values with a negative span are skipped
        /// without moving it.
        /// </summary>
        public void ᜀ(gn A_0, Dictionary<int, gn> A_1)
        {
            int offset = 0;
            for (int i = 0, count = A_0.ᜍ(); i < count; i++)
            {
                go cell = A_0.ᜁ(i);
                if (cell.fgi() < 0)
                {
                    continue;
                }

                offset += cell.fgi();
                if (cell.ᜌ() != WelriTec.Documents.CellMerge.Continue)
                {
                    continue;
                }

                for (int r = A_1.Count - 1; r >= 0; r--)
                {
                    go above = A_1[r].ᜃ(offset);
                    if (above.ᜌ() == WelriTec.Documents.CellMerge.Continue)
                    {
                        continue;
                    }

                    if (above.ᜁ() == WelriTec.FtsWidth.Percentage && cell.ᜁ() != WelriTec.FtsWidth.Percentage)
                    {
                        cell.ᜈ(above.ᜋ());
                        cell.ᜅ(above.ᜏ());
                        cell.ᜀ(above.ᜁ());
                        cell.ᜄ(above.ᜈ());
                    }
                    else
                    {
                        cell.ᜂ(above.ᜊ());
                        cell.ᜁ(above.fgh());
                        cell.ᜆ(above.ᜃ());
                        cell.ᜅ(above.ᜏ());
                        cell.ᜀ(above.fgi());
                        cell.ᜀ(above.ᜁ());
                        cell.ᜄ(above.ᜈ());
                    }
                    break;
                }
            }
        }

        public void ᜀ(int A_0, gn A_1)
        {
            // Continued go values are filled from earlier rows before the row is stored, so A_1
            // holds only earlier rows at that point.
            if (A_1.ffm())
            {
                this.ᜀ(A_1, this.rows);
            }

            // The comparison starts only once some earlier row had a positive ᜄ(), and a row whose
            // value differs from the maximum clears the flag. Rows 10, 10 keep it true; 10 then 12
            // clears it; 0 then 5 keeps it, since nothing is compared yet.
            if (this.maxRowValue > 0f && this.rowValuesEqual)
            {
                this.rowValuesEqual = this.maxRowValue == A_1.ᜄ();
            }

            // The maximum never decreases, so this stays true only while every row added so far
            // has ᜄ() 0.
            this.rowValueIsZero = this.maxRowValue == 0f && A_1.ᜄ() == 0f;
            this.maxRowValue = System.Math.Max(this.maxRowValue, A_1.ᜄ());

            // Each row is compared with the largest ᜍ() before it, and the first row is skipped
            // while fei() is 0: counts 3, 3, 4 clear the flag at the third row, and so do 4, 3.
            if (this.fei() > 0 && this.cellCountsEqual)
            {
                this.cellCountsEqual = this.fei() == A_1.ᜍ();
            }

            this.maxCellCount = (ushort)System.Math.Max((int)this.fei(), A_1.ᜍ());

            if (!this.hasSpecialRow && A_1.ffk())
            {
                this.hasSpecialRow = true;
            }

            if (this.columnCountsEqual && this.maxColumnCount > 0 && this.maxColumnCount != A_1.ᜏ())
            {
                this.columnCountsEqual = false;
            }

            this.maxColumnCount = (ushort)System.Math.Max((int)this.maxColumnCount, A_1.ᜏ());

            // The first row sets fed, and later rows whose ᜈ() differs clear widthsEqual, except
            // that a value of 1 is ignored. So 500, 1, 500 stays equal, but a first row of 1
            // followed by 500 does not.
            float width = A_1.ᜈ();
            if (this.fed == float.MaxValue)
            {
                this.fed = width;
            }

            if (this.fed != width && width != 1f)
            {
                this.widthsEqual = false;
            }

            if (this.allRowsAutoFit && !A_1.ᜅ())
            {
                this.allRowsAutoFit = false;
            }

            if (this.allRowsShrinkable && !A_1.ᜊ())
            {
                this.allRowsShrinkable = false;
            }

            if (this.allRowsExpandable && !A_1.ᜇ())
            {
                this.allRowsExpandable = false;
            }

            if (!this.anyRowFloating && A_1.ᜆ())
            {
                this.anyRowFloating = true;
            }

            // The flags above are already updated when Dictionary.Add throws on a repeated key.
            this.rows.Add(A_0, A_1);
        }

        private void SetCellWidth(ushort A_0, float A_1)
        {
            this.SetCellWidth(A_0, A_1, false);
        }

        /// <summary>
        /// Writes to the go at index A_0 of every row that has that many go values, looking rows up
        /// by 0..Count-1. With A_2 true, A_1 is added to the go's current ᜊ(); otherwise A_1 is
        /// passed to ᜂ(float) directly. Rows too short for the index are skipped.
        /// </summary>
        private void SetCellWidth(ushort A_0, float A_1, bool A_2)
        {
            for (int i = 0; i < this.rows.Count; i++)
            {
                gn row = this.rows[i];
                if (A_0 >= row.ᜍ())
                {
                    continue;
                }

                if (A_2)
                {
                    go cell = row.ᜁ((int)A_0);
                    cell.ᜂ(cell.ᜊ() + A_1);
                }
                else
                {
                    row.ᜁ((int)A_0).ᜂ(A_1);
                }
            }
        }

    }
}
