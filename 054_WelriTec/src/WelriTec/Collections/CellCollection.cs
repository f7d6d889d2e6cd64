namespace WelriTec.Collections
{
	/// <summary>
	/// The cells of a table row.
	/// </summary>
	public class CellCollection : DocumentObjectCollection
	{
		internal CellCollection(TableRow owner)
			: base(owner.Document, owner)
		{
		}

		public new TableCell this[int index]
		{
			get { return (TableCell)base[index]; }
		}

		public int Add(TableCell cell)
		{
			return base.Add(cell);
		}

		public int IndexOf(TableCell cell)
		{
			return base.IndexOf(cell);
		}
	}
}
