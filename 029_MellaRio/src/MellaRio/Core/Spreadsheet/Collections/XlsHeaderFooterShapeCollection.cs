// Class held by no folder: the header/footer pictures of one sheet (XlsWorksheetBase.HeaderFooterShapes), a shape
// collection of its own so that the save numbers them in their own drawing group; written from its callers: the
// page setup reads a picture by its header/footer name. SetPicture (page setup, VML reader) is in
// an XlsHeaderFooterShapeCollection partial among the written files.
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public partial class XlsHeaderFooterShapeCollection : ShapeCollectionBase
    {
        internal XlsHeaderFooterShapeCollection(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        // The shape of the given name (the header/footer position names), or null.
        public XlsShape this[string name]
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Name == name)
                        return this[i];
                }
                return null;
            }
        }
    }
}
