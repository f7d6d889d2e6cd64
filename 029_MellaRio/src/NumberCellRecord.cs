/*
 * Builds a 14-byte record, tagged 515, holding a cell's position, format index and double value.
 */
using System;
using MellaRio.Core.Spreadsheet.TranslationTables;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;


internal class NumberCellRecord : PacketBase {
	internal NumberCellRecord() {
		Tag((short)515);
		Size(14);
	}
	internal void WriteNumberCell(ushort row, ushort column, ushort formatIndex, double value) {
		// Each call allocates a new array, so nothing from an earlier call carries over. The
		// layout is row at bytes 0–1, column at 2–3, format at 4–5 and value at 6–13.
		data = new byte[14];
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), (System.Array)data, 2);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(column), 0, (System.Array)data, 2, 2);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(formatIndex), 0, (System.Array)data, 4, 2);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(value), 0, (System.Array)data, 6, 8);
	}
}
