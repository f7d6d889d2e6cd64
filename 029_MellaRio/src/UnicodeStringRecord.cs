/*
 * Builds a payload tagged 4109 that stores a string as UTF-16 little-endian text after a 4-byte
 * header. Byte 2 holds the character count and byte 3 holds 1.
 */
using System;
using MellaRio.Core.Spreadsheet.TranslationTables;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;


internal class UnicodeStringRecord : PacketBase {
	internal UnicodeStringRecord(Session session, string text) {
		Tag(4109);
		kind = session;
		// A null or empty string produces an all-zero 4-byte payload. Longer than 255 characters
		// throws, which keeps the count within byte 2. For example, "ab" gives size 8 and data[2]
		// = 2.
		if (text == null) {
			Size(4);
			data = new byte[4];
		} else {
			if (text == "") {
				Size(4);
				data = new byte[4];
			} else {
				if (text.Length > 255) {
					throw new CriteriaException(StatusCode.InvalidLength, RecordTableEnumerator.b("", 12));
				}
				byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
				Size((short)(4 + bytes.Length));
				data = new byte[Size()];
				data[2] = (byte)text.Length;
				data[3] = 1;
				System.Array.Copy((System.Array)bytes, 0, (System.Array)data, 4, bytes.Length);
			}
		}
	}
}
