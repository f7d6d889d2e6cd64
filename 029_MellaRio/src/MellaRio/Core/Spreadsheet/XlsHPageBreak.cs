/*
 * Represents one horizontal page break on a worksheet by wrapping a
 * HorizontalPageBreaksRecord.PageBreak, translating between the record's zero-based row and column
 * numbers and the one-based numbers used by the public properties and ranges. Every constructor
 * first finds the owning XlsWorksheet through the parent chain, so Location can build ranges from
 * its AllocatedRange. The record is passed in directly, built from a range, or created on demand
 * by SetRange, and the members that read it expect it to be set. Type and Extent are kept in
 * fields apart from the record.
 */
using System;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsHPageBreak : XlsObject, IHPageBreak
    {
        /// <summary>
        /// Extent has no setter, so every break built here reports Partial.
        /// </summary>
        private PageBreakExtentType _extent = PageBreakExtentType.Partial;
        private PageBreakType _type = PageBreakType.Manual;
        private HorizontalPageBreaksRecord.PageBreak hPageBreak;
        private XlsWorksheet worksheet;


        public PageBreakExtentType Extent{ get { return _extent; } }


        internal IXLSRange Location
        {
            get
            {
                // The record stores zero-based indexes and each one is shifted by one; for
                // example, stored row 4 with columns 0 to 2 gives a range at row 5, columns 1 to
                // 3.
                return worksheet.AllocatedRange[hPageBreak.GetRow() + 1,
                     hPageBreak.GetColumnFirst() + 1,
                     hPageBreak.GetRow() + 1,
                     hPageBreak.GetColumnLast() + 1];
            }
            set
            {
                // Converts back to zero-based, so it expects one-based values of at least 1; the
                // ushort cast does no range check.
                hPageBreak.SetColumnFirst((ushort)(value.Column - 1));
                hPageBreak.SetColumnLast((ushort)(value.LastColumn - 1));
                hPageBreak.SetRow((ushort)(value.Row - 1));
            }
        }

        public PageBreakType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public int StartColumn
        {
            get
            {
                return hPageBreak.GetColumnFirst() + 1;
            }
            set
            {
                hPageBreak.SetColumnFirst((ushort)(value - 1));
            }
        }

        public int EndColumn
        {
            get
            {
                return hPageBreak.GetColumnLast() + 1;
            }
            set
            {
                hPageBreak.SetColumnLast((ushort)(value - 1));
            }
        }



        /// <summary>
        /// Finds the worksheet before any record is attached and throws if the parent chain holds
        /// no XlsWorksheet.
        /// </summary>
        internal XlsHPageBreak(IApplicationContext application, object parent)
            : base(application, parent)
        {
            FillWorksheet();
        }

        private XlsHPageBreak(IApplicationContext application, object parent, BiffRecordReader2 rec)
            : this(application, parent)
        {

        }
        internal XlsHPageBreak(IApplicationContext application, object parent, HorizontalPageBreaksRecord.PageBreak pageBreak)
            : this(application, parent)
        {
            this.hPageBreak = pageBreak;
            this._type = PageBreakType.Manual;
        }
        internal XlsHPageBreak(IApplicationContext application, object parent, IXLSRange range)
            : this(application, parent)
        {
            hPageBreak = new HorizontalPageBreaksRecord.PageBreak();
            hPageBreak.SetRow((ushort)(range.Row - 1));
            hPageBreak.SetColumnFirst((ushort)(range.Column - 1));
            hPageBreak.SetColumnLast((ushort)(range.LastColumn - 1));
        }

        internal HorizontalPageBreaksRecord.PageBreak HPageBreak
        {
            get
            {
                // Throws early when no record was supplied or created by SetRange.
                if (hPageBreak == null) throw new ArgumentNullException("hPageBreak");
                return hPageBreak;
            }
            set
            {

                hPageBreak = value;
            }
        }
        public int Row
        {
            get
            {
                // Returns the stored zero-based row without the +1 that the column properties add.
                return hPageBreak.GetRow();
            }
        }


        private void FillWorksheet()
        {
            Object obj = this.FindParent(typeof(XlsWorksheet));
            if (obj == null) throw new ArgumentNullException();
            worksheet = (XlsWorksheet)obj;
        }
        public XlsHPageBreak Clone(object parent)
        {
            // MemberwiseClone shares the record reference; the parent is then reset and the
            // worksheet looked up again, so the copy finds its own worksheet.
            XlsHPageBreak retValue = MemberwiseClone() as XlsHPageBreak;
            retValue.SetParent(parent);
            retValue.FillWorksheet();

            hPageBreak = (HorizontalPageBreaksRecord.PageBreak)hPageBreak.Clone();
            return retValue;
        }


        internal void SetRange(int row, int col, int lastCol)
        {
            // Creates the record on demand so that a break built without one can still be
            // positioned.
            if (hPageBreak == null)
                this.hPageBreak = new HorizontalPageBreaksRecord.PageBreak();

            hPageBreak.SetRow((ushort)(row - 1));
            hPageBreak.SetColumnFirst((ushort)(col - 1));
            hPageBreak.SetColumnLast((ushort)(lastCol - 1));
        }
    }
}
