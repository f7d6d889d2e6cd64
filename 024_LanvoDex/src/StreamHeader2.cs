/*
 * Reads four consecutive 32-bit values from a stream into OffsetValue fields, in declaration
 * order.
 */
using System.IO;



internal class StreamHeader2
{
		internal OffsetValue First;
		private OffsetValue second;
		internal OffsetValue Third;
		internal OffsetValue Fourth;

		internal void ReadFrom(System.IO.Stream A_0)
		{
			// Reads little-endian from the current position, and is not disposed, so the stream
			// stays open.
			System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(A_0);
			this.First = OffsetValue.FromUInt32(binaryReader.ReadUInt32());
			this.second = OffsetValue.FromUInt32(binaryReader.ReadUInt32());
			this.Third = OffsetValue.FromUInt32(binaryReader.ReadUInt32());
			this.Fourth = OffsetValue.FromUInt32(binaryReader.ReadUInt32());
		}
}
