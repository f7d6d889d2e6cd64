// Written from its callers (the docx writer DocxPackageWriter.WriteDate WriteBody and its content-control
// cell writer; the out renderings DocxPackageWriter.8/.WriteStructureTag/.11.2/.11.3/.12.2, DocumentExporter.10/.11 and 055 SaveToXamlImpl
// call the same pair under other names): the first and the last item of the body's paragraphs. The reader puts the marks
// that stand before the first paragraph or after the last one (permission starts/ends, bookmarks) into those paragraphs
// (DocxReader.AddBookmarks AddPermissionStarts/AddBookmarks); the writer takes a permission range (or, for a content-control cell,
// a bookmark) that spans the whole body out to the body's own level.
using WelriTec.Documents;

namespace WelriTec
{
	public partial class Body
	{
		/// <summary>
		/// The first item of the body's first block when that is a paragraph with items; otherwise null.
		/// </summary>
		internal DocumentObject FirstParagraphItem()
		{
			Paragraph paragraph = Items.Count > 0 ? Items[0] as Paragraph : null;
			if (paragraph == null || paragraph.Items.Count == 0)
			{
				return null;
			}
			return paragraph.Items[0];
		}

		/// <summary>
		/// The last item of the body's last block when that is a paragraph with items; otherwise null.
		/// </summary>
		internal DocumentObject LastParagraphItem()
		{
			Paragraph paragraph = Items.Count > 0 ? Items[Items.Count - 1] as Paragraph : null;
			if (paragraph == null || paragraph.Items.Count == 0)
			{
				return null;
			}
			return paragraph.Items[paragraph.Items.Count - 1];
		}
	}
}
