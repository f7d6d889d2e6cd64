/// <summary>
/// Locates a stream in the compound file's root by a name from RecordTableEnumerator.b with key
/// index 14, retrying the lookup once.
/// </summary>
internal class RecordTableReader3
{
    public RecordTableReader3()
    {
    }

    internal void ReadRecords(CompoundFile3 file)
    {
        int keyIndex = 14;
        System.IO.MemoryStream stream = file.Root.FindStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex));
        if (stream == null)
        {
            stream = file.Root.FindStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex));
        }
        // Both lookups returned null, so the exception carries the name of the missing stream.
        if (stream == null)
        {
            throw new RecordException(ErrorCode.StreamNotFound, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex));
        }
    }
}
