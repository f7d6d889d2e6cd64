// HTML export component (no folder holds it), written over XmlTagWriter: a page holding one
// table, a header row of column captions and one row per data row.
using System.Data;
using System.IO;
using System.Net;
using Spire.DataExport.Common;

namespace Spire.DataExport.HTML
{
	public class HTMLExport : TextExport
	{
		private string title = string.Empty;

		private XmlTagWriter writer;

		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		protected override void BeginExport(Stream stream)
		{
			writer = new XmlTagWriter(this, stream, CreateWriter(stream));
			writer.WriteLine("<!DOCTYPE html>");
			writer.WriteElementAndFlush("html", string.Empty);
			writer.WriteElementAndFlush("head", string.Empty);
			writer.WriteEmptyElementAndFlush("meta", "charset=\"" + CurrentEncoding.WebName + "\"");
			writer.WriteOpenTag("title", string.Empty);
			writer.Write(WebUtility.HtmlEncode(title));
			writer.WriteClosingTagAndFlush("title");
			writer.WriteClosingTagAndFlush("head");
			writer.WriteElementAndFlush("body", string.Empty);
			writer.WriteElementAndFlush("table", "border=\"1\"");
			writer.WriteOpenTag("tr", string.Empty);
			foreach (ColumnExport column in ColumnsExport)
			{
				WriteCell("th", column.Name);
			}
			writer.WriteClosingTagAndFlush("tr");
		}

		protected override void ExportRow(DataRow row)
		{
			writer.WriteOpenTag("tr", string.Empty);
			for (int i = 0; i < ColumnsExport.Length; i++)
			{
				WriteCell("td", GetText(row, i));
			}
			writer.WriteClosingTagAndFlush("tr");
		}

		protected override void EndExport()
		{
			writer.WriteClosingTagAndFlush("table");
			writer.WriteClosingTagAndFlush("body");
			writer.WriteClosingTagAndFlush("html");
			writer.Writer().Flush();
			writer.Dispose();
			writer = null;
		}

		private void WriteCell(string tag, string text)
		{
			writer.WriteOpenTag(tag, string.Empty);
			writer.Write(WebUtility.HtmlEncode(text));
			writer.WriteClosingTag(tag);
		}
	}
}
