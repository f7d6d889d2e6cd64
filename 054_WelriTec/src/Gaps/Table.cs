using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
	/// <summary>
	/// A table: its rows and the format of the whole table.
	/// </summary>
	public class Table : DocumentContainer
	{
		private RowFormat m_tableFormat;

		public Table(Document doc)
			: base(doc)
		{
		}

		public override DocumentObjectType DocumentObjectType
		{
			get { return DocumentObjectType.Table; }
		}

		public RowCollection Rows
		{
			get { return (RowCollection)ChildObjects; }
		}

		protected override DocumentObjectCollection CreateChildObjects()
		{
			return new RowCollection(this);
		}

		/// <summary>
		/// The format of the table; the rows inherit unset values from it.
		/// </summary>
		public RowFormat TableFormat
		{
			get
			{
				if (m_tableFormat == null)
				{
					m_tableFormat = new RowFormat(Document);
					m_tableFormat.SetOwner(this);
				}
				return m_tableFormat;
			}
		}

		public TableRow FirstRow
		{
			get { return Rows.Count > 0 ? Rows[0] : null; }
		}

		public TableRow LastRow
		{
			get { return Rows.Count > 0 ? Rows[Rows.Count - 1] : null; }
		}

		/// <summary>
		/// True when the table stands inside a table cell.
		/// </summary>
		public bool IsInCell
		{
			get { return Owner is TableCell; }
		}

		public Body OwnerTextBody
		{
			get { return Owner as Body; }
		}

		/// <summary>
		/// Appends a row with as many cells as the last row has (one if the table is empty).
		/// </summary>
		public TableRow AddRow()
		{
			int cellCount = LastRow != null ? LastRow.Cells.Count : 1;
			TableRow row = new TableRow(Document);
			Rows.Add(row);
			for (int i = 0; i < cellCount; i++)
			{
				row.AddCell();
			}
			return row;
		}

		/// <summary>
		/// Replaces the rows by <paramref name="rowsNum" /> rows of <paramref name="columnsNum" /> empty cells.
		/// </summary>
		public void ResetCells(int rowsNum, int columnsNum)
		{
			Rows.Clear();
			for (int i = 0; i < rowsNum; i++)
			{
				TableRow row = new TableRow(Document);
				Rows.Add(row);
				for (int j = 0; j < columnsNum; j++)
				{
					row.AddCell();
				}
			}
		}

		protected override object CloneImpl()
		{
			Table clone = (Table)base.CloneImpl();
			clone.m_tableFormat = null;
			if (m_tableFormat != null)
			{
				m_tableFormat.CopyPropertiesTo(clone.TableFormat);
			}
			return clone;
		}
	}
}
