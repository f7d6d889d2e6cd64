/*
 * Keeps footnote or endnote data as two parallel tables: a position table of note descriptors, and
 * a reference table whose consecutive positions bound each note's range. The reading constructor
 * loads both tables from FIB slots chosen by note type. WriteNoteRanges writes them back and
 * stores their new offsets and lengths in those same slots. GetNoteRange joins entry i of the
 * position table with entries i and i+1 of the reference table.
 */
using System;
using System.Collections.Generic;

internal class NoteTable
{
    private readonly WelriTec.FootnoteType noteType;
    private readonly NotePositionTable positionTable;
    private readonly NoteReferenceTable referenceTable;

    internal NoteTable(WelriTec.FootnoteType type)
    {
        noteType = type;
        positionTable = new NotePositionTable();
        referenceTable = new NoteReferenceTable();
    }

    internal NoteTable(WelriTec.FootnoteType type, FileInformationBlock fib, System.IO.BinaryReader reader)
    :this(type)
    {
        bool isFootnote = type == WelriTec.FootnoteType.Footnote;
        // Footnotes read from slots 2 and 3, and every other type reads from slots 46 and 47,
        // matching the slots WriteNoteRanges fills.
        positionTable.Read(reader, isFootnote ? fib.Clx.Slot2 : fib.Clx.Slot46);
        referenceTable.Read(reader, isFootnote ? fib.Clx.Slot3 : fib.Clx.Slot47);
    }

    internal void WriteNoteRanges(FileInformationBlock fib, System.IO.BinaryWriter writer)
    {
        // Each section starts at the stream position taken just before its table is written, so
        // the reference table's section follows the position table's directly.
        int position = (int)writer.BaseStream.Position;
        int length = positionTable.Write(writer);
        DataSection refSection = new DataSection(position, length);
        position = (int)writer.BaseStream.Position;
        length = referenceTable.Write(writer);
        DataSection textSection = new DataSection(position, length);
        switch (noteType)
        {
            case WelriTec.FootnoteType.Footnote:
                fib.Clx.Slot2 = refSection;
                fib.Clx.Slot3 = textSection;
                return;
            case WelriTec.FootnoteType.Endnote:
                fib.Clx.Slot46 = refSection;
                fib.Clx.Slot47 = textSection;
                return;
        }

        // This line is reached only for a type other than Footnote or Endnote, after both tables
        // have already been written to the stream.
        throw new System.InvalidOperationException();
    }

    internal FlaggedIntRange GetNoteRange(int position)
    {
        // A negative index means no note entry exists at this position, so null is returned.
        int index = positionTable.IndexOf(position);
        if (index < 0)
        {
            return null;
        }

        // For index 2, the range runs from reference position 2 to reference position 3, and the
        // flag comes from descriptor 2.
        return new FlaggedIntRange(referenceTable.GetPosition(index), referenceTable.GetPosition(index + 1), positionTable.GetDescriptor(index).AutoNumbered);
    }

    internal void SetNoteFlag(int position, bool autoNumbered)
    {
        NoteDescriptor descriptor = new NoteDescriptor();
        descriptor.AutoNumbered = autoNumbered;
        positionTable.SetEntry(position, descriptor);
    }

    internal void ClearReference(int position)
    {
        referenceTable.SetEntry(position, null);
    }

    internal void RemoveReference(int position)
    {
        referenceTable.Remove(position);
    }

    /// <summary>
    /// Any type other than Footnote maps to Endnote.
    /// </summary>
    internal static WelriTec.Documents.Converters.BinaryDoc.SubDocumentType ToSubDocumentType(WelriTec.FootnoteType type)
    {
        if (type != WelriTec.FootnoteType.Footnote)
        {
            return WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Endnote;
        }

        return WelriTec.Documents.Converters.BinaryDoc.SubDocumentType.Footnote;
    }

    internal WelriTec.FootnoteType NoteType
    {
        get
        {
            return noteType;
        }
    }

    internal NotePositionTable PositionTable
    {
        get
        {
            return positionTable;
        }
    }

    internal NoteReferenceTable ReferenceTable
    {
        get
        {
            return referenceTable;
        }
    }
}
