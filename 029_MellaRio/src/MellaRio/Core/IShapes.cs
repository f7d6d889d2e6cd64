// Interface held by no folder: the shapes of a sheet as the sheet's Shapes property gives them, written from
// its callers (the xlsx writers walk it with foreach over XlsShape or by index, and read Count).
using System.Collections;

namespace MellaRio.Core
{
    public interface IShapes : IEnumerable
    {
        int Count { get; }

        MellaRio.Core.Spreadsheet.Shapes.XlsShape this[int index] { get; }

        // a new chart placed on the sheet (the sheet's chart collections add their charts through it)
        MellaRio.Core.Spreadsheet.Shapes.XlsShape Add();

        // a new combo box form control placed on the sheet (the sheet's ComboBoxes add theirs through it)
        MellaRio.Core.Spreadsheet.Shapes.XlsShape AddComboBox();

        // a new text box placed on the sheet (the xlsx drawing reader reads a text box into it)
        ITextBoxLinkShape AddTextBox();

        // a new picture placed on the sheet (the sheet's Pictures add theirs through it)
        IPictureShape AddPicture(System.Drawing.Image image, string pictureName, MellaRio.ImageFormatType imageFormat);

        IPictureShape AddPicture(string fileName);
    }
}
