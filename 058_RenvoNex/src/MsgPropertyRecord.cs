/*
 * Parses one typed message property from a binary block, holds it, writes it back in the same
 * layout, and converts it to or from a storage property item. The reader constructor and Write
 * mirror each other: a 16-bit kind, a 16-bit identifier, a named-property section for identifiers
 * of 0x8000 and above, then a value layout chosen by the kind, where variable data carries a
 * 32-bit length and is padded to a 4-byte boundary. ReadLength checks every length or count read
 * from the stream, and the two Skip overloads consume or emit the padding. Values go into one
 * ArrayList that Write and ToStorageProperty read back by position and cast to the type the kind
 * implies.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Globalization;

/// <summary>   
/// A typed message property with its tag, optional name and values.   
/// </summary>   
internal sealed class MsgPropertyRecord
{
	/// <summary>
	/// Kind of the value; it selects the layout in both constructors, in Write and in
	/// ToStorageProperty, and forms the low 16 bits of PropertyTag.
	/// </summary>
	private FieldKind type;
	/// <summary>
	/// Property identifier; the reader fills only 16 bits, and values of 0x8000 or more mark a
	/// named property whose GUID and name follow in the binary layout.
	/// </summary>
	private uint propertyTag;
	/// <summary>
	/// Name kind of a named property: in the binary layout 1 means a string name in nameStr and any
	/// other value means a numeric name in name.
	/// </summary>
	private int idCnt;
	/// <summary>
	/// Property set GUID of a named property; read and written only when propertyTag is 0x8000 or
	/// above.
	/// </summary>
	private Guid guid;
	private uint name;
	private string nameStr;
	/// <summary>
	/// One entry for single-valued kinds, one entry per element for Multi kinds, and empty for
	/// Unspecified, Null and Error; the boxed type of each entry must match the cast Write uses for
	/// the kind.
	/// </summary>
	private ArrayList values = new ArrayList();

	/// <summary>
	/// Creates new property reader from binary block.
	/// </summary>
	/// <param name="reader">Binary reader where parse the property from.</param>
	public MsgPropertyRecord(BinaryReader reader)
	{
        // Reading starts at the current stream position and leaves it just past the property and
        // its padding, so properties can be read back to back.
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // The kind is read as a signed 16-bit value and cast; any value without a case in the
        // switch below ends in ArgumentOutOfRangeException.
        type = (FieldKind)reader.ReadInt16();
        propertyTag = reader.ReadUInt16();
        int tmp;

        // Named properties carry an extra block before the value: a 16-byte GUID, a 32-bit name
        // kind, then either a 32-bit number or a length-prefixed string.
        if (propertyTag >= 0x8000)
        {
            guid = new Guid(reader.ReadBytes(16));
            idCnt = reader.ReadInt32();
            if (idCnt != 1)
            {
                name = reader.ReadUInt32();
            }
            else
            {
                // A minimum of 2 makes sure the terminator can be cut off without a negative
                // count; the length counts the terminator, for example "ab" gives 4 bytes of text
                // plus 2 = 6.
                tmp = ReadLength(reader, 2, 1);
                nameStr = Encoding.Unicode.GetString(reader.ReadBytes(tmp), 0, tmp - 2);//Exclude <0000>
                // The string block is padded to 4 bytes, so a length of 6 is followed by 2 padding
                // bytes before the value starts.
                Skip(reader, tmp, 4);
            }
        }

        switch (type)
        {
            // These kinds carry no value bytes in this layout, so values stays empty.
            case FieldKind.Unspecified:
            case FieldKind.Null:
            case FieldKind.Error:
                {
                    break;
                }
            // --- 4 byte
            case FieldKind.Int16:
                {
                    values.Add((Int16)reader.ReadInt16());
                    // A 16-bit value occupies a 4-byte slot; the second 16 bits are padding and
                    // are discarded.
                    reader.ReadInt16();
                    break;
                }
            case FieldKind.Int32:
                {
                    values.Add(reader.ReadInt32());
                    break;
                }
            case FieldKind.Single:
                {
                    values.Add(reader.ReadSingle());
                    break;
                }
            // --- 8 byte
            case FieldKind.Double:
                {
                    values.Add(reader.ReadDouble());
                    break;
                }
            // DateTime is kept as its raw 64-bit count, not converted here; ToStorageProperty
            // turns it into a DateTime.
            case FieldKind.Int64:
            case FieldKind.DateTime:
                {
                    values.Add(reader.ReadInt64());
                    break;
                }

            case FieldKind.Boolean:
                {
                    // Only a strictly positive 16-bit value reads as true, so both 0 and a
                    // negative value such as 0xFFFF (-1) read as false; the following 16 bits are
                    // slot padding.
                    values.Add(reader.ReadInt16() > 0);
                    reader.ReadInt16();
                    break;
                }

            case FieldKind.Currency:
                {
                    values.Add(reader.ReadInt64());
                    break;
                }
            case FieldKind.ApplicationTime:
                {
                    values.Add(reader.ReadDouble());
                    break;
                }
            case FieldKind.Guid:
                {
                    values.Add(new Guid(reader.ReadBytes(16)));
                    break;
                }

            case FieldKind.Object:
                {
                    // A 32-bit field that comes before the length is read and ignored; Write emits
                    // 1 in this place.
                    reader.ReadInt32();//blank
                    // Object data is kept as raw bytes, and its length is padded to 4 like Binary.
                    int size = ReadLength(reader, 0, 1);
                    values.Add(reader.ReadBytes(size));
                    Skip(reader, size, 4);
                    break;
                }
            // --- var sized props
            case FieldKind.String8:
                {
                    reader.ReadInt32();//blank
                    // A minimum of 1 leaves room for the single terminating zero byte that the
                    // decode below leaves out.
                    tmp = ReadLength(reader, 1, 1);
                    // Encoding.Default depends on the runtime, so the same bytes may decode
                    // differently on different platforms; Write uses the same encoding, which
                    // keeps a round trip in one process consistent.
                    values.Add(Encoding.Default.GetString(reader.ReadBytes(tmp), 0, tmp - 1));//Exclude <00>
                    Skip(reader, tmp, 4);    
                    break;
                }
            case FieldKind.Unicode:
                {
                    reader.ReadInt32();//blank
                    // The length is in bytes and includes the 2-byte terminator, which is why the
                    // minimum is 2.
                    int length = ReadLength(reader, 2, 1);
                    values.Add(Encoding.Unicode.GetString(reader.ReadBytes(length), 0, length - 2));//Exclude <0000>
                    Skip(reader, length, 4);
                    break;
                }
            case FieldKind.Binary:
                {
                    reader.ReadInt32();//blank
                    int length = ReadLength(reader, 0, 1);
                    values.Add(reader.ReadBytes(length));
                    Skip(reader, length, 4);
                    break;
                }
            // --- multiple sized props
            case FieldKind.MultiInt16:
                {
                    // The count is checked at 2 bytes per element against the bytes left in the
                    // stream.
                    int cnt = ReadLength(reader, 0, 2);
                    for (int j = 0; j < cnt; j++)
                    {
                        values.Add(reader.ReadInt16());
                    }
                    // Only this multi kind pads its element block: 3 values take 6 bytes, so 2
                    // padding bytes follow; the wider element types always end on a 4-byte
                    // boundary.
                    Skip(reader, cnt * 2, 4);
                    break;
                }
            case FieldKind.MultiInt32:
                {
                    // Fixed-size multi kinds give an element count, not a byte length, and the
                    // unit size passed to ReadLength is the element width so the remaining-data
                    // check is in bytes.
                    int cnt = ReadLength(reader, 0, 4);
                    for (int j = 0; j < cnt; j++)
                        values.Add(reader.ReadInt32());
                    break;
                }
            case FieldKind.MultiSingle:
                {
                    int cnt = ReadLength(reader, 0, 4);
                    for (int j = 0; j < cnt; j++)
                        values.Add(reader.ReadSingle());
                    break;
                }
            case FieldKind.MultiDouble:
                {
                    // For example a count of 10 requires at least 80 bytes to remain in a seekable
                    // stream.
                    int cnt = ReadLength(reader, 0, 8);
                    for (int j = 0; j < cnt; j++)
                        values.Add(reader.ReadDouble());
                    break;
                }
            case FieldKind.MultiCurrency:
                {
                    int cnt = ReadLength(reader, 0, 8);
                    for (int j = 0; j < cnt; j++)
                        values.Add(reader.ReadInt64());
                    break;
                }
            case FieldKind.MultiApplicationTime:
                {
                    int cnt = ReadLength(reader, 0, 8);
                    for (int j = 0; j < cnt; j++)
                        values.Add(reader.ReadDouble());
                    break;
                }

            case FieldKind.MultiInt64:
            case FieldKind.MultiDateTime:
                {
                    int cnt = ReadLength(reader, 0, 8);
                    for (int j = 0; j < cnt; j++)
                        values.Add(reader.ReadInt64());
                    break;
                }
            case FieldKind.MultiString:
                {
                    // Each string carries at least its 4-byte length, so 4 is the smallest number
                    // of bytes per element the check can assume.
                    int cnt1 = ReadLength(reader, 0, 4);
                    int i1;

                    for (i1 = 0; i1 < cnt1; i1++)
                    {
                        // Each element has its own length, including its zero terminator, and its
                        // own padding to 4 bytes.
                        int len1 = ReadLength(reader, 1, 1);
                        values.Add(Encoding.Default.GetString(reader.ReadBytes(len1), 0, len1 - 1));
                        //Exclude <00>
                        Skip(reader, len1, 4);
                    }
                    break;
                }
            case FieldKind.MultiUnicode:
                {
                    int cnt2 = ReadLength(reader, 0, 4);
                    for (int j2 = 0; j2 < cnt2; j2++)
                    {
                        // Element length in bytes including the 2-byte terminator; each element is
                        // padded to 4 bytes on its own.
                        int len2 = ReadLength(reader, 2, 1);
                        values.Add(Encoding.Unicode.GetString(reader.ReadBytes(len2), 0, len2 - 2));//Exclude <0000>
                        Skip(reader, len2, 4);
                    }
                    break;
                }
            case FieldKind.MultiGuid:
                {
                    // Each GUID takes exactly 16 bytes, which keeps the list aligned without
                    // padding.
                    int cnt3 = ReadLength(reader, 0, 16);
                    for (int j3 = 0; j3 < cnt3; j3++)
                        values.Add(new Guid(reader.ReadBytes(16)));
                    break;
                }
            case FieldKind.MultiBinary:
                {
                    // Each binary element carries at least a 4-byte length, hence the unit size of
                    // 4; the elements are then padded one by one.
                    int cnt4 = ReadLength(reader, 0, 4);
                    for (int j4 = 0; j4 < cnt4; j4++)
                    {
                        int len4 = ReadLength(reader, 0, 1);
                        values.Add(reader.ReadBytes(len4));
                        Skip(reader, len4, 4);
                    }
                    break;
                }
            default:
                {
                    // Any kind value without a case here stops parsing, and the stream is left
                    // partly consumed.
                    throw new ArgumentOutOfRangeException();
                }
        }
    }


    /// <summary>
    /// Initialization from a storage property.
    /// </summary>
    /// <param name="item">Storage property where the values are taken from.</param>		
	public MsgPropertyRecord(PropertyItem item)
	{
		// Only the kinds listed in the switch below put a value into values; for any other kind
		// the list stays empty.
		type = (FieldKind) item.Kind ();
		propertyTag = (uint) item.Id ();

        switch (type)
        {
            case FieldKind.Int16:
                {
                    values.Add(item.ReadInt16());
                    break;
                }
            case FieldKind.Int32:
                {
                    values.Add(item.ReadInt32());
                    break;
                }
            case FieldKind.Boolean:
                {
                    values.Add(item.ReadBoolean());
                    break;
                }
            case FieldKind.Int64:
                {
                    values.Add(item.ReadInt64());
                    break;
                }
            case FieldKind.String8:
            case FieldKind.Unicode:
                {
                    values.Add(item.ReadString());
                    break;
                }
            case FieldKind.DateTime:
                {
                    // The DateTime is stored as a Windows file time through ToFileTime, which
                    // converts local time to UTC, matching the 64-bit count the binary reader
                    // keeps.
                    values.Add(item.ReadDateTime().ToFileTime());
                    break;
                }
            case FieldKind.Guid:
                {
                    values.Add(new Guid(item.Bytes()));
                    break;
                }
            case FieldKind.Binary:
                {
                    values.Add(item.Bytes());
                    break;
                }
        }

        // For items that are not a MessagePart, guid stays empty, idCnt stays 0 and name stays 0.
        MessagePart part = item as MessagePart;
        if (part != null)
        {
            guid = part.GetPropertySet();
            idCnt = part.GetNameKind();

            // Here a name kind of 0 means a numeric name given as a hex string, and any other kind
            // keeps the text as is.
            if (idCnt == 0)
            {
                // For example the text "8005" gives 0x8005; uint.Parse throws a FormatException on
                // non-hex text and an OverflowException above 32 bits.
                name = uint.Parse(part.GetName(), NumberStyles.HexNumber);
            }
            else
            {
                nameStr = part.GetName();
            }
        }
    }

    public FieldKind PropertyType
	{
		get { return type; }
    }

    /// <summary>
    /// The live list is returned, so callers that change it change what Write and ToStorageProperty
    /// emit.
    /// </summary>
    public ArrayList Values
	{
		get { return values; }
    }

    public uint PropertyId
	{
		get { return propertyTag; }
	}

    public uint PropertyTag
	{
		// Combines the identifier and kind into one 32-bit tag: identifier 0x8005 with a kind
		// value of 0x0003 gives 0x80050003.
		get { return PropertyId << 16 | (uint) type; }
	}

	/// <summary>
	/// Reads a length or count and checks it against the minimum and the remaining data.
	/// </summary>
	private static int ReadLength(BinaryReader reader, int minimum, int unitSize)
	{
        // Every length and count in the binary layout is a signed 32-bit value, so a negative
        // value fails the minimum check.
        int value = reader.ReadInt32();
        if (value < minimum)
            throw new InvalidDataException();

        Stream stream = reader.BaseStream;
        // The product is computed as long so a large count cannot overflow int; for non-seekable
        // streams the remaining-data check is skipped and a short read is left to the reader.
        if (stream.CanSeek && (long)value * unitSize > stream.Length - stream.Position)
            throw new InvalidDataException();

        return value;
    }

	/// <summary>
	/// Skip alignment bytes. 
	/// </summary>
	private void Skip(BinaryReader reader, int size, int align)
	{
        // Padding brings size up to the next multiple of align: a size of 5 with align 4 leaves a
        // remainder of 1, so 3 bytes are consumed.
        int remind = size % align;

        if (remind > 0)
            reader.ReadBytes(align - remind);
    }

	/// <summary>
	/// Skip alignment bytes. 
	/// </summary>
	private void Skip(BinaryWriter writer, int size, int align)
	{
        // Same padding rule as the reader overload, writing zero bytes instead of consuming them
        // so the output matches what the reader skips.
        int remind = size % align;

        if (remind > 0)
            writer.Write(new byte[align - remind]);
    }

    /// <summary>
    /// Saves the property to stream.
    /// </summary>
    /// <param name="writer">The stream, where the property will be written.</param>
    public void Write(BinaryWriter writer)
    {
        // The output follows the layout the binary reader constructor parses, so a property
        // written here can be read back with it.
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }
        // Written as an unsigned 16-bit value; the reader takes the same two bytes as a signed
        // value.
        writer.Write((ushort)type);
        writer.Write((ushort)propertyTag);

        // The named section is written only for identifiers of 0x8000 and above, mirroring the
        // reader.
        if (propertyTag >= 0x8000)
        {
            writer.Write(guid.ToByteArray());

            writer.Write(idCnt);

            if (idCnt != 1)
            {
                writer.Write(name);
            }
            else
            {
                // The written length counts the 2-byte terminator added below, then the block is
                // padded to 4 bytes.
                byte[] tmp = Encoding.Unicode.GetBytes(nameStr);
                int length = tmp.Length + 2;
                writer.Write(length);
                writer.Write(tmp);
                writer.Write(new byte[2]);
                Skip(writer, length, 4);
            }
        }

        switch (type)
        {
            case FieldKind.Unspecified:
            case FieldKind.Null:
            case FieldKind.Error:
                {
                    break;
                }
            // --- 4 byte
            case FieldKind.Boolean:
                {
                    // True is written as 1 and false as 0, followed by 16 zero bits to fill the
                    // 4-byte slot.
                    writer.Write((ushort)((bool)values[0] ? 1 : 0));
                    writer.Write((ushort)0);
                    break;
                }
            case FieldKind.Int16:
                {
                    // Two zero bytes follow so the 16-bit value fills a 4-byte slot, as the reader
                    // expects.
                    writer.Write((Int16)values[0]);
                    writer.Write((Int16)0);
                    break;
                }
            case FieldKind.Int32:
                {
                    writer.Write((Int32)values[0]);
                    break;
                }
            case FieldKind.Single:
                {
                    writer.Write((float)values[0]);
                    break;
                }
            // --- 8 byte
            case FieldKind.Int64:
                {
                    writer.Write((Int64)values[0]);
                    break;
                }
            case FieldKind.Double:
                {
                    writer.Write((double)values[0]);
                    break;
                }

            case FieldKind.Currency:
                {
                    writer.Write((Int64)values[0]);
                    break;
                }

            case FieldKind.ApplicationTime:
                {
                    writer.Write((double)values[0]);
                    break;
                }

            case FieldKind.DateTime:
                {
                    writer.Write((Int64)values[0]);
                    break;
                }
            case FieldKind.Guid:
                {
                    writer.Write(((Guid)values[0]).ToByteArray());
                    break;
                }
            // --- var sized props
            case FieldKind.String8:
                {
                    // Fills the 32-bit field the reader reads and ignores before the length.
                    writer.Write((int)1);// Variable size.
                    byte[] to = Encoding.Default.GetBytes((string)values[0]);
                    // The length includes the single terminating zero byte; "abc" in a single-byte
                    // encoding gives 4, which needs no padding.
                    int s5 = to.Length + 1;
                    writer.Write(s5);
                    writer.Write(to);
                    writer.Write((byte)0);
                    Skip(writer, s5, 4);
                    break;
                }
            case FieldKind.Unicode:
                {
                    writer.Write((int)1);// Variable size.
                    byte[] bufferData = Encoding.Unicode.GetBytes((string)values[0]);
                    // Byte length plus the 2-byte terminator; "abc" gives 6 plus 2 = 8, which
                    // needs no padding.
                    int length = bufferData.Length + 2;
                    writer.Write(length);
                    writer.Write(bufferData);
                    writer.Write(new byte[2]);
                    Skip(writer, length, 4);
                    break;
                }
            case FieldKind.Object:
                {
                    writer.Write((int)1);// Variable size.
                    byte[] vl = (byte[])values[0];
                    // The length is the exact byte count with no terminator, padded afterwards to
                    // 4 bytes.
                    int s15 = vl.Length;
                    writer.Write(s15);
                    writer.Write(vl);
                    Skip(writer, s15, 4);
                    break;
                }
            case FieldKind.Binary:
                {
                    writer.Write((int)1);// Variable size.
                    byte[] vl = (byte[])values[0];
                    int s14 = vl.Length;
                    writer.Write(s14);
                    writer.Write(vl);
                    Skip(writer, s14, 4);
                    break;
                }
            case FieldKind.MultiInt16:
                {
                    // The count written is the number of list entries, each cast to Int16, so
                    // every entry must be boxed as that type.
                    int cnt3 = values.Count;
                    writer.Write(cnt3);
                    for (int j3 = 0; j3 < cnt3; j3++)
                    {
                        writer.Write((Int16)values[j3]);
                    }
                    // Pads the 2-byte elements to a 4-byte boundary, matching the padding the
                    // reader skips for this kind.
                    Skip(writer, cnt3 * 2, 4);
                    break;
                }
            case FieldKind.MultiInt32:
                {
                    int cnt2 = values.Count;
                    writer.Write(cnt2);
                    for (int j2 = 0; j2 < cnt2; j2++)
                        writer.Write((int)values[j2]);
                    break;
                }
            case FieldKind.MultiSingle:
                {
                    int cnt4 = values.Count;
                    writer.Write(cnt4);
                    for (int j4 = 0; j4 < cnt4; j4++)
                        writer.Write((float)values[j4]);
                    break;
                }
            case FieldKind.MultiDouble:
                {
                    int cnt = values.Count;
                    writer.Write(cnt);
                    for (int j = 0; j < cnt; j++)
                        writer.Write((double)values[j]);
                    break;
                }
            case FieldKind.MultiCurrency:
                {
                    int cnt1 = values.Count;
                    writer.Write(cnt1);
                    for (int j1 = 0; j1 < cnt1; j1++)
                        writer.Write((Int64)values[j1]);
                    break;
                }
            case FieldKind.MultiApplicationTime:
                {
                    int cnt5 = values.Count;
                    writer.Write(cnt5);
                    for (int j5 = 0; j5 < cnt5; j5++)
                        writer.Write((double)values[j5]);
                    break;
                }

            // MultiInt64 and MultiDateTime share one layout of 64-bit values; the reader handles
            // both in one case.
            case FieldKind.MultiInt64:
                {
                    int cnt6 = values.Count;
                    writer.Write(cnt6);
                    for (int j6 = 0; j6 < cnt6; j6++)
                        writer.Write((Int64)values[j6]);
                    break;
                }
            case FieldKind.MultiDateTime:
                {
                    int cnt8 = values.Count;
                    writer.Write(cnt8);
                    for (int j8 = 0; j8 < cnt8; j8++)
                        writer.Write((Int64)values[j8]);
                    break;
                }

            case FieldKind.MultiString:
                {
                    int cnt12 = values.Count;
                    writer.Write(cnt12);

                    int j12;
                    for (j12 = 0; j12 < cnt12; j12++)
                    {
                        // Each string gets its own length, including the zero terminator, and its
                        // own padding, as the reader expects per element.
                        byte[] bufData = Encoding.Default.GetBytes((string)values[j12]);
                        int len12 = bufData.Length + 1;
                        writer.Write((int)len12);
                        writer.Write(bufData);
                        writer.Write((byte)0);
                        Skip(writer, len12, 4);
                    }
                    break;
                }	
			
            case FieldKind.MultiUnicode:
                {
                    int cnt9 = values.Count;
                    writer.Write(cnt9);
                    for (int j9 = 0; j9 < cnt9; j9++)
                    {
                        // Each element is encoded with its 2-byte terminator counted in the
                        // length, then padded to 4 bytes.
                        byte[] s13 = Encoding.Unicode.GetBytes((string)values[j9]);
                        int s5 = s13.Length + 2;
                        writer.Write(s5);
                        writer.Write(s13);
                        writer.Write(new byte[2]);
                        Skip(writer, s5, 4);
                    }
                    break;
                }

            case FieldKind.MultiGuid:
                {
                    int cnt13 = values.Count;
                    writer.Write(cnt13);
                    for (int j13 = 0; j13 < cnt13; j13++)
                        writer.Write(((Guid)values[j13]).ToByteArray());
                    break;
                }
            case FieldKind.MultiBinary:
                {
                    int cnt10 = values.Count;
                    writer.Write(cnt10);
                    for (int j10 = 0; j10 < cnt10; j10++)
                    {
                        byte[] s12 = (byte[])values[j10];
                        // Each element is written with its exact length and padded to 4 bytes,
                        // with no terminator.
                        int s5 = s12.Length;
                        writer.Write(s5);
                        writer.Write(s12);
                        Skip(writer, s5, 4);
                    }
                    break;
                }
            default:
                {
                    // Kinds the reader cannot parse are also refused here.
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Converts the property to a storage property.
    /// </summary>
    /// <returns>The storage property, or null if the type is not supported.</returns>
    public PropertyItem ToStorageProperty()
    {
        // Only single-valued kinds are converted; the Multi kinds, Single, Double, Currency,
        // ApplicationTime, Guid and the empty kinds return null.
        switch (type)
        {
            case FieldKind.Boolean:
                {
                    // Boolean is stored as 1 or 0 in the first part of the pair, with 0 in the
                    // second.
                    return PropertyItem.CreateFromLongPair((long)PropertyTag, Convert.ToInt64((bool)values[0]), 0L);
                }

            case FieldKind.DateTime:
                {
                    // The stored 64-bit value counts 100-nanosecond ticks from this base, the same
                    // unit AddTicks uses.
                    DateTime baseTime = new DateTime(1601, 1, 1);
                    // The result has an unspecified kind, which ToLocalTime treats as UTC before
                    // converting it to local time.
                    DateTime processTime = baseTime.AddTicks((Int64)values[0]).ToLocalTime();
                    return PropertyItem.CreateFromDate((long)PropertyTag, processTime);
                }

            case FieldKind.String8:
                {
                    // The stream name is the prefix plus the full 32-bit tag in eight uppercase
                    // hex digits, for example 0x0037001F gives "__substg1.0_0037001F".
                    string prefix = "__substg1.0_";
                    uint tag = PropertyTag;
                    return new PropertyItem(prefix + tag.ToString("X8"),
                                    (long)PropertyTag, PropertyItem.DefaultTypeCode, Encoding.Default.GetBytes((string)values[0]));
                }
            case FieldKind.Unicode:
                {
                    string prefix = "__substg1.0_";
                    uint tag = PropertyTag;
                    return new PropertyItem(prefix + tag.ToString("X8"),
                                    (long)PropertyTag, PropertyItem.DefaultTypeCode,
                                    Encoding.Unicode.GetBytes((string)values[0]));
                }

            case FieldKind.Int16:
                {
                    // The boxed Int16 is unboxed first and then widened, since a boxed Int16
                    // cannot be unboxed straight to long.
                    return PropertyItem.CreateFromLongPair((long)PropertyTag, (long)(Int16)values[0], 0L);
                }
            case FieldKind.Int32:
                {
                    return PropertyItem.CreateFromLongPair((long)PropertyTag, (long)(int)values[0], 0L);
                }
            case FieldKind.Int64:
                {
                    return PropertyItem.CreateFromLongPair((long)PropertyTag, (long)values[0], 0L);
                }

            case FieldKind.Object:
                {
                    // Object data goes into an embedded stream property keyed by the full tag
                    // rather than a named substorage stream.
                    EmbeddedStreamProperty stream = new EmbeddedStreamProperty(PropertyTag);
                    stream.SetData((byte[])values[0]);
                    return stream;
                }

            case FieldKind.Binary:
                {
                    uint tag = PropertyTag;
                    string prefix = "__substg1.0_";
                    // Binary data is stored unchanged in a stream named from the tag, in the same
                    // way as the string kinds.
                    return new PropertyItem(prefix + tag.ToString("X8"),
                                       (long)PropertyTag, PropertyItem.DefaultTypeCode, (byte[]) values[0]);
                }
            default:
                {
                    return null;
                }
        }

    }
}
