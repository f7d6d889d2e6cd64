// Written from its callers (PictureShapeParser reads the x:Anchor of a picture's ClientData with it, as
// LineStyleLookup does for the form controls): the anchor of a VML shape, ECMA-376 Part 4 x:Anchor - left column,
// offset, top row, offset, right column, offset, bottom row, offset (0-based cells, offsets in pixels) - read back
// as ShapeXmlWriter3.GetRange writes it, each offset through XlsShape.ConvertOffsetToUnits, the inverse of the
// ConvertUnitsToPixels the writer uses. The reader is left past the element.
using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet.XmlReaders.Shapes
{
    internal abstract partial class ShapeParser
    {
        protected void ParseAnchor(XmlReader reader, XlsShape shape)
        {
            string[] values = reader.ReadElementContentAsString().Split(',');
            int leftColumn = int.Parse(values[0].Trim());
            int leftOffset = int.Parse(values[1].Trim());
            int topRow = int.Parse(values[2].Trim());
            int topOffset = int.Parse(values[3].Trim());
            int rightColumn = int.Parse(values[4].Trim());
            int rightOffset = int.Parse(values[5].Trim());
            int bottomRow = int.Parse(values[6].Trim());
            int bottomOffset = int.Parse(values[7].Trim());

            shape.UpdateWidth(leftColumn + 1, shape.ConvertOffsetToUnits(leftColumn + 1, leftOffset, true),
                rightColumn + 1, shape.ConvertOffsetToUnits(rightColumn + 1, rightOffset, true));
            shape.UpdateHeight(topRow + 1, shape.ConvertOffsetToUnits(topRow + 1, topOffset, false),
                bottomRow + 1, shape.ConvertOffsetToUnits(bottomRow + 1, bottomOffset, false));
        }
    }
}
