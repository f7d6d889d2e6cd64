/*
 * Reads a font file's table directory. ReadTables reads a SearchHeader and then Count table
 * records, keyed by tag in a SortedNameList. SeekTable moves the stream to a record's offset, and
 * GetTableBytes reads Length bytes from there. ReadTables must succeed before either is used,
 * because entries stays null until then.
 */
using System.IO;

internal class FontFileReader
{
    public FontFileReader(BinaryInput input)
    {
        reader = input;
    }

    public FontFileReader(Stream stream)
    {
        reader = new BinaryInput(stream);
    }

    private readonly BinaryInput reader;
    private SearchHeader header;
    private SortedNameList entries;

    public BinaryInput Reader
    {
        get { return reader; }
    }

    public Stream BaseStream
    {
        get { return reader.GetStream(); }
    }

    public SearchHeader Directory
    {
        get { return header; }
    }

    public SortedNameList Entries
    {
        get { return entries; }
    }

    public void EnsureValid()
    {
        if (!this.ReadTables())
            throw new System.InvalidOperationException("Invalid Font File.");
    }

    public bool ReadTables()
    {
        this.header = SearchHeader.Read(reader);
        // An invalid header returns false and leaves the existing entries untouched.
        if (Directory.IsValid)
        {
            this.entries = new SortedNameList();
            for (int i = 0; i < Directory.Count; i++)
            {
                TableRecord entry = TableRecord.ReadFrom(reader);
                Entries.Add(entry.Tag, entry);
            }
        }
        else return false;
        return true;
    }

    public void SeekTable(string tableName)
    {
        TableRecord entry = (TableRecord)entries[tableName];
        // A name that yields no record is reported with the table name.
        if (entry == null)
            throw new System.InvalidOperationException(string.Format("FilePosition '{0}' not found.", tableName));
        reader.GetStream().Position = entry.Offset;
    }

    public byte[] GetTableBytes(string tableName)
    {
        this.SeekTable(tableName);
        TableRecord entry = (TableRecord)entries[tableName];
        // The table length is narrowed to int before reading.
        return reader.ReadBytes((int)entry.Length);
    }
}
