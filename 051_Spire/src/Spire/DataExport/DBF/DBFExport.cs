// dBASE export component (no folder holds it), written over DbfWriter from its calls: it
// describes each column as a field (TrailerRecord), writes the header and then every value.
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Spire.DataExport.Common;

namespace Spire.DataExport.DBF
{
	public class DBFExport : TextExport
	{
		private DbfWriter writer;

		private int[] decimals;

		public string DbtFileName
		{
			get { return Path.ChangeExtension(FileName, ".dbt"); }
		}

		protected override void BeginExport(Stream stream)
		{
			writer = new DbfWriter(this, stream, CreateWriter(stream));
			decimals = new int[ColumnsExport.Length];
			for (int i = 0; i < ColumnsExport.Length; i++)
			{
				writer.AddDBFRowHeader(CreateField(ColumnsExport[i]));
			}
			writer.WriteHeader();
		}

		protected override void ExportRow(DataRow row)
		{
			for (int i = 0; i < ColumnsExport.Length; i++)
			{
				writer.AddRowValue(i, FieldText(row[i], decimals[i]));
			}
		}

		protected override void EndExport()
		{
			writer.Stream().WriteByte(26);
			writer.Close();
			writer.Dispose();
			writer = null;
		}

		private static string FieldText(object value, int decimals)
		{
			if (value == null || value is DBNull)
			{
				return string.Empty;
			}
			if (value is bool)
			{
				return (bool)value ? "TRUE" : "FALSE";
			}
			if (decimals > 0 && value is IFormattable)
			{
				return ((IFormattable)value).ToString("F" + decimals, CultureInfo.InvariantCulture);
			}
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		private TrailerRecord CreateField(ColumnExport column)
		{
			TrailerRecord field = new TrailerRecord();
			byte[] name = System.Text.Encoding.ASCII.GetBytes(column.Name);
			Array.Copy(name, field.Code, Math.Min(name.Length, field.Code.Length));
			foreach (DataRow row in DataTable.Rows)
			{
				string text = FieldText(row[column.Index], 0);
				int dot = text.IndexOf('.');
				if (dot >= 0 && (column.ColExportType == ColExportType.Float || column.ColExportType == ColExportType.Currency))
				{
					decimals[column.Index] = Math.Max(decimals[column.Index], text.Length - dot - 1);
				}
			}
			int width = 1;
			foreach (DataRow row in DataTable.Rows)
			{
				width = Math.Max(width, CurrentEncoding.GetByteCount(FieldText(row[column.Index], decimals[column.Index])));
			}
			switch (column.ColExportType)
			{
				case ColExportType.Integer:
				case ColExportType.Bigint:
				case ColExportType.Float:
				case ColExportType.Currency:
					field.Flag = (byte)'N';
					field.Depth = (byte)Math.Min(width, 20);
					field.Reserved = (byte)decimals[column.Index];
					break;
				case ColExportType.Boolean:
					field.Flag = (byte)'L';
					field.Depth = 1;
					break;
				default:
					field.Flag = (byte)'C';
					field.Depth = (byte)Math.Min(width, 254);
					break;
			}
			return field;
		}
	}
}
