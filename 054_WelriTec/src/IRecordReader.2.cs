/*
 * Each call passes one record's status, kind, length and a reader, and returns a bool.
 */
using System.IO;

internal interface IRecordReader
{
	bool ReadRecord(StatusCode status, ArgumentKind kind, int length, BinaryReader reader);
}
