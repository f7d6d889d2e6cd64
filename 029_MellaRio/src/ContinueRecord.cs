/*
 * Packs rows of ints as 2-byte values into a record tagged 181. SplitIntoChunks fills the record's
 * own data first and splits the rest into PacketChunk payloads at 8224-byte boundaries. WriteTo
 * writes the record and then each chunk in order, so SplitIntoChunks has to run before WriteTo.
 */
using System;
using System.Collections;

internal class ContinueRecord : PacketBase
{
	private ArrayList chunks;

	internal ContinueRecord()
	{
		Tag(181);
	}

	internal void SplitIntoChunks(ArrayList rows)
	{
		// Cleared so that a repeated call writes no chunks left over from an earlier one.
		chunks = null;
		if (rows == null || rows.Count == 0)
		{
			// Null or empty input still yields an 8-byte all-zero payload.
			Size(8);
			data = new byte[Size()];
			return;
		}
		int[] firstRow = (int[])rows[0];
		int rowSize = firstRow.Length * 2;
		// Every row is taken to be as wide as the first. For example, 4 values give a rowSize of
		// 8, which fits 1028 rows per 8224-byte piece with remainder 0.
		int rowsPerChunk = 8224 / rowSize;
		int remainder = 8224 % rowSize;
		int offset = 0;
		if (rowsPerChunk >= rows.Count)
		{
			Size((short)(rowSize * rows.Count));
			data = new byte[Size()];
			foreach (int[] row in rows)
			{
				WriteValues(row, data, offset);
				offset += rowSize;
			}
			return;
		}
		chunks = new ArrayList();
		if (remainder == 0)
		{
			byte[] buffer = null;
			for (int index = 0; index < rows.Count; index++)
			{
				if (index == 0)
				{
					Size((short)(rowsPerChunk * rowSize));
					data = new byte[Size()];
					buffer = data;
				}
				else if (index % rowsPerChunk == 0)
				{
					PacketChunk chunk = new PacketChunk();
					int left = rows.Count - index;
					// The final chunk holds only the rows that are left.
					int count = (left > rowsPerChunk) ? rowsPerChunk : left;
					buffer = new byte[count * rowSize];
					chunk.SetPayload(buffer);
					chunks.Add(chunk);
					offset = 0;
				}
				WriteValues((int[])rows[index], buffer, offset);
				offset += rowSize;
			}
			return;
		}
		byte[] current = null;
		int written = 0;
		for (int index = 0; index < rows.Count; index++, written++)
		{
			if (index == 0)
			{
				Size(8224);
				data = new byte[Size()];
				current = data;
			}
			else if (written == rowsPerChunk)
			{
				int[] row = (int[])rows[index];
				int position = 0;
				// Here a row straddles the boundary. For example, rowSize 6 leaves remainder 4, so
				// two values end this piece and the row's last value starts the next.
				for (; position < remainder / 2; position++)
				{
					Array.Copy(BitConverter.GetBytes((ushort)row[position]), 0, current, offset, 2);
					offset += 2;
				}
				PacketChunk chunk = new PacketChunk();
				int carried = rowSize - remainder;
				// This becomes 0 after the loop increment, so the split row is not counted in the
				// new piece. Its carried bytes reduce that piece's capacity instead.
				written = -1;
				rowsPerChunk = (8224 - carried) / rowSize;
				remainder = (8224 - carried) % rowSize;
				int rest = rows.Count - index - 1;
				current = new byte[(rest > rowsPerChunk) ? 8224 : (rest * rowSize + carried)];
				chunk.SetPayload(current);
				chunks.Add(chunk);
				offset = 0;
				for (; position < row.Length; position++)
				{
					Array.Copy(BitConverter.GetBytes((ushort)row[position]), 0, current, offset, 2);
					offset += 2;
				}
				continue;
			}
			WriteValues((int[])rows[index], current, offset);
			offset += rowSize;
		}
	}

	internal static void WriteValues(int[] values, byte[] buffer, int offset)
	{
		int num;
		for (num = 0; num < values.Length; num++)
		{
			// Zeros are skipped because freshly allocated buffers already hold zeros.
			if (values[num] == 0)
			{
				offset += 2;
				continue;
			}
			byte[] array = BitConverter.GetBytes((ushort)values[num]);
			for (int i = 0; i < 2; i++)
			{
				buffer[offset] = array[i];
				offset++;
			}
		}
	}

	internal override void WriteTo(BinaryStreamWriter writer)
	{
		base.WriteTo(writer);
		if (chunks == null)
		{
			return;
		}
		foreach (PacketChunk item in chunks)
		{
			item.WriteTo(writer);
		}
	}
}
