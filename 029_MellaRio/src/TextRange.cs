/*
 * Holds a start/end pair and stores it as two Int32 values, start first, matching the order the
 * BinaryReader constructor reads them.
 */
using System.IO;

internal class TextRange {
	internal int RangeStart;
	internal int RangeEnd;

	internal TextRange(int start, int end) {
		RangeStart = start;
		RangeEnd = end;
	}

	internal TextRange(BinaryReader reader) {
		RangeStart = reader.ReadInt32();
		RangeEnd = reader.ReadInt32();
	}

	internal void Save(BinaryWriter writer) {
		writer.Write(RangeStart);
		writer.Write(RangeEnd);
	}
}
