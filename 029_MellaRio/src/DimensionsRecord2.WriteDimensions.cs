internal partial class DimensionsRecord2 : PacketBase
{

    /// <summary>
    /// Writes five 2-byte fields into the payload at offsets 0, 2, 4, 6 and 8, in the order left,
    /// right, height, level, sheet index, taking the first two bytes of each BitConverter result.
    /// It needs the 10-byte buffer from the constructor.
    /// </summary>
    internal void WriteDimensions(ColumnBounds bounds)
    {
        System.Array.Copy(System.BitConverter.GetBytes(bounds.left),0, data, 0, 2);
        System.Array.Copy(System.BitConverter.GetBytes(bounds.right),0, data, 2, 2);
        System.Array.Copy(System.BitConverter.GetBytes(bounds.height),0, data, 4, 2);
        System.Array.Copy(System.BitConverter.GetBytes(bounds.level), 0, data, 6, 2);
        System.Array.Copy(System.BitConverter.GetBytes((ushort)bounds.sheetIndex),0, data, 8, 2);
        
    }

    internal DimensionsRecord2()
    {
        this.Tag(0x1060);
        this.Size(10);
        // Ten bytes matches Size(10) and the five fields that WriteDimensions fills.
        data = new byte[10];
    }


}
