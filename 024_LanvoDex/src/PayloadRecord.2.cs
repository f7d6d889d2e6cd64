/*
 * Handles a record made of a fixed header followed by a payload. Read rejects the stream unless it
 * matches the CreateDefault key, then reads the header and the payload. Write always rebuilds the
 * header from CreateDefault before writing it and the payload.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class PayloadRecord : RecordBase {
	public static KeyCollection2 CreateDefault() {
		KeyCollection2 key = new KeyCollection2();
		key.SetAltShort((short) 0);
		key.SetShort(0);
		key.SetInt(0xf010);
		key.SetLong(4L);
		return key;
	}
	protected override void Read(BinaryReader reader) {
		if (!KeyCollection2.MatchesStream(CreateDefault(), reader)) {
			throw new Exception(PdfNamedAction.b("߈䞊乌!喎䔐䦒䪔", 18));
		}
		header.__n5feceb66ffc86f38d952786c(reader);
		payload = BinaryHelper.iqi(reader);
	}
	protected override void Write(BinaryWriter writer) {
		header = CreateDefault().BuildKey();
		header.__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.iqh(writer, payload);
	}
	public PayloadRecord() {
		// Read fills this buffer in place, so it must exist before Read runs.
		header = new ByteBuffer6();
	}
}
