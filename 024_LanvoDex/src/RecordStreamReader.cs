/*
 * Wraps records parsed from a stream in a forward-only cursor: call Advance until it returns
 * false, and read each current record as text or as bytes.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class RecordStreamReader
{
    private readonly IEnumerator enumerator;
    private readonly RecordCollection2 records;

    public RecordStreamReader(Stream stream)
    {
        records = RecordCollection2.oqt(stream);
        enumerator = ((IEnumerable)records).GetEnumerator();
    }

    public string GetCurrentText()
    {
        return GetCurrentRecord().aswk();
    }

    private Record3 GetCurrentRecord()
    {
        return (Record3)enumerator.Current;
    }

    public bool Advance()
    {
        return enumerator.MoveNext();
    }

    public MemoryStream CurrentRecordAsStream()
    {
        MemoryStream result = new MemoryStream();
        WriteCurrentRecord(result);
        // Rewinds after writing, so the caller reads the record from its start rather than from
        // the end.
        result.Position = 0L;
        return result;
    }

    public void WriteCurrentRecord(Stream stream)
    {
        GetCurrentRecord().asxx(stream);
    }
}
