// Clipboard export component (no folder holds it), written over TextExportWriter: the table as
// text, tab-separated (Separated) or in fixed-width columns (Fixed), put on the clipboard.
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Spire.DataExport.Common;

namespace Spire.DataExport.Clipboard
{
	public class ClipboardExport : ExportBase
	{
		private ClipboardExportType exportType = ClipboardExportType.Separated;

		private TextExportWriter writer;

		private StringWriter text;

		private int[] widths;

		public ClipboardExportType ExportType
		{
			get { return exportType; }
			set { exportType = value; }
		}

		public void CopyToClipboard()
		{
			Export(null);
		}

		protected override void BeginExport(Stream stream)
		{
			text = new StringWriter();
			writer = new TextExportWriter(this, stream, text);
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
			System.Windows.Forms.Clipboard.SetDataObject(text.ToString(), true);
			writer.Dispose();
			writer = null;
		}

		private void WriteLine(string[] values)
		{
			StringBuilder line = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				if (exportType == ClipboardExportType.Separated)
				{
					if (i > 0)
					{
						line.Append('\t');
					}
					line.Append(values[i]);
				}
				else
				{
					if (i > 0)
					{
						line.Append(' ');
					}
					line.Append(writer.PadRightText(values[i], ' ', widths[i]));
				}
			}
			writer.WriteLine(line.ToString());
		}
	}
}
