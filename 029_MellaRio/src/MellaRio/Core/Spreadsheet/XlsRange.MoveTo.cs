/*
 * Moves and copies ranges, intersects and merges them, attaches cell comments, measures text,
 * autofits rows and columns, and replaces or searches cell values for this range. Nearly every
 * method calls ValidateState first and then either checks this range's own properties or hands the
 * work to the owning worksheet. Many methods branch on IsSingleCell. A single cell is tested
 * directly against its own values, while a multi-cell range is passed to worksheet.Find,
 * InsertArray or a similar worksheet call. The Replace overloads do nothing unless the range is
 * one cell whose Text matches oldValue exactly.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using SR = MellaRio.Core.Spreadsheet.Extensions.StringRes;

namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsRange : System.Collections.Generic.IEnumerable<IXLSRange>, IRefreshable, ICombinedRange, IRangeAccessor, IRangeCopy, IDisposable
    {
        #region Methods

        /// <summary>
        /// Maps the flag to copy options: true becomes UpdateReferences and false becomes None.
        /// Both cases go through CopyWithOptions, so the self-move check applies here too.
        /// </summary>
        protected internal void MoveTo(IXLSRange destination, bool bUpdateFormula)
        {
            ValidateState();
            if (bUpdateFormula)
                CopyWithOptions(destination, CopyRangeOptions.UpdateReferences);
            else
                CopyWithOptions(destination, CopyRangeOptions.None);
        }

        /// <summary>
        /// The casts to object force a reference comparison, which bypasses any overloaded
        /// equality. Moving a range onto the very same instance returns without calling the
        /// worksheet.
        /// </summary>
        internal void CopyWithOptions(IXLSRange destination, CopyRangeOptions options)
        {
            ValidateState();
            if ((object)this == (object)destination)
                return;
            worksheet.MoveRange(destination, this, options, false);
        }

        /// <summary>
        /// Uses the == operator, not a cast to object. When the ranges compare equal, destination
        /// is returned without copying; otherwise all content categories are copied and the
        /// worksheet's result is returned.
        /// </summary>
        protected internal IXLSRange CopyTo(IXLSRange destination)
        {
            ValidateState();
            if (this == destination)
                return destination;
            return worksheet.CopyRange(destination, this, CopyRangeOptions.All);
        }

        /// <summary>
        /// Same as CopyTo, but the caller chooses which CopyRangeOptions are copied.
        /// </summary>
        internal IXLSRange CopyToWithOptions(IXLSRange destination, CopyRangeOptions options)
        {
            ValidateState();
            if (this == destination)
                return destination;
            return worksheet.CopyRange(destination, this, options);
        }

        /// <summary>
        /// The worksheet computes the overlap of this range and the argument, and the result comes
        /// straight from IntersectRanges.
        /// </summary>
        public IXLSRange Intersect(IXLSRange range)
        {
            ValidateState();
            return worksheet.IntersectRanges(this, range);
        }

        public IXLSRange Merge(IXLSRange range)
        {
            ValidateState();
            return worksheet.MergeRanges(this, range);
        }

        public ICommentShape AddComment()
        {
            return AddComment(true);
        }

        /// <summary>
        /// Returns null for a multi-cell range. For a single cell, it looks up the comment at the
        /// top-left position and creates one only if none exists. Repeated calls therefore return
        /// the same comment instead of adding duplicates, and bIsParseOptions matters only when a
        /// comment is created.
        /// </summary>
        public ICommentShape AddComment(bool bIsParseOptions)
        {
            ValidateState();
            if (!IsSingleCell)
                return null;

            XlsCommentsCollection comments = worksheet.InnerComments;
            ICommentShape comment = comments[m_iTopRow, m_iLeftColumn];
            if (comment == null)
                return comments.AddComment(m_iTopRow, m_iLeftColumn, bIsParseOptions);

            return comment;
        }

        public SizeF MeasureString(string measureString)
        {
            ValidateState();
            // The size comes from the wrapped font behind this range's style, so the result
            // depends on the range's current font settings.
            return (Style.Font as FontWrapper).Wrapped.MeasureString(measureString);
        }

        /// <summary>
        /// Calls AutofitRow once for each row from FirstRow to LastRow inclusive, each time across
        /// columns Column to LastColumn. For example, rows 3 to 5 produce three calls.
        /// </summary>
        public void AutoFitRows()
        {
            ValidateState();
            int tempColumn = this.Column;
            int lastColumn = this.LastColumn;
            int firstRow = this.FirstRow;
            int lastRow = this.LastRow;
            while (firstRow <= lastRow)
            {
                worksheet.AutofitRow(firstRow, tempColumn, lastColumn, true);
                firstRow++;
            }
        }

        /// <summary>
        /// Calls AutofitColumn once for each column from FirstColumn to LastColumn inclusive, each
        /// time measuring rows Row to LastRow.
        /// </summary>
        public void AutoFitColumns()
        {
            ValidateState();
            int tempRow = this.Row;
            int firstColumn = this.FirstColumn;
            int lastColumn = this.LastColumn;
            while (firstColumn <= lastColumn)
            {
                worksheet.AutofitColumn(firstColumn, tempRow, LastRow);
                firstColumn++;
            }
        }

        /// <summary>
        /// The string == comparison is ordinal and case-sensitive against the cell's Text. A
        /// multi-cell range or a non-matching cell is left unchanged.
        /// </summary>
        public void Replace(string oldValue, string newValue)
        {
            ValidateState();
            if (IsSingleCell && Text == oldValue)
            {
                Text = newValue;
            }
        }

        public void Replace(string oldValue, double newValue)
        {
            ValidateState();
            if (IsSingleCell && Text == oldValue)
            {
                // A matching cell gets a numeric value instead of text, so its Text no longer
                // equals oldValue afterwards.
                NumberValue = newValue;
            }
        }

        public void Replace(string oldValue, DateTime newValue)
        {
            ValidateState();
            if (IsSingleCell && Text == oldValue)
            {
                DateTimeValue = newValue;
            }
        }

        public void Replace(string oldValue, string[] newValues, bool isVertical)
        {
            ValidateState();
            if (IsSingleCell && Text == oldValue)
            {
                // The array is written starting at this cell, down a column when isVertical is
                // true and across a row otherwise, so it can overwrite the neighbouring cells.
                worksheet.InsertArray(newValues, Row, Column, isVertical);
            }
        }

        public void Replace(string oldValue, int[] newValues, bool isVertical)
        {
            ValidateState();
            if (IsSingleCell && Text == oldValue)
            {
                worksheet.InsertArray(newValues, Row, Column, isVertical);
            }
        }

        public void Replace(string oldValue, double[] newValues, bool isVertical)
        {
            ValidateState();
            if (IsSingleCell && Text == oldValue)
            {
                worksheet.InsertArray(newValues, Row, Column, isVertical);
            }
        }

        public void Replace(string oldValue, DataTable newValues, bool isFieldNamesShown)
        {
            ValidateState();
            if (IsSingleCell && Text == oldValue)
            {
                // The table is placed with its top-left corner at this cell. When
                // isFieldNamesShown is set, the table's field names are included as well.
                worksheet.InsertDataTable(newValues, isFieldNamesShown, Row, Column);
            }
        }

        public void Replace(string oldValue, DataColumn newValues, bool isFieldNamesShown)
        {
            ValidateState();
            if (IsSingleCell && Text == oldValue)
            {
                worksheet.InsertDataColumn(newValues, isFieldNamesShown, Row, Column);
            }
        }

        #endregion

        #region Find methods

        /// <summary>
        /// A null or empty search string returns null before the flags are checked, so empty input
        /// never throws. At least one of the four string-related flags must be set, or an
        /// ArgumentException is raised.
        /// </summary>
        protected internal IXLSRange FindFirst(string findValue, FindType flags)
        {
            ValidateState();
            if (findValue == null)
                return null;

            if (findValue.Length == 0)
                return null;

            // Each flag is tested separately. For example, Text | Formula sets bText and bFormula
            // and leaves the other two false.
            bool bFormula = (flags & FindType.Formula) == FindType.Formula;
            bool bText = (flags & FindType.Text) == FindType.Text;
            bool bFormulaStringValue = (flags & FindType.FormulaStringValue) == FindType.FormulaStringValue;
            bool bError = (flags & FindType.Error) == FindType.Error;

            if (!bFormula && !bText && !bFormulaStringValue && !bError)
                throw new ArgumentException(SR.FindNotImplemented);

            if (!IsSingleCell)
            {
                // The true argument is passed to Find, and only element zero of the returned array
                // is used.
                IXLSRange[] values = worksheet.Find(this, findValue, flags, true);
                if (values != null)
                    return values[0];
                return null;
            }

            // The criteria are checked in a fixed order: error, formula text, formula string
            // result, then plain text. The first one that matches returns this cell.
            if (bError && HasError && ErrorValue == findValue) return this;
            if (bFormula && HasFormula && Formula == findValue) return this;
            if (bFormulaStringValue && FormulaStringValue != null && FormulaStringValue == findValue) return this;
            if (bText && HasString && Text == findValue) return this;

            return null;
        }

        /// <summary>
        /// Number or FormulaValue must be set. Matching uses exact double equality, so a value such
        /// as 0.1 + 0.2 will not match 0.3.
        /// </summary>
        protected internal IXLSRange FindFirst(double findValue, FindType flags)
        {
            ValidateState();
            bool bNumberType = (flags & FindType.Number) == FindType.Number;
            bool bFormulaValue = (flags & FindType.FormulaValue) == FindType.FormulaValue;

            if (!bFormulaValue && !bNumberType)
                throw new ArgumentException(SR.FindNotImplemented);

            if (IsSingleCell)
            {
                if (bNumberType && HasNumber && NumberValue == findValue) return this;
                if (bFormulaValue && HasFormula && FormulaNumberValue == findValue) return this;
            }
            else
            {
                IXLSRange[] values = worksheet.Find(this, findValue, flags, true);
                if (values != null)
                    return values[0];
            }
            return null;
        }

        protected internal IXLSRange FindFirst(bool findValue)
        {
            ValidateState();
            if (IsSingleCell)
            {
                if (HasBoolean && BooleanValue == findValue) return this;
                return null;
            }

            // A boolean is searched as a byte, 1 for true and 0 for false, and no FindType flags
            // are involved.
            IXLSRange[] values = worksheet.Find(this, findValue == true ? (byte)1 : (byte)0, false, true);
            if (values != null)
                return values[0];

            return null;
        }

        protected internal IXLSRange FindFirst(DateTime findValue)
        {
            ValidateState();
            if (IsSingleCell)
            {
                if (HasDateTime && DateTimeValue == findValue) return this;
            }
            else
            {
                // A multi-cell search converts the date to an OLE Automation day count and
                // searches stored numbers and formula results. The time of day becomes the
                // fractional part, so noon adds 0.5.
                double dFindValue = findValue.ToOADate();
                return FindFirst(dFindValue, FindType.Number | FindType.FormulaValue);
            }
            return null;
        }

        protected internal IXLSRange FindFirst(TimeSpan findValue)
        {
            ValidateState();
            if (IsSingleCell)
            {
                if (HasDateTime && TimeSpanValue == findValue) return this;
            }
            else
            {
                // A duration is searched as a fraction of days, so six hours becomes 0.25. It then
                // goes through the same numeric search as dates.
                double dFindValue = findValue.TotalDays;
                return FindFirst(dFindValue, FindType.Number | FindType.FormulaValue);
            }
            return null;
        }

        /// <summary>
        /// Applies the same null, empty and flag rules as the string FindFirst, but collects every
        /// match. For a multi-cell range, false is passed to Find and the result is cast to a
        /// CellRange array.
        /// </summary>
        protected internal List<CellRange> FindAll(string findValue, FindType flags)
        {
            ValidateState();
            if (findValue == null)
                return null;

            if (findValue.Length == 0)
                return null;

            List<CellRange> lst = new List<CellRange>();
            bool bFormula = (flags & FindType.Formula) == FindType.Formula;
            bool bText = (flags & FindType.Text) == FindType.Text;
            bool bFormulaStringValue = (flags & FindType.FormulaStringValue) == FindType.FormulaStringValue;
            bool bError = (flags & FindType.Error) == FindType.Error;

            if (!bFormula && !bText && !bFormulaStringValue && !bError)
                throw new ArgumentException(SR.FindNotImplemented);

            if (!IsSingleCell)
            {
                object obj = worksheet.Find(this, findValue, flags, false);
                if (obj != null)
                    lst.AddRange((CellRange[])obj);
            }
            else if (bError && HasError && ErrorValue == findValue) lst.Add((CellRange)this);
            else if (bFormula && HasFormula && Formula == findValue) lst.Add((CellRange)this);
            else if (bFormulaStringValue && FormulaStringValue != null && FormulaStringValue == findValue) lst.Add((CellRange)this);
            else if (bText && HasString && Text == findValue) lst.Add((CellRange)this);

            // An empty result is turned into null, so callers must check for null rather than for
            // an empty list.
            if (lst.Count != 0)
                return lst;

            return null;
        }

        #endregion
    }
}
