/*
 * Writes a reference to a cell. The record ID and length depend on withColumn, and the middle
 * value is looked up in a table keyed by the cell's computed index.
 */
using System;
using System.Collections;

internal class SheetReferenceRecord : BiffRecord
{
	internal SheetReferenceRecord()
	{
	}

	/// <summary>
	/// The record ID is set only here, so this must run before the record is used. A key missing
	/// from indexes unboxes null and throws NullReferenceException.
	/// </summary>
	internal void WriteReferenceData(bool withColumn, Cell cell, Hashtable indexes)
	{
		int index = 0;
		int num2 = 0;
		if (!withColumn)
		{
			this.recordId = 0x12;
			this.data = new byte[8];
		}
		else
		{
			this.recordId = 7;
			this.data = new byte[12];
			Array.Copy(BitConverter.GetBytes(cell.Column()), 0, this.data, 0, 4);
			index = 4;
		}
		num2 = (int) indexes[cell.ComputeIndex()];
		Array.Copy(BitConverter.GetBytes(num2), 0, this.data, index, 4);
		index += 4;
		Array.Copy(BitConverter.GetBytes(cell.ErrorCode()), 0, this.data, index, 4);
	}
}
