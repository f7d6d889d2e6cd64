// Classes held by no folder: a custom table/pivot table style of the workbook (XlsWorkbook.CustomTableStyles, by
// name) and the format of one of its elements - the differential format's font, fill and borders and its
// number in the workbook's dxf list - as the styles reader reads them, the styles writer writes them (name,
// element type, dxfId) and XlsWorkbook.RegisterPivotTableStyle adds them to the dxf list.
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public class PivotTableStyle
    {
        private readonly string m_name;
        private readonly Dictionary<PivotTableElement, PivotStyle> m_styles = new Dictionary<PivotTableElement, PivotStyle>();

        public PivotTableStyle(string name)
        {
            m_name = name;
        }

        public string Name
        {
            get { return m_name; }
        }

        public Dictionary<PivotTableElement, PivotStyle> Styles
        {
            get { return m_styles; }
        }
    }

    public class PivotStyle : XlsObject
    {
        private FontWrapper m_font;
        private XlsFill m_fill;
        private XlsBordersCollection m_borders;
        private int m_dxfId = -1;

        internal PivotStyle(IApplicationContext application, XlsWorkbook book, IFont font)
            : base(application, book)
        {
            m_font = font as FontWrapper;
        }

        // Index of the element's format in the workbook's differential formats (-1: none yet).
        public int DxfId
        {
            get { return m_dxfId; }
            set { m_dxfId = value; }
        }

        public FontWrapper Font
        {
            get { return m_font; }
            set { m_font = value; }
        }

        internal XlsFill Fill
        {
            get { return m_fill; }
            set { m_fill = value; }
        }

        internal XlsBordersCollection Borders
        {
            get { return m_borders; }
            set { m_borders = value; }
        }
    }
}
