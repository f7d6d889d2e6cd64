/*
 * Converts one key binding between a fixed 14-byte binary record and a KeyMapping object. The
 * reader constructor and Write handle the binary side, while the KeyMapping constructor and
 * ToRecord translate in each direction, packing the mapping details into Argument. Macro names are
 * not kept in the record: the KeyMapping constructor appends each name to a shared list and stores
 * its index in Argument's high 16 bits, and ToRecord resolves that index through a table the
 * caller supplies.
 */
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.BinaryDoc.User;
using System;
using System.Collections;
using System.IO;

internal class KeyBinding
{
    internal int Context;
    internal int Key;
    internal KeyCombination Kind;
    internal int Argument;

    internal KeyBinding(BinaryReader reader)
    {
        // The two leading 16-bit values are read and discarded; Write emits zeros in their place,
        // so they do not survive a round trip.
        reader.ReadInt16();
        reader.ReadInt16();
        // Context and Key are read unsigned, so they hold 0 to 65535; Write truncates them back to
        // 16 bits.
        this.Context = reader.ReadUInt16();
        this.Key = reader.ReadUInt16();
        this.Kind = (KeyCombination) reader.ReadInt16();
        this.Argument = reader.ReadInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write((short) 0);
        writer.Write((short) 0);
        writer.Write((short) this.Context);
        writer.Write((short) this.Key);
        writer.Write((short) ((int) this.Kind));
        writer.Write(this.Argument);
    }

    internal KeyBinding(KeyMapping mapping, ArrayList macroNames)
    {
        this.Context = mapping.Context;
        if (mapping.Key == 0)
        {
            // A zero key is stored as 0xff, and ToRecord turns 0xff back into 0.
            this.Key = 0xff;
        }
        else
        {
            this.Key = mapping.Key;
        }
        switch (mapping.Mapping)
        {
            case WelriTec.Documents.Converters.MapType.FixedCommand:
                this.Kind = KeyCombination.Cid;
                // Packs the argument into the high 16 bits, the command into bits 3 to 15 and a
                // tag of 1 into the low three bits; for example, argument 2 and command 5 give (2
                // << 16) | (5 << 3) | 1 = 131113.
                this.Argument = (((int) mapping.FixedCommandArgument) << 0x10) | (((int) mapping.FixedCommand) << 3) | 1;
                return;

            case WelriTec.Documents.Converters.MapType.Mask:
                this.Kind = KeyCombination.Mask;
                return;

            case WelriTec.Documents.Converters.MapType.Macro:
                this.Kind = KeyCombination.Cid;
                // The index is taken from Count before the name is added, so it equals the name's
                // position in macroNames.
                this.Argument = (macroNames.Count << 0x10) | 2;
                macroNames.Add(mapping.MacroName);
                return;

            case WelriTec.Documents.Converters.MapType.AllocatedCommand:
                this.Kind = KeyCombination.Cid;
                this.Argument = (((int) mapping.AllocatedCommandIndex) << 0x10) | 3;
                return;

            case WelriTec.Documents.Converters.MapType.InsertCharacter:
                this.Kind = KeyCombination.Char;
                this.Argument = (int) mapping.Character;
                return;

            case WelriTec.Documents.Converters.MapType.None:
                this.Kind = KeyCombination.Cid;
                // -1 sets every bit, including the low three that ToRecord reads as the command.
                this.Argument = -1;
                return;
        }
        throw new InvalidOperationException("");
    }

    internal KeyMapping ToRecord(Hashtable macroNames)
    {
        KeyMapping record = new KeyMapping();
        record.Context = this.Context;
        KeyCombination combination = this.Kind;
        // The low three bits are the tag written by the KeyMapping constructor; they are only used
        // for Cid bindings.
        Command command = (Command) (this.Argument & 7);
        switch (this.Key)
        {
            case 0xff:
                record.Key = 0;
                break;

            default:
                record.Key = this.Key;
                break;
        }
        switch (combination)
        {
            case KeyCombination.Cid:
                switch (command)
                {
                    case Command.Fci:
                        record.Mapping = WelriTec.Documents.Converters.MapType.FixedCommand;
                        record.FixedCommand = (FixedCommandType) ((this.Argument >> 3) & 0x1fff);
                        // Masking with 0xffff undoes sign extension from the shift, so a negative
                        // Argument still yields 0 to 65535.
                        record.FixedCommandArgument = (this.Argument >> 0x10) & 0xffff;
                        return record;

                    case Command.Macro:
                        record.Mapping = WelriTec.Documents.Converters.MapType.Macro;
                        record.MacroName = (string) macroNames[(this.Argument >> 0x10) & 0xffff];
                        return record;

                    case Command.Allocated:
                        record.Mapping = WelriTec.Documents.Converters.MapType.AllocatedCommand;
                        record.AllocatedCommandIndex = (this.Argument >> 0x10) & 0xffff;
                        return record;

                    case Command.Nil:
                        record.Mapping = WelriTec.Documents.Converters.MapType.None;
                        return record;
                }
                throw new InvalidOperationException("");

            case KeyCombination.Char:
                record.Mapping = WelriTec.Documents.Converters.MapType.InsertCharacter;
                record.Character = (char) this.Argument;
                return record;

            case KeyCombination.Mask:
                record.Mapping = WelriTec.Documents.Converters.MapType.Mask;
                return record;
        }
        throw new InvalidOperationException("");
    }
}
