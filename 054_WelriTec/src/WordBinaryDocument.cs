/*
 * Keeps the table-stream structures of a Word binary document in memory and moves them between
 * that stream and memory, using the offsets and lengths stored in the FileInformationBlock.
 * ReadTables seeks to each table's offset and builds the object for it, in an order where later
 * steps rely on earlier ones: style names need the font table, the encoding table needs the piece
 * table, and the drawing group needs the section and property tables. WriteDocumentTables first
 * rebuilds the position tables and the single-piece piece table from offsets collected through
 * AddFileOffset, AddChangeOffset and AddExtraOffset. It then writes each table in turn, recording
 * every new offset and length back into the same block. The piece-table helpers map between
 * character positions and stream positions through the parallel textPositions and encodings lists
 * that BuildEncodingTable fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using WelriTec;
using WelriTec.Core;
using WelriTec.Core.Biff_Records;
using WelriTec.Core.DataStreamParser.Escher;

/// <summary>
/// This class represents Word Document in memory.
/// </summary>
[CLSCompliant(false)]
internal partial class WordBinaryDocument
{
    #region Const
    /// <summary>
    /// name of the table stream in compound storage.
    /// </summary>
    internal const string TableStreamName = "1Table";

    #endregion Const

    #region Fields
    /// <summary>
    /// Drawing data of the document.
    /// </summary>
    internal DocumentDrawing drawings;

    /// <summary>
    /// Contains file information block.
    /// </summary>
    private FileInformationBlock fib;

    /// <summary>
    /// Contains character position of the text (not null after Read operation)
    /// </summary>
    private SectorIndex characterPositions;

    /// <summary>
    /// Contains the piece entries of the text.
    /// </summary>
    private EntryTable pieceTable;

    /// <summary>
    /// Table of fonts. (not null after Read operation)
    /// </summary>
    private FontRecordTable stringTable;

    /// <summary>
    /// Stays null unless ReadListTable finds all three list lengths positive; the ListTable getter
    /// creates an empty one on demand.
    /// </summary>
    private StringTable2 listTable;

    /// <summary>
    /// Filled together with listTable by ReadListTable; BuildListFormats reads level data from it
    /// by the same index as the list entries.
    /// </summary>
    private ListLevelTable listLevels;

    /// <summary>
    /// Contains CP values of footnotes reference marks. (not null after Read operation)
    /// </summary>
    private PositionTable footnotePlc;

    /// <summary>
    /// Contains CP values of endnote reference marks. (not null after Read operation)
    /// </summary>
    private PositionTable endnotePlc;

    /// <summary>
    /// HasOleObjects reports only whether this field is non-null, so reading the OleObjects
    /// property, which creates an instance on demand, makes HasOleObjects return true.
    /// </summary>
    private ListIdProvider oleObjects;

    /// <summary>
    /// Set on read only when the section table length is positive, and rebuilt by BuildTables only
    /// when the initSortAndUPX flag is true.
    /// </summary>
    private ContentTable sectionTable;

    /// <summary>
    /// Style sheet header.
    /// </summary>
    private StyleSheetInfo styleSheet = new StyleSheetInfo(18);

    /// <summary>
    /// Style records of the document.
    /// </summary>
    private WordStyleRecord[] styles;

    /// <summary>
    /// Start positions of the text pieces.
    /// </summary>
    private List<uint> textPositions = new List<uint>();

    /// <summary>
    /// Character sets of the text pieces.
    /// </summary>
    private List<Encoding> encodings = new List<Encoding>();

    /// <summary>
    /// Starts as an empty instance and is replaced by ReadPropertyTable or the FilePropertyTable
    /// setter. It supplies the footnote and endnote options on write and the spell and grammar
    /// states for the drawing group on read.
    /// </summary>
    private ContextSource propertyTable = new ContextSource();

    /// <summary>
    /// Null unless HasShapeData found shape lengths on read or the ShapeTable getter created one;
    /// ShapeTableOrNull reads it without creating.
    /// </summary>
    private DocumentTableWriter shapeTable;

    /// <summary>
    /// Created on read only when the comments offset or length is positive, so null means the file
    /// had no such table.
    /// </summary>
    private ResourceTable comments;

    /// <summary>
    /// Created on read only when the footnotes offset or length is positive.
    /// </summary>
    private FootnoteTable footnotes;

    /// <summary>
    /// Created on read only when the endnotes offset or length is positive.
    /// </summary>
    private FootnoteTable endnotes;

    /// <summary>
    /// Always assigned by ReadTables; otherwise the OfficeArt getter creates an empty one on first
    /// access.
    /// </summary>
    private SubdocumentTable officeArt;

    /// <summary>
    /// Raw bytes copied verbatim from the stream and written back unchanged.
    /// </summary>
    private byte[] summaryData;

    /// <summary>
    /// Raw bytes, read only when the block length is positive and written back unchanged when
    /// non-null.
    /// </summary>
    private byte[] propertyBlob;

    /// <summary>
    /// Raw bytes, read only when the block length is positive and written back unchanged when
    /// non-null.
    /// </summary>
    private byte[] characterFormatData;

    /// <summary>
    /// Holds the bytes of the last property block in the complex table; each such block replaces
    /// the previous instance.
    /// </summary>
    private PropertyCollection complexProperties;

    /// <summary>
    /// Index-aligned with fileOffsetFlags: AddFileOffset appends to both, and BuildTables copies
    /// entry i of each into entry i of characterPositions.
    /// </summary>
    private List<int> fileOffsets = new List<int>();

    /// <summary>
    /// Each value is multiplied by 512 in BuildTables to form the attributes of the matching
    /// character-position entry.
    /// </summary>
    private List<int> fileOffsetFlags = new List<int>();

    /// <summary>
    /// Index-aligned with extraOffsetValues; BuildTables turns each pair into one position and
    /// value of endnotePlc.
    /// </summary>
    private List<uint> extraOffsets = new List<uint>();

    /// <summary>
    /// Values paired by index with extraOffsets.
    /// </summary>
    private List<int> extraOffsetValues = new List<int>();

    /// <summary>
    /// Index-aligned with changeOffsetValues; BuildTables turns each pair into one position and
    /// value of footnotePlc.
    /// </summary>
    private List<uint> changeOffsets = new List<uint>();

    /// <summary>
    /// Values paired by index with changeOffsets.
    /// </summary>
    private List<int> changeOffsetValues = new List<int>();

    /// <summary>
    /// Section properties.
    /// </summary>
    private int[] sectionBreakOffsets;

    /// <summary>
    /// Set by ReadStyleSheet, falling back to a fixed string when empty; WriteStyles resolves it to
    /// a style index for the first standard-style slot.
    /// </summary>
    private string normalStyleName = null;

    /// <summary>
    /// Resolved by WriteStyles into the second standard-style slot when non-null.
    /// </summary>
    private string headingStyleName = null;

    /// <summary>
    /// Resolved by WriteStyles into the third standard-style slot when non-null.
    /// </summary>
    private string titleStyleName = null;

    /// <summary>
    /// Resolved by WriteStyles into the style sheet's list style index when non-null.
    /// </summary>
    private string listStyleName = null;

    /// <summary>
    /// Built by ReadDrawingGroup and written by WriteDrawingGroup only when non-null.
    /// </summary>
    private IndexTable drawingGroup = null;

    #endregion

    #region Constructors

    /// <summary>
    /// Stores the block only; nothing is read until ReadTables, and every offset and length read or
    /// written later goes through this same instance.
    /// </summary>
    internal WordBinaryDocument(FileInformationBlock doc)
    {
        fib = doc;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Creates an empty table on first access, so use ShapeTableOrNull to test for presence without
    /// creating one.
    /// </summary>
    internal DocumentTableWriter ShapeTable
    {
        get
        {
            if (shapeTable == null)
                shapeTable = new DocumentTableWriter();
            return shapeTable;
        }
    }

    /// <summary>
    /// Null when the read document had no comments table.
    /// </summary>
    internal ResourceTable Comments
    {
        get
        {
            return comments;
        }
    }

    // The annotation table under the name the subdocument readers use.
    internal ResourceTable GetAnnotations() { return comments; }

    // The drawing store, whose anchors the subdocument readers look up by position (as CompoundDocumentFile.GetCurrentChunk does).
    internal SubdocumentTable GetChunkTable() { return OfficeArt; }

    /// <summary>
    /// Null when the read document had no footnotes table.
    /// </summary>
    internal FootnoteTable Footnotes
    {
        get
        {
            return footnotes;
        }
    }

    /// <summary>
    /// Null when the read document had no endnotes table.
    /// </summary>
    internal FootnoteTable Endnotes
    {
        get
        {
            return endnotes;
        }
    }

    /// <summary>
    /// Returns object containing character positions in text.
    /// </summary>
    internal SectorIndex CharacterPositions
    {
        // Throws until ReadTables or BuildTables has assigned the table, and again after
        // ResetState.
        get
        {
            if (characterPositions == null)
                throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
            return characterPositions;
        }
    }

    /// <summary>
    /// Returns document font table.
    /// </summary>
    internal FontRecordTable StringTable
    {
        // Throws while no font table has been read, built or assigned; ReadStringTable,
        // BuildStringTable and this setter are the ways to fill it.
        get
        {
            if (stringTable == null)
                throw new InvalidOperationException(Spire.CompoundFile.Doc.ClipboardData.b("", 7));
            return stringTable;
        }
        set
        {
            stringTable = value;
        }
    }

    /// <summary>
    /// ReadStyleSheetHeader replaces the default instance with the one read from the stream.
    /// </summary>
    internal StyleSheetInfo StyleSheet
    {
        get
        {
            return styleSheet;
        }
        set
        {
            styleSheet = value;
        }
    }

    /// <summary>
    /// Getter over the same array that the set-only Styles property assigns.
    /// </summary>
    internal WordStyleRecord[] StyleDefinitions
    {
        get
        {
            return styles;
        }
    }

    internal WordStyleRecord[] Styles
    {
        set
        {
            styles = value;
        }
    }

    /// <summary>
    /// Null when the document had no section table or BuildTables ran without the initSortAndUPX
    /// flag.
    /// </summary>
    internal ContentTable SectionTable
    {
        get
        {
            return sectionTable;
        }
    }

    internal PositionTable FootnotePlc
    {
        get
        {
            return footnotePlc;
        }
    }

    internal PositionTable EndnotePlc
    {
        get
        {
            return endnotePlc;
        }
    }

    /// <summary>
    /// Section properties.
    /// </summary>
    internal int[] SectionBreakOffsets
    {
        // Consumed by BuildTables, which passes it to a new section table only when initSortAndUPX
        // is true.
        get
        {
            return sectionBreakOffsets;
        }
        set
        {
            sectionBreakOffsets = value;
        }
    }

    /// <summary>
    /// One more than the number of added offsets because BuildTables appends the total text length
    /// as a closing entry; three AddFileOffset calls give 4.
    /// </summary>
    internal int FileOffsetCount
    {
        get
        {
            return fileOffsets.Count + 1;
        }
    }

    /// <summary>
    /// Creates an empty list table on first access so callers can add to it.
    /// </summary>
    internal StringTable2 ListTable
    {
        get
        {
            if (listTable == null)
                listTable = new StringTable2();

            return listTable;
        }
    }

    /// <summary>
    /// Creates an empty level table on first access.
    /// </summary>
    internal ListLevelTable ListLevels
    {
        get
        {
            if (listLevels == null)
                listLevels = new ListLevelTable();

            return listLevels;
        }
    }

    /// <summary>
    /// Getter paired with the set-only FilePropertyTable property over the same field.
    /// </summary>
    internal ContextSource PropertyTable
    {
        get
        {
            return propertyTable;
        }
    }

    internal ContextSource FilePropertyTable
    {
        set
        {
            propertyTable = value;
        }
    }

    /// <summary>
    /// Creates an instance on first access, which also makes HasOleObjects return true from then
    /// on.
    /// </summary>
    internal ListIdProvider OleObjects
    {
        get
        {
            if (oleObjects == null)
                oleObjects = new ListIdProvider();
            return oleObjects;
        }
        set
        {
            oleObjects = value;
        }
    }

    /// <summary>
    /// Gets positions in text.
    /// </summary>
    internal List<uint> TextPositions
    {
        // Returns the field's own list, which BuildEncodingTable fills with one decoded start per
        // piece plus a closing entry.
        get
        {
            return textPositions;
        }
    }

    internal DocumentTableWriter ShapeTableOrNull
    {
        get
        {
            return shapeTable;
        }
    }

    /// <summary>
    /// Creates a drawing object with a null argument on first access.
    /// </summary>
    internal DocumentDrawing Drawings
    {
        get
        {
            if (drawings == null)
                drawings = new DocumentDrawing(null);
            return drawings;
        }
        set
        {
            drawings = value;
        }
    }

    /// <summary>
    /// Creates an empty subdocument table on first access.
    /// </summary>
    internal SubdocumentTable OfficeArt
    {
        get
        {
            if (officeArt == null)
                officeArt = new SubdocumentTable();
            return officeArt;
        }
        set
        {
            officeArt = value;
        }
    }

    internal byte[] SummaryData
    {
        get
        {
            return summaryData;
        }
        set
        {
            summaryData = value;
        }
    }

    internal FileInformationBlock Fib
    {
        get
        {
            return fib;
        }
    }

    internal string NormalStyleName
    {
        get
        {
            return normalStyleName;
        }
        set
        {
            normalStyleName = value;
        }
    }

    internal string HeadingStyleName
    {
        get
        {
            return headingStyleName;
        }
    }

    internal string ListStyleName
    {
        get
        {
            return listStyleName;
        }
        set
        {
            headingStyleName = value;
        }
    }

    internal string TitleStyleName
    {
        get
        {
            return titleStyleName;
        }
        set
        {
            titleStyleName = value;
        }
    }

    /// <summary>
    /// Set-only; assigns the list style name that WriteStyles turns into the style sheet's list
    /// style index.
    /// </summary>
    internal string ListStyleName2
    {
        set
        {
            listStyleName = value;
        }
    }

    internal IndexTable DrawingGroup
    {
        get
        {
            return drawingGroup;
        }
        set
        {
            drawingGroup = value;
        }
    }

    internal byte[] PropertyBlob
    {
        get
        {
            return propertyBlob;
        }
        set
        {
            propertyBlob = value;
        }
    }

    internal byte[] CharacterFormatData
    {
        get
        {
            return characterFormatData;
        }
        set
        {
            characterFormatData = value;
        }
    }
    #endregion Properties

    #region Methods

    /// <summary>
    /// Reads all data from stream into this table object.
    /// </summary>
    /// <param name="stream"> </param>
    internal void ReadTables(Stream stream)
    {
        // The message text comes from a lookup keyed by the number given.
        if (stream == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 16));

        FileInformationBlock doc = fib;

        // Character positions come first; each later table sets the stream position itself or
        // through its helper.
        stream.Position = doc.CharPositionsOffset();
        characterPositions = new SectorIndex(stream, doc.CharPositionsLength());
        // The font table must be read before ReadStyleSheet, which takes the standard style names
        // from its records.
        ReadStringTable(stream, doc);
        // ReadListTable seeks to the list table offset itself.
        ReadListTable(doc, stream);
        stream.Position = doc.OfficeArtOffset();
        ReadOfficeArt(doc, stream);
        // Footnote and endnote position tables are each read from their own offset and length in
        // the block.
        stream.Position = doc.FootnotePlcOffset();
        footnotePlc = new PositionTable(stream, doc.FootnotePlcLength());
        stream.Position = doc.EndnotePlcOffset();
        endnotePlc = new PositionTable(stream, doc.EndnotePlcLength());
        // ReadStyleSheetHeader seeks to the style sheet offset itself.
        ReadStyleSheet(stream);

        // A zero or negative length leaves sectionTable unset, and ReadDrawingGroup later receives
        // that value.
        if (doc.SectionTableLength() > 0)
        {
            stream.Position = doc.SectionTableOffset();
            sectionTable = new ContentTable(stream, doc.SectionTableLength());
        }

        ReadOleObjects(doc, stream);
        ReadPropertyTable(doc, stream);
        // The piece table read here is needed by BuildEncodingTable on the next line.
        ReadComplexTable(stream);
        // Besides filling textPositions and encodings, this step calls ConvertCpToFileOffset,
        // which sets the block's text encoding from the last piece.
        BuildEncodingTable();
        ReadFootnotes(doc, stream);
        ReadComments(doc, stream);
        ReadEndnotes(doc, stream);
        ReadShapeTable(doc, stream);
        ReadSummaryData(doc, stream);
        // Must follow ReadPropertyTable and the section table read, because the drawing group
        // takes both.
        ReadDrawingGroup(doc, stream);
        ReadPropertyBlob(doc, stream);
        ReadCharacterFormatData(doc, stream);
    }

    /// <summary>
    /// Writes all table data to CompoundDocument stream.
    /// </summary>
    /// <param name="stream">stream to write data to.</param>
    internal void WriteDocumentTables(Stream stream, bool initSortAndUPX)
    {
        // The stream is expected to stand at the start of the table stream area; each table's
        // offset is the stream position at the moment it is written.
        FileInformationBlock doc = fib;
        // Rebuilds characterPositions, footnotePlc, endnotePlc and pieceTable, and the section
        // table when the flag is set, from the collected offsets.
        this.BuildTables(initSortAndUPX);

        doc.SetFontTableOffset((int)stream.Position);
        WriteStringTable(stream);

        // The font table length is the distance the stream moved while writing it.
        doc.SetFontTableLength((int)(stream.Position - doc.FontTableOffset()));
        // WriteStyleSheet records the style sheet offset itself, which the length computation
        // below relies on.
        WriteStyleSheet(stream);

        // The same byte count is stored as both the style sheet length and its size.
        int size = (int)(stream.Position - doc.StyleSheetOffset());
        doc.SetStyleSheetLength(size);
        doc.SetStyleSheetSize(size);

        doc.SetCharPositionsOffset((int)stream.Position);
        // WriteTo returns the number of bytes written, which becomes the stored length.
        doc.SetCharPositionsLength(characterPositions.WriteTo(stream));

        doc.SetFootnotePlcOffset((int)stream.Position);
        footnotePlc.WriteTo(stream);
        // Here the stored length comes from ComputeSize rather than from what WriteTo reports.
        doc.SetFootnotePlcLength(footnotePlc.ComputeSize());

        // Seeks to offset plus computed length, so the endnote table starts exactly where the
        // footnote table's computed size ends.
        stream.Position = (doc.FootnotePlcOffset() + doc.FootnotePlcLength());
        doc.SetEndnotePlcOffset((int)stream.Position);
        endnotePlc.WriteTo(stream);
        doc.SetEndnotePlcLength(endnotePlc.ComputeSize());

        // Without the flag the section table offset and length in the block are left as they were.
        if (initSortAndUPX)
        {
            doc.SetSectionTableOffset((int)stream.Position);
            // The length stays 0 when there is no section table or it has no section offsets.
            doc.SetSectionTableLength(0);
            if (sectionTable != null && sectionTable.SectionOffsets() != null)
                doc.SetSectionTableLength(sectionTable.WriteTo(stream));
        }

        // The single-piece table built by BuildTables is written here.
        doc.SetComplexTableOffset((int)stream.Position);
        pieceTable.WriteTo(stream);
        doc.SetComplexTableLength(pieceTable.ComputeSize());

        //Write Data To Table stream
        WriteOleObjects(stream);
        // Both the drawing store and the list levels derive an offset from the last piece
        // boundary, which BuildTables set to the total text length.
        WriteOfficeArt(stream, doc);
        WriteListTable(stream, doc);
        WritePropertyTable(stream, doc);

        // Footnotes, comments and endnotes are written only when the flag is set.
        if (initSortAndUPX)
        {
            WriteFootnotes(doc, stream);
            WriteComments(doc, stream);
            WriteEndnotes(doc, stream);
        }

        // The remaining blocks are each written only when their data is present.
        WriteDrawings(stream, doc);
        WriteSummaryData(doc, stream);
        WriteDrawingGroup(doc, stream);
        WritePropertyBlob(doc, stream);
        WriteCharacterFormatData(doc, stream);
    }

    /// <summary>
    /// Returns the position in the document stream for the given character position.
    /// </summary>
    /// <param name="cp">Character position.</param>
    /// <returns>Position in the document stream.</returns>
    internal uint ConvertCpToFileOffset(uint cp)
    {
        // uint.MaxValue marks that no piece contained the position yet.
        uint result = uint.MaxValue;
        EntryTable alter = pieceTable;
        // Offsets holds one more entry than there are pieces, the boundaries between them.
        int count = alter.EntryCount();

        for (int i = 0; i < count; i++)
        {
            // Piece i covers the half-open range from Offsets[i] up to but not including
            // Offsets[i+1].
            if (cp < alter.Offsets()[i] || cp >= alter.Offsets()[i + 1])
                continue;

            bool isUnicode;
            // The raw file offset is decoded, which also tells whether the piece stores 16-bit
            // characters.
            result = this.DecodeFileOffset(alter.Entries()[i].FileOffset(), out isUnicode);
            if (isUnicode)
            {
                // Unicode pieces use two bytes per character: a piece starting at cp 100 with file
                // offset 2048 maps cp 105 to 2048 + 5 * 2 = 2058.
                result += (cp - alter.Offsets()[i]) * 2u;
                // As a side effect the block's text encoding follows the piece that matched.
                fib.SetTextEncoding(Encoding.Unicode);
            }
            else
            {
                // 8-bit pieces use one byte per character: a raw offset with bit 30 set and value
                // 4096 in the lower bits decodes to 2048, so cp 105 in a piece from cp 100 maps to
                // 2053.
                result += cp - alter.Offsets()[i];
                fib.SetTextEncoding(Encoding.ASCII);
            }
            break;
        }

        // When no piece contains cp, such as cp equal to the final boundary, the last piece is
        // extended past its end; BuildEncodingTable relies on this for its closing entry.
        if (result == uint.MaxValue)
        {
            int last = alter.EntryCount() - 1;
            bool isUnicode;
            result = this.DecodeFileOffset(alter.Entries()[last].FileOffset(), out isUnicode);
            if (isUnicode)
            {
                result += (cp - alter.Offsets()[last]) * 2u;
                fib.SetTextEncoding(Encoding.Unicode);
            }
            else
            {
                result += cp - alter.Offsets()[last];
                fib.SetTextEncoding(Encoding.ASCII);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the list formats of the document.
    /// </summary>
    internal ChunkBlock[] BuildListFormats()
    {
        // Returns null rather than an empty array when there is no list table or it declares no
        // lists.
        if (listTable == null || listTable.DeclaredCount == 0)
            return null;

        int length = listTable.DeclaredCount;
        ChunkBlock[] result = new ChunkBlock[length];
        for (int i = 0; i < length; i++)
        {
            // List entry i is paired with the level data at the same index i.
            result[i] = new ChunkBlock(listTable[i], listLevels.StartAt(i), listLevels.FormatAt(i),
                listLevels.TextAt(i), listLevels.AlignmentAt(i), listLevels.StyleAt(i));
            result[i].SetIndex(i);
        }
        return result;
    }

    /// <summary>
    /// Entries must be added in the order they are to appear in characterPositions, because
    /// BuildTables copies them by index.
    /// </summary>
    internal void AddFileOffset(int end, int posFieldEnd)
    {
        fileOffsets.Add(end);
        fileOffsetFlags.Add(posFieldEnd);
    }

    /// <summary>
    /// The pair becomes one entry of endnotePlc in BuildTables.
    /// </summary>
    internal void AddExtraOffset(uint cp, int part)
    {
        extraOffsets.Add(cp);
        extraOffsetValues.Add(part);
    }

    /// <summary>
    /// The pair becomes one entry of footnotePlc in BuildTables.
    /// </summary>
    internal void AddChangeOffset(uint cp, int part)
    {
        changeOffsets.Add(cp);
        changeOffsetValues.Add(part);
    }

    /// <summary>
    /// Builds the style records and the font table from the given node.
    /// </summary>
    /// <param name="text"> </param>
    internal void WriteStyles(IParentNode text)
    {
        // The count is cast to ushort for the style sheet, so the node's style count must fit in
        // 16 bits.
        int count = text.StyleCount();
        StyleSheet.SetStyleCount((ushort)count);
        WordStyleRecord[] records = new WordStyleRecord[count];
        // Base index used in the constructor when the style reports a negative base index.
        ushort defaultBase = 4094;

        for (int i = 0; i < count; i++)
        {
            ListOverrideHandle info = text.GetStyle(i);
            // Stays null for the Empty handle; WriteStyleSheet writes such a slot as two zero
            // bytes, keeping the indexes of later styles.
            WordStyleRecord style = null;

            // Compared by reference with the shared Empty instance, not by value.
            if (!ReferenceEquals(info, ListOverrideHandle.Empty))
            {
                ushort stylebase = (ushort)((info.BaseStyleIndex() > -1) ? info.BaseStyleIndex() : defaultBase);
                style = new WordStyleRecord(info.StyleId(), stylebase, StyleSheet);

                // Base indexes 1 to 9 set both the extended and the key flag; the SetKeyFlag call
                // below then sets the key flag from info.IsKey().
                if (stylebase > 0 && stylebase < 10)
                {
                    style.SetExtendedFlag(true);
                    style.SetKeyFlag(true);
                }
                else if (info.IsExtended())
                {
                    style.SetExtendedFlag(true);
                }

                // The constructor received stylebase, but this call sets the base index to the
                // style's ParentIndex.
                style.SetBaseStyleIndex((ushort)info.ParentIndex());
                style.SetUserIndex((ushort)info.UserIndex());
                style.SetTertiaryFlag(info.IsTertiary());
                style.SetEmphasisFlag(info.IsEmphasis());
                style.SetKeyFlag(info.IsKey());
                style.SetStyleName(info.Name());

                // The linked index is written only when it falls inside the style array, from 0 to
                // count minus 1.
                if (info.LinkedStyleIndex() >= 0 && info.LinkedStyleIndex() < count)
                    style.SetFlagsWord((ushort)info.LinkedStyleIndex());

                // Character styles keep only character formatting, and the paragraph format is
                // cleared.
                if (info.IsCharacterStyle())
                {
                    style.SetStyleType(WordStyleType.CharacterStyle);
                    style.SetCharacterFormat(info.CharacterFormat().RecordGroup);
                    style.SetParagraphFormat(null);
                }
                else if (style.GetStyleType() == WordStyleType.TableStyle && info.TableStyleData() != null)
                {
                    style.SetLinkedIndex(3);
                    style.SetExtraData(new byte[info.TableStyleData().Length]);
                    Buffer.BlockCopy(info.TableStyleData(), 0, style.GetExtraData(), 0, info.TableStyleData().Length);
                }
                else
                {
                    style.SetStyleType(WordStyleType.ParagraphStyle);
                    style.SetParagraphFormat(info.ParagraphFormat().ToRecord());
                    style.SetCharacterFormat(info.CharacterFormat().RecordGroup);
                }
            }

            records[i] = style;
        }

        Styles = records;

        // Slots hold the normal, heading and title style indexes; a slot whose name is null stays
        // 0.
        ushort[] standardStyles = new ushort[3];
        if (normalStyleName != null)
            standardStyles[0] = (ushort)text.GetStyleIndex(normalStyleName);
        if (headingStyleName != null)
            standardStyles[1] = (ushort)text.GetStyleIndex(headingStyleName);
        if (titleStyleName != null)
            standardStyles[2] = (ushort)text.GetStyleIndex(titleStyleName);
        if (listStyleName != null)
            StyleSheet.SetListStyleIndex((ushort)text.GetStyleIndex(listStyleName));

        StyleSheet.SetStandardStyleIndexes(standardStyles);

        // The font table is rebuilt from the node's font names after the styles.
        BuildStringTable(text);
    }

    /// <summary>
    /// Free memory.
    /// </summary>
    internal void ResetState()
    {
        // Array entries are cleared before the array itself is dropped.
        if (styles != null)
        {
            int length = styles.Length;
            for (int i = 0; i < length; i++)
                styles[i] = null;
        }

        // After this the block and most tables are null, so CharacterPositions and StringTable
        // throw and the read and write methods cannot run; the lazy getters create new empty
        // objects.
        fib = null;
        characterPositions = null;
        pieceTable = null;
        stringTable = null;
        listTable = null;
        footnotePlc = null;
        endnotePlc = null;
        oleObjects = null;
        sectionTable = null;
        styleSheet = null;

        styles = null;
        textPositions = null;
        encodings = null;
        propertyTable = null;

        drawings = null;
        shapeTable = null;
        comments = null;
        footnotes = null;
        endnotes = null;
        officeArt = null;
        summaryData = null;
        propertyBlob = null;
        complexProperties = null;

        fileOffsets = null;
        fileOffsetFlags = null;
        extraOffsets = null;
        extraOffsetValues = null;
        changeOffsets = null;
        changeOffsetValues = null;

        drawingGroup = null;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Reads the font table.
    /// </summary>
    /// <param name="stream">Compound document stream.</param>
    /// <param name="doc">Document object.</param>
    private void ReadStringTable(Stream stream, FileInformationBlock doc)
    {
        // A new table replaces any earlier one and is loaded from the font table offset and
        // length.
        stringTable = new FontRecordTable();

        stream.Position = doc.FontTableOffset();
        stringTable.Load(stream, doc.FontTableLength());
    }

    /// <summary>
    /// Gets encoding for specified value.
    /// </summary>
    /// <param name="value">Character position.</param>
    /// <returns>Encoding object.</returns>
    internal Encoding GetEncodingAt(long value)
    {
        // The ranges are closed at both ends, so a value on a shared boundary matches the earlier
        // piece.
        for (int index = 0; index < pieceTable.EntryCount(); index++)
        {
            if (textPositions[index] <= value && value <= textPositions[index + 1])
                return encodings[index];
        }
        // Falls back to the block's text encoding, which ConvertCpToFileOffset last set.
        return fib.TextEncoding();
    }

    /// <summary>
    /// Gets value in document stream for the specified text position.
    /// </summary>
    /// <param name="value">Text position.</param>
    /// <returns>Position in document stream.</returns>
    internal uint FindCharacterOffset(uint value)
    {
        // Returns 0 when no range matches, which cannot be told apart from position 0.
        uint res = 0;
        int max = textPositions.Count - 1;
        for (int index = 0; index < max; index++)
        {
            // Matches a value between the piece's stream start and the next start, both ends
            // included.
            if (value < textPositions[index] || value > textPositions[index + 1])
                continue;

            // The character size is taken from the piece that matched before any move to the next
            // piece.
            uint charSize = (encodings[index] == Encoding.Unicode) ? 2u : 1u;
            // A value equal to the next start is counted in the following piece; the distance is
            // then 0.
            if (value == textPositions[index + 1])
                index++;
            // For a Unicode piece starting at stream position 2048 and cp 0, the value 2058 gives
            // (2058 - 2048) / 2 = 5, so cp 5.
            uint enlarge = (value - textPositions[index]) / charSize;
            res = pieceTable.Offsets()[index] + enlarge;
            break;
        }
        return res;
    }

    /// <summary>
    /// Gets the text position for a document stream value.
    /// </summary>
    /// <param name="value">Document stream value.</param>
    /// <returns>Text position.</returns>
    internal long FindStreamPosition(uint value)
    {
        // Returns 0 when no range matches.
        uint res = 0;
        int max = textPositions.Count - 1;
        for (int index = 0; index < max; index++)
        {
            if (value < textPositions[index] || value > textPositions[index + 1])
                continue;

            uint charSize = (encodings[index] == Encoding.Unicode) ? 2u : 1u;
            if (value == textPositions[index + 1])
                index++;
            // The result is the distance from the piece's cp start, scaled by the character size
            // and added to the piece's stream start.
            uint enlarge = value - pieceTable.Offsets()[index];
            res = enlarge * charSize + textPositions[index];
            break;
        }
        return res;
    }

    /// <summary>
    /// Checks if doc has "subdoc" subdocument of text.
    /// </summary>
    /// <param name="subdoc"> </param>
    /// <returns> </returns>
    internal bool HasSubdocument(WordSubdocument subdoc)
    {
        // Header/footer and any unlisted kind always count as present; the others need a table
        // with at least one item.
        switch (subdoc)
        {
            case WordSubdocument.Footnote:
                return footnotes != null && footnotes.ItemCount() > 0;
            case WordSubdocument.HeaderFooter:
                return true;
            case WordSubdocument.Endnote:
                return endnotes != null && endnotes.ItemCount() > 0;
            case WordSubdocument.Annotation:
                return comments != null && comments.ItemCount() > 0;
            case WordSubdocument.TextBox:
                return shapeTable != null && shapeTable.MainParagraphRecords() != null && shapeTable.MainParagraphRecords().Count > 0;
            case WordSubdocument.HeaderTextBox:
                return shapeTable != null && shapeTable.HeaderParagraphRecords() != null && shapeTable.HeaderParagraphRecords().Count > 0;
            default:
                return true;
        }
    }

    internal bool HasOleObjects()
    {
        if (oleObjects != null)
            return true;
        return false;
    }

    /// <summary>
    /// Builds the font table from the font names of the node.
    /// </summary>
    private void BuildStringTable(IParentNode text)
    {
        // One record is created per font name, in the node's order.
        FontRecordTable table = new FontRecordTable();
        table.SetRecordCount(text.FontNames().Count);
        int count = table.Records().Length;

        for (int i = 0; i < count; i++)
        {
            StringRecord record = new StringRecord();
            string name = text.FontNames()[i];
            // A name listed among the alternate names gets that alternate as its suffix.
            if (text.AlternateFontNames().ContainsKey(name))
                record.Suffix = text.AlternateFontNames()[name];

            record.Text = name;
            // Every record gets the same fixed type, kind, extended and identifier values.
            record.TypeBits = 2;
            record.IsExtended = true;
            record.KindBits = 1;
            record.Identifier = 400;
            table.Records()[i] = record;
        }

        // Assigned through the property setter, which replaces any earlier font table.
        StringTable = table;
    }

    private void WriteStringTable(Stream stream)
    {
        stringTable.WriteTo(stream);
    }

    /// <summary>
    /// Writes the style sheet.
    /// </summary>
    private void WriteStyleSheet(Stream stream)
    {
        // The offset recorded here is what WriteDocumentTables subtracts from the final position
        // to get the style sheet length.
        int position = (int)stream.Position;
        fib.SetStyleSheetOffset(position);
        fib.SetStyleSheetStart(position);

        ushort count = (ushort)styles.Length;
        // The header size is written as a 2-byte prefix before the header itself.
        ushort headerSize = (ushort)styleSheet.ComputeSize();
        WriteUInt16(stream, headerSize);
        // The count is set from the array length just before the header is written.
        styleSheet.SetStyleCount(count);
        styleSheet.WriteTo(stream);

        for (int i = 0; i < styles.Length; i++)
        {
            WordStyleRecord style = styles[i];
            // Null or unnamed styles become a zero-length slot of two zero bytes.
            if (style == null || style.GetStyleName() == null)
            {
                byte[] empty = new byte[2];
                stream.Write(empty, 0, 2);
                continue;
            }

            // Styles with index 0 or 65 get their base index set to 4095 before writing.
            if (style.GetStyleIndex() == 0 || style.GetStyleIndex() == 65)
                style.SetBaseStyleIndex(4095);

            // Each record is preceded by its computed size as a 2-byte value.
            WriteUInt16(stream, (ushort)style.ComputeSize());
            style.WriteTo(stream);
        }
    }

    private int WriteUInt16(Stream stream, ushort value)
    {
        // BitConverter uses the machine's byte order; on little-endian machines the low byte comes
        // first. The return value is always 2.
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
        return bytes.Length;
    }

    /// <summary>
    /// Reads the style sheet and the names of the standard styles.
    /// </summary>
    /// <param name="stream"></param>
    private void ReadStyleSheet(Stream stream)
    {
        // Key for the message lookup used for the fallback names.
        const int key = 15;

        long styleSheetEnd = ReadStyleSheetHeader(stream);
        ReadStyles(stream, styleSheetEnd);

        // The standard style names are taken from the font table records at the indexes the style
        // sheet stores.
        StringRecord[] records = stringTable.Records();
        ushort[] standardStyles = StyleSheet.StandardStyleIndexes();

        // An index at or past the record count leaves the name null, which the fallbacks below
        // then replace.
        if (standardStyles[0] < records.Length)
            normalStyleName = records[standardStyles[0]].Text;
        if (standardStyles[1] < records.Length)
            headingStyleName = records[standardStyles[1]].Text;
        if (standardStyles[2] < records.Length)
            titleStyleName = records[standardStyles[2]].Text;
        if (StyleSheet.ListStyleIndex() < records.Length)
            listStyleName = records[StyleSheet.ListStyleIndex()].Text;

        // Every empty or null name is replaced by the same fallback string.
        if (string.IsNullOrEmpty(normalStyleName))
            normalStyleName = Spire.CompoundFile.Doc.ClipboardData.b("", key);
        if (string.IsNullOrEmpty(headingStyleName))
            headingStyleName = Spire.CompoundFile.Doc.ClipboardData.b("", key);
        if (string.IsNullOrEmpty(titleStyleName))
            titleStyleName = Spire.CompoundFile.Doc.ClipboardData.b("", key);
        if (string.IsNullOrEmpty(listStyleName))
            listStyleName = Spire.CompoundFile.Doc.ClipboardData.b("", key);
    }

    /// <summary>
    /// Reads the style sheet header.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns>End of the style sheet.</returns>
    private long ReadStyleSheetHeader(Stream stream)
    {
        const int key = 16;

        int styleSheetOffset = fib.StyleSheetOffset();
        int cbStshf = fib.StyleSheetLength();
        // A zero or negative style sheet length is rejected before any read.
        if (cbStshf <= 0)
            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", key));

        stream.Position = styleSheetOffset;

        // The header is preceded by its own 2-byte size.
        ushort headerSize = BinaryIoHelper.ReadUInt16(stream);
        styleSheet = new StyleSheetInfo(stream, headerSize);
        // The end is computed from the offset and length in the block, not from what was read.
        return styleSheetOffset + cbStshf;
    }

    /// <summary>
    /// Reads the style records.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="styleSheetEnd"></param>
    private void ReadStyles(Stream stream, long styleSheetEnd)
    {
        // Records are read one after another straight after the header, so the stream must still
        // stand where the header read ended.
        int count = styleSheet.StyleCount();
        WordStyleRecord[] records = new WordStyleRecord[count];
        for (int i = 0; i < count; i++)
        {
            // Each record is preceded by its 2-byte length.
            ushort len = BinaryIoHelper.ReadUInt16(stream);
            records[i] = new WordStyleRecord(stream, len, styleSheet);
        }
        styles = records;
    }

    /// <summary>
    /// Builds the position tables from the collected offsets.
    /// </summary>
    /// <param name="initSortAndUPXArray"></param>
    private void BuildTables(bool initSortAndUPXArray)
    {
        // The table gets one entry per collected offset plus a closing offset set below.
        characterPositions = new SectorIndex();
        characterPositions.SetCount(fileOffsets.Count);
        for (int i = 0; i < fileOffsets.Count; i++)
        {
            characterPositions.GetOffsets()[i] = fileOffsets[i];
            characterPositions.GetEntries()[i].SetPieceIndex(-1);
            // Each flag is scaled by 512 into the entry attributes; flag 1 gives 512, flag 0 gives
            // 0.
            characterPositions.GetEntries()[i].SetAttributes((uint)(512 * fileOffsetFlags[i]));
        }

        // The total text length is the sum of the main text and all subdocument text lengths; it
        // closes both the character positions and the piece table.
        int textLength = fib.MainTextLength() + fib.FootnoteTextLength() + fib.HeaderTextLength() + fib.AnnotationTextLength()
            + fib.EndnoteTextLength() + fib.TextBoxTextLength() + fib.HeaderTextBoxTextLength();
        characterPositions.GetOffsets()[fileOffsets.Count] = textLength;

        // The footnote position table is built from the change offsets, and its closing position
        // is the block's text end.
        footnotePlc = new PositionTable();
        footnotePlc.SetItemCount(changeOffsets.Count);
        for (int i = 0; i < changeOffsets.Count; i++)
        {
            footnotePlc.Positions()[i] = changeOffsets[i];
            Int32Record property = new Int32Record();
            property.SetValue(changeOffsetValues[i]);
            footnotePlc.Values()[i] = property;
        }
        footnotePlc.Positions()[footnotePlc.ItemCount()] = (uint)fib.TextEnd();

        // The endnote position table is built from the extra offsets with the same closing
        // position.
        endnotePlc = new PositionTable();
        endnotePlc.SetItemCount(extraOffsets.Count);
        for (int i = 0; i < extraOffsets.Count; i++)
        {
            endnotePlc.Positions()[i] = extraOffsets[i];
            Int32Record property = new Int32Record();
            property.SetValue(extraOffsetValues[i]);
            endnotePlc.Values()[i] = property;
        }
        endnotePlc.Positions()[endnotePlc.ItemCount()] = (uint)fib.TextEnd();

        // Written documents always use one piece covering cp 0 up to the total text length.
        pieceTable = new EntryTable();
        pieceTable.SetEntryCount(1);
        pieceTable.Offsets()[0] = 0;
        pieceTable.Offsets()[1] = (uint)textLength;

        PieceTableEntry entry = pieceTable.Entries()[0];
        // Both values decode to 2048 in DecodeFileOffset: the second has bit 30 set and 4096 below
        // it, which is halved to 2048.
        if (fib.TextEncoding() == Encoding.Unicode)
            entry.SetFileOffset(2048u);
        else
            entry.SetFileOffset(1073745920u);

        pieceTable.Entries()[0].SetFlag(true);

        // The section table is rebuilt from SectionBreakOffsets only when the flag is set.
        if (initSortAndUPXArray)
        {
            sectionTable = new ContentTable();
            sectionTable.SetSectionOffsets(sectionBreakOffsets);
        }
    }

    /// <summary>
    /// Removes the compression flag from a piece file offset.
    /// </summary>
    /// <param name="cpValue"></param>
    /// <param name="isUnicode"></param>
    /// <returns></returns>
    private uint DecodeFileOffset(uint cpValue, out bool isUnicode)
    {
        // Without bit 30 the offset is returned unchanged and the piece counts as Unicode.
        isUnicode = true;
        if ((cpValue & 0x40000000u) != 0u)
        {
            // Clearing bit 30 and halving gives the byte offset of an 8-bit piece: 1073745920
            // becomes 4096, then 2048.
            cpValue &= 0xBFFFFFFFu;
            cpValue /= 2u;
            isUnicode = false;
        }
        return cpValue;
    }

    /// <summary>
    /// Reads the complex part: property blocks and the piece table.
    /// </summary>
    /// <param name="stream"></param>
    private void ReadComplexTable(Stream stream)
    {
        byte[] complex = null;
        int size = 0;
        long complexEnd;

        WordComplexBlockType complexBlockType;
        const int key = 15;

        int offsetStart = fib.ComplexTableOffset();
        int offsetSize = fib.ComplexTableLength();
        complexEnd = offsetStart + offsetSize;

        stream.Position = offsetStart;
        // Blocks are read back to back until the end given by the complex table offset and length.
        while (stream.Position < complexEnd)
        {
            // Each block starts with a type byte; the -1 that ReadByte returns at stream end
            // becomes an unknown type and reaches the default case.
            complexBlockType = (WordComplexBlockType)stream.ReadByte();

            switch (complexBlockType)
            {
                case WordComplexBlockType.Sprms:
                    {
                        // A property block has a 2-byte length followed by its bytes, and each one
                        // replaces complexProperties.
                        size = ReadUInt16Checked(stream);
                        complex = new byte[size];
                        int readsize = stream.Read(complex, 0, size);

                        if (readsize != size)
                            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", key));

                        complexProperties = new PropertyCollection();
                        complexProperties.WriteRange(complex, 0, size);
                    }
                    break;

                case WordComplexBlockType.PieceTable:
                    {
                        // A piece table block has a 4-byte length, checked to be neither negative
                        // nor beyond the bytes left in the stream.
                        complex = new byte[4];
                        size = stream.Read(complex, 0, 4);
                        if (size != 4)
                            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", key));

                        size = BitConverter.ToInt32(complex, 0);
                        if (size < 0 || size > stream.Length - stream.Position)
                            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", key));

                        complex = new byte[size];
                        if (size != stream.Read(complex, 0, size))
                            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", key));

                        pieceTable = new EntryTable(complex);
                    }
                    break;

                default:
                    // Any other block type stops the read with an exception.
                    throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
            }
        }
    }

    /// <summary>
    /// Reads a 16-bit value.
    /// </summary>
    /// <param name="stream"></param>
    /// <returns></returns>
    private ushort ReadUInt16Checked(Stream stream)
    {
        int bytesRead;
        const int key = 3;

        if (stream == null)
        {
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        byte[] arrWord = new byte[2];
        bytesRead = stream.Read(arrWord, 0, 2);

        // A short read, including end of stream, throws instead of returning a partial value.
        if (bytesRead != 2)
        {
            throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }

        return BitConverter.ToUInt16(arrWord, 0);
    }

    /// <summary>
    /// Writes the embedded object tables.
    /// </summary>
    /// <param name="stream"></param>
    private void WriteOleObjects(Stream stream)
    {
        // Without embedded objects nothing is written and the block's object fields are left as
        // they were.
        if (oleObjects == null)
            return;
        // Header, index and data are written in sequence, each offset being the stream position
        // where its part starts.
        fib.SetOleObjectsOffset((int)stream.Position);
        fib.SetOleObjectsLength(oleObjects.WriteHeader(stream));
        fib.SetOleObjectsIndexOffset((int)stream.Position);
        fib.SetOleObjectsIndexLength(oleObjects.WriteIndex(stream));
        fib.SetOleObjectsDataOffset((int)stream.Position);
        FileInformationBlock objectPositions = fib;
        // The data size plus 2 is added to the existing OleTextLength: 10 with 30 data bytes gives
        // 42.
        objectPositions.SetOleTextLength(objectPositions.OleTextLength() + (2 + oleObjects.WriteData(stream)));
    }

    /// <summary>
    /// Reads the embedded object tables.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="stream"></param>
    private void ReadOleObjects(FileInformationBlock document, Stream stream)
    {
        // Both the length and the offset must be nonzero; otherwise oleObjects stays as it was.
        if ((document.OleObjectsLength() != 0) && (document.OleObjectsOffset() != 0))
        {
            oleObjects = new ListIdProvider(document, stream);
        }
    }

    /// <summary>
    /// Writes the property table.
    /// </summary>
    /// <param name="stream"> </param>
    /// <param name="doc"> </param>
    private void WritePropertyTable(Stream stream, FileInformationBlock doc)
    {
        // The length stored is the byte count WriteTo returns.
        doc.SetPropertyTableOffset((int)stream.Position);
        doc.SetPropertyTableLength(propertyTable.WriteTo(stream));
    }

    /// <summary>
    /// Reads the property table.
    /// </summary>
    /// <param name="doc"> </param>
    /// <param name="stream"> </param>
    private void ReadPropertyTable(FileInformationBlock doc, Stream stream)
    {
        stream.Position = doc.PropertyTableOffset();
        int size = doc.PropertyTableLength();
        // The constructor gets the offset as well as the already positioned stream.
        propertyTable = new ContextSource(stream, doc.PropertyTableOffset(), size);
    }

    /// <summary>
    /// Writes the drawing store.
    /// </summary>
    /// <param name="stream"> </param>
    /// <param name="doc"> </param>
    private void WriteOfficeArt(Stream stream, FileInformationBlock doc)
    {
        if (officeArt == null)
            return;
        // EntryCount indexes the final boundary in Offsets, which BuildTables set to the total
        // text length.
        int pieceIndex = pieceTable.EntryCount();
        int offset = (byte)(pieceTable.Offsets()[pieceIndex] + 1u);
        // The offset passed is derived from that final boundary plus one.
        officeArt.WriteSubdocuments(stream, doc, offset);
    }

    /// <summary>
    /// Reads the drawing store.
    /// </summary>
    /// <param name="doc"> </param>
    /// <param name="stream"> </param>
    private void ReadOfficeArt(FileInformationBlock doc, Stream stream)
    {
        officeArt = new SubdocumentTable(doc, new BinaryReader(stream));
    }

    private void WriteListTable(Stream stream, FileInformationBlock doc)
    {
        // Nothing is written when the list table is absent or empty, so the block's list fields
        // keep their values.
        if (listTable == null)
            return;
        if (listTable.Count == 0)
            return;

        listTable.Save(stream, doc);
        int textboxIndex = pieceTable.EntryCount();
        // The level table receives the final piece boundary plus 2 as its offset.
        int offset = (int)pieceTable.Offsets()[textboxIndex] + 2;
        listLevels.Save(stream, doc, offset);
    }

    /// <summary>
    /// Reads the list tables.
    /// </summary>
    /// <param name="stream"> </param>
    /// <param name="doc"> </param>
    private void ReadListTable(FileInformationBlock doc, Stream stream)
    {
        int lenPlcfspa;
        int offsetPlcfspaDocConst;
        int locationOfTable;
        int offsetPlcfspaHeaderConst;

        stream.Position = doc.ListTableOffset();
        lenPlcfspa = doc.ListTableLength();
        offsetPlcfspaDocConst = doc.ListLevelOffset();
        locationOfTable = doc.ListLevelLength();
        offsetPlcfspaHeaderConst = doc.ListOverrideOffset();

        int optfids = doc.ListOverrideLength();
        // The tables are built only when the list table, level and override lengths are all
        // positive; otherwise listTable stays null.
        if (lenPlcfspa > 0 && locationOfTable > 0 && optfids > 0)
        {
            listTable = new StringTable2(stream, lenPlcfspa);
            listLevels = new ListLevelTable(stream, listTable.DeclaredCount, offsetPlcfspaDocConst, locationOfTable, offsetPlcfspaHeaderConst, optfids);
        }
    }

    /// <summary>
    /// Builds the text positions and the encoding of each piece.
    /// </summary>
    private void BuildEncodingTable()
    {
        // Both lists are cleared first, so calling this again does not add duplicate entries.
        textPositions.Clear();
        encodings.Clear();

        int piCount = pieceTable.EntryCount();
        for (int idx = 0; idx < piCount; idx++)
        {
            bool isUnicode;
            uint cpValue;

            cpValue = this.DecodeFileOffset(pieceTable.Entries()[idx].FileOffset(), out isUnicode);
            textPositions.Add(cpValue);
            // 8-bit pieces use code page 1252 and the rest use UTF-16.
            encodings.Add(isUnicode ? Encoding.Unicode : Encoding.GetEncoding(1252));
        }
        // The closing entry maps the final boundary through ConvertCpToFileOffset, giving
        // textPositions one more entry than there are pieces, as the index+1 lookups need.
        textPositions.Add(ConvertCpToFileOffset(pieceTable.Offsets()[pieceTable.EntryCount()]));
    }

    /// <summary>
    /// Reads the shape tables.
    /// </summary>
    /// <param name="stream"> </param>
    /// <param name="doc"> </param>
    private void ReadShapeTable(FileInformationBlock doc, Stream stream)
    {
        // A shape table is created only when at least one shape length in the block is positive.
        if (HasShapeData(doc))
            shapeTable = new DocumentTableWriter(doc, stream);
    }

    private void ReadComments(FileInformationBlock doc, Stream stream)
    {
        // Either a positive length or a positive offset is enough to read the table.
        if (doc.CommentsLength() > 0 || doc.CommentsOffset() > 0)
            comments = new ResourceTable(stream, doc);
    }

    private void ReadFootnotes(FileInformationBlock doc, Stream stream)
    {
        if (doc.FootnotesLength() > 0 || doc.FootnotesOffset() > 0)
            footnotes = new FootnoteTable(FootnoteType.Footnote, stream, doc);
    }

    private void ReadEndnotes(FileInformationBlock doc, Stream stream)
    {
        if (doc.EndnotesLength() > 0 || doc.EndnotesOffset() > 0)
            endnotes = new FootnoteTable(FootnoteType.Endnote, stream, doc);
    }

    /// <summary>
    /// Writes the shape tables and the drawings.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="doc"> </param>
    private void WriteDrawings(Stream stream, FileInformationBlock doc)
    {
        // The top records for the main document and the header/footer drawings are looked up.
        DrawingContainerRecord normalAppender = drawings.FindTopRecord(ShapeDocType.Main);
        DrawingContainerRecord headerAppender = drawings.FindTopRecord(ShapeDocType.HeaderFooter);

        // With neither present nothing is written and the drawings offset and length are left as
        // they were.
        if (normalAppender == null && headerAppender == null)
            return;

        if (shapeTable != null)
        {
            if (shapeTable.MainTextRecords() != null)
                normalAppender.GroupContainer.GetChildren();

            if (shapeTable.HeaderTextRecords() != null)
                headerAppender.GroupContainer.GetChildren();

            // The shape tables start from the final piece boundary and take the header text length
            // plus 2 as their offset.
            int tableIndex = pieceTable.EntryCount();
            int offset = doc.HeaderTextLength() + 2;
            int startPos = (int)pieceTable.Offsets()[tableIndex];
            shapeTable.WriteDocumentTablesAt(stream, doc, startPos, offset);
        }

        // The drawings are written after the shape tables, at the current stream position.
        doc.SetDrawingsOffset((int)stream.Position);
        doc.SetDrawingsLength((int)drawings.SaveTo(stream));
    }

    private void WriteComments(FileInformationBlock doc, Stream stream)
    {
        if (comments == null)
            return;
        // Writing and recording offsets are left to the comments table.
        comments.Save(stream, doc);
    }

    private void WriteFootnotes(FileInformationBlock document, Stream stream)
    {
        if (footnotes != null)
        {
            // The options come from the property table and are set before each save.
            footnotes.SetOptions(PropertyTable.FootnoteOptions());
            footnotes.Save(stream, document);
        }
    }

    private void WriteEndnotes(FileInformationBlock doc, Stream stream)
    {
        if (endnotes != null)
        {
            // The options come from the property table and are set before each save.
            endnotes.SetOptions(PropertyTable.EndnoteOptions());
            endnotes.Save(stream, doc);
        }
    }

    /// <summary>
    /// Reads the summary data block.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="doc"> </param>
    private void ReadSummaryData(FileInformationBlock doc, Stream stream)
    {
        stream.Position = (doc.SummaryDataOffset());
        // Read even when the length is 0, which gives an empty array that WriteSummaryData will
        // later write with length 0.
        summaryData = new byte[doc.SummaryDataLength()];

        stream.Read(summaryData, 0, summaryData.Length);
    }

    /// <summary>
    /// Writes the summary data block.
    /// </summary>
    /// <param name="doc"> </param>
    /// <param name="stream"></param>
    private void WriteSummaryData(FileInformationBlock doc, Stream stream)
    {
        if (summaryData != null)
        {
            // Nothing is written, and the block is left as it was, when no summary data was read
            // or assigned.
            doc.SetSummaryDataOffset((int)stream.Position);
            stream.Write(summaryData, 0, summaryData.Length);
            doc.SetSummaryDataLength(summaryData.Length);
        }
    }

    private void ReadDrawingGroup(FileInformationBlock document, Stream stream)
    {
        // Always built, even when sectionTable is null, and it takes its spell and grammar states
        // from the property table.
        drawingGroup = new IndexTable(document, stream, sectionTable);
        drawingGroup.SetSpellState(PropertyTable.Settings().SpellState());
        drawingGroup.SetGrammarState(PropertyTable.GrammarState());
    }

    private void WriteDrawingGroup(FileInformationBlock doc, Stream stream)
    {
        // The drawing group does its own writing against the block and stream.
        if (drawingGroup != null)
        {
            drawingGroup.Initialize(doc, stream);
        }
    }

    private bool HasShapeData(FileInformationBlock doc)
    {
        // True when any of the six shape lengths is positive.
        return doc.HeaderShapesLength() > 0
            || doc.AnnotationShapesLength() > 0
            || doc.FieldShapesLength() > 0
            || doc.TextBoxShapesLength() > 0
            || doc.BookmarkShapesLength() > 0
            || doc.MainShapesLength() > 0;
    }

    private void ReadPropertyBlob(FileInformationBlock doc, Stream stream)
    {
        // With a zero length propertyBlob stays null, so WritePropertyBlob skips it.
        if (doc.PropertyBlobLength() > 0)
        {
            stream.Position = doc.PropertyBlobOffset();
            propertyBlob = new byte[doc.PropertyBlobLength()];
            stream.Read(propertyBlob, 0, propertyBlob.Length);
        }
    }

    private void WritePropertyBlob(FileInformationBlock doc, Stream stream)
    {
        // The blob is written back unchanged at the current position, with its array length as the
        // block length.
        if (propertyBlob != null)
        {
            doc.SetPropertyBlobOffset((int)stream.Position);
            stream.Write(propertyBlob, 0, propertyBlob.Length);
            doc.SetPropertyBlobLength(propertyBlob.Length);
        }
    }

    private void ReadCharacterFormatData(FileInformationBlock doc, Stream stream)
    {
        // With a zero length characterFormatData stays null, so WriteCharacterFormatData skips it.
        if (doc.CharacterFormatDataLength() > 0)
        {
            stream.Position = doc.CharacterFormatDataOffset();
            characterFormatData = new byte[doc.CharacterFormatDataLength()];
            stream.Read(characterFormatData, 0, characterFormatData.Length);
        }
    }

    private void WriteCharacterFormatData(FileInformationBlock doc, Stream stream)
    {
        // The data is written back unchanged at the current position, with its array length as the
        // block length.
        if (characterFormatData != null)
        {
            doc.SetCharacterFormatDataOffset((int)stream.Position);
            stream.Write(characterFormatData, 0, characterFormatData.Length);
            doc.SetCharacterFormatDataLength(characterFormatData.Length);
        }
    }
    #endregion

}
