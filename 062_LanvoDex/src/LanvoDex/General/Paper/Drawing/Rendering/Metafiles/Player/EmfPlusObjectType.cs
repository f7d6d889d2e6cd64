/*
 * EMF+ object type codes 0–9, as stored in EMF+ object records. ObjectTypeInvalid (0) is also the
 * enum's default value.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusObjectType
    {
        ObjectTypeInvalid = 0x00,
        ObjectTypeBrush = 0x01,
        ObjectTypePen = 0x02,
        ObjectTypePath = 0x03,
        ObjectTypeRegion = 0x04,
        ObjectTypeImage = 0x05,
        ObjectTypeFont = 0x06,
        ObjectTypeStringFormat = 0x07,
        ObjectTypeImageAttributes = 0x08,
        ObjectTypeCustomLineCap = 0x09
    }
}
