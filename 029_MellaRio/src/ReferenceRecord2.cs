/*
 * WriteReference sets both the id and the payload. Without a column it writes record 15 with 5
 * bytes, and with one it writes record 4 with 9 bytes and the column first.
 */
using System;
using System.Collections;

internal class ReferenceRecord2 : BiffRecord
{
	internal ReferenceRecord2()
	{
	}

	internal void WriteReference(bool withColumn, Cell cell, Hashtable indexes)
	{
		int offset = 0;
		if (!withColumn)
		{
			recordId = 15;
			data = new byte[5];
		}
		else
		{
			recordId = 4;
			data = new byte[9];
			Array.Copy(BitConverter.GetBytes(cell.Column()), 0, data, 0, 4);
			offset = 4;
		}
		// The key must be present, since a missing entry unboxes null and throws.
		int value = (int)indexes[cell.ComputeIndex()];
		Array.Copy(BitConverter.GetBytes(value), 0, data, offset, 4);
		offset += 4;
		if (cell.ToBoolean())
		{
			data[offset] = 1;
		}
		else
		{
			data[offset] = 0;
		}
	}
}
