using System.Data;
using System.Reflection;

[DefaultMember("Item")]
internal partial class DataRowReader : INamedCollection
{
	internal string[] ColumnNameArray;

	internal DataTable Table;

	private DataRow currentRow;

	private int position = -1;

	public DataRowReader(DataTable table)
	{
		Table = table;
		ColumnNameArray = new string[table.Columns.Count];
		int num = 0;
		while (num < table.Columns.Count)
		{
			ColumnNameArray[num] = table.Columns[num].ColumnName;
			num++;
		}
	}

	public string[] __n5feceb66ffc86f38d952786c()
	{
		return ColumnNameArray;
	}

	public int Count()
	{
		return Table.Rows.Count;
	}

	public void Reset()
	{
		position = -1;
		currentRow = null;
	}

	public object __n5feceb66ffc86f38d952786c(int index)
	{
		return currentRow[index];
	}

	public object __n5feceb66ffc86f38d952786c(string name)
	{
		return currentRow[name];
	}

	public bool __n4e07408562bedb8b60ce05c1()
	{
		position++;
		if (position < Table.Rows.Count)
		{
			currentRow = Table.Rows[position];
			return true;
		}
		return false;
	}
}
