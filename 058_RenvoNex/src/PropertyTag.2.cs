/// <summary>
/// Holds a 64-bit value split into a 32-bit field, a 16-bit field and two 8-bit fields. The value
/// type comes from the low 16 bits of the first field and the property id from its high 16 bits.
/// </summary>
internal class PropertyTag {
    private readonly uint data1;

    private readonly ushort data2;

    private readonly byte data3;

    private readonly byte data4;

    public PropertyTag(uint type, ushort index1, byte index2, byte index3) {
        this.data1 = type;
        this.data2 = index1;
        this.data3 = index2;
        this.data4 = index3;
    }

    /// <summary>
    /// BitConverter splits the ulong in the platform byte order; on little-endian machines data1 is
    /// its low 32 bits and data4 its top byte.
    /// </summary>
    public PropertyTag(ulong compressedShare) {
        byte[] bytes;
        bytes = System.BitConverter.GetBytes(compressedShare);
        data1 = System.BitConverter.ToUInt32(bytes, 0);
        data2 = System.BitConverter.ToUInt16(bytes, 4);
        data3 = bytes[6];
        data4 = bytes[7];
    }

    public byte GetData4() {
        return data4;
    }

    public byte GetData3() {
        return data3;
    }

    public ushort GetData2() {
        return data2;
    }

    public uint GetData1() {
        return data1;
    }

    public RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums.PropertyValueType GetValueType() {
        return (RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums.PropertyValueType)(int)(data1 & 65535u);
    }

    public ushort GetPropertyId() {
        // Example: when data1 is 0x12340005, this returns id 0x1234, and GetValueType returns type
        // 5.
        return (ushort)((data1 & 4294901760u) >> 16);
    }
}
