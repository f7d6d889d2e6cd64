/// <summary>
/// Serializes a cell into a record tagged 35: a 2-byte value, a 4-byte value and two header bytes,
/// then the cell's text from offset 8, then any extra bytes the cell carries.
/// </summary>
internal class DataBlockRecord : PacketBase
{
    internal DataBlockRecord() { Tag((short)35); }

    internal void WriteArrayRecord(CellRecord4 cell)
    {
        byte[] text;
        if (cell.auvz())
        {
            text = new byte[] { (byte)cell.auvn };
        }
        else
        {
            text = TextHelper.ayjo(cell.auvw());
        }

        // fill out total length
        Size((short)(8 + text.Length));
        if (cell.auvy() != null)
        {
            Size((short)(Size() + (short)cell.auvy().Length));
        }

        data = new byte[Size()];
        System.Array.Copy(System.BitConverter.GetBytes(cell.auvx()), 0, data, 0, 2);
        System.Array.Copy(System.BitConverter.GetBytes(cell.auvr()), 0, data, 2, 4);

        if (cell.auvz())
        {
            data[6] = 1;
        }
        else
        {
            data[6] = (byte)cell.auvw().Length;
            // Byte 7 is 0 when the encoded text has as many bytes as the string has characters,
            // and 1 otherwise.
            data[7] = (byte)(text.Length == cell.auvw().Length ? 0 : 1);
        }

        System.Array.Copy(text, 0, data, 8, text.Length);

        if (cell.auvy() != null)
        {
            System.Array.Copy(cell.auvy(), 0, data, 8 + text.Length, cell.auvy().Length);
        }
    }
}
