/*
 * Serializes footnotes through the shared Writer. WriteFootnotes opens one outer scope for the
 * list and one Index0 scope for each footnote. WriteFootnote writes the type and id, then passes
 * every body child to its own DocumentObjectWriter inside an Index3 scope.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FootnoteWriter : WriterBase
{
	private DocumentObjectWriter objectWriter;

	internal FootnoteWriter(DocumentFormatWriter formatWriter, ref Document document, byte code = 10)
		: base(ref formatWriter, ref document, code)
	{
		objectWriter = new DocumentObjectWriter(formatWriter, ref document, 16);
	}

	internal void WriteFootnote(Footnote footnote)
	{
		// A null entry writes nothing here, but WriteFootnotes has already opened its Index0 scope
		// for it, so that scope stays empty.
		if (footnote != null)
		{
			Writer.method_75((byte)OrdinalIndexes.Index1, (byte)footnote.FootnoteType);
			Writer.method_77((byte)OrdinalIndexes.Index2, footnote.Id);
			using (new WriteScope(ref Writer, (byte)OrdinalIndexes.Index3, 0))
			{
				// Children are written in their list order.
				for (int i = 0; i < footnote.TextBody.ChildObjects.Count; i++)
				{
					DocumentObject child = footnote.TextBody.ChildObjects[i];
					objectWriter.method_2(child, false);
				}
			}
		}
	}

	internal void WriteFootnotes(List<Footnote> footnotes)
	{
		if (footnotes == null)
		{
			return;
		}
		using (new WriteScope(ref Writer))
		{
			foreach (Footnote item in footnotes)
			{
				using (new WriteScope(ref Writer, (byte)OrdinalIndexes.Index0, 0))
				{
					WriteFootnote(item);
				}
			}
		}
	}
}
