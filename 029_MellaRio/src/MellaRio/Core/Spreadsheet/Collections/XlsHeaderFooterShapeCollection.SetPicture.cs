// Written from its callers (XlsPageSetupBase's header/footer image properties, the VML picture reader
// PictureShapeParser.2): the picture of a header/footer position, kept as the picture shape bearing the
// position's name; a null picture removes the shape.
using System.Drawing;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public partial class XlsHeaderFooterShapeCollection
    {
        internal void SetPicture(string name, Image image)
        {
            SetPicture(name, image, -1, true);
        }

        // blipId: the picture's entry in the workbook's picture store (counted from 1), -1 to add the image there.
        // The last argument is passed false by the VML reader (the shape it read is already in the collection) and
        // true here; its meaning is not known and it is not read.
        internal void SetPicture(string name, Image image, int blipId, bool unused)
        {
            XlsShape existing = this[name];
            if (image == null)
            {
                if (existing != null)
                    Remove(existing);
                return;
            }
            XlsBitmapShape shape = existing as XlsBitmapShape;
            if (shape == null)
            {
                if (existing != null)
                    Remove(existing);
                shape = new XlsBitmapShape(Application, this);
                shape.Name = name;
                AddShape(shape);
            }
            if (blipId > 0)
                shape.BlipId = (uint)blipId;
            else
                shape.Picture = image;
        }
    }
}
