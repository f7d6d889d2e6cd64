// Text export component (no folder holds it), written over TextExportWriter: a caption line and
// one line per row, either in fixed-width columns (TXT) or comma-separated (CSV).
using System;
using System.Data;
using System.IO;
using System.Text;
using Spire.DataExport.Common;

namespace Spire.DataExport.TXT
{
	public class TXTExport : TextExport
	{
		private TextExportType exportType = TextExportType.TXT;

		private TextExportWriter writer;

		private int[] widths;

		public TextExportType ExportType
		{
			get { return exportType; }
			set { exportType = value; }
		}

		protected override void BeginExport(Stream stream)
		{
			if (exportType != TextExportType.TXT && exportType != TextExportType.CSV)
			{
				throw new NotSupportedException(exportType.ToString());
			}
			writer = new TextExportWriter(this, stream, CreateWriter(stream));
			widths = new int[ColumnsExport.Length];
			string[] captions = new string[widths.Length];
			for (int i = 0; i < widths.Length; i++)
			{
				captions[i] = ColumnsExport[i].Name;
				widths[i] = captions[i].Length;
				foreach (DataRow row in DataTable.Rows)
				{
					widths[i] = Math.Max(widths[i], GetText(row, i).Length);
				}
			}
			WriteLine(captions);
		}

		protected override void ExportRow(DataRow row)
		{
			string[] values = new string[widths.Length];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = GetText(row, i);
			}
			WriteLine(values);
		}

		protected override void EndExport()
		{
			writer.Writer().Flush();
			writer.Dispose();
			writer = null;
		}

		private void WriteLine(string[] values)
		{
			StringBuilder line = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				if (exportType == TextExportType.CSV)
				{
					if (i > 0)
					{
						line.Append(',');
					}
					string value = values[i];
					if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
					{
						value = "\"" + value.Replace("\"", "\"\"") + "\"";
					}
					line.Append(value);
				}
				else
				{
					if (i > 0)
					{
						line.Append(' ');
					}
					bool right = ColumnsExport[i].ColExportType <= ColExportType.Currency;
					line.Append(right ? writer.PadLeftText(values[i], ' ', widths[i]) : writer.PadRightText(values[i], ' ', widths[i]));
				}
			}
			writer.WriteLine(line.ToString());
		}
	}
}
