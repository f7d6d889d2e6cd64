/*
 * Table element whose child objects are its rows and whose column list is kept separately, with a
 * shortcut to the first row's format.
 */
using System;

using WelriTec;

[Serializable]
internal class Table3 : ElementBase2
{
	private ColumnCollection2 columns = new ColumnCollection2();

	public Table3()
	{
	}

	public RowFormat2 FirstRowFormat
	{
		get
		{
			// Returns null when the table has no rows; otherwise the first child is assumed to be
			// a Row, since the cast uses as and its result is used without a check.
			if (ChildObjects.Count > 0)
			{
				return (ChildObjects.GetItem(0) as Row).RowFormat;
			}
			return null;
		}
	}

	public ColumnCollection2 Columns
	{
		get
		{
			return columns;
		}
		set
		{
			columns = value;
		}
	}

	public override string ToString()
	{
		return "Table(Rows:" + ChildObjects.Count + " Columns:" + columns.Count + ")";
	}
}
