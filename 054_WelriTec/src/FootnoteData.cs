/*
 * Loads and saves one note collection, footnotes or endnotes, as a pair of tables: a position
 * table and a text table, whose locations are kept in the document's object index. The reading
 * constructor takes the table locations from the index, and Save writes both tables back to back
 * and stores the new locations there, with the pair of index fields chosen by the note type.
 * GetReference combines entries from both tables into one record, and the other methods edit
 * single entries by index.
 */
using System;
using System.IO;
using WelriTec;

/// <summary>
/// Represents a footnote or endnote collection in a document
/// </summary>
internal class FootnoteData
{
    #region Constructors
    internal FootnoteData(FootnoteType type)
    {
        this.kind = type;
        this.positionTable = new PositionMap();
        this.textTable = new TextMap();
    }


    /// <summary>
    /// Any type other than Footnote reads from the oev and oew locations, so it is treated as an
    /// endnote here.
    /// </summary>
    internal FootnoteData(FootnoteType type, FileInfoBlock doc, BinaryReader reader) : this(type)
    {
        bool isText = (type == FootnoteType.Footnote);
        this.positionTable.dmu(reader, isText ? doc.ObjectIndex.odd : doc.ObjectIndex.oev);
        this.textTable.dmu(reader, isText ? doc.ObjectIndex.ode : doc.ObjectIndex.oew);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Position table bytes come first and text table bytes follow at once; each locator records
    /// the stream position before the write plus the length the write returns.
    /// </summary>
    internal void Save(FileInfoBlock doc, BinaryWriter writer)
    {
        int offset, length;

        offset = (int)writer.BaseStream.Position;
        length = this.positionTable.dmt(writer);
        SettingsLocator a = new SettingsLocator(offset, length);

        offset = (int)writer.BaseStream.Position;
        length = this.textTable.dmt(writer);
        SettingsLocator b = new SettingsLocator(offset, length);

        switch (this.kind)
        {
            case FootnoteType.Footnote:
                doc.ObjectIndex.odd = a;
                doc.ObjectIndex.ode = b;
                break;
            case FootnoteType.Endnote:
                doc.ObjectIndex.oev = a;
                doc.ObjectIndex.oew = b;
                break;
            // The tables have already been written to the stream when this throws, but the index
            // fields are left unchanged.
            default:
                throw new InvalidOperationException();
        }
    }

    internal FootnoteRecord GetReference(int index)
    {
        // A negative result from the position table lookup means the index is not present, so the
        // method returns null instead of building a record.
        int foundIndex = this.positionTable.dmd(index);

        //Invalid Index?
        if (foundIndex < 0)
            return null;

        // The record takes two neighboring text table entries, the found index and the next one,
        // plus the flag of the position entry at the found index.
        return new FootnoteRecord(textTable.dmo(foundIndex),
                textTable.dmo(foundIndex + 1),
                positionTable.adqo(foundIndex).adqq);
    }

    internal void SetFlag(int index, bool isCharacterPosition)
    {
        FlagEntry a = new FlagEntry();
        a.adqq = isCharacterPosition;
        this.positionTable.dmi(index, a);
    }

    internal void ClearText(int index)
    {
        // Stores null at the index rather than removing it, so later entries keep their indexes,
        // unlike RemoveText.
        this.textTable.dmi(index, null);
    }

    internal void RemoveText(int index)
    {
        this.textTable.dmk(index);
    }

    internal static AnchorKind GetNoteKind(FootnoteType foot)
    {
        switch (foot)
        {
            // Every type other than Footnote maps to Endnote.
            case FootnoteType.Footnote:
                return AnchorKind.Footnote;
            default:
                return AnchorKind.Endnote;
        }
    }
    #endregion

    #region Properties
    internal FootnoteType GetKind() { return this.kind; }
    internal PositionMap GetPositionTable() { return this.positionTable; }
    internal TextMap GetTextTable() { return this.textTable; }
    #endregion

    #region Fields
    private readonly FootnoteType kind;
    private readonly PositionMap positionTable;
    private readonly TextMap textTable;
    #endregion
}
