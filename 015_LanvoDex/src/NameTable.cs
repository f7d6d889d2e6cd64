/*
 * Reads and writes 18 optional UTF-16 strings after a fixed header of 65535, 18 and 0. Each slot
 * is a 16-bit character count followed by its characters.
 */
using System;
using System.Xml;
using System.Text;
using System.IO;

internal partial class NameTable : RecordBase2 {

	[System.Runtime.CompilerServices.SpecialName]
	internal string[] Names() {
		return nameTable; }

	[System.Runtime.CompilerServices.SpecialName]
	internal void Names(string[] names) {
		nameTable = names; }
	protected override void ReadContent(System.IO.BinaryReader reader) {
		int stringKey = 19;
		// Any other header value throws before a slot is read.
		if (ByteUtils.ReadUInt16(reader) != 65535) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
		if (ByteUtils.ReadUInt16(reader) != 18) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
		if (ByteUtils.ReadUInt16(reader) != 0) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
		for (int index = 0; index < 18; index++) {
			int length = ByteUtils.ReadUInt16(reader);
			// A count of 0 leaves the slot as it was, so an empty string that was written is read
			// back as null.
			if (length != 0) {
				byte[] data = reader.ReadBytes(length * 2);
				nameTable[index] = System.Text.Encoding.Unicode.GetString(data);
			}
		}
	}
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		int stringKey = 12;
		ByteUtils.WriteUInt16(writer, 65535);
		ByteUtils.WriteUInt16(writer, 18);
		ByteUtils.WriteUInt16(writer, 0);
		// Overwrites slots 6 and 7 in nameTable itself, so Names() shows the new values
		// afterwards.
		nameTable[6] = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
		nameTable[7] = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
		for (int index = 0; index < 18; index++) {
			if (nameTable[index] == null) {
				ByteUtils.WriteUInt16(writer, 0);
				continue;
			}
			// The count is in characters, two bytes each in UTF-16, matching length * 2 on
			// reading. An array set through Names needs at least 18 slots here.
			ByteUtils.WriteUInt16(writer, nameTable[index].Length);
			writer.Write(System.Text.Encoding.Unicode.GetBytes(nameTable[index]));
		}
	}
	
	public NameTable() {
		nameTable = new string[18];
	}
}
