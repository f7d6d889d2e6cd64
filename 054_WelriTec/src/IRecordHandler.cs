/*
 * Tries to read one record of a given level and length, and reports success as a bool.
 */
using System.IO;

internal interface IRecordHandler
{
    bool TryReadRecord(sprオ owner, RecordLevel level, int length, BinaryReader reader);
}
