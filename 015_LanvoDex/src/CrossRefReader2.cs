/*
 * Reads a table directory from a big-endian stream. LoadEntries reads an OffsetTable header and
 * then one TableDirectoryEntry per counted table, keyed by its ahey value. Lookups by name seek
 * the shared reader to that entry's ahex position and read from there. Either LoadEntries or
 * EnsureLoaded must run before any lookup, and each lookup moves the stream.
 */
using System;
using System.IO;

internal class CrossRefReader2
{
    private readonly BigEndianReader3 _reader;
    private OffsetTable _table;
    private SortedListWithDefaults _tables;

    public CrossRefReader2(BigEndianReader3 reader)
    {
        _reader = reader;
    }

    public CrossRefReader2(Stream stream)
    {
        _reader = new BigEndianReader3(stream);
    }

    public BigEndianReader3 Source { get { return _reader; } }
    public Stream BaseStream { get { return _reader.BaseStream; } }
    public OffsetTable Header { get { return _table; } }
    public SortedListWithDefaults Entries { get { return _tables; } }

    /// <summary>
    /// Turns an invalid header into an InvalidOperationException instead of returning false.
    /// </summary>
    public void EnsureLoaded()
    {
        if (!LoadEntries())
            throw new InvalidOperationException("");
    }

    /// <summary>
    /// Reads from the reader's current position. If the header is invalid, it returns false and
    /// leaves Entries as it was.
    /// </summary>
    public bool LoadEntries()
    {
        _table = OffsetTable.Read(_reader);
        if (_table.IsValid())
        {
            _tables = new SortedListWithDefaults();
            for (int i = 0; i < _table.tableCount; i++)
            {
                TableDirectoryEntry tableHeader = TableDirectoryEntry.Read(_reader);
                _tables.Add(tableHeader.ahey, tableHeader);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Throws InvalidOperationException when the name lookup returns null.
    /// </summary>
    public void SeekToObject(string tablename)
    {
        TableDirectoryEntry tableHeader = (TableDirectoryEntry)_tables[tablename];
        if (tableHeader == null)
            throw new InvalidOperationException($"Table {tablename} does not exit in this font file!");
        _reader.BaseStream.Position = tableHeader.ahex;
    }
    /// <summary>
    /// Seeks first, then reads as many bytes as the entry's Offset value, cast to int.
    /// </summary>
    public byte[] ReadObjectData(string tablename)
    {
        SeekToObject(tablename);

        TableDirectoryEntry tableHeader = (TableDirectoryEntry)_tables[tablename];
        return _reader.ReadBytes((int)tableHeader.Offset);
    }
}
