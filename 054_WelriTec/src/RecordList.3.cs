using System.IO;
using System.Collections;

/// <summary>
/// List of records.
/// </summary>
internal class RecordList : IRecordList
{
	#region Fields
	
	private readonly ArrayList records = new ArrayList();

	#endregion

	#region IRecordList
	Record IRecordList.__n5feceb66ffc86f38d952786c(int index)
	{
		if (this.records.Count == 0) 
		{
			return null;
		}
		return (Record)this.records[(index > this.records.Count ? this.records.Count : index) - 1];
	}

	int IRecordList.__n5feceb66ffc86f38d952786c(Record element)
	{
		this.records.Add(element);
		return this.records.Count;
	}
	#endregion

    /// <summary>
    /// Serializes by the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="officeDrawingDataLength">Length of the office drawing data.</param>
	internal void WriteRecords(BinaryWriter writer, int officeDrawingDataLength)
	{
		foreach (object file in this.records)
		{
			Record element = (Record)file;
			element.pay = (uint)officeDrawingDataLength;
			element.hng(writer);
		}
	}
}
