/*
 * Converts one key binding between a 14-byte binary record and an sprἷ entry. Command bindings
 * pack a kind code into the low 3 bits of Value (1 fixed, 2 macro, 3 allocated) and a number into
 * bits 16 and up, which BuildEntry unpacks by Value & 7. Macro names are kept outside the record:
 * the constructor appends each name to a list and stores its position.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec.Documents.Converters;
using WelriTec.Documents.Converters.BinaryDoc.User;

internal class KeyBinding
{
	internal int Flags;

	internal int Index;

	internal KeyCombination Combination;

	internal int Value;

	internal KeyBinding(BinaryReader reader)
	{
		// Two leading 16-bit fields are skipped here, and Serialize writes them as zeros.
		reader.ReadInt16();
		reader.ReadInt16();
		Flags = reader.ReadUInt16();
		Index = reader.ReadUInt16();
		Combination = (KeyCombination)reader.ReadInt16();
		Value = reader.ReadInt32();
	}

	internal void Serialize(BinaryWriter writer)
	{
		writer.Write((short)0);
		writer.Write((short)0);
		writer.Write((short)Flags);
		writer.Write((short)Index);
		writer.Write((short)Combination);
		writer.Write(Value);
	}

	internal KeyBinding(sprἷ entry, ArrayList macros)
	{
		Flags = entry.ᜂ;
		// Index 0 becomes 255 here, and 255 becomes 0 again in BuildEntry.
		Index = (entry.ᜃ == 0) ? 255 : entry.ᜃ;
		switch (entry.ᜄ)
		{
		case MapType.FixedCommand:
			Combination = KeyCombination.Cid;
			// For example, ᜇ 5 and ᜆ 10 give 5<<16 | 80 | 1 = 327761; BuildEntry then recovers 10
			// from bits 3 to 15 and 5 from bits 16 up.
			Value = entry.ᜇ << 16 | (int)entry.ᜆ << 3 | 1;
			return;
		case MapType.Mask:
			Combination = KeyCombination.Mask;
			return;
		case MapType.Macro:
			Combination = KeyCombination.Cid;
			Value = macros.Count << 16 | 2;
			macros.Add(entry.ᜈ);
			return;
		case MapType.AllocatedCommand:
			Combination = KeyCombination.Cid;
			Value = entry.ᜅ << 16 | 3;
			return;
		case MapType.InsertCharacter:
			Combination = KeyCombination.Char;
			Value = entry.ᜉ;
			return;
		case MapType.None:
			Combination = KeyCombination.Cid;
			Value = -1;
			return;
		}
		throw new InvalidOperationException();
	}

	internal sprἷ BuildEntry(Hashtable macros)
	{
		sprἷ obj = new sprἷ();
		obj.ᜂ = Flags;
		obj.ᜃ = ((Index != 255) ? Index : 0);
		switch (Combination)
		{
		case KeyCombination.Cid:
			switch ((Command)(Value & 7))
			{
			case Command.Fci:
				obj.ᜄ = MapType.FixedCommand;
				obj.ᜆ = (FixedCommandType)(Value >> 3 & 0x1FFF);
				obj.ᜇ = ((Value >> 16) & 0xFFFF);
				break;
			case Command.Macro:
				obj.ᜄ = MapType.Macro;
				// The table must map the packed position, as a boxed int, to the macro name.
				obj.ᜈ = (string)macros[(Value >> 16) & 0xFFFF];
				break;
			case Command.Allocated:
				obj.ᜄ = MapType.AllocatedCommand;
				obj.ᜅ = ((Value >> 16) & 0xFFFF);
				break;
			case Command.Nil:
				obj.ᜄ = MapType.None;
				break;
			default:
				throw new InvalidOperationException();
			}
			break;
		case KeyCombination.Char:
			obj.ᜄ = MapType.InsertCharacter;
			obj.ᜉ = Value;
			break;
		case KeyCombination.Mask:
			obj.ᜄ = MapType.Mask;
			break;
		default:
			throw new InvalidOperationException();
		}
		return obj;
	}
}
