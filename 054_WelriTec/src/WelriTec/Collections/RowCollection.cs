namespace WelriTec.Collections
{
	/// <summary>
	/// The rows of a table.
	/// </summary>
	public class RowCollection : DocumentObjectCollection
	{
		internal RowCollection(Table owner)
			: base(owner.Document, owner)
		{
		}

		public new TableRow this[int index]
		{
			get { return (TableRow)base[index]; }
		}

		public int Add(TableRow row)
		{
			return base.Add(row);
		}

		public int IndexOf(TableRow row)
		{
			return base.IndexOf(row);
		}
	}
}
