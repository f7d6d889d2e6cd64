using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// One MAPI property inside a TNEF attribute (attMsgProps, attAttachment, recipient rows): the
/// property type and id (16 bits each), for a named property (id 0x8000 and up) its property set
/// GUID and its numeric id or name, then the value(s). Variable-length types (PT_STRING8,
/// PT_UNICODE, PT_BINARY, PT_OBJECT) and every multi-valued type carry a value count; each
/// variable value is a 4-byte length and its bytes padded to 4 bytes; fixed values are 4 bytes
/// (PT_SHORT, PT_BOOLEAN padded), 8 bytes or 16 (PT_CLSID). TnefMessage reads these lists and
/// writes them back after changing a value; it also makes one from a .msg property to write it.
/// </summary>
internal class MapiValue
{
    private const int MultiValueFlag = 0x1000;
    // PT_SVREID: a variable-length value like PT_BINARY.
    private const int ServerIdType = 0xFB;

    private ushort type;
    private ushort id;
    private byte[] namedGuid;
    private uint namedKind;
    private uint namedId;
    private string namedName;
    private readonly ArrayList values = new ArrayList();

    public MapiValue(BinaryReader reader)
    {
        type = reader.ReadUInt16();
        id = reader.ReadUInt16();
        if (id >= 0x8000)
        {
            namedGuid = reader.ReadBytes(16);
            namedKind = reader.ReadUInt32();
            if (namedKind == 0)
            {
                namedId = reader.ReadUInt32();
            }
            else
            {
                int length = reader.ReadInt32();
                byte[] name = reader.ReadBytes(length);
                SkipPadding(reader, length);
                namedName = Encoding.Unicode.GetString(name).TrimEnd('\0');
            }
        }
        int baseType = type & ~MultiValueFlag;
        int count = 1;
        if ((type & MultiValueFlag) != 0 || IsVariable(baseType))
            count = reader.ReadInt32();
        for (int index = 0; index < count; index++)
            values.Add(ReadOne(reader, baseType));
    }

    /// <summary>A .msg property in TNEF form (its type and id from the tag, its value(s) from the data).</summary>
    public MapiValue(PropertyValue property)
    {
        type = (ushort)(property.Tag() & 0xFFFF);
        id = (ushort)((property.Tag() >> 16) & 0xFFFF);
        int baseType = type & ~MultiValueFlag;
        if ((type & MultiValueFlag) != 0)
        {
            if (property.Values() != null)
            {
                foreach (object item in property.Values())
                    values.Add(item);
            }
            return;
        }
        byte[] data = property.Data() ?? new byte[0];
        switch (baseType)
        {
            case PropertyValue.Int16Type:
                values.Add(property.ReadInt16());
                break;
            case PropertyValue.Int32Type:
            case PropertyValue.ErrorType:
                values.Add(property.ReadInt32());
                break;
            case PropertyValue.BooleanType:
                values.Add(property.ReadBoolean());
                break;
            case PropertyValue.FloatType:
                values.Add(BitConverter.ToSingle(Pad(data, 8), 0));
                break;
            case PropertyValue.DoubleType:
            case PropertyValue.TimeType:
                values.Add(BitConverter.ToDouble(Pad(data, 8), 0));
                break;
            case PropertyValue.CurrencyType:
            case PropertyValue.Int64Type:
                values.Add(property.ReadInt64());
                break;
            case PropertyValue.FileTimeType:
                values.Add(property.ReadFileTime());
                break;
            case PropertyValue.GuidType:
                values.Add(new Guid(Pad(data, 16)));
                break;
            case PropertyValue.AnsiStringType:
                values.Add(Encoding.Default.GetString(data).TrimEnd('\0'));
                break;
            case PropertyValue.UnicodeStringType:
                values.Add(Encoding.Unicode.GetString(data).TrimEnd('\0'));
                break;
            default:
                values.Add(data);
                break;
        }
    }

    public uint GetTag()
    {
        return ((uint)id << 16) | type;
    }

    public uint GetId()
    {
        return id;
    }

    public FolderKind3 GetPropertyType()
    {
        return (FolderKind3)type;
    }

    public IList GetValues()
    {
        return values;
    }

    /// <summary>
    /// The value as a .msg property under the same tag, or null when it has none or is a named
    /// property (its id only means something with the TNEF file's own name mapping).
    /// </summary>
    public PropertyValue GetValue()
    {
        if (values.Count == 0 || id >= 0x8000)
            return null;
        long tag = GetTag();
        if ((type & MultiValueFlag) != 0)
        {
            switch (type)
            {
                case PropertyValue.MultiValueAnsi:
                case PropertyValue.MultiValueUnicode:
                case PropertyValue.MultiValueBinary:
                    return new PropertyValue(tag, values);
                default:
                    return null;
            }
        }
        object value = values[0];
        switch (type)
        {
            case PropertyValue.Int16Type:
                return PropertyValue.CreateWithTag(tag, (short)value);
            case PropertyValue.Int32Type:
            case PropertyValue.ErrorType:
                return PropertyValue.CreateWithTag(tag, (int)value);
            case PropertyValue.BooleanType:
                return PropertyValue.CreateWithTag(tag, (bool)value ? 1L : 0L);
            case PropertyValue.FloatType:
                return PropertyValue.CreateWithBytes(tag, Pad(BitConverter.GetBytes((float)value), 8));
            case PropertyValue.DoubleType:
            case PropertyValue.TimeType:
                return PropertyValue.CreateWithBytes(tag, BitConverter.GetBytes((double)value));
            case PropertyValue.CurrencyType:
            case PropertyValue.Int64Type:
                return PropertyValue.CreateWithTag(tag, (long)value);
            case PropertyValue.FileTimeType:
                return PropertyValue.CreateWithFileTime(tag, (DateTime)value);
            case PropertyValue.GuidType:
                return PropertyValue.CreateWithBytes(tag, ((Guid)value).ToByteArray());
            case PropertyValue.AnsiStringType:
                return PropertyValue.CreateWithBytes(tag, Encoding.Default.GetBytes((string)value));
            case PropertyValue.UnicodeStringType:
                return PropertyValue.CreateWithBytes(tag, Encoding.Unicode.GetBytes((string)value));
            default:
                return PropertyValue.CreateWithBytes(tag, value as byte[]);
        }
    }

