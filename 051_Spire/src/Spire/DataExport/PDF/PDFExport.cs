// PDF export component (no folder holds it), written over PdfWriter: pages of rows, one text
// string per cell in evenly spaced columns, a caption row at the top of each page.
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using Spire.DataExport.Common;

namespace Spire.DataExport.PDF
{
	public class PDFExport : TextExport
	{
		private float fontSize = 10f;

		private PdfWriter writer;

		private string[] captions;

		private int y;

		public float FontSize
		{
			get { return fontSize; }
			set { fontSize = value; }
		}

		protected override void BeginExport(Stream stream)
		{
			writer = new PdfWriter(this, stream);
			PdfFont font = new PdfFont();
			font.Size = fontSize;
			writer.BeginDoc();
			writer.AddFont(font);
			writer.SetTextFont(font);
			captions = new string[ColumnsExport.Length];
			for (int i = 0; i < captions.Length; i++)
			{
				captions[i] = ColumnsExport[i].Name;
			}
			NewPage();
		}

		protected override void ExportRow(DataRow row)
		{
			if (y - LineHeight < writer.TrimBox.Bottom)
			{
				NewPage();
			}
			string[] values = new string[ColumnsExport.Length];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = GetText(row, i);
			}
			WriteLine(values);
		}

		protected override void EndExport()
		{
			writer.EndDoc();
			writer = null;
		}

		private int LineHeight
		{
			get { return (int)Math.Ceiling(fontSize * 1.2f); }
		}

		private void NewPage()
		{
			writer.NewPage();
			y = writer.TrimBox.Top;
			WriteLine(captions);
		}

		private void WriteLine(string[] values)
		{
			y -= LineHeight;
			int width = (writer.TrimBox.Right - writer.TrimBox.Left) / Math.Max(1, values.Length);
			for (int i = 0; i < values.Length; i++)
			{
				writer.StringOut(writer.TrimBox.Left + i * width, y, Escape(values[i]), Color.Black);
			}
		}

		private static string Escape(string text)
		{
			StringBuilder result = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				if (c == '(' || c == ')' || c == '\\')
				{
					result.Append('\\');
				}
				result.Append(c);
			}
			return result.ToString();
		}
	}
}
