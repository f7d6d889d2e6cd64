// Written from its callers (ComboBoxCollection.AddComboBox makes one through the sheet's Shapes, places it by
// its client anchor and hands it out as an IComboBoxShape; ComboBoxShapeSerializer writes its VML control and client
// data; ShapeSerializerMap picks that writer for it; XlsShape.ResizeBehave keeps form controls from sizing with their
// cells): the drop-down (combo box) form control of a sheet. Its list behaviour is [MS-XLS] FtLbsData's (lct as
// ExcelComboType, iSel, cLine of LbsDropData); drawn with 3-D shading unless turned off, as the option button.
using MellaRio;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    public class XlsComboBoxShape : XlsShape, IComboBoxShape
    {
        private ExcelComboType m_comboType = ExcelComboType.Regular;
        private bool m_display3DShading = true;

        internal XlsComboBoxShape(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // What the drop-down belongs to: a form control (Regular), an AutoFilter button, a validation list...
        public ExcelComboType ComboType
        {
            get { return m_comboType; }
            set { m_comboType = value; }
        }

        // The cell the selected item's index is written to.
        public IXLSRange LinkedCell { get; set; }

        // The cells the items are taken from.
        public IXLSRange ListFillRange { get; set; }

        // The selected item (1-based; 0 when none).
        public int SelectedIndex { get; set; }

        // The number of lines of the open drop-down list.
        public int DropDownLines { get; set; }

        // Drawn with 3-D shading; false for a flat control.
        public bool Display3DShading
        {
            get { return m_display3DShading; }
            set { m_display3DShading = value; }
        }
    }
}
