using System;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsHPageBreak : XlsObject, IHPageBreak
    {
        private PageBreakExtentType _extent = PageBreakExtentType.Partial;
        private PageBreakType _type = PageBreakType.Manual;
        private HPageBreakInfo.HPageBreakPosition hPageBreak;
        private XlsWorksheet worksheet;


        public PageBreakExtentType Extent{ get { return _extent; } }


        internal IXLSRange Location
        {
            get
            {
                return worksheet.AllocatedRange[hPageBreak.RowIndex + 1,
                     hPageBreak.ColumnIndex + 1,
                     hPageBreak.RowIndex + 1,
                     hPageBreak.LastColumn + 1];
            }
            set
            {
                hPageBreak.ColumnIndex = (ushort)(value.Column - 1);
                hPageBreak.LastColumn = (ushort)(value.LastColumn - 1);
                hPageBreak.RowIndex = (ushort)(value.Row - 1);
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
                return hPageBreak.ColumnIndex + 1;
            }
            set
            {
                hPageBreak.ColumnIndex = (ushort)(value - 1);
            }
        }

        public int EndColumn
        {
            get
            {
                return hPageBreak.LastColumn + 1;
            }
            set
            {
                hPageBreak.LastColumn = (ushort)(value - 1);
            }
        }



        internal XlsHPageBreak(IApplicationContext application, object parent)
            : base(application, parent)
        {
            FillWorksheet();
        }

        private XlsHPageBreak(IApplicationContext application, object parent, BiffRecordReader2 rec)
            : this(application, parent)
        {

        }
        internal XlsHPageBreak(IApplicationContext application, object parent, HPageBreakInfo.HPageBreakPosition pageBreak)
            : this(application, parent)
        {
            this.hPageBreak = pageBreak;
            this._type = PageBreakType.Manual;
        }
        internal XlsHPageBreak(IApplicationContext application, object parent, IXLSRange range)
            : this(application, parent)
        {
            hPageBreak = new HPageBreakInfo.HPageBreakPosition();
            hPageBreak.RowIndex = (ushort)(range.Row - 1);
            hPageBreak.ColumnIndex = (ushort)(range.Column - 1);
            hPageBreak.LastColumn = (ushort)(range.LastColumn - 1);
        }

        internal HPageBreakInfo.HPageBreakPosition HPageBreak
        {
            get
            {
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
                return hPageBreak.RowIndex;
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
            XlsHPageBreak retValue = MemberwiseClone() as XlsHPageBreak;
            retValue.SetParent(parent);
            retValue.FillWorksheet();

            hPageBreak = (HPageBreakInfo.HPageBreakPosition)hPageBreak.Clone();
            return retValue;
        }


        internal void SetRange(int row, int col, int lastCol)
        {
            if (hPageBreak == null)
                this.hPageBreak = new HPageBreakInfo.HPageBreakPosition();

            hPageBreak.RowIndex = (ushort)(row - 1);
            hPageBreak.ColumnIndex = (ushort)(col - 1);
            hPageBreak.LastColumn = (ushort)(lastCol - 1);
        }
    }
}
