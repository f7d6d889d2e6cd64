// Written from its callers (XlsWorkbook.BuildShapeIndex GetHeaderFooterShapes and XlsChartsCollection.Add hand a chart
// sheet on as an ITabSheet): the tab members a chart sheet lacks, kept as the worksheet keeps them (XlsWorksheet.OnCellValueChanged);
// name, position, workbook, visibility, protection and tab colour index come from XlsWorksheetBase. No check box,
// option button or text box collection class exists yet, so those stay null as on the worksheet.
// Also the two fields the chart's own code fills and reads and no part declares: the workbook (ResolveWorkbook) and
// the records of the chart substream as read (the reading constructor collects them, Parse walks them).
using System.Collections.Generic;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChart : ITabSheet
    {
        private bool m_rightToLeft;
        private bool m_selected;
        private XlsPicturesCollection m_pictures;
        private ComboBoxCollection m_comboBoxes;
        private ICheckBoxes m_checkBoxes;
        private IRadioButtons m_radioButtons;
        private ITextBoxes m_textBoxes;
        private XlsWorkbook m_book;
        private List<BiffRecordRaw> cfn = new List<BiffRecordRaw>();

        public bool IsRightToLeft
        {
            get { return m_rightToLeft; }
            set { m_rightToLeft = value; }
        }

        public bool IsSelected
        {
            get { return m_selected; }
            internal set { m_selected = value; }
        }

        public Color TabColor
        {
            get { return ParentWorkbook.GetPaletteColor(TabKnownColor); }
            set { TabKnownColor = ParentWorkbook.GetNearestColor(value); }
        }

        public int TabIndex
        {
            get { return Index; }
        }

        public IPictures Pictures
        {
            get
            {
                if (m_pictures == null)
                    m_pictures = new XlsPicturesCollection(AppImplementation, this);
                return m_pictures;
            }
        }

        public IComboBoxes ComboBoxes
        {
            get
            {
                if (m_comboBoxes == null)
                    m_comboBoxes = new ComboBoxCollection(AppImplementation, this);
                return m_comboBoxes;
            }
        }

        public ICheckBoxes CheckBoxes
        {
            get { return m_checkBoxes; }
        }

        public IRadioButtons RadioButtons
        {
            get { return m_radioButtons; }
        }

        public ITextBoxes TextBoxes
        {
            get { return m_textBoxes; }
        }
    }
}
