// Class held by no folder: the drawing shapes of one sheet (XlsWorksheetBase.InnerShapes / Shapes), written from
// its callers: the xlsx and BIFF shape readers add shapes (Add, AddShape), remove them, and the writers walk them.
using System.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class XlsShapesCollection : ShapeCollectionBase, IShapes
    {
        internal XlsShapesCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        internal void Add(XlsShape shape)
        {
            AddShape(shape);
        }

        // a new chart shape (the public MellaRio.Chart) on the sheet: XlsWorksheetChartsCollection.Add/AddChart
        public XlsShape Add()
        {
            XlsShape chart = new MellaRio.Chart((ExcelObjectFactory)AppImplementation, this);
            AddShape(chart);
            return chart;
        }

        // a new combo box on the sheet: ComboBoxCollection.AddComboBox
        public XlsShape AddComboBox()
        {
            XlsShape comboBox = new XlsComboBoxShape(AppImplementation, this);
            AddShape(comboBox);
            return comboBox;
        }

        // a new text box on the sheet: the xlsx drawing reader (MellaRio.Wpf.24 ReadShape)
        public ITextBoxLinkShape AddTextBox()
        {
            XlsTextBoxShape textBox = new XlsTextBoxShape(AppImplementation, this);
            AddShape(textBox);
            return textBox;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
    }
}
