/*
 * Converts key bindings between a fixed binary record and KeyMap objects. A record holds two
 * 16-bit words that are skipped on read and written as zero. These are followed by 16-bit code,
 * index and combination values and a 32-bit data word. From a KeyMap, the binding's target is
 * packed into Data: a command kind in the low three bits and an argument in the upper 16 bits.
 * Macro names are appended to a shared list, and each name's position becomes its argument.
 * ToKeyMap unpacks the same layout and looks macro names up by that number in a Hashtable.
 */
using System;
using System.Collections;
using System.IO;

using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.BinaryDoc.User;

internal class KeyMapEntry
{
    internal int Code;
    internal int Index;
    internal KeyCombination Combination;
    internal int Data;

    internal KeyMapEntry(BinaryReader reader)
    {
        reader.ReadInt16();
        reader.ReadInt16();

        // Code and Index are read unsigned (0 to 65535); Write casts them to short, which writes
        // the same 16 bits back.
        this.Code = reader.ReadUInt16();
        this.Index = reader.ReadUInt16();
        this.Combination = (KeyCombination)reader.ReadInt16();
        this.Data = reader.ReadInt32();
    }

    internal void Write(BinaryWriter writer)
    {
        writer.Write((short)0);
        writer.Write((short)0);
        writer.Write((short)this.Code);
        writer.Write((short)this.Index);
        writer.Write((short)this.Combination);
        writer.Write(this.Data);
    }

    /// <summary>
    /// Each Macro binding appends to macros, so one list must be shared by all entries, in order,
    /// for the stored numbers to match positions.
    /// </summary>
    internal KeyMapEntry(KeyMap map, ArrayList macros)
    {
        Code = map.ᜂ;
        // An index of 0 is stored as 255, and ToKeyMap turns 255 back into 0.
        Index = map.ᜃ == 0 ? 255 : map.ᜃ;

        switch (map.ᜄ)
        {
            case MapType.FixedCommand:
                Combination = KeyCombination.Cid;
                // Example: ᜇ = 2 and ᜆ = 5 give 131072 | 40 | Fci; ToKeyMap recovers ᜆ only below
                // 8192 and ᜇ only below 65536.
                Data = map.ᜇ << 16 | (int)map.ᜆ << 3 | (int)Command.Fci;
                break;
            case MapType.Mask:
                Combination = KeyCombination.Mask;
                // Data stays at its default of 0 for masks.
                break;
            case MapType.Macro:
                Combination = KeyCombination.Cid;
                // The number is the list size before adding, so the third macro gets 2 << 16 |
                // Macro.
                Data = macros.Count << 16 | (int)Command.Macro;
                macros.Add(map.ᜈ);
                break;
            case MapType.AllocatedCommand:
                Combination = KeyCombination.Cid;
                Data = map.ᜅ << 16 | (int)Command.Allocated;
                break;
            case MapType.InsertCharacter:
                Combination = KeyCombination.Char;
                Data = map.ᜉ;
                break;
            case MapType.None:
                Combination = KeyCombination.Cid;
                // -1 sets every bit, so its low three bits read back as 7.
                Data = -1;
                break;
            default:
                throw new InvalidOperationException();
        }
    }

    internal KeyMap ToKeyMap(Hashtable macros)
    {
        KeyMap result = new KeyMap();
        result.ᜂ = Code;
        result.ᜃ = Index == 255 ? 0 : Index;

        switch (Combination)
        {
            case KeyCombination.Cid:
                // The low three bits choose the command kind, and any value not listed throws.
                switch ((Command)(Data & 7))
                {
                    case Command.Fci:
                        result.ᜄ = MapType.FixedCommand;
                        // Bits 3 to 15 hold ᜆ and bits 16 to 31 hold ᜇ, the reverse of the
                        // constructor's packing.
                        result.ᜆ = (FixedCommandType)((Data >> 3) & 0x1fff);
                        result.ᜇ = (Data >> 16) & 0xffff;
                        break;
                    case Command.Macro:
                        result.ᜄ = MapType.Macro;
                        // The number is used as a boxed int key; if that key is missing, ᜈ becomes
                        // null.
                        result.ᜈ = (string)macros[(Data >> 16) & 0xffff];
                        break;
                    case Command.Allocated:
                        result.ᜄ = MapType.AllocatedCommand;
                        result.ᜅ = (Data >> 16) & 0xffff;
                        break;
                    case Command.Nil:
                        result.ᜄ = MapType.None;
                        break;
                    default:
                        throw new InvalidOperationException();
                }
                break;
            case KeyCombination.Char:
                result.ᜄ = MapType.InsertCharacter;
                result.ᜉ = Data;
                break;
            case KeyCombination.Mask:
                result.ᜄ = MapType.Mask;
                break;
            default:
                throw new InvalidOperationException();
        }

        return result;
    }
}
