// Class held by no folder: the shapes of one sheet (the collection an XlsShape belongs to), written from its
// callers (XlsShape adds and removes itself, the drawing readers and writers walk it, XlsWorkbook numbers the
// shape ids per collection). Members: those with readable names.
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.Collections
{
    public class ShapeCollectionBase : XlsObject
    {
        private readonly List<XlsShape> shapes = new List<XlsShape>();

        internal ShapeCollectionBase(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        public int Count
        {
            get { return shapes.Count; }
        }

        public XlsShape this[int index]
        {
            get { return shapes[index]; }
        }

        // The sheet the shapes are on; Worksheet is null on a chart sheet.
        internal XlsWorksheetBase WorksheetBase
        {
            get { return FindParent(typeof(XlsWorksheetBase), true) as XlsWorksheetBase; }
        }

        internal XlsWorksheet Worksheet
        {
            get { return WorksheetBase as XlsWorksheet; }
        }

        internal XlsWorkbook Workbook
        {
            get { return FindParent(typeof(XlsWorkbook), true) as XlsWorkbook; }
        }

        // Index of this collection in the drawing group and the range of shape ids it was given.
        internal int CollectionIndex { get; set; }

        internal int StartId { get; set; }

        internal int LastId { get; set; }

        // The VML shape layout element of the sheet, kept unparsed (written back as read).
        internal Stream ShapeLayoutStream { get; set; }

        internal XlsShape AddShape(XlsShape shape)
        {
            shapes.Add(shape);
            return shape;
        }

        internal void Remove(XlsShape shape)
        {
            shapes.Remove(shape);
        }
    }
}
