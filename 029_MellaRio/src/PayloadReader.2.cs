using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Reads the payload of one custom chunk from an image stream; GetPayload is null when the chunk is
/// too short or the stream ends early.
/// </summary>
internal class PayloadReader : PngChunkReader
{
    private byte[] _Data;
    public byte[] GetPayload()
    {
        return _Data;
    }

    /// <summary>
    /// Returns true only when the chunk type does not match, after SkipChunk() handles it; every other
    /// path returns false, with _Data set or null.
    /// </summary>
    protected override bool chunk_handle_OnChunk()
    {
        int index = 0;
        // Validate chunk type
        if (HeaderBuffer[4] != 'm' || HeaderBuffer[5] != 's' || HeaderBuffer[6] != 'O' || HeaderBuffer[7] != 'G')
            { SkipChunk(); return true; }

        // A declared length below 0x0B cannot hold the 0x0B-byte header skipped next, so the chunk
        // is rejected with no payload.
        int length = ReadInt32;
        if (length < 0x0B) { _Data = null; return false; }
        // Payload size excludes the header, e.g. a length of 0x4B leaves 0x40 bytes to copy.
        int remaining = length - 0x0B;
        Seek(0x0BL);

        using (MemoryStream buffer = new MemoryStream())
        {
            // The buffer is capped at 81920 bytes so a large declared length does not allocate it
            // all up front; a zero remaining gives an empty array and an empty payload.
            byte[] chunk = new byte[Math.Min(remaining, 81920)];
            while (index < remaining)
            {
                // Read may return fewer bytes than asked, so the loop keeps going until the
                // declared count is reached.
                int read = Source.Read(chunk, 0, Math.Min(chunk.Length, remaining - index));
                // A stream that ends before the declared length discards the partial data instead
                // of returning a truncated payload.
                if (read <= 0) { _Data = null; return false; }
                buffer.Write(chunk, 0, read);
                index += read;
            }
            _Data = buffer.ToArray();
        }
        return false;
    }
}

internal class LayoutRect
{
    private int _X, _Y, _Width, _Height;
    private double _HorizontalResolution, _VerticalResolution;

    public static LayoutRect CreateDefault()
    {
        return Create(0, 0, 96.0, 96.0);
    }
    /// <summary>
    /// The two ints here are the width and height, not a corner; the rectangle always starts at the
    /// origin.
    /// </summary>
    public static LayoutRect Create(int x, int y, double horizontalResolution, double verticalResolution)
    {
        return new LayoutRect(0, 0, x, y, horizontalResolution, verticalResolution);
    }

    /// <summary>
    /// Width and height are x2 - x1 and y2 - y1 with no check, so reversed corners give negative
    /// sizes.
    /// </summary>
    public static LayoutRect Create(int x1, int y1, int x2, int y2, double horizontalResolution, double verticalResolution)
    {
        int width = x2 - x1, height = y2 - y1;
        return new LayoutRect(x1, y1, width, height, horizontalResolution, verticalResolution);
    }
    /// <summary>
    /// Unlike the double overload, the last two slots of the constructor get width and height
    /// divided by the converted resolutions rather than the resolutions themselves.
    /// </summary>
    public static LayoutRect Create(int x1, int y1, int x2, int y2, int horizontalResolution, int verticalResolution)
    {
        int width = x2 - x1, height = y2 - y1;
        double horizontalInch = width / UnitConverter2.EmuToInches(horizontalResolution);
        double verticalInch = height / UnitConverter2.EmuToInches(verticalResolution);
        return new LayoutRect(x1, y1, width, height, horizontalInch, verticalInch);
    }

    private LayoutRect() { }
    private LayoutRect(int x, int y, int width, int height, double hInch, double vInch)
    {
        _X = x; _Y = y; _Width = width; _Height = height; _HorizontalResolution = hInch; _VerticalResolution = vInch;
    }

    public int X { get { return _X; } set { _X = value; } }
    public int Y { get { return _Y; } set { _Y = value; } }
    /// <summary>
    /// Right and Bottom are exclusive edges, e.g. X 10 and Width 5 give Right 15.
    /// </summary>
    public int Right { get { return X + Width; } }
    public int Bottom { get { return Y + Height; } }
    public int Width { get { return _Width; } set { _Width = value; } }
    public int Height { get { return _Height; } set { _Height = value; } }
    public double DpiX { get { return _HorizontalResolution; } set { _HorizontalResolution = value; } }
    public double DpiY { get { return _VerticalResolution; } set { _VerticalResolution = value; } }
    public double ScaledWidth { get { return UnitConverter2.PixelsToPoints(_Width, _HorizontalResolution); } }
    public double ScaledHeight { get { return UnitConverter2.PixelsToPoints(_Height, _VerticalResolution); } }

