/*
 * Holds sparklines as a list and builds them by pairing slices of a data range with cells of a
 * reference range. Add and RefreshRanges first check the range sizes, then CreateSparklines cuts
 * both ranges into rows or columns and pairs them by index. RefreshRanges empties the list before
 * rebuilding, while Add appends to what is already there. The overloads without isVertical use the
 * horizontal layout.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

namespace MellaRio
{
    public class SparklineCollection : List<ISparkline>, ISparklines
    {
        internal SparklineGroup group;

        #region ISparklines Members

        /// <summary>
        /// The new sparkline keeps whatever ranges its constructor gives it and is appended at the
        /// end of the list.
        /// </summary>
        public Sparkline Add()
        {
            Sparkline sparkline = new Sparkline();
            this.Add(sparkline);
            return sparkline;
        }

        public void Add(CellRange dataRange, CellRange referenceRange)
        {
            this.Add(dataRange, referenceRange, false);
        }



        public void RefreshRanges(CellRange dataRange, CellRange referenceRange)
        {
            this.RefreshRanges(dataRange, referenceRange, false);
        }

        public void Add(CellRange dataRange, CellRange referenceRange, bool isVertical)
        {
            ValidateRanges(dataRange, referenceRange, isVertical);
            this.CreateSparklines(dataRange, referenceRange, isVertical);
        }

        public void RefreshRanges(CellRange dataRange, CellRange referenceRange, bool isVertical)
        {
            // Validation runs before Clear, so a failing size check throws while the existing
            // sparklines are still in place.
            ValidateRanges(dataRange, referenceRange, isVertical);
            this.Clear();
            this.CreateSparklines(dataRange, referenceRange, isVertical);
        }


        public void Clear(Sparkline sparkline)
        {
            this.Remove(sparkline);
        }
        #endregion

        /// <summary>
        /// Vertical layout requires the reference row count to equal the data column count; for
        /// example, 5-by-3 data needs a reference 3 rows high. Horizontal layout only requires the
        /// reference to be no larger than the data in either dimension. A failure throws with an
        /// empty parameter name and message.
        /// </summary>
        private static void ValidateRanges(CellRange dataRange, CellRange referenceRange, bool isVertical)
        {
            if (isVertical)
            {
                if (referenceRange.Rows.Length != dataRange.Columns.Length)
                {
                    throw new ArgumentOutOfRangeException("", "");
                }
            }
            else
            {
                if (referenceRange.Rows.Length > dataRange.Rows.Length
                    || referenceRange.Columns.Length > dataRange.Columns.Length)
                {
                    throw new ArgumentOutOfRangeException("", "");
                }
            }
        }

        internal void CreateSparklines(IXLSRange dataRange, IXLSRange referenceRange, bool isVertical)
        {
            // A reference counts as a row only when it is one row high and wider than one column.
            // A single cell or a column is read through referenceRange.Rows instead.
            bool referenceIsRow = referenceRange.Columns.Length > 1 && referenceRange.Rows.Length == 1;
            // The shared index pairs the nth data slice with the nth reference slice. Each loop
            // stops at the shorter count, so surplus slices on either side produce no sparkline.
            int index = 0;
            // Vertical layout makes one sparkline per data column; horizontal layout makes one per
            // data row.
            if (isVertical)
            {
                if (referenceIsRow)
                {
                    while (index < dataRange.Columns.Length && index < referenceRange.Columns.Length)
                    {
                        Sparkline sparkline =
                            new Sparkline();
                        // These casts, like those in the other loops, require the slices to be
                        // CellRange instances; any other IXLSRange slice raises
                        // InvalidCastException.
                        sparkline.DataRange = (CellRange)dataRange.Columns[index];
                        sparkline.RefRange = (CellRange)referenceRange.Columns[index];
                        this.Add(sparkline);
                        index++;
                    }
                }
                else
                {
                    while (index < dataRange.Columns.Length && index < referenceRange.Rows.Length)
                    {
                        Sparkline sparkline =
                            new Sparkline();
                        sparkline.DataRange = (CellRange)dataRange.Columns[index];
                        sparkline.RefRange = (CellRange)referenceRange.Rows[index];
                        this.Add(sparkline);
                        index++;
                    }
                }
            }
            else
            {
                if (referenceIsRow)
                {
                    while (index < dataRange.Rows.Length && index < referenceRange.Columns.Length)
                    {
                        Sparkline sparkline =
                            new Sparkline();
                        sparkline.DataRange = (CellRange)dataRange.Rows[index];
                        sparkline.RefRange = (CellRange)referenceRange.Columns[index];
                        this.Add(sparkline);
                        index++;
                    }
                }
                else
                {
                    // Example: data of 4 rows by 10 columns with a 4-by-1 reference gives four
                    // sparklines, pairing data row i with reference cell i.
                    while (index < dataRange.Rows.Length && index < referenceRange.Rows.Length)
                    {
                        Sparkline sparkline =
                            new Sparkline();
                        sparkline.DataRange = (CellRange)dataRange.Rows[index];
                        sparkline.RefRange = (CellRange)referenceRange.Rows[index];
                        this.Add(sparkline);
                        index++;
                    }
                }
            }
        }
    }
}
