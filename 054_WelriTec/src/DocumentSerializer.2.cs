/*
 * Writes a document's key maps, allocated commands, macro names and toolbars to a binary stream as
 * a run of tagged sections between a leading 0xff byte and a trailing 0x40 byte. SerializeDocument
 * stores the document and writer in fields and then calls the section writers in a fixed order.
 * The command and macro-name writers fill a shared name registry and a macro-name list, and later
 * sections write those out. The result is the number of bytes written, or 0 when there is nothing
 * to write.
 */
using System;
using System.IO;
using System.Collections;

internal class DocumentSerializer
{
    public DocumentSerializer()
    {
    }

    /// <summary>
    /// Set by each SerializeDocument call and read by every section writer, so those writers only
    /// work during that call.
    /// </summary>
    private WelriTec.Document document;
    private BinaryWriter writer;
    /// <summary>
    /// Never cleared, so a second SerializeDocument call on the same instance continues numbering
    /// after the names added by the first.
    /// </summary>
    private readonly NameRegistry nameRegistry = new NameRegistry();
    /// <summary>
    /// Upper-cased macro names, added by WriteMacroNames and written out by WriteMacroNameTable;
    /// KeyMapWriter gets a reference to this same list.
    /// </summary>
    private readonly ArrayList macroNames = new ArrayList();
    internal int SerializeDocument(WelriTec.Document document, BinaryWriter writer)
    {
        // Returns 0 and writes nothing only when VbaMacros is null and the toolbar, command and
        // key-map collections are each null or empty.
        if (document.VbaMacros == null &&
        (document.AttachedToolbars == null || document.AttachedToolbars.Length == 0) &&
        (document.AllocatedCommands == null || document.AllocatedCommands.Count == 0) &&
        (document.KeyMaps == null || document.KeyMaps.Count == 0))
            return 0;

        this.document = document;
        this.writer = writer;
        // The start position is kept so the return value can count every byte, including both
        // marker bytes and the toolbar output.
        int num = ((int)writer.BaseStream.Position);
        writer.Write((byte)0xff);
        this.WriteKeyMaps();
        this.WriteAllocatedCommands();
        this.WriteMacroNames();
        // Must follow WriteAllocatedCommands and WriteMacroNames, because those two calls are what
        // fill the registry.
        this.WriteNameRegistry();
        this.WriteMacroNameTable();
        this.WriteToolbars();
        writer.Write((byte)0x40);
        return (((int)writer.BaseStream.Position) - num);
    }

    private void WriteKeyMaps()
    {
        IEnumerator enumerator;
        if (document.KeyMaps == null)
            return;
        if ((document.KeyMaps.Count > 0))
        {
            // The section is a tag byte of 4, then the entry count as an int, then one record per
            // key map.
            writer.Write((byte)4);
            writer.Write(document.KeyMaps.Count);
            enumerator = document.KeyMaps.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    KeyMapEntry keyMap = (KeyMapEntry)enumerator.Current;
                    KeyMapWriter keyMapWriter = new KeyMapWriter(keyMap, macroNames);
                    keyMapWriter.Write(writer);
                }
            }
            finally
            {
                IDisposable disposable = (enumerator as IDisposable);
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }

    private void WriteAllocatedCommands()
    {
        if (document.AllocatedCommands == null)
            return;
        if ((document.AllocatedCommands.Count > 0))
        {
            writer.Write((byte)2);
            writer.Write(document.AllocatedCommands.Count);
            IEnumerator enumerator = document.AllocatedCommands.GetEnumerator();
            AllocatedCommand command;
            CommandRecord record;
            try
            {
                while (enumerator.MoveNext())
                {
                    command = (AllocatedCommand)enumerator.Current;
                    record = new CommandRecord();
                    // A command whose Kind is None is written as an empty record and adds no name
                    // to the registry.
                    record.IsEmpty = (command.Kind == CommandKind.None);
                    if (!record.IsEmpty)
                    {
                        // The index is the registry count taken before the Add. For example, two
                        // named commands get indices 0 and 1, and the first macro name after them
                        // gets 2.
                        record.NameIndex = nameRegistry.GetCount();
                        nameRegistry.Add(command.Name);
                        record.Kind = command.Kind;
                    }
                    record.Write(writer);
                }
            }
            finally
            {
                IDisposable disposable = (enumerator as IDisposable);
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }

    private void WriteMacroNames()
    {
        if (document.VbaMacroNames == null)
            return;
        if (document.VbaMacroNames.Count > 0)
        {
            writer.Write((byte)1);
            writer.Write(document.VbaMacroNames.Count);
            IEnumerator enumerator = document.VbaMacroNames.GetEnumerator();
            string macroName;
            MacroNameRecord macro;
            try
            {
                while (enumerator.MoveNext())
                {
                    macroName = (string)enumerator.Current;
                    macro = new MacroNameRecord();
                    // Each macro is linked to two indices: its position in the upper-cased
                    // macroNames list and its position in the shared name registry.
                    macro.MacroIndex = macroNames.Count;
                    macroNames.Add(macroName.ToUpper());
                    macro.NameIndex = nameRegistry.GetCount();
                    nameRegistry.Add(macroName);
                    macro.Write(writer);
                }
            }
            finally
            {
                IDisposable disposable = (enumerator as IDisposable);
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }

    private void WriteNameRegistry()
    {
        // The 0x10 section is left out entirely when no command or macro added a name.
        if ((nameRegistry.GetCount() == 0))
            return;
        writer.Write((byte)0x10);
        nameRegistry.Write(writer);
    }

    private void WriteMacroNameTable()
    {
        int num = macroNames.Count;
        if ((num != 0))
        {
            writer.Write((byte)0x11);
            // Each entry holds a running ushort index that starts at 0, followed by the name
            // written through StringCodec with a length argument of 255.
            writer.Write((ushort)num);
            int num2 = 0;
            IEnumerator enumerator = macroNames.GetEnumerator();
            string text1;
            try
            {
                while (enumerator.MoveNext())
                {
                    text1 = (string)enumerator.Current;
                    writer.Write((ushort)num2++);
                    StringCodec.WriteString(text1, 255, writer, true, true);
                }
            }
            finally
            {
                IDisposable disposable = (enumerator as IDisposable);
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }

    private void WriteToolbars()
    {
        ToolbarSerializer toolbarSerializer = new ToolbarSerializer();
        // The current stream position is passed to the toolbar serializer. When it returns null,
        // nothing is appended.
        byte[] buff = toolbarSerializer.Serialize(document.AttachedToolbars, (int)writer.BaseStream.Position);
        if (buff == null)
            return;
        writer.Write(buff);
    }
} // DocumentSerializer
