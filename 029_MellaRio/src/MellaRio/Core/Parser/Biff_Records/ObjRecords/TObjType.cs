// Code list held by no folder: the object types (ot) of the common object data (ftCmo) of an OBJ record, under
// the names the readers use. The values are those of the BIFF8 file format.
namespace MellaRio.Core.Parser.Biff_Records.ObjRecords
{
    public enum TObjType : ushort
    {
        otGroup = 0x00,
        otLine = 0x01,
        otRectangle = 0x02,
        otChart = 0x05,
        otText = 0x06,
        otButton = 0x07,
        otPicture = 0x08,
        otPolygon = 0x09,
        otReserved0 = 0x0A,
        otCheckBox = 0x0B,
        otOptionBtn = 0x0C,
        otComboBox = 0x14,
        otComment = 0x19,
        otMSODrawing = 0x1E
    }
}
