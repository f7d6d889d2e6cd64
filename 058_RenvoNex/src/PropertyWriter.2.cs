/// <summary>
/// Writes one 16-byte property entry after checking that root, property and context are non-null.
/// The entry holds the 32-bit key, then a 4-byte block whose first byte is the group, then a field
/// chosen by kind. Fixed-size scalars write their value (Boolean as one byte, Time as a UTC
/// FILETIME, FloatingTime as an OLE date), and multi-valued kinds write count times the per-item
/// chunk size. Guid writes 16, Binary its byte length, Unicode its UTF-16 byte count plus 2, and
/// String8 its encoded count plus 1. Zeros then pad the entry to 16 bytes, judged by stream length,
/// so an Integer16 entry of 10 bytes gets 6.
/// </summary>
internal class PropertyWriter
{
    public virtual void Write(StreamStorage root, System.IO.Stream stream, ContentLine2 property, TextEncodingSettings context)
    {
        if (root == null)
            throw new System.ArgumentNullException("root");
        if (property == null)
        {
            throw new System.ArgumentNullException("messageObjImplObjImplProperty");
        }
        if (context == null)
            throw new System.ArgumentNullException("context");
        WriteProperty(stream, property, context);
    }

    protected static void WriteProperty(System.IO.Stream stream, ContentLine2 property, TextEncodingSettings context)
    {
        long position = stream.Position;
        stream.Write(System.BitConverter.GetBytes((uint)property.Key()), 0, 4);
        stream.Write(new byte[4]
        {
            (byte)property.Group(),
            0,
            0,
            0
        }, 0, 4);
        switch (property.Kind())
        {
            case PropertyType.MultipleInteger16:
            case PropertyType.MultipleInteger32:
            case PropertyType.MultipleFloating32:
            case PropertyType.MultipleFloating64:
            case PropertyType.MultipleCurrency:
            case PropertyType.MultipleFloatingTime:
            case PropertyType.MultipleInteger64:
            case PropertyType.MultipleString8:
            case PropertyType.MultipleUnicode:
            case PropertyType.MultipleTime:
            case PropertyType.MultipleGuid:
            case PropertyType.MultipleBinary:
                stream.Write(System.BitConverter.GetBytes(property.AsList().Count * ChunkSizes.GetSize(property.Kind())), 0, 4);
                break;
            case PropertyType.Integer16:
            case PropertyType.Integer32:
            case PropertyType.Floating32:
            case PropertyType.Floating64:
            case PropertyType.Currency:
            case PropertyType.FloatingTime:
            case PropertyType.ErrorCode:
            case PropertyType.Boolean:
            case PropertyType.Object:
            case PropertyType.Integer64:
            case PropertyType.Time:
                WriteValue(stream, property.Value(), property.Kind());
                break;
            case PropertyType.Guid:
                stream.Write(System.BitConverter.GetBytes(16), 0, 4);
                break;
            case PropertyType.Binary:
                stream.Write(System.BitConverter.GetBytes(property.AsBytes().Length), 0, 4);
                break;
            case PropertyType.Unicode:
                int byteCount = System.Text.Encoding.Unicode.GetByteCount(property.AsTextOrEmpty()) + 2;
                stream.Write(System.BitConverter.GetBytes(byteCount), 0, 4);
                break;
            case PropertyType.String8:
                System.Text.Encoding encoding = context.Encoding() ?? System.Text.Encoding.Default;
                int byteCount1 = encoding.GetByteCount(property.AsTextOrEmpty()) + 1;
                stream.Write(System.BitConverter.GetBytes(byteCount1), 0, 4);
                break;
            default:
                throw new System.ArgumentOutOfRangeException("messageObjImplObjImplProperty", "Invalid property type");
        }

        int padding = (int)(position + 16L - stream.Length);
        for (int i = 0; i < padding; i++)
        {
            stream.WriteByte((byte)0);
        }
    }

    protected static void WriteValue(System.IO.Stream stream, object value, PropertyType type)
    {
        switch (type)
        {
            case PropertyType.Integer16:
                stream.Write(System.BitConverter.GetBytes((short)value), 0, 2);
                break;
            case PropertyType.Integer32:
            case PropertyType.ErrorCode:
            case PropertyType.Object:
                stream.Write(System.BitConverter.GetBytes((int)value), 0, 4);
                break;
            case PropertyType.Boolean:
                stream.WriteByte(System.Convert.ToByte(value));
                break;
            case PropertyType.Floating32:
                stream.Write(System.BitConverter.GetBytes((float)value), 0, 4);
                break;
            case PropertyType.Floating64:
                stream.Write(System.BitConverter.GetBytes((double)value), 0, 8);
                break;
            case PropertyType.Currency:
            case PropertyType.Integer64:
                stream.Write(System.BitConverter.GetBytes((long)value), 0, 8);
                break;
            case PropertyType.Time:
                System.DateTime dateTime = (System.DateTime)value;
                stream.Write(System.BitConverter.GetBytes(dateTime.ToFileTimeUtc()), 0, 8);
                break;
            case PropertyType.FloatingTime:
                System.DateTime dateTime1 = (System.DateTime)value;
                stream.Write(System.BitConverter.GetBytes(dateTime1.ToOADate()), 0, 8);
                break;
            case PropertyType.Guid:
                System.Guid guid = (System.Guid)value;
                stream.Write(guid.ToByteArray(), 0, 16);
                break;
            default:
                throw new System.ArgumentOutOfRangeException("type");
        }
    }
}
