// Written from its callers (Allocator.WriteTo(IDataReader, ...), SheetRangeWriter.WriteCellRange): the record source
// over a data reader, beside DataRowReader (DataTable) and DataRowCursor (DataView). The count is the caller's (-1:
// unknown, the writer then reads until Read returns false).
using System;
using System.Data;

internal class DataReaderRecordSource : INamedCollection
{
	internal IDataReader Reader;

	private int count;

	private string[] names;

	internal DataReaderRecordSource(IDataReader reader, int count)
	{
		Reader = reader;
		this.count = count;
		names = new string[reader.FieldCount];
		for (int i = 0; i < names.Length; i++)
		{
			names[i] = reader.GetName(i);
		}
	}

	public string[] GetNames()
	{
		return names;
	}

	public int Count()
	{
		return count;
	}

	// A data reader reads forward only.
	public void Reset()
	{
		throw new NotSupportedException();
	}

	public object GetValue(int index)
	{
		return Reader.GetValue(index);
	}

	public object GetValue(string name)
	{
		return Reader[name];
	}

	public bool Read()
	{
		return Reader.Read();
	}
}