    /// <summary>
    /// Both pixel sizes use the same two-step conversion; the Truncated pair below uses a single
    /// different call.
    /// </summary>
    public int PixelWidth { get { double scaled = UnitConverter2.PixelsToPoints(Width, DpiX); return UnitConverter2.PointsToEmu(scaled); } }
    public int PixelHeight { get { double scaled = UnitConverter2.PixelsToPoints(Height, DpiY); return UnitConverter2.PointsToEmu(scaled); } }
    public int PixelWidthTruncated { get { return UnitConverter2.PixelsToTwips(Width, DpiX); } }
    public int PixelHeightTruncated { get { return UnitConverter2.PixelsToTwips(Height, DpiY); } }
}

#if MELLARIO_CACHEERROR_UNUSED // the three exceptions repeat ReaderStateException, ReaderLimitException and ReaderValueException (same Guids, same constructors) and are named by no file
[Guid("ebc25cf6-9120-4283-b972-0e5520d0000B")]
internal class CacheException : CacheErrorBase
{
    public CacheException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="CacheException"/> class with a specified error message.
    /// </summary>
    /// <param name="message">A message that describes the error.</param>
    public CacheException(string message) : base(message) { }

    public CacheException(string message, Exception innerException) : base(message, innerException) { }

    protected CacheException(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}

[Guid("ebc25cf6-9120-4283-b972-0e5520d00009")]
internal class CacheFormatException : CacheErrorBase
{

    public CacheFormatException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="CacheFormatException"/> class with a specified error message.
    /// </summary>
    /// <param name="message">A message that describes the error.</param>
    public CacheFormatException(string message) : base(message) { }

    protected CacheFormatException(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}

[Guid("ebc25cf6-9120-4283-b972-0e5520d00007")]
internal class CacheAccessException : CacheErrorBase
{
    public CacheAccessException() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="CacheAccessException"/> class with a specified error message.
    /// </summary>
    /// <param name="message">A message that describes the error.</param>
    public CacheAccessException(string message) : base(message) { }

    public CacheAccessException(string message, Exception innerException) : base(message, innerException) { }

    protected CacheAccessException(System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
}
#endif

#if MELLARIO_DATACURSOR_UNUSED // the two data-import cursors are named by no built file (DataTableCursor only by out SheetDataWriter.5, whose RecordFiller and DataRecordBase are declared nowhere)
internal class ArgumentCursor : DataRecordBase
{
    internal string[] names;
    internal object[] values;
    private int _Index = -1;

    internal ArgumentCursor(string name, object[] data)
    {
        values = data;
        names = new string[] { name };
    }

    public string[] Names { get { return names; } }

    public int Count { get { return values.Length; } }

    public void Reset() { _Index = -1; }

    /// <summary>
    /// The index argument is ignored; each row is one value of the single named column.
    /// </summary>
    public object this[int index] { get { return values[_Index]; } }

    /// <summary>
    /// The column name is ignored; only the current position picks the value.
    /// </summary>
    public object this[string column] { get { return values[_Index]; } }

    /// <summary>
    /// Must be called once before reading, since the position starts at -1.
    /// </summary>
    public bool ReadRow()
    {
        if (++_Index < values.Length) return true;
        return false;
    }
}

internal class DataTableCursor : DataRecordBase
{
    internal string[] columnNames;
    internal System.Data.DataTable table;
    private int _Index = -1;
    private System.Data.DataRow _CurrentRow;

    public DataTableCursor(System.Data.DataTable table)
    {
        this.table = table;
        columnNames = new string[table.Columns.Count];
        for (int i = 0; i < table.Columns.Count; i++)
            columnNames[i] = table.Columns[i].ColumnName;
    }

    public string[] Names { get { return columnNames; } }

    public int Count { get { return table.Rows.Count; } }

    public void Reset() { _Index = -1; _CurrentRow = null; }


    /// <summary>
    /// Reading before the first successful ReadRow, or after Reset, dereferences a null row.
    /// </summary>
    public object this[int index] { get { return _CurrentRow[index]; } }

    public object this[string column] { get { return _CurrentRow[column]; } }

    public bool ReadRow()
    {
        if (++_Index < table.Rows.Count)
        {
            _CurrentRow = table.Rows[_Index];
            return true;
        }
        return false;
    }
}
#endif

internal class PathUtil
{
    internal static char PathSeparator() { return Path.DirectorySeparatorChar; }
    internal static string GetPathRoot(string path) { return Path.GetPathRoot(path); }
    internal static string GetFileName(string path) { return Path.GetFileName(path); }
    internal static string GetDirectoryName(string path) { return Path.GetDirectoryName(path); }
}
