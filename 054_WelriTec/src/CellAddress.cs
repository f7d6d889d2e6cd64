/*
 * Holds a row and column pair and round-trips it through a binary stream as two 32-bit integers.
 */
using System.IO;

internal class CellAddress
{
    internal int Row;

    internal int Column;

    internal CellAddress(int row, int column)
    {
        Row = row;
        Column = column;
    }

    internal CellAddress(BinaryReader reader)
    {
        Row = reader.ReadInt32();
        Column = reader.ReadInt32();
    }

    /// <summary>
    /// Row is written before Column, the same order the reading constructor consumes them.
    /// </summary>
    internal void WriteTo(BinaryWriter writer)
    {
        writer.Write(Row);
        writer.Write(Column);
    }
}
