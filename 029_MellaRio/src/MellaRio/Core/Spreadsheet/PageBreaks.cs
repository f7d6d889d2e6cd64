// Written from its callers: the vertical page break of a sheet (the column twin of XlsHPageBreak, over the COLBREAKS
// entry VerticalPageBreaksRecord.PageBreakEntry; VPageBreak the twin of HPageBreak) and the sheet's two page break collections (IWorksheet.HPageBreaks /
// VPageBreaks as the xlsx writer casts them: Count, the breaks by index, the number of manual breaks; the readers add).
using System;
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
    public class XlsVPageBreak : XlsObject
    {
        private PageBreakType _type = PageBreakType.Manual;
        private VerticalPageBreaksRecord.PageBreakEntry vPageBreak;
        private XlsWorksheet worksheet;

        internal XlsVPageBreak(IApplicationContext application, object parent)
            : base(application, parent)
        {
            FillWorksheet();
        }

        internal XlsVPageBreak(IApplicationContext application, object parent, VerticalPageBreaksRecord.PageBreakEntry pageBreak)
            : this(application, parent)
        {
            this.vPageBreak = pageBreak;
        }

        public PageBreakType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        internal VerticalPageBreaksRecord.PageBreakEntry VPageBreak
        {
            get
            {
                if (vPageBreak == null) throw new ArgumentNullException("vPageBreak");
                return vPageBreak;
            }
            set { vPageBreak = value; }
        }

        // The record's column as it stands (0-based first column after the break, i.e. the 1-based last column before
        // it), as XlsHPageBreak.Row gives the row.
        public int Column
        {
            get { return VPageBreak.Column; }
        }

        // Column, first and last row 1-based (the record keeps them 0-based).
        internal void SetRange(int column, int row, int lastRow)
        {
            if (vPageBreak == null)
                vPageBreak = new VerticalPageBreaksRecord.PageBreakEntry();

            vPageBreak.Column = (ushort)(column - 1);
            vPageBreak.FirstRow = (uint)(row - 1);
            vPageBreak.LastRow = (uint)(lastRow - 1);
        }

        private void FillWorksheet()
        {
            object obj = this.FindParent(typeof(XlsWorksheet));
            if (obj == null) throw new ArgumentNullException();
            worksheet = (XlsWorksheet)obj;
        }
    }
}

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsHPageBreaksCollection : XlsObject, IHPageBreaks
    {
        private readonly List<XlsHPageBreak> breaks = new List<XlsHPageBreak>();

        internal XlsHPageBreaksCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public int Count
        {
            get { return breaks.Count; }
        }

        public XlsHPageBreak this[int index]
        {
            get { return breaks[index]; }
        }

        // rowBreaks manualBreakCount (ECMA-376 Part 1).
        public int ManualBreakCount
        {
            get { return breaks.FindAll(pageBreak => pageBreak.Type == PageBreakType.Manual).Count; }
        }

        internal void Add(XlsHPageBreak pageBreak)
        {
            breaks.Add(pageBreak);
        }

        // The breaks in the order added (the PDF converter walks them).
        public System.Collections.IEnumerator GetEnumerator()
        {
            return breaks.GetEnumerator();
        }
    }

    public class XlsVPageBreaksCollection : XlsObject, IVPageBreaks
    {
        private readonly List<XlsVPageBreak> breaks = new List<XlsVPageBreak>();

        internal XlsVPageBreaksCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public int Count
        {
            get { return breaks.Count; }
        }

        public XlsVPageBreak this[int index]
        {
            get { return breaks[index]; }
        }

        // colBreaks manualBreakCount (ECMA-376 Part 1).
        public int ManualBreakCount
        {
            get { return breaks.FindAll(pageBreak => pageBreak.Type == PageBreakType.Manual).Count; }
        }

        internal void Add(XlsVPageBreak pageBreak)
        {
            breaks.Add(pageBreak);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return breaks.GetEnumerator();
        }
    }
}

namespace MellaRio
{
    public class VPageBreak : MellaRio.Core.Spreadsheet.XlsVPageBreak
    {
        internal VPageBreak(ExcelObjectFactory worksheetBase, object parent, VerticalPageBreaksRecord.PageBreakEntry vPageBreak)
            : base(worksheetBase, parent, vPageBreak)
        {
        }
    }
}