    public void Write(BinaryWriter writer)
    {
        writer.Write(type);
        writer.Write(id);
        if (id >= 0x8000)
        {
            writer.Write(namedGuid ?? new byte[16]);
            writer.Write(namedKind);
            if (namedKind == 0)
            {
                writer.Write(namedId);
            }
            else
            {
                byte[] name = Encoding.Unicode.GetBytes((namedName ?? string.Empty) + "\0");
                writer.Write(name.Length);
                writer.Write(name);
                WritePadding(writer, name.Length);
            }
        }
        int baseType = type & ~MultiValueFlag;
        if ((type & MultiValueFlag) != 0 || IsVariable(baseType))
            writer.Write(values.Count);
        foreach (object value in values)
            WriteOne(writer, baseType, value);
    }

    private static bool IsVariable(int baseType)
    {
        return baseType == PropertyValue.AnsiStringType || baseType == PropertyValue.UnicodeStringType
            || baseType == PropertyValue.BinaryType || baseType == PropertyValue.ObjectType || baseType == ServerIdType;
    }

    private static object ReadOne(BinaryReader reader, int baseType)
    {
        switch (baseType)
        {
            case PropertyValue.Int16Type:
                {
                    short value = reader.ReadInt16();
                    reader.ReadInt16();
                    return value;
                }
            case PropertyValue.Int32Type:
            case PropertyValue.ErrorType:
                return reader.ReadInt32();
            case PropertyValue.BooleanType:
                return reader.ReadInt32() != 0;
            case PropertyValue.FloatType:
                return reader.ReadSingle();
            case PropertyValue.DoubleType:
            case PropertyValue.TimeType:
                return reader.ReadDouble();
            case PropertyValue.CurrencyType:
            case PropertyValue.Int64Type:
                return reader.ReadInt64();
            case PropertyValue.FileTimeType:
                return DateTime.FromFileTimeUtc(reader.ReadInt64());
            case PropertyValue.GuidType:
                return new Guid(reader.ReadBytes(16));
            default:
                {
                    int length = reader.ReadInt32();
                    byte[] data = reader.ReadBytes(length);
                    SkipPadding(reader, length);
                    if (baseType == PropertyValue.AnsiStringType)
                        return Encoding.Default.GetString(data).TrimEnd('\0');
                    if (baseType == PropertyValue.UnicodeStringType)
                        return Encoding.Unicode.GetString(data).TrimEnd('\0');
                    return data;
                }
        }
    }

    private static void WriteOne(BinaryWriter writer, int baseType, object value)
    {
        switch (baseType)
        {
            case PropertyValue.Int16Type:
                writer.Write(Convert.ToInt16(value));
                writer.Write((short)0);
                break;
            case PropertyValue.Int32Type:
            case PropertyValue.ErrorType:
                writer.Write(Convert.ToInt32(value));
                break;
            case PropertyValue.BooleanType:
                writer.Write(Convert.ToBoolean(value) ? 1 : 0);
                break;
            case PropertyValue.FloatType:
                writer.Write(Convert.ToSingle(value));
                break;
            case PropertyValue.DoubleType:
            case PropertyValue.TimeType:
                writer.Write(Convert.ToDouble(value));
                break;
            case PropertyValue.CurrencyType:
            case PropertyValue.Int64Type:
                writer.Write(Convert.ToInt64(value));
                break;
            case PropertyValue.FileTimeType:
                writer.Write(((DateTime)value).ToFileTimeUtc());
                break;
            case PropertyValue.GuidType:
                writer.Write(((Guid)value).ToByteArray());
                break;
            default:
                {
                    byte[] data;
                    if (baseType == PropertyValue.AnsiStringType)
                        data = Encoding.Default.GetBytes(Convert.ToString(value) + "\0");
                    else if (baseType == PropertyValue.UnicodeStringType)
                        data = Encoding.Unicode.GetBytes(Convert.ToString(value) + "\0");
                    else
                        data = value as byte[] ?? new byte[0];
                    writer.Write(data.Length);
                    writer.Write(data);
                    WritePadding(writer, data.Length);
                    break;
                }
        }
    }

    private static void SkipPadding(BinaryReader reader, int length)
    {
        int padding = (4 - length % 4) % 4;
        if (padding > 0)
            reader.ReadBytes(padding);
    }

    private static void WritePadding(BinaryWriter writer, int length)
    {
        int padding = (4 - length % 4) % 4;
        if (padding > 0)
            writer.Write(new byte[padding]);
    }

    private static byte[] Pad(byte[] data, int size)
    {
        if (data.Length >= size)
            return data;
        byte[] result = new byte[size];
        Buffer.BlockCopy(data, 0, result, 0, data.Length);
        return result;
    }
}
