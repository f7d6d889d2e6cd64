/// <summary>
/// Holds a position in the list reached through owner.Scanner.Book.rob.jvf().rgy(). Locate stores
/// adrw's result for a format, and Next returns adrv at that index, or null when the index is -1 or
/// not below Count.
/// </summary>
internal class SheetCursor
{
	private WorkbookItems owner;

	internal byte State;

	internal int index;

	internal RecordFlags2 flags;

	internal SheetCursor(WorkbookItems items)
	{
		State = 1;
		index = -1;
		flags = new RecordFlags2();
		owner = items;
	}

	internal void Locate(CellFormat7 format)
	{
		index = owner.Scanner.Book.rob.jvf().rgy().adrw(format);
	}

	internal CellFormat7 Next()
	{
		if (index != -1)
		{
			if (index < owner.Scanner.Book.rob.jvf().rgy().Count)
			{
				return owner.Scanner.Book.rob.jvf().rgy().adrv(index);
			}
			return null;
		}
		return null;
	}
}
