/*
 * Reads and writes a fixed array of 18 optional strings after a three-value header (65535, 18, 0),
 * which ReadContent checks first. Each slot is a length in characters followed by that many UTF-16
 * little-endian characters, with length 0 for an empty slot.
 */
using System;
using System.IO;
using System.Text;

internal class NameTable : spr័
{
	#region Key Catalogue

	private string[] clalogueKeys = new string[18];

	internal string[] Names
	{
		get
		{
			return this.clalogueKeys;
		}

		// A replacement array needs at least 18 entries, since both read and write index slots 0
		// to 17.
		set
		{
			this.clalogueKeys = value;
		}
	}

	#endregion

	protected override void WriteContent(BinaryWriter binary)
	{
		sprḔ.ᜀ(binary, 65535);
		sprḔ.ᜀ(binary, 18);
		sprḔ.ᜀ(binary, 0);

		// Slots 6 and 7 are overwritten on every write, so Names changes as a side effect.
		this.clalogueKeys[6] = @"Catalog";
		this.clalogueKeys[7] = @"Pages";
		
		int i;
		for (i = 0; i < 18; i++)
		{
			if (this.clalogueKeys[i] != null)
			{
				sprḔ.ᜀ(binary, this.clalogueKeys[i].Length);
				binary.Write(Encoding.Unicode.GetBytes(this.clalogueKeys[i]));
			}
			else
			{
				sprḔ.ᜀ(binary, 0);
				continue;
			}
		}
	}

	protected override void ReadContent(BinaryReader binary)
	{
		if (sprḔ.ᜁ(binary) != 0xFFFF || sprḔ.ᜁ(binary) != 0x12 || sprḔ.ᜁ(binary) != 0)
		{
			throw new Exception("Exception");
		}

		int index;
		int stringLength = 0;
		byte[] unicode;
		for (index = 0; index < 18; index++)
		{
			stringLength = sprḔ.ᜁ(binary);
			// A zero length leaves the slot holding whatever it held before the read.
			if (stringLength != 0)
			{
				unicode = binary.ReadBytes(stringLength * 2);
				this.clalogueKeys[index] = Encoding.Unicode.GetString(unicode);
			}
		}
	}
}
