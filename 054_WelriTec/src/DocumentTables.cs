/*
 * Holds a fixed sequence of 92 FileBlockInfo entries and two 32-bit integers, and moves them to
 * and from a binary stream in one pass. Read fills every entry from a BinaryReader in declaration
 * order, and Write emits them in the same order, so a parsed block can be written back field for
 * field. The boolean properties derive presence flags from the Length of selected entries and
 * treat a length of zero or less as absent. SetOffset gives four entries one shared Offset.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc;
using System.IO;

/// <summary>
/// Each instance owns all its entries: every field is created in its initializer, so none is null
/// and Read can be called with no other setup.
/// </summary>
internal class DocumentTables
{
    /// <summary>
    /// The numeric suffix follows stream position: Table01 is the first entry read and written,
    /// Table92 the last, and Read and Write both keep that order.
    /// </summary>
    internal FileBlockInfo Table01 = new FileBlockInfo();

    internal FileBlockInfo Table02 = new FileBlockInfo();

    internal FileBlockInfo Table03 = new FileBlockInfo();

    internal FileBlockInfo Table04 = new FileBlockInfo();

    internal FileBlockInfo Table05 = new FileBlockInfo();

    internal FileBlockInfo Table06 = new FileBlockInfo();

    internal FileBlockInfo Table07 = new FileBlockInfo();

    /// <summary>
    /// Private entries like this one are not reachable from outside, but they are still read and
    /// written so that every later entry keeps its position in the stream and their values carry
    /// through from Read to Write.
    /// </summary>
    private FileBlockInfo Table08 = new FileBlockInfo();

    private FileBlockInfo Table09 = new FileBlockInfo();

    private FileBlockInfo Table10 = new FileBlockInfo();

    private FileBlockInfo Table11 = new FileBlockInfo();

    internal FileBlockInfo Table12 = new FileBlockInfo();

    internal FileBlockInfo Table13 = new FileBlockInfo();

    internal FileBlockInfo Table14 = new FileBlockInfo();

    internal FileBlockInfo Table15 = new FileBlockInfo();

    internal FileBlockInfo Table16 = new FileBlockInfo();

    internal FileBlockInfo Table17 = new FileBlockInfo();

    internal FileBlockInfo Table18 = new FileBlockInfo();

    internal FileBlockInfo Table19 = new FileBlockInfo();

    internal FileBlockInfo Table20 = new FileBlockInfo();

    private FileBlockInfo Table21 = new FileBlockInfo();

    internal FileBlockInfo Table22 = new FileBlockInfo();

    internal FileBlockInfo Table23 = new FileBlockInfo();

    internal FileBlockInfo Table24 = new FileBlockInfo();

    internal FileBlockInfo Table25 = new FileBlockInfo();

    private FileBlockInfo Table26 = new FileBlockInfo();

    private FileBlockInfo Table27 = new FileBlockInfo();

    private FileBlockInfo Table28 = new FileBlockInfo();

    internal FileBlockInfo Table29 = new FileBlockInfo();

    internal FileBlockInfo Table30 = new FileBlockInfo();

    private FileBlockInfo Table31 = new FileBlockInfo();

    internal FileBlockInfo Table32 = new FileBlockInfo();

    internal FileBlockInfo Table33 = new FileBlockInfo();

    internal FileBlockInfo Table34 = new FileBlockInfo();

    private FileBlockInfo Table35 = new FileBlockInfo();

    private FileBlockInfo Table36 = new FileBlockInfo();

    internal FileBlockInfo Table37 = new FileBlockInfo();

    internal FileBlockInfo Table38 = new FileBlockInfo();

    private FileBlockInfo Table39 = new FileBlockInfo();

    private FileBlockInfo Table40 = new FileBlockInfo();

    internal FileBlockInfo Table41 = new FileBlockInfo();

    internal FileBlockInfo Table42 = new FileBlockInfo();

    internal FileBlockInfo Table43 = new FileBlockInfo();

    internal FileBlockInfo Table44 = new FileBlockInfo();

    internal FileBlockInfo Table45 = new FileBlockInfo();

    internal FileBlockInfo Table46 = new FileBlockInfo();

    internal FileBlockInfo Table47 = new FileBlockInfo();

    internal FileBlockInfo Table48 = new FileBlockInfo();

    internal FileBlockInfo Table49 = new FileBlockInfo();

    private FileBlockInfo Table50 = new FileBlockInfo();

    internal FileBlockInfo Table51 = new FileBlockInfo();

    internal FileBlockInfo Table52 = new FileBlockInfo();

    private FileBlockInfo Table53 = new FileBlockInfo();

    private FileBlockInfo Table54 = new FileBlockInfo();

    internal FileBlockInfo Table55 = new FileBlockInfo();

    private FileBlockInfo Table56 = new FileBlockInfo();

    internal FileBlockInfo Table57 = new FileBlockInfo();

    internal FileBlockInfo Table58 = new FileBlockInfo();

    internal FileBlockInfo Table59 = new FileBlockInfo();

    internal FileBlockInfo Table60 = new FileBlockInfo();

    internal FileBlockInfo Table61 = new FileBlockInfo();

    internal FileBlockInfo Table62 = new FileBlockInfo();

    private FileBlockInfo Table63 = new FileBlockInfo();

    private FileBlockInfo Table64 = new FileBlockInfo();

    private FileBlockInfo Table65 = new FileBlockInfo();

    private FileBlockInfo Table66 = new FileBlockInfo();

    private FileBlockInfo Table67 = new FileBlockInfo();

    private FileBlockInfo Table68 = new FileBlockInfo();

    private FileBlockInfo Table69 = new FileBlockInfo();

    private FileBlockInfo Table70 = new FileBlockInfo();

    internal FileBlockInfo Table71 = new FileBlockInfo();

    private FileBlockInfo Table72 = new FileBlockInfo();

    internal FileBlockInfo Table73 = new FileBlockInfo();

    internal FileBlockInfo Table74 = new FileBlockInfo();

    internal FileBlockInfo Table75 = new FileBlockInfo();

    internal FileBlockInfo Table76 = new FileBlockInfo();

    internal FileBlockInfo Table77 = new FileBlockInfo();

    private FileBlockInfo Table78 = new FileBlockInfo();

    private FileBlockInfo Table79 = new FileBlockInfo();

    private FileBlockInfo Table80 = new FileBlockInfo();

    private FileBlockInfo Table81 = new FileBlockInfo();

    private FileBlockInfo Table82 = new FileBlockInfo();

    private FileBlockInfo Table83 = new FileBlockInfo();

    private FileBlockInfo Table84 = new FileBlockInfo();

    private FileBlockInfo Table85 = new FileBlockInfo();

    private FileBlockInfo Table86 = new FileBlockInfo();

    private FileBlockInfo Table87 = new FileBlockInfo();

    /// <summary>
    /// These two integers sit between Table87 and Table88 in the stream; BinaryReader and
    /// BinaryWriter handle them as 4-byte little-endian values, and here they are only stored and
    /// written back.
    /// </summary>
    private int extraValue1;

    private int extraValue2;

    private FileBlockInfo Table88 = new FileBlockInfo();

    private FileBlockInfo Table89 = new FileBlockInfo();

    private FileBlockInfo Table90 = new FileBlockInfo();

    internal FileBlockInfo Table91 = new FileBlockInfo();

    internal FileBlockInfo Table92 = new FileBlockInfo();

    /// <summary>
    /// True when Table53 has a positive Length, otherwise whatever Table54 gives. Example:
    /// Table53.Length 0 and Table54.Length 12 falls through to the second test and yields true;
    /// both 0 yields false. A negative Length counts the same as zero.
    /// </summary>
    internal bool HasSectionData
    {
        get
        {
            if (Table53.Length <= 0)
            {
                return Table54.Length > 0;
            }
            return true;
        }
    }

    /// <summary>
    /// True if any of Table78 through Table83, or Table92, has a positive Length; the first match
    /// skips the rest, and the result is false only when all seven are zero or negative.
    /// </summary>
    internal bool HasAnyListData
    {
        get
        {
            if (Table78.Length > 0 || Table79.Length > 0 || Table80.Length > 0
                || Table81.Length > 0 || Table82.Length > 0 || Table83.Length > 0)
            {
                return true;
            }
            return Table92.Length > 0;
        }
    }

    /// <summary>
    /// Tests Table28, Table29 and Table30 in that order and returns true at the first positive
    /// Length; if all three are zero or negative, the result is false.
    /// </summary>
    internal bool HasBookmarkData
    {
        get
        {
            if (Table28.Length > 0 || Table29.Length > 0)
            {
                return true;
            }
            return Table30.Length > 0;
        }
    }

    /// <summary>
    /// Same pattern over Table63, Table85 and Table90: one positive Length is enough.
    /// </summary>
    internal bool HasDocumentProperties
    {
        get
        {
            if (Table63.Length > 0 || Table85.Length > 0)
            {
                return true;
            }
            return Table90.Length > 0;
        }
    }

    /// <summary>
    /// This flag and the single-entry flags after it each compare one entry's current Length with
    /// zero, so they mean something only after Read has run or the Lengths have been set.
    /// </summary>
    internal bool HasFieldData
    {
        get
        {
            return Table31.Length > 0;
        }
    }

    internal bool HasShapeData
    {
        get
        {
            return Table56.Length > 0;
        }
    }

    internal bool HasRevisionData
    {
        get
        {
            return Table71.Length > 0;
        }
    }

    internal bool HasStyleData
    {
        get
        {
            return Table89.Length > 0;
        }
    }

    internal bool HasCustomXmlData
    {
        get
        {
            return Table86.Length > 0;
        }
    }

    internal bool HasFontData
    {
        get
        {
            return Table72.Length > 0;
        }
    }

    /// <summary>
    /// The stream must already be positioned at the first entry, because nothing here seeks or
    /// checks bounds. If the stream ends early, the exception from the failing read call leaves the
    /// method, and entries read before it keep their new values.
    /// </summary>
    internal void Read(BinaryReader reader)
    {
        // Each call reads from wherever the previous one stopped, so the entries must lie back to
        // back in the stream.
        Table01.Read(reader);
        Table02.Read(reader);
        Table03.Read(reader);
        Table04.Read(reader);
        Table05.Read(reader);
        Table06.Read(reader);
        Table07.Read(reader);
        Table08.Read(reader);
        Table09.Read(reader);
        Table10.Read(reader);
        Table11.Read(reader);
        Table12.Read(reader);
        Table13.Read(reader);
        Table14.Read(reader);
        Table15.Read(reader);
        Table16.Read(reader);
        Table17.Read(reader);
        Table18.Read(reader);
        Table19.Read(reader);
        Table20.Read(reader);
        Table21.Read(reader);
        Table22.Read(reader);
        Table23.Read(reader);
        Table24.Read(reader);
        Table25.Read(reader);
        Table26.Read(reader);
        Table27.Read(reader);
        Table28.Read(reader);
        Table29.Read(reader);
        Table30.Read(reader);
        Table31.Read(reader);
        Table32.Read(reader);
        Table33.Read(reader);
        Table34.Read(reader);
        Table35.Read(reader);
        Table36.Read(reader);
        Table37.Read(reader);
        Table38.Read(reader);
        Table39.Read(reader);
        Table40.Read(reader);
        Table41.Read(reader);
        Table42.Read(reader);
        Table43.Read(reader);
        Table44.Read(reader);
        Table45.Read(reader);
        Table46.Read(reader);
        Table47.Read(reader);
        Table48.Read(reader);
        Table49.Read(reader);
        Table50.Read(reader);
        Table51.Read(reader);
        Table52.Read(reader);
        Table53.Read(reader);
        Table54.Read(reader);
        Table55.Read(reader);
        Table56.Read(reader);
        Table57.Read(reader);
        Table58.Read(reader);
        Table59.Read(reader);
        Table60.Read(reader);
        Table61.Read(reader);
        Table62.Read(reader);
        Table63.Read(reader);
        Table64.Read(reader);
        Table65.Read(reader);
        Table66.Read(reader);
        Table67.Read(reader);
        Table68.Read(reader);
        Table69.Read(reader);
        Table70.Read(reader);
        Table71.Read(reader);
        Table72.Read(reader);
        Table73.Read(reader);
        Table74.Read(reader);
        Table75.Read(reader);
        Table76.Read(reader);
        Table77.Read(reader);
        Table78.Read(reader);
        Table79.Read(reader);
        Table80.Read(reader);
        Table81.Read(reader);
        Table82.Read(reader);
        Table83.Read(reader);
        Table84.Read(reader);
        Table85.Read(reader);
        Table86.Read(reader);
        Table87.Read(reader);
        // Read in this slot rather than at the end because this is where they sit in the stream;
        // moving these two lines would shift Table88 and everything after it by 8 bytes.
        extraValue1 = reader.ReadInt32();
        extraValue2 = reader.ReadInt32();
        Table88.Read(reader);
        Table89.Read(reader);
        Table90.Read(reader);
        Table91.Read(reader);
        // Table92 is the final entry; nothing past it is consumed, so the caller continues from
        // the reader's position after this call.
        Table92.Read(reader);
    }

    /// <summary>
    /// Mirror of Read: the call sequence must stay identical to Read, or data written here would be
    /// parsed back with every later entry misaligned.
    /// </summary>
    internal void Write(BinaryWriter writer)
    {
        Table01.Write(writer);
        Table02.Write(writer);
        Table03.Write(writer);
        Table04.Write(writer);
        Table05.Write(writer);
        Table06.Write(writer);
        Table07.Write(writer);
        Table08.Write(writer);
        Table09.Write(writer);
        Table10.Write(writer);
        Table11.Write(writer);
        Table12.Write(writer);
        Table13.Write(writer);
        Table14.Write(writer);
        Table15.Write(writer);
        Table16.Write(writer);
        Table17.Write(writer);
        Table18.Write(writer);
        Table19.Write(writer);
        Table20.Write(writer);
        Table21.Write(writer);
        Table22.Write(writer);
        Table23.Write(writer);
        Table24.Write(writer);
        Table25.Write(writer);
        Table26.Write(writer);
        Table27.Write(writer);
        Table28.Write(writer);
        Table29.Write(writer);
        Table30.Write(writer);
        Table31.Write(writer);
        Table32.Write(writer);
        Table33.Write(writer);
        Table34.Write(writer);
        Table35.Write(writer);
        Table36.Write(writer);
        Table37.Write(writer);
        Table38.Write(writer);
        Table39.Write(writer);
        Table40.Write(writer);
        Table41.Write(writer);
        Table42.Write(writer);
        Table43.Write(writer);
        Table44.Write(writer);
        Table45.Write(writer);
        Table46.Write(writer);
        Table47.Write(writer);
        Table48.Write(writer);
        Table49.Write(writer);
        Table50.Write(writer);
        Table51.Write(writer);
        Table52.Write(writer);
        Table53.Write(writer);
        Table54.Write(writer);
        Table55.Write(writer);
        Table56.Write(writer);
        Table57.Write(writer);
        Table58.Write(writer);
        Table59.Write(writer);
        Table60.Write(writer);
        Table61.Write(writer);
        Table62.Write(writer);
        Table63.Write(writer);
        Table64.Write(writer);
        Table65.Write(writer);
        Table66.Write(writer);
        Table67.Write(writer);
        Table68.Write(writer);
        Table69.Write(writer);
        Table70.Write(writer);
        Table71.Write(writer);
        Table72.Write(writer);
        Table73.Write(writer);
        Table74.Write(writer);
        Table75.Write(writer);
        Table76.Write(writer);
        Table77.Write(writer);
        Table78.Write(writer);
        Table79.Write(writer);
        Table80.Write(writer);
        Table81.Write(writer);
        Table82.Write(writer);
        Table83.Write(writer);
        Table84.Write(writer);
        Table85.Write(writer);
        Table86.Write(writer);
        Table87.Write(writer);
        // Written in the same slot they were read from, which keeps the 8-byte gap before Table88
        // in place.
        writer.Write(extraValue1);
        writer.Write(extraValue2);
        Table88.Write(writer);
        Table89.Write(writer);
        Table90.Write(writer);
        Table91.Write(writer);
        Table92.Write(writer);
    }

    /// <summary>
    /// Gives Table09, Table15, Table10 and Table11 the same Offset and leaves their Length
    /// unchanged. The four assignments are independent, so their order does not matter, and every
    /// other entry keeps its own offset.
    /// </summary>
    internal void SetOffset(int offset)
    {
        Table09.Offset = offset;
        Table15.Offset = offset;
        Table10.Offset = offset;
        Table11.Offset = offset;
    }
}
