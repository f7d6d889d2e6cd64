// RTF export component (no folder holds it), written over RtfExportWriter: the writer's header,
// font, colour and info blocks, then a paragraph of tab-separated cells per row.
using System.Data;
using System.IO;
using System.Text;
using Spire.DataExport.Common;

namespace Spire.DataExport.RTF
{
	public class RTFExport : TextExport
	{
		private RtfExportWriter writer;

		protected override void BeginExport(Stream stream)
		{
			writer = new RtfExportWriter(this, stream, CreateWriter(stream));
			writer.WriteHeaderBlock();
			writer.WriteFontTable();
			writer.WriteColorTable();
			writer.WriteInfoBlock();
			string[] captions = new string[ColumnsExport.Length];
			for (int i = 0; i < captions.Length; i++)
			{
				captions[i] = ColumnsExport[i].Name;
			}
			WriteParagraph(captions);
		}

		protected override void ExportRow(DataRow row)
		{
			string[] values = new string[ColumnsExport.Length];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = GetText(row, i);
			}
			WriteParagraph(values);
		}

		protected override void EndExport()
		{
			writer.WriteDocumentEnd();
			writer.Writer().Flush();
			writer.Dispose();
			writer = null;
		}

		private void WriteParagraph(string[] values)
		{
			writer.Write(writer.GetAlignmentCode(ColumAlign.Left));
			for (int i = 0; i < values.Length; i++)
			{
				if (i > 0)
				{
					writer.Write("\\tab ");
				}
				writer.Write(Escape(values[i]));
			}
			writer.WriteParagraphEnd();
		}

		private static string Escape(string text)
		{
			StringBuilder result = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				if (c == '\\' || c == '{' || c == '}')
				{
					result.Append('\\').Append(c);
				}
				else if (c > 127)
				{
					result.Append("\\u").Append((int)(short)c).Append('?');
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}
	}
}
