/*
 * Item that reports its encoded length and writes itself through a BinaryWriter.
 */
using System.IO;

internal interface IEncodedItem
{
    int GetEncodedLength(bool flag);

    void WriteBool(BinaryWriter writer, bool flag);
}
