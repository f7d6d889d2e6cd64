/*
 * Converts one key binding between a 14-byte binary record and a KeyMapItem. The record holds two
 * reserved 16-bit fields, a context, a key, a combination and a 32-bit argument. The KeyMapItem
 * constructor packs the item's mapping into Combination and Argument, and Expand unpacks them.
 * Macro text is kept apart from the record: packing appends it to a list and stores its index, and
 * Expand looks that index up in a Hashtable keyed by the same integers.
 */
using dc = WelriTec.Documents.Converters.BinaryDoc.User;
using System.Collections;
using System.IO;
internal class KeyMapping
{
	internal int Context;
	internal int Key;
	internal dc.KeyCombination Combination;
	internal int Argument;
	internal KeyMapping(BinaryReader reader)
	{
		// These two fields are read and discarded, and Save writes zeros in their place.
		reader.ReadInt16();
		reader.ReadInt16();
		Context = reader.ReadUInt16();
		Key = reader.ReadUInt16();
		Combination = (dc.KeyCombination)reader.ReadInt16();
		Argument = reader.ReadInt32();
	}
	internal void Save(BinaryWriter writer)
	{
		writer.Write((short)0);
		writer.Write((short)0);
		writer.Write((short)Context);
		writer.Write((short)Key);
		writer.Write((short)(int)Combination);
		writer.Write(Argument);
	}
	internal KeyMapping(KeyMapItem item, ArrayList macros)
	{
		Context = item.Offset;
		int key;
		switch (item.Position)
		{
		// Position 0 is stored as 255 and Expand maps 255 back to 0, so a real Position of 255
		// also comes back as 0.
		case 0:
			key = 255;
			break;
		default:
			key = item.Position;
			break;
		}
		Key = key;
		switch (item.Mapping)
		{
		case WelriTec.Documents.Converters.MapType.FixedCommand:
			Combination = dc.KeyCombination.Cid;
			// The low three bits select the command that Expand reads with Argument & 7, bits 3 to
			// 15 hold the command kind, and the top 16 bits hold the flags. With Flags 2 and
			// CommandKind 5 this gives 131072 + 40 + 1 = 131113, which Expand splits back into 5
			// and 2.
			Argument = (item.Flags << 16) | ((int)item.CommandKind << 3) | 1;
			break;
		case WelriTec.Documents.Converters.MapType.Mask:
			Combination = dc.KeyCombination.Mask;
			break;
		case WelriTec.Documents.Converters.MapType.Macro:
			Combination = dc.KeyCombination.Cid;
			// The index is the list count before Add, so the first macro gets index 0.
			Argument = (macros.Count << 16) | 2;
			macros.Add(item.Text);
			break;
		case WelriTec.Documents.Converters.MapType.AllocatedCommand:
			Combination = dc.KeyCombination.Cid;
			Argument = (item.Count << 16) | 3;
			break;
		case WelriTec.Documents.Converters.MapType.InsertCharacter:
			Combination = dc.KeyCombination.Char;
			Argument = item.Level;
			break;
		case WelriTec.Documents.Converters.MapType.None:
			Combination = dc.KeyCombination.Cid;
			Argument = -1;
			break;
		default:
			throw new System.InvalidOperationException("");
		}
	}
	internal KeyMapItem Expand(Hashtable macros)
	{
		KeyMapItem item = new KeyMapItem();
		item.Offset = Context;
		item.Position = (Key == 255) ? 0 : Key;
		switch (Combination)
		{
		case dc.KeyCombination.Cid:
		{
			dc.Command command = (dc.Command)(Argument & 7);
			switch (command)
			{
			case dc.Command.Fci:
				item.Mapping = WelriTec.Documents.Converters.MapType.FixedCommand;
				item.CommandKind = (WelriTec.Documents.Converters.FixedCommandType)((Argument >> 3) & 8191);
				item.Flags = (Argument >> 16) & 65535;
				break;
			case dc.Command.Macro:
				item.Mapping = WelriTec.Documents.Converters.MapType.Macro;
				// If no entry has this index, the Hashtable returns null and Text becomes null.
				item.Text = (string)macros[(Argument >> 16) & 65535];
				break;
			case dc.Command.Allocated:
				item.Mapping = WelriTec.Documents.Converters.MapType.AllocatedCommand;
				item.Count = (Argument >> 16) & 65535;
				break;
			case dc.Command.Nil:
				item.Mapping = WelriTec.Documents.Converters.MapType.None;
				break;
			default:
				throw new System.InvalidOperationException("");
			}
			break;
		}
		case dc.KeyCombination.Char:
			item.Mapping = WelriTec.Documents.Converters.MapType.InsertCharacter;
			item.Level = Argument;
			break;
		case dc.KeyCombination.Mask:
			item.Mapping = WelriTec.Documents.Converters.MapType.Mask;
			break;
		default:
			throw new System.InvalidOperationException("");
		}
		return item;
	}
}
