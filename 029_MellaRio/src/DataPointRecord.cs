/*
 * Fills a fixed 28-byte payload, tagged 4171, from a SpreadsheetShape in place: the style sets
 * bytes 0 and 1, and offset, two flag bytes, spacing and ratio follow.
 */
using System;
using MellaRio.Core.Spreadsheet.TranslationTables;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;


internal class DataPointRecord : PacketBase {
	internal DataPointRecord() {
		Tag((short)4171);
		Size(28);
		data = new byte[28];
	}
	internal void WriteDataPoint(SpreadsheetShape shape) {
		// Byte 1 defaults to 1. Only MovingAverage (Depth) and Polynomial (Level) replace it, and
		// the byte cast keeps just the low eight bits. Linear and Polynomial never write byte 0,
		// which stays 0 on a fresh instance.
		data[1] = 1;
		DataType2 style = shape.Style();
		switch (style) {
		case DataType2.Exponential:
			data[0] = 1;
			break;
		case DataType2.Linear:
			break;
		case DataType2.Logarithmic:
			data[0] = 2;
			break;
		case DataType2.MovingAverage:
			data[0] = 4;
			data[1] = (byte)shape.Depth();
			break;
		case DataType2.Polynomial:
			data[1] = (byte)shape.Level();
			break;
		case DataType2.Power:
			data[0] = 3;
			break;
		}
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)shape.Offset()), 0, (System.Array)data, 2, 8);
		// With no offset, bytes 2 to 5 and 8 to 9 become 255 and byte 7 becomes 1, overwriting the
		// double written above; byte 6 keeps its copied value.
		if (!shape.HasOffset()) {
			var index = 2;
			while(index < 6){
				data[index] = 255;
				index++;
			}
			data[7] = 1;
			data[8] = 255;
			data[9] = 255;
		}
		if (shape.IsDrawn()) {
			data[10] = 1;
		}
		if (shape.IsVisible()) {
			data[11] = 1;
		}
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)shape.Spacing()), 0, (System.Array)data, 12, 8);
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)shape.Ratio()), 0, (System.Array)data, 20, 8);
	}
}
