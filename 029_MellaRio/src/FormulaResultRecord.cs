/*
 * Builds a record tagged 6 whose payload is a 20-byte cell header followed by the given formula
 * bytes. WriteCellValue then puts the row, the column, the format index, the flags and a cached
 * result into that header. A result is stored either as an 8-byte double at bytes 6 to 13, or as a
 * type marker in byte 6 with bytes 12 and 13 set to 255.
 */
using System;
using MellaRio.Core.Spreadsheet.TranslationTables;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;


internal class FormulaResultRecord : PacketBase {
	internal FormulaResultRecord(byte[] formula) {
		Tag(6);
		// The size is cast to short, so the formula length must stay below 32748 for the size to
		// remain positive.
		Size((short)(20 + formula.Length));
		data = new byte[Size()];
		data[19] = 255;
		System.Array.Copy((System.Array)formula, 0, (System.Array)data, 20, formula.Length);
	}
	internal void WriteCellValue(ushort row, byte column, ushort formatIndex, object value, bool isShared, byte flags, bool use1904) {
		// The two-argument Array.Copy fills bytes 0 and 1 with the row. Byte 3 is never written,
		// so the column only ever takes the single byte 2.
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(row), (System.Array)data, 2);
		data[2] = column;
		System.Array.Copy((System.Array)System.BitConverter.GetBytes(formatIndex), 0, (System.Array)data, 4, 2);
		// The flags are OR'd in, so bits set by an earlier call on the same instance, including
		// the shared bit 8, stay set.
		data[14] |= flags;
		if (isShared) {
			data[14] |= 8;
		}
		if (value == null) {
			data[6] = 3;
			data[12] = 255;
			data[13] = 255;
			return;
		}
		System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
		if (typeCode == System.TypeCode.Boolean) {
			data[6] = 1;
			data[8] = (byte)((bool)value ? 1 : 0);
			data[12] = 255;
			data[13] = 255;
			return;
		}
		// An Int32 is widened to a double, so 5 is stored as the same eight bytes as 5.0. A bool
		// true gives byte 6 = 1 and byte 8 = 1.
		if (typeCode == System.TypeCode.Int32) {
			System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)(int)value), 0, (System.Array)data, 6, 8);
			return;
		}
		switch (typeCode) {
		case System.TypeCode.Double:
			System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)value), 0, (System.Array)data, 6, 8);
			return;
		case System.TypeCode.DateTime:
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(FormatDetector.ToSerialDate((System.DateTime)value, use1904)), 0, (System.Array)data, 6, 8);
			return;
		case System.TypeCode.String:
			data[6] = 0;
			data[12] = 255;
			data[13] = 255;
			string text = (string)value;
			// The string table is built on the first string result and cached in the static
			// LookupTables.LookupTable116, so every later call reuses it. A string not found in
			// the table keeps the plain marker set above: byte 6 = 0 and bytes 12 and 13 = 255.
			if (LookupTables.LookupTable116 == null) {
				System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(8);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 0);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 1);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 2);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 3);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 4);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 5);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 6);
				table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18), 7);
				LookupTables.LookupTable116 = table;
			}
			int index;
			if (!LookupTables.LookupTable116.TryGetValue(text, out index)) {
				return;
			}
			// Indexes 0 to 6 set marker 2 with a code in byte 8. Index 7 sets marker 3, the same
			// marker that a null value writes.
			switch (index) {
			case 0:
				data[6] = 2;
				data[8] = 7;
				break;
			case 1:
				data[6] = 2;
				data[8] = 42;
				break;
			case 2:
				data[6] = 2;
				data[8] = 29;
				break;
			case 3:
				data[6] = 2;
				data[8] = 0;
				break;
			case 4:
				data[6] = 2;
				data[8] = 36;
				break;
			case 5:
				data[6] = 2;
				data[8] = 23;
				break;
			case 6:
				data[6] = 2;
				data[8] = 15;
				break;
			case 7:
				data[6] = 3;
				break;
			}
			return;
		}
		// Any type not handled above, such as Int64 or Single, writes nothing into bytes 6 to 13.
		if (value is RecordKey) {
			data[6] = 0;
			data[12] = 255;
			data[13] = 255;
		}
	}
}
