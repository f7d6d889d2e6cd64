/*
 * Wraps one EntryList behind a leading marker byte of 1, which reading requires and writing emits.
 */
using System;
using System.IO;

internal partial class EntryTableRecord : RecordBase2 {
	
	public EntryTableRecord() {
		table = new EntryList();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EntryList Table() {
		return table;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Table(EntryList value) {
		table = value;
	}
	protected override void ReadCore(System.IO.BinaryReader reader) {
		int stringKey = 3;
		// Any marker other than 1 throws before the table is read.
		if (1 != reader.ReadByte()) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
		Table().__n5feceb66ffc86f38d952786c(reader);
	}
	protected override void WriteCore(System.IO.BinaryWriter writer) {
		int stringKey = 17;
		
		// A null table throws before anything is written.
		if (Table() == null) {
		    throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		}
		
		writer.Write((byte)(1));
		Table().__n353767b239099863e13ca954(writer);
	}

	public bool TryReadMarker(System.IO.BinaryReader reader) {
		if (1 != reader.ReadByte()) {
			// On a mismatch the byte is pushed back so the stream is where it was; on a match it
			// stays consumed.
			reader.BaseStream.Position -= 1;
			return (false);
		}
		return (true);
	}
}
