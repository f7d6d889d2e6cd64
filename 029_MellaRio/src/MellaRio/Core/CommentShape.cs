// Written from its callers (SheetShapeCollection.CreateShape makes one for an OBJ of type check box and
// adds it to the sheet's check boxes; XlsShape.ResizeBehave keeps form controls from sizing with their cells;
// WorksheetPartWriter writes a control-properties part for each; ShapeSerializerMap picks its VML writer): the check
// box form control of a sheet, a text-holding shape (its text alignment and lock are TextBoxShapeBase's).
using System;

using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

namespace MellaRio.Core
{
    // A check box form control as the sheet's check boxes hold it.
    public interface ICheckBox
    {
    }
}

namespace MellaRio.Core.Spreadsheet.Shapes
{
    public class CommentShape : TextBoxShapeBase, ICheckBox
    {
        [CLSCompliant(false)]
        internal CommentShape(IApplicationContext application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
        }
    }
}
