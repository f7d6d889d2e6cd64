using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet;


// Built under the name ContinuePacket: the CONTINUE packet of the sheet writers (SheetContext, CacheWriter); the name
// ContinueRecord2 stays with ContinueRecord2.2.cs, the CONTINUE record that the drawing text records read.
internal class ContinuePacket : PacketBase {
	internal ContinuePacket() {
		Tag(77);
	}
	internal void SetData(byte[] value) {
		data = value;
	}
	internal override void WriteTo(BinaryStreamWriter writer) {
		byte[] header = new byte[6];
		header[0] = 77;
		if (data.Length + 2 <= 8224) {
			System.Array.Copy((System.Array)System.BitConverter.GetBytes(data.Length + 2), 0, (System.Array)header, 2, 2);
			writer.Write(header);
			writer.Write(data);
			return;
		}
		System.Array.Copy((System.Array)System.BitConverter.GetBytes((short)8224), 0, (System.Array)header, 2, 2);
		writer.Write(header);
		writer.Write(data, 8222);
		int offset = 8222;
		header = new byte[4];
		header[0] = 60;
		while (offset < data.Length) {
			int remaining = data.Length - offset;
			if (remaining <= 8224) {
				System.Array.Copy((System.Array)System.BitConverter.GetBytes(remaining), 0, (System.Array)header, 2, 2);
				writer.Write(header);
				writer.Write(data, offset, remaining);
				offset += remaining;
				return;
			}
			System.Array.Copy((System.Array)System.BitConverter.GetBytes((short)8224), 0, (System.Array)header, 2, 2);
			writer.Write(header);
			writer.Write(data, offset, 8224);
			offset += 8224;
		}
	}
}
