/*
 * Presents byte rows either directly or through an index table, without copying them; with a
 * table, row 2 at offset 5 resolves to rows[rowIndices[7]], and the offset is ignored when the
 * table is null.
 */
using System.Reflection;

[DefaultMember("Item")]
internal class ChunkedBytes
{
	private byte[][] rows;
	private int[] rowIndices;
	private int offset;

	public ChunkedBytes() {
	}

	public ChunkedBytes(byte[][] rows, int[] rowIndices, int offset) {
		Initialize(rows, rowIndices, offset);
	}

	public void Initialize(byte[][] rows, int[] rowIndices, int offset) {
		this.rows = rows;
		this.rowIndices = rowIndices;
		this.offset = offset;
	}

	public byte[] GetRow(int index) {
		if (rowIndices == null) {
			return rows[index];
		}
		return rows[rowIndices[index + offset]];
	}
}
