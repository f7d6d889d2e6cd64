// Base of the export components (no folder holds it), written over the writers from their callers:
// the writers take it as their owner and read Culture, DataSource and the typed columns. It walks
// the rows of a DataTable and hands each row to the component's writer.
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;

namespace Spire.DataExport.Common
{
	public abstract class ExportBase : Component
	{
		private DataTable dataTable;

		private string fileName = string.Empty;

		private CultureInfo culture = CultureInfo.CurrentCulture;

		private ExportSource dataSource = ExportSource.DataTable;

		private ColumnExport[] columnsExport = new ColumnExport[0];

		public DataTable DataTable
		{
			get { return dataTable; }
			set { dataTable = value; }
		}

		public ExportSource DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public CultureInfo Culture
		{
			get { return culture; }
			set { culture = value; }
		}

		internal ColumnExport[] ColumnsExport
		{
			get { return columnsExport; }
		}

		public void SaveToFile()
		{
			if (fileName == null || fileName.Length == 0)
			{
				throw new ArgumentException("FileName is empty.");
			}
			using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
			{
				SaveToStream(stream);
			}
		}

		public void SaveToFile(string fileName)
		{
			FileName = fileName;
			SaveToFile();
		}

		public void SaveToStream(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			Export(stream);
		}

		protected void Export(Stream stream)
		{
			if (dataSource != ExportSource.DataTable)
			{
				throw new NotSupportedException(dataSource.ToString());
			}
			if (dataTable == null)
			{
				throw new InvalidOperationException("DataTable is not set.");
			}
			columnsExport = new ColumnExport[dataTable.Columns.Count];
			for (int i = 0; i < columnsExport.Length; i++)
			{
				columnsExport[i] = new ColumnExport(i, dataTable.Columns[i]);
			}
			BeginExport(stream);
			try
			{
				foreach (DataRow row in dataTable.Rows)
				{
					ReaderState.CurrentRow = row;
					ExportRow(row);
				}
				EndExport();
			}
			finally
			{
				ReaderState.CurrentRow = null;
			}
		}

		protected string GetText(DataRow row, int column)
		{
			object value = row[column];
			if (value == null || value is DBNull)
			{
				return string.Empty;
			}
			return Convert.ToString(value, culture);
		}

		protected abstract void BeginExport(Stream stream);

		protected abstract void ExportRow(DataRow row);

		protected abstract void EndExport();
	}
}
