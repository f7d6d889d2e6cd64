// Written from its caller (PropertySerializer writes a multi-valued property's size as count x this size;
// the left-out twins RecordDecoder/ChunkReader divide a value stream's length by it): the bytes one value of a
// property type takes in its .msg value stream - the fixed size of a single value, or for variable-length
// values the entry of the length stream (4 bytes per string, 8 per binary value).
internal static class PropertyTypeHelper
{
    // The single-value type of a multi-valued type (the 0x1000 MV flag cleared, as GetPropertySize reads it): CollectionWriter
    // writes each element of a multi-valued property with it.
    public static StatusCode2 MaskPropertyType(StatusCode2 type)
    {
        return (StatusCode2)((int)type & ~0x1000);
    }

    public static int GetPropertySize(StatusCode2 type)
    {
        switch ((StatusCode2)((int)type & ~0x1000))
        {
            case StatusCode2.Short:
                return 2;
            case StatusCode2.Integer:
            case StatusCode2.Float:
            case StatusCode2.StringValue:
            case StatusCode2.String:
                return 4;
            case StatusCode2.Double:
            case StatusCode2.Currency:
            case StatusCode2.ApplicationTime:
            case StatusCode2.Int64:
            case StatusCode2.DateTime:
            case StatusCode2.Binary:
                return 8;
            case StatusCode2.Guid:
                return 16;
            default:
                throw new System.ArgumentOutOfRangeException("type", "Invalid property type");
        }
    }
}
