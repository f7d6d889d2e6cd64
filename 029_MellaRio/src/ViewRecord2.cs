/*
 * Each Write method replaces the payload with a new 12-byte array, so only the last call survives.
 * Bytes 0 and 1 repeat the tag 2131 (0x0853) in little-endian order.
 */
using System;
using MellaRio.Core.Spreadsheet.TranslationTables;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;


internal class ViewRecord2 : PacketBase {
	internal ViewRecord2() {
		Tag(2131);
	}
	internal void WriteBounds(int first, int second, int third, int fourth) {
		Size(12);
		data = new byte[Size()];
		data[0] = 83;
		data[1] = 8;
		// Each value is cast to ushort, so 70000 is stored as 4464.
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)first), 0, (System.Array)data, 4, 2);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)second), 0, (System.Array)data, 6, 2);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)third), 0, (System.Array)data, 8, 2);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((ushort)fourth), 0, (System.Array)data, 10, 2);
	}
	internal void WriteSelection(int value) {
		Size(12);
		data = new byte[Size()];
		data[0] = 83;
		data[1] = 8;
		// Only the low byte of value is kept, so 300 becomes 44. WriteState produces exactly the
		// same bytes.
		data[4] = (byte)value;
	}
	internal void WriteState(int value) {
		Size(12);
		data = new byte[Size()];
		data[0] = 83;
		data[1] = 8;
		data[4] = (byte)value;
	}
}
