/*
 * Reads and writes a fixed-layout binary record made of an int index, a uint key, nine 16-bit
 * slots, a flag byte and a version byte. Write emits the fields in the same order that Read
 * consumes them.
 */
using System;
using System.IO;

class PageSetFile : RecordBase {
	int index;
	uint key;
	short[] slots;
	bool isSingle, hasExtra, isFinal;
	byte version;
	PageEntry[] entries;

	public PageEntry[] Entries {
		get { return entries; }
	}
	public int Index {
		get { return index; }
		set { index = value; }
	}
	public uint Key {
		get { return key; }
		set { key = value; }
	}
	public short[] Slots {
		get { return slots; }
		set { slots = value; }
	}
	public bool IsSingle {
		get { return isSingle; }
		set { isSingle = value; }
	}
	public bool IsFinal {
		get { return isFinal; }
		set { isFinal = value; }
	}

	protected override void Read(BinaryReader A_0) {
		index = A_0.ReadInt32();
		key = A_0.ReadUInt32();
		// Read always loads nine slots, but Write emits whatever array Slots holds, so a different
		// length changes the record size.
		slots = new short[9];
		for (int i = 0; i < slots.Length; i++) {
			slots[i] = A_0.ReadInt16();
		}
		// Only bits 0x01, 0x04 and 0x10 are kept; for example, 0x15 sets all three, and any other
		// bits are lost on write.
		byte flags = A_0.ReadByte();
		isSingle = (flags & 0x01) == 0x01;
		// The single flag sizes entries at one instead of nine; Read leaves every element null.
		if (isSingle) {
			entries = new PageEntry[1];
		} else {
			entries = new PageEntry[9];
		}
		hasExtra = (flags & 0x04) == 0x04;
		isFinal = (flags & 0x10) == 0x10;
		version = A_0.ReadByte();
	}
	protected override void Write(BinaryWriter A_0) {
		A_0.Write(index);
		A_0.Write(key);
		foreach (short value in slots) {
			A_0.Write(value);
		}
		A_0.Write((byte)((isSingle ? 0x01 : 0x00) | (hasExtra ? 0x04 : 0x00) | (isFinal ? 0x10 : 0x00)));
		A_0.Write(version);
	}
}
