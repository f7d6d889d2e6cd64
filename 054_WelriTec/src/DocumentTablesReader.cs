/*
 * Reads a length-bounded block of typed tables from a binary stream and turns it into command,
 * key-map and toolbar settings on a Document. The block must begin with a 255 byte. After that,
 * each byte names a table type, and the matching Read method consumes that table's data from the
 * shared reader. The Read methods only buffer raw entries into instance lists and the macro name
 * table; once the block end is reached, the Apply methods convert those buffers into the
 * document's collections. The lists are created once per instance and never cleared, so a second
 * call on the same instance adds to the entries from the first.
 */
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;
using WelriTec.Documents.Converters.BinaryDoc.User;

internal class DocumentTablesReader
{
    private BinaryReader currentReader;

    private Document currentDocument;

    internal void ReadDocumentTables(BinaryReader reader, int length, Document document)
    {
        // An empty block leaves the document and all fields untouched.
        if (length == 0)
        {
            return;
        }
        currentReader = reader;
        currentDocument = document;
        // The start is taken before the marker byte, so the marker counts toward length; for
        // example, a block at position 100 with length 40 is read while the position is below 140.
        int start = (int)reader.BaseStream.Position;
        int marker = reader.ReadByte();
        // Without the marker the method returns after consuming that one byte, and nothing is
        // applied to the document.
        if (marker != 255)
        {
            return;
        }
        int end = start + length;
        while (reader.BaseStream.Position < end)
        {
            // A byte that matches no case is simply consumed, and the next byte is read as a new
            // type.
            TcgType tcgType = (TcgType)reader.ReadByte();
            switch (tcgType)
            {
                case TcgType.PlfMcd:
                    ReadMacroCommands();
                    break;
                case TcgType.PlfAcd:
                    ReadAllocatedCommandEntries();
                    break;
                case TcgType.PlfKme:
                case TcgType.PlfKme2:
                    ReadKeyMapEntries();
                    break;
                case TcgType.TcgSttbf:
                    ReadCommandStrings();
                    break;
                case TcgType.MacroNames:
                    ReadMacroNames();
                    break;
                case TcgType.CTBWRAPPER:
                    ReadAttachedToolbars();
                    break;
                default:
                    break;
            }
        }
        // Conversion runs only after the whole block is read, so key maps can use names from a
        // macro name table that appears later in the block than the key map entries.
        ApplyVbaMacroNames();
        ApplyAllocatedCommands();
        ApplyKeyMaps();
    }

    private void ReadMacroCommands()
    {
        int count = currentReader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            macroCommands.Add(new WindowRecord(currentReader));
        }
    }

    private void ReadAllocatedCommandEntries()
    {
        int count = currentReader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            allocatedCommandEntries.Add(new AllocatedCommandEntry(currentReader));
        }
    }

    private void ReadKeyMapEntries()
    {
        int count = currentReader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            keyMapEntries.Add(new KeyMapEntry(currentReader));
        }
    }

    private void ReadCommandStrings()
    {
        // The decoder reads from the current position with int.MaxValue as its limit; the same
        // stringDecoder instance is queried later by ApplyVbaMacroNames and
        // ApplyAllocatedCommands.
        stringDecoder.yrt(currentReader, (int)currentReader.BaseStream.Position, int.MaxValue);
    }

    private void ReadMacroNames()
    {
        // This table's count is a 16-bit unsigned value, while the other tables use a 32-bit
        // count.
        int count = currentReader.ReadUInt16();
        for (int i = 0; i < count; i++)
        {
            ReadMacroName();
        }
    }

    private void ReadMacroName()
    {
        int key = currentReader.ReadUInt16();
        string value = BitFieldHelper.oqu(currentReader, true, true);
        // A repeated key overwrites the earlier name.
        macroNameTable[key] = value;
    }

    private void ReadAttachedToolbars()
    {
        // Steps back over the type byte so the toolbar reader starts at that byte; a second
        // toolbar table replaces the first.
        currentReader.BaseStream.Position -= 1L;
        AttachedToolbarsReader toolbarsReader = new AttachedToolbarsReader();
        currentDocument.AttachedToolbars = toolbarsReader.wmh(currentReader);
    }

    private void ApplyVbaMacroNames()
    {
        // With no macro commands, the document's existing VbaMacroNames is left as it is; the
        // other two Apply methods follow the same rule.
        if (macroCommands.Count == 0)
        {
            return;
        }
        currentDocument.VbaMacroNames = new ArrayList();
        foreach (WindowRecord record in macroCommands)
        {
            currentDocument.VbaMacroNames.Add(stringDecoder.yrt(record.SecondaryValue));
        }
    }

    private void ApplyAllocatedCommands()
    {
        if (allocatedCommandEntries.Count == 0)
        {
            return;
        }
        currentDocument.AllocatedCommands = new ArrayList();
        foreach (AllocatedCommandEntry entry in allocatedCommandEntries)
        {
            AllocatedCommand command;
            // An entry with aenw set still adds an empty AllocatedCommand, so the output list has
            // one item per entry, in the same order.
            if (!entry.aenw)
            {
                command = new AllocatedCommand(entry.aenv, stringDecoder.yru(entry.aenu));
            }
            else
            {
                command = new AllocatedCommand();
            }
            currentDocument.AllocatedCommands.Add(command);
        }
    }

    private void ApplyKeyMaps()
    {
        if (keyMapEntries.Count == 0)
        {
            return;
        }
        currentDocument.KeyMaps = new ArrayList();
        foreach (KeyMapEntry entry in keyMapEntries)
        {
            // Each entry builds its KeyMap with the macro name table collected during reading.
            KeyMap keyMap = entry.acux(macroNameTable);
            currentDocument.KeyMaps.Add(keyMap);
        }
    }

    /// <summary>
    /// Buffers filled by the Read methods and consumed by the Apply methods.
    /// </summary>
    private readonly ArrayList keyMapEntries = new ArrayList();

    private readonly ArrayList macroCommands = new ArrayList();

    private readonly ArrayList allocatedCommandEntries = new ArrayList();

    private readonly StringDecoder stringDecoder = new StringDecoder();

    /// <summary>
    /// Maps a 16-bit key to a macro name; keys stay in the table across calls.
    /// </summary>
    private readonly Hashtable macroNameTable = new Hashtable();
}
