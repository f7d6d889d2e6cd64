/*
 * Writes image headers and row data straight into an OutputWriter2, so GetStream, Build and Flush
 * have nothing of their own to do.
 */
using System.IO;

internal class ContentWriter3: IBuilder {
	private OutputWriter2 writer;

	internal ContentWriter3(OutputWriter2 writer) {
		this.writer = writer;
	}

	public Stream GetStream() {
		return null;
	}

	/// <summary>
	/// Fields go out in order: width, height, the constant 8, format, component count.
	/// </summary>
	public void Add(ImageHeader header) {
		writer.WriteUInt16(header.GetWidth());
		writer.Write(header.GetHeight());
		writer.Write((byte)8);
		writer.WriteUInt16((byte)header.GetFormat());
		writer.Write(header.GetComponents());
	}

	public void Build() {
	}

	public void WriteData(byte[] data) {
		// The segment takes its bounds from the writer's current offset, row length and row count.
		BufferSegment segment = new BufferSegment(data, writer.GetOffset(), writer.GetRowLength(), writer.GetRowCount());
		writer.Write(segment);
	}

	public void Flush() {
	}
}
