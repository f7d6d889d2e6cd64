/*
 * Reads a record from a BinaryReader at an offset, with a position that can be read and set.
 */
using System.IO;

internal interface IRecordReader
{
    void ReadRecord(BinaryReader reader, int offset, int length);

    int GetPosition();

    void SetPosition(int position);
}
