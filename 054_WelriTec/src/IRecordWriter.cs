/*
 * Writes a record to a BinaryWriter through a single method.
 */
using System.IO;

internal interface IRecordWriter
{
    void WriteRecord(BinaryWriter writer);
}
