// Written from its callers (RadioButtonShapeParser reads the VML ClientData of an option button into it;
// RadioButtonWriter writes it back; ShapeSerializerMap picks that writer for it; XlsShape.ResizeBehave keeps form
// controls from sizing with their cells; the sheet's OptionButtonCollection holds it as an IRadioButton): the option
// button form control of a sheet, a text-holding shape like the check box (CommentShape), its text alignment and lock
// being TextBoxShapeBase's. The parser marks it shaded before each ClientData element and clears that on noThreeD.
using System;

using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio
{
    public class RadioButton : TextBoxShapeBase, IRadioButton
    {
        private bool m_display3DShading = true;

        internal RadioButton(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        [CLSCompliant(false)]
        internal RadioButton(IApplicationContext application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
        }

        // The check state (ClientData Checked; [MS-XLS] FtCblsData.fChecked).
        public CheckState CheckState { get; set; }

        // The cell the button's state is linked to (ClientData FmlaLink).
        public IXLSRange LinkedCell { get; set; }

        // The button starts a group of option buttons (ClientData FirstButton).
        public bool IsFirstButton { get; set; }

        // Drawn with 3-D shading; false when the ClientData says NoThreeD.
        public bool Display3DShading
        {
            get { return m_display3DShading; }
            set { m_display3DShading = value; }
        }

        // The caption: the text of the shape.
        public string Text
        {
            get { return RichText.Text; }
        }
    }
}
