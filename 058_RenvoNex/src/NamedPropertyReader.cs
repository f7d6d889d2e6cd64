/// <summary>
/// Turns a 16-byte property record into a content line and resolves custom named ones. The
/// overridable parse step only validates its arguments and returns null, which resolution
/// dereferences, so subclasses must supply the line. A custom line's entry, Index − 32768, is 8
/// bytes in the 0003 stream (Index 32770 reads bytes 16–23): a 32-bit name or id, then a 16-bit
/// word whose bit 0 marks a string name and whose upper bits pick the GUID (1 and 2 map to fixed
/// GUIDs; n ≥ 3 is read at 16·(n − 3) in the 0002 stream). String names are length-prefixed UTF-16
/// at that offset in the 0004 stream, and out-of-range reads throw InvalidDataException.
/// </summary>
internal abstract class NamedPropertyReader
{
    public ContentLine2 ReadProperty(StreamStorage root, StreamStorage storage, TextEncodingSettings context, byte[] data)
    {
        return NamedPropertyReader.ResolveNamedProperty(this.ParseNamedProperties(root, context, data), storage);
    }

    protected virtual ContentLine2 ParseNamedProperties(StreamStorage root, TextEncodingSettings context, byte[] data)
    {
        if (root == null)
            throw new System.ArgumentNullException("root");
        if (data == null || data.Length != 16)
            throw new System.ArgumentException("Array length is invalid", "data");
        if (context == null)
            throw new System.ArgumentNullException("context");
        return (ContentLine2)null;
    }

    private static ContentLine2 ResolveNamedProperty(ContentLine2 property, StreamStorage storage)
    {
        if (!property.IsCustom)
            return property;

        StreamStorage nameIdStorage = storage.GetStorage(MapiStreamNames.NameIdStreamName);
        if (nameIdStorage == null)
            throw new System.IO.InvalidDataException("Invalid named properties");

        System.IO.MemoryStream entryStream = nameIdStorage.GetStream(MapiStreamNames.BinaryStreamName0003);
        if (entryStream == null)
            throw new System.IO.InvalidDataException("Invalid named properties");

        int entryIndex = property.Index - 32768;
        if (entryIndex < 0 || 8L * entryIndex + 8L > entryStream.Length)
            throw new System.IO.InvalidDataException("Invalid named properties");
        byte[] entry = new byte[8];
        entryStream.Position = (long)(8 * entryIndex);
        entryStream.Read(entry, 0, 8);
        entryStream.Position = 0L;
        uint nameOrId = System.BitConverter.ToUInt32(entry, 0);
        int indexAndKind = System.BitConverter.ToUInt16(entry, 4);
        int guidIndex = indexAndKind >> 1;

        if (guidIndex == 1)
        {
            property.Identifier(KnownGuids.MessageGuid);
        }
        else if (guidIndex == 2)
        {
            property.Identifier(KnownGuids.AttachmentGuid);
        }
        else
        {
            System.IO.MemoryStream guidStream = nameIdStorage.GetStream(MapiStreamNames.BinaryStreamName0002);
            if (guidStream == null)
                throw new System.IO.InvalidDataException("Invalid named properties");
            if (guidIndex < 3 || 16L * (guidIndex - 3) + 16L > guidStream.Length)
                throw new System.IO.InvalidDataException("Invalid named properties");
            byte[] bytes = new byte[16];
            guidStream.Position = (long)(16 * (guidIndex - 3));
            guidStream.Read(bytes, 0, 16);
            guidStream.Position = 0L;
            property.Identifier(new System.Guid(bytes));
        }

        if ((indexAndKind & 1) <= 0)
        {
            property.Sequence(nameOrId);
            return property;
        }

        System.IO.MemoryStream stringStream = nameIdStorage.GetStream(MapiStreamNames.BinaryStreamName0004);
        if (stringStream == null)
            throw new System.IO.InvalidDataException("Invalid named properties");
        if ((long)nameOrId + 4L > stringStream.Length)
            throw new System.IO.InvalidDataException("Invalid named properties");
        int length = BufferHelper.ReadLength(stringStream, nameOrId);
        if (length < 0 || (long)nameOrId + 4L + (long)length > stringStream.Length)
            throw new System.IO.InvalidDataException("Invalid named properties");
        byte[] buffer = new byte[length];
        stringStream.Position = (long)(nameOrId + 4U);
        stringStream.Read(buffer, 0, length);
        stringStream.Position = 0L;
        property.Label(System.Text.Encoding.Unicode.GetString(buffer));
        property.Owner(ToggleState.On);
        return property;
    }

    protected static int ReadCount(byte[] data)
    {
        return (int)System.BitConverter.ToUInt16(data, 2);
    }

    protected static Permissions2 ReadKind(byte[] data)
    {
        return (Permissions2)data[4];
    }

    protected static long ReadFlags(byte[] data)
    {
        return (long)System.BitConverter.ToUInt32(data, 0);
    }

    protected static object ReadValue(byte[] data, int offset, PropertyType propertyType, TextEncodingSettings context)
    {
        switch (propertyType)
        {
            case PropertyType.Integer16:
                return System.BitConverter.ToInt16(data, offset);
            case PropertyType.Integer32:
            case PropertyType.ErrorCode:
            case PropertyType.Object:
                return System.BitConverter.ToInt32(data, offset);
            case PropertyType.Floating32:
                return System.BitConverter.ToSingle(data, offset);
            case PropertyType.Floating64:
                return System.BitConverter.ToDouble(data, offset);
            case PropertyType.Currency:
            case PropertyType.Integer64:
                return System.BitConverter.ToInt64(data, offset);
            case PropertyType.FloatingTime:
                double num = System.BitConverter.ToDouble(data, offset);
                return new System.DateTime(1899, 12, 30).AddDays(num);
            case PropertyType.Boolean:
                return System.Convert.ToBoolean(data[offset]);
            case PropertyType.String8:
                System.Text.Encoding encoding = context.Encoding ?? System.Text.Encoding.Default;
                return encoding.GetString(data, offset, data.Length - offset).TrimEnd(new char[1]);
            case PropertyType.Unicode:
                return System.Text.Encoding.Unicode.GetString(data, offset, data.Length - offset).TrimEnd(new char[1]);
            case PropertyType.Time:
                long fileTime = System.BitConverter.ToInt64(data, offset);
                return System.DateTime.FromFileTimeUtc(fileTime);
            case PropertyType.Guid:
                return new System.Guid(data);
            case PropertyType.Binary:
                int length = data.Length - offset;
                byte[] bytes = new byte[length];
                System.Array.Copy(data, offset, bytes, 0, length);
                return bytes;
            default:
                throw new System.ArgumentOutOfRangeException("propertyType");
        }
    }
}
