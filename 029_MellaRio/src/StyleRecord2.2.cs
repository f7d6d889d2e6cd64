/*
 * Holds an index, a title, a note and three integer sizes, and serializes them to a stream through
 * CryptoHelper calls, with a 4-byte slot placed ahead of the fields. The stream constructor reads
 * the fields in the same order WriteTo writes them: index, title, note, width, height, depth.
 */
using System;
using Spire.License;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class StyleRecord2
{
    public int Index
    {
        get { return index; }
        set { index = value; }
    }
    /// <summary>
    /// index, width, height and depth all default to 1 for instances built without a stream.
    /// </summary>
    private int index = 1;
    private string title;
    public string Title
    {
        get { return title; }
        set { title = value; }
    }
    private string note;
    public string Note
    {
        get { return note; }
        set { note = value; }
    }
    private int width = 1;
    public int Width
    {
        get { return width; }
        set { width = value; }
    }
    private int height = 1;
    public int Height
    {
        get { return height; }
        set { height = value; }
    }
    private int depth = 1;
    public int Depth
    {
        get { return depth; }
        set { depth = value; }
    }
    public StyleRecord2()
    {
    }
    public StyleRecord2(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException(CellsColor.b("Imn}y2uh`d5lde6|i7eh5ed8q5i`j`y6lkXxksklXzezi7puXzezultkb6ittd9zpuXzezQ", 7));
        // One 4-byte buffer is shared by every integer read below.
        byte[] buffer = new byte[4];
        // The result is discarded because this read covers the slot WriteTo fills with the length,
        // so the fields read next start after it.
        CryptoHelper.yta(stream, buffer);
        index = CryptoHelper.yta(stream, buffer);
        title = CryptoHelper.ytb(stream);
        note = CryptoHelper.ytb(stream);
        width = CryptoHelper.yta(stream, buffer);
        height = CryptoHelper.yta(stream, buffer);
        depth = CryptoHelper.yta(stream, buffer);
    }
    public void WriteTo(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(CellsColor.b("Imd{|4tqg!\u007farcf*laarj+}t\u007frdp+|wwWmrbzmn[urmR~w|Drxlfgs^s\u007fu~3bvw|jf~z{hw", 2));
        }
        // Needs a seekable stream, because Position is moved backwards; on a stream that cannot
        // seek, setting Position throws NotSupportedException.
        long start = stream.Position;
        // Reserves 4 bytes for the length, which is filled in once the size of the fields is
        // known.
        stream.Position += 4;
        CryptoHelper.yta(stream, index);
        CryptoHelper.ytb(stream, title);
        CryptoHelper.ytb(stream, note);
        CryptoHelper.yta(stream, width);
        CryptoHelper.yta(stream, height);
        CryptoHelper.yta(stream, depth);
        long end = stream.Position;
        // The length includes the reserved slot: start 100 and end 140 give 40.
        int length = (int)(end - start);
        stream.Position = start;
        CryptoHelper.yta(stream, length);
        // Returns the position to the end of the block so that writing continues after it.
        stream.Position = end;
        CryptoHelper.ytb(stream, note);
        CryptoHelper.yta(stream, width);
        CryptoHelper.yta(stream, height);
        CryptoHelper.yta(stream, depth);
    }
}
