/*
 * Writes a dBase table. Callers register field descriptors with AddField, call WriteHeader once,
 * write each record field by field through WriteValue in index order, and call FinalizeFile at the
 * end. WriteHeader emits the table header, one descriptor per field and a 13 terminator byte. When
 * a field has type code 77 and output goes to a file, it also opens a companion memo file.
 * Starting field 0 of a record prepends the deletion flag and increments the record count stored
 * at offset 4 of the output. WriteMemo appends memo data to the companion file in 512-byte blocks,
 * and FinalizeFile stores the next free block number in the memo header.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using Spire.DataExport.DBF;
using Spire.DataExport.ResourceMgr;

/// <summary>
/// Memo-file state is carried from WriteHeader through WriteMemo to FinalizeFile, so one instance
/// serves one table.
/// </summary>
internal class DbfWriter : TextExportWriter
{
    private const byte BlankByte = 32;

    private const string TrueText = "TRUE";

    private const string FalseText = "FALSE";

    private const char TrueChar = 'T';

    private const char FalseChar = 'F';

    /// <summary>
    /// Set once Dispose has run, so repeated calls skip the cleanup.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Companion memo file; it stays null unless WriteHeader opened it, and FinalizeFile uses that
    /// to decide whether to write the memo header.
    /// </summary>
    private FileStream memoFile;

    /// <summary>
    /// 512-byte scratch block reused for every memo write; while it is null, WriteMemo throws.
    /// </summary>
    private byte[] memoBuffer;

    /// <summary>
    /// Number of the next free 512-byte memo block; block 0 is the memo header, so numbering starts
    /// at 1.
    /// </summary>
    private int nextMemoBlock;

    /// <summary>
    /// Becomes true as soon as any added field has type code 77, and then stays true.
    /// </summary>
    private bool hasMemoFields;

    private StreamBlock header = new StreamBlock();

    /// <summary>
    /// Field descriptors in column order; the index passed to WriteValue selects from this list.
    /// </summary>
    private ArrayList fields = new ArrayList();

    public DbfWriter(Spire.DataExport.Common.ExportBase exportBase, Stream stream, TextWriter writer)
        : base(exportBase, stream, writer)
    {
    }

    protected override void Dispose(bool disposing)
    {
        // Cleanup runs only once, and the finally block still calls base.Dispose if clearing
        // throws.
        if (!disposed)
        {
            try
            {
                if (disposing)
                {
                    fields.Clear();
                }

                disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }

    /// <summary>
    /// Writes raw bytes straight to the output stream, bypassing the text writer.
    /// </summary>
    private void Write(byte[] data)
    {
        GetOutputStream().Write(data, 0, data.Length);
    }

    public void AddField(DataBlock field)
    {
        // The OR keeps the flag set once a type 77 field has been seen.
        hasMemoFields |= field.version == 77;
        fields.Add(field);
    }

    /// <summary>
    /// Must run after every AddField call, because header length and record length are computed
    /// from the field list here.
    /// </summary>
    public void WriteHeader()
    {
        DateTime dateTime = DateTime.Today;
        header.Reset();
        // A memo file is used only for DBFExport output to a FileStream with at least one memo
        // field; every other case gets kind 3.
        if (GetExportBase() is DBFExport && GetOutputStream() is FileStream && hasMemoFields)
        {
            header.kind = 131;
            // FileMode.Create replaces any existing file at DbtFileName.
            memoFile = new FileStream((GetExportBase() as DBFExport).DbtFileName, FileMode.Create);
            memoBuffer = new byte[512];
            Array.Clear(memoBuffer, 0, memoBuffer.Length);
            // Reserves block 0 as a zeroed header block, so the first memo lands in block 1.
            memoFile.Write(memoBuffer, 0, memoBuffer.Length);
            nextMemoBlock = 1;
        }
        else
        {
            header.kind = 3;
        }

        StreamBlock obj = header;
        int year = dateTime.Year;
        // Keeps the year text after its first two characters, so 2024 gives "24" and the byte 24.
        obj.version = Convert.ToByte(year.ToString().Substring(2));
        header.status = (byte)dateTime.Month;
        header.mode = (byte)dateTime.Day;
        // Header length counts the 32-byte header, one 32-byte descriptor per field and the
        // one-byte terminator; three fields give 4*32+1 = 129.
        header.code = (ushort)((fields.Count + 1) * 32 + 1);
        // Record length starts at 1 for the deletion flag and then adds each field's width; widths
        // 10 and 8 give 19.
        header.size = 1;
        foreach (DataBlock field in fields)
        {
            header.size += field.status;
        }

        byte[] data = header.Serialize();
        GetOutputStream().Write(data, 0, data.Length);
        foreach (DataBlock field in fields)
        {
            data = field.Serialize();
            GetOutputStream().Write(data, 0, data.Length);
        }

        // The single 13 byte closes the descriptor list.
        Stream stream = GetOutputStream();
        byte[] array = new byte[1]
        {
            13
        };

        stream.Write(array, 0, 1);
    }

    /// <summary>
    /// Writes nextMemoBlock as the first bytes of the memo header and closes the file; does nothing
    /// when no memo file was opened.
    /// </summary>
    public void FinalizeFile()
    {
        if (memoFile != null)
        {
            memoFile.Seek(0L, SeekOrigin.Begin);
            byte[] value = BitConverter.GetBytes(nextMemoBlock);
            memoFile.Write(value, 0, value.Length);
            memoFile.Close();
        }
    }

    /// <summary>
    /// Returns a buffer of ASCII spaces, the padding used for empty or short field values.
    /// </summary>
    private byte[] CreateFilledBuffer(int length)
    {
        byte[] buffer = new byte[length];
        for (int i = 0; i < buffer.Length; i++)
        {
            buffer[i] = 32;
        }

        return buffer;
    }

    /// <summary>
    /// Fields of a record must be written in index order starting at 0, since index 0 begins a new
    /// record.
    /// </summary>
    public void WriteValue(int index, string value)
    {
        if (index < 0 || index >= fields.Count)
        {
            throw new ArgumentOutOfRangeException(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("", 17)), index));
        }

        if (fields[index] == null)
        {
            throw new ArgumentNullException(Spire.DataExport.Common.FormatsExport.b("", 17));
        }

        DataBlock field = fields[index] as DataBlock;
        byte[] bytes = null;
        ASCIIEncoding encoding = new ASCIIEncoding();
        // Starts from a blank buffer of the field's width, so an empty value leaves the field all
        // spaces.
        byte[] array = CreateFilledBuffer((int)field.status);
        if (value.Length > 0)
        {
            switch (field.version)
            {
                case 67:
                    // Text is encoded with the export's current encoding and copied left-aligned
                    // into the blank buffer; an encoding longer than 255 bytes is cut to its first
                    // 255.
                    bytes = (GetExportBase() as Spire.DataExport.Common.TextExport).CurrentEncoding.GetBytes(value);
                    if (bytes.Length > 255)
                    {
                        array = CreateFilledBuffer(255);
                        Array.Copy(bytes, array, 255);
                    }
                    else
                    {
                        if (bytes.Length > array.Length)
                        {
                            array = CreateFilledBuffer(bytes.Length);
                        }

                        Array.Copy(bytes, array, bytes.Length);
                    }

                    break;
                case 68:
                    {
                        try
                        {
                            // The value is parsed with the current culture and rewritten with the
                            // export's date format; any parse failure yields eight spaces instead.
                            DateTime dateTime = DateTime.Parse(value);
                            value = dateTime.ToString(Spire.DataExport.Common.FormatsExport.b("5nUw3iaD2NxWH0s33VqxhQee7wHDWxvMu0mKUBhVNO19UOfKK/ZBfaEq41jSLeGq", 17));
                            array = encoding.GetBytes(value);
                        }
                        catch
                        {
                            array = CreateFilledBuffer(8);
                        }

                        break;
                    }
                case 76:
                    // Writes 'T' (84) when the upper-cased value contains the first resource text,
                    // otherwise 'F' (70) when it contains the second, otherwise a blank.
                    if (value.ToUpper().IndexOf(Spire.DataExport.Common.FormatsExport.b("/J0uyKkyoXH1ZoObMBGuAnewIU9dxwSlrKpmYSTTEIOH9i3MtF94BDbEgxulMz+w+zlQ6GJFpCAYNnPwKBf0/bdJ6kgavMUL0rsJ+vw4dh+XiXXZjFVlFl4NByDV4UPH8zVuz93rdSjOAe17iy7pzdD839wTYcnkBXTcwKnTKA8AOiaPqRBi7LMu2TL2BHzDUrDQ8yIow2KILyzlRnZWZSneyebWXZKCX6UGJJsrzfGJ3MhlH1d+tO+5SUy8Bf6rtZ2e9PI74QvHNB9BkYdPTUjcgZlC8p9SPpQphuhFB92XbOdueGR/e2ekdj3H6G/kdgLmE+zCeY4YQaEbiHDllA==", 17).ToUpper()) <= -1)
                    {
                        if (value.ToUpper().IndexOf(Spire.DataExport.Common.FormatsExport.b("", 17).ToUpper()) <= -1)
                        {
                            array[0] = 32;
                        }
                        else
                        {
                            array[0] = 70;
                        }
                    }
                    else
                    {
                        array[0] = 84;
                    }

                    break;
                case 78:
                    // Numbers are right-aligned in the field, so width 5 and value "42" give three
                    // spaces then "42"; a value wider than the field throws.
                    bytes = encoding.GetBytes(value);
                    if (bytes.Length > array.Length)
                    {
                        throw new Exception(string.Format(ResManager.GetResourceManager().GetString(Spire.DataExport.Common.FormatsExport.b("oBNLcDd5w+W41+NGfP0sh5oQnqoNhw0XOqS+b67sGp7GwSwyxbmY2AXCoZzXyzvCnKgfxauX3sOe/m8Px5a/LzZQ6UZLUr9rKbsCDe9DJTIq2EHCK7BOQUIaP4XXFavilRS4i5CXqCW/fdXEGoubwOBftinckpsE7N++loj+wdvOkxjyeC0Qs77SrnqJskrie6B3KwwCFKO5p7+14VSxh/nQqQMyCS632+wsCjiYoCaeqvU8Y0TKUpVvs3YzqGqmKjLkwrEtLA0qtlZnd2bWrEttL5iRoyD5sFKGaSSWMZ9ji8/tBEdzzvWe1fUdWy0zVABF1Q84bSt6PqBJg1bkVWAPbXuMCkFhpz7MkKU2pAb3Ti9YmkgM70ip6mL8", 17)), bytes.Length));
                    }

                    Array.Copy(bytes, 0, array, array.Length - bytes.Length, bytes.Length);
                    break;
            }
        }

        // Begins a record by writing the deletion flag byte (a space on little-endian hosts). It
        // then seeks to offset 4, reads the 32-bit record count, adds one, writes it back and
        // returns to the saved position, so the output stream must be seekable and readable.
        if (index == 0)
        {
            bytes = BitConverter.GetBytes((short)32);
            GetOutputStream().Write(bytes, 0, 1);
            long position = GetOutputStream().Position;
            GetOutputStream().Position = 4L;
            bytes = new byte[4];
            GetOutputStream().Read(bytes, 0, 4);
            int recordCount = BitConverter.ToInt32(bytes, 0);
            recordCount++;
            GetOutputStream().Position = 4L;
            bytes = BitConverter.GetBytes(recordCount);
            GetOutputStream().Write(bytes, 0, bytes.Length);
            GetOutputStream().Position = position;
        }

        // Text fields go through WriteText after the bytes are decoded back to a string; all other
        // types are written as raw bytes.
        if (field.version == 67)
        {
            string text = (GetExportBase() as Spire.DataExport.Common.TextExport).CurrentEncoding.GetString(array);
            WriteText(text);
            return;
        }

        Write(array);
    }

    /// <summary>
    /// Requires WriteHeader to have set up the memo buffer. Returns the first memo block used, or
    /// -1 when the export is not DBFExport, the source is neither SqlCommand nor DataTable, or the
    /// value is null or empty.
    /// </summary>
    public int WriteMemo(Spire.DataExport.Common.ColExport column)
    {
        if (memoBuffer == null)
        {
            throw new NullReferenceException(Spire.DataExport.Common.FormatsExport.b("", 10));
        }

        int blockIndex = -1;
        if (!(GetExportBase() is DBFExport))
        {
            return blockIndex;
        }

        byte[] array = null;
        // Looks up the export column settings by the column's index to get the source field index
        // and whether the column is Binary or String.
        Spire.DataExport.Common.ColumnExport columnExport = DbfExport.ColumnsExport[column.ColumnIndex];
        Spire.DataExport.Common.ExportSource exportSource = (GetExportBase() as DBFExport).DataSource;
        switch (exportSource)
        {
            case Spire.DataExport.Common.ExportSource.SqlCommand:
                {
                    if (ExportReaderState.bfg == null)
                    {
                        throw new NullReferenceException(Spire.DataExport.Common.FormatsExport.b("rJBv+lqMLMK5hJiO0mgXdfjYDk7kCdTik2wN433dH60aK4yECzy9kbD7xxdx77LUvflRasEufU4YZUmvrt8GqtgZ2XgcJ+aSD2rdXwvkSZ+3ekjdY3FtCFT+ifdIX7dknppCzadpZsSM5xCTC44Vl5DfQvTLr24iEc3Hi9el7w7BvW9K12tw4/SHDPYG9E6AG5p6A8Ko65vKaiBK33hfW/dZClxEcZkgybG+1oUTyZx6HZR2+HVe828723EaH8iPC+SL+vCBTM3ykNIHf+4C6WTwO5vKDyAiFoaXETlxfbV+EbIgpCDmXAQL42G0BQtpQ4CV3jpgeaDOLcsneu6Ez8fGQLxa55sZzGcw63WWEBSkWTc5QyGtQFG3QeEu7XjLAaohqUkxfh3/UnY+Bes8V3SkXLFBaHr7qx80tePTcyGl8bQkBlRqsf4egQd4BgtQympuxJ6ee32MJidxBRvZob2YvkyaN191+e6btkJho9WgNhNK7xDz6MiKLndlXRhNqJbnKcaPNlxbukr/DoDkBWEtTljqfQ==", 10));
                    }

                    if (ExportReaderState.bfg.IsClosed)
                    {
                        throw new ArgumentException(Spire.DataExport.Common.FormatsExport.b("y7p4htetYiSqYrD75xmAR4BeCOaydaL83NxKrqR3c75nQ3ljtDxooNIcWMpirZp339/8nAoyAfrnFZ5C9OTf/VXP2moA4cWJSsbpAtKb+upsVrD9SHlItR1u0MnUf4nlSr84H1nVTMAblWaHORuAHXrscnvAaJHiewintvEJwM8a6SQetGqESIxt6Zqf5Gxbw13PLE3fWQiVARnsCFzP6LCpmyKP0F7GeMtJ1FKJjg0Nrt/5zvXRnGZsx1Q2ltOn+Z0OaC7Rf1kto6kqxO+k76nYrxL5YgnsokVmUsn9qviX0V/SX6WcFaoc3OZuAuZ7", 10));
                    }

                    IDataReader dataReader = ExportReaderState.bfg;
                    if (dataReader.IsDBNull(columnExport.Index))
                    {
                        return blockIndex;
                    }

                    if (columnExport.ColExportType == Spire.DataExport.Common.ColExportType.Binary)
                    {
                        // Calling GetBytes with a null buffer returns the field's length, which
                        // sizes the array for the second call.
                        int length = (int)dataReader.GetBytes(columnExport.Index, 0L, null, 0, int.MaxValue);
                        array = new byte[length];
                        dataReader.GetBytes(columnExport.Index, 0L, array, 0, length);
                    }
                    else if (columnExport.ColExportType == Spire.DataExport.Common.ColExportType.String)
                    {
                        string text = dataReader.GetString(columnExport.Index);
                        array = (GetExportBase() as DBFExport).CurrentEncoding.GetBytes(text);
                    }

                    break;
                }
            case Spire.DataExport.Common.ExportSource.DataTable:
                {
                    if (ExportReaderState.bfi == null)
                    {
                        throw new NullReferenceException(Spire.DataExport.Common.FormatsExport.b("rJBv+lqMLMK5hJiO0mgXdfjwtBw3VqZdAet/usGHLT6oUYkfI6T6bXY8cyDn4e1J", 10));
                    }

                    DataRow dataRow = ExportReaderState.bfi;
                    object obj = dataRow[columnExport.Index];
                    if (obj == null)
                    {
                        return blockIndex;
                    }

                    // Column types other than Binary and String, and non-byte[] values for Binary,
                    // leave the array null, so the method returns -1 below.
                    if (columnExport.ColExportType == Spire.DataExport.Common.ColExportType.Binary)
                    {
                        array = obj as byte[];
                    }
                    else if (columnExport.ColExportType == Spire.DataExport.Common.ColExportType.String)
                    {
                        array = (GetExportBase() as DBFExport).CurrentEncoding.GetBytes(obj.ToString());
                    }

                    break;
                }
            default:
                return blockIndex;
        }

        if (array == null || array.Length == 0)
        {
            return blockIndex;
        }

        MemoryStream memoryStream = new MemoryStream();
        try
        {
            memoryStream.Write(array, 0, array.Length);
            // Two end-of-memo bytes (26 on little-endian hosts) are appended before the data is
            // split into blocks.
            byte terminator = 26;
            array = BitConverter.GetBytes((short)terminator);
            memoryStream.Write(array, 0, 1);
            memoryStream.Write(array, 0, 1);
            memoryStream.Position = 0L;
            blockIndex = nextMemoBlock;
            int count;
            // Each pass writes one full 512-byte block and zero-pads the last partial one. For
            // example, 700 bytes plus the two terminators fill 2 blocks, so nextMemoBlock advances
            // by 2.
            while ((count = memoryStream.Read(memoBuffer, 0, memoBuffer.Length)) > 0)
            {
                if (count < memoBuffer.Length)
                {
                    Array.Clear(memoBuffer, count, memoBuffer.Length - count);
                }

                memoFile.Write(memoBuffer, 0, memoBuffer.Length);
                nextMemoBlock++;
            }
        }
        finally
        {
            memoryStream.Close();
        }

        return blockIndex;
    }

    /// <summary>
    /// Null when the export base is not a DBFExport.
    /// </summary>
    protected DBFExport DbfExport
    {
        get
        {
            return GetExportBase() as DBFExport;
        }
    }
}
