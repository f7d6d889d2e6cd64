// Written from its callers (DocxReader.ReadField ReadBookmarkEnd, DocxPackageWriter.GetPictureLayout WriteBookmarkEnd, WordMlWriter):
// the flag the docx reader sets on the end of a bookmark that spans table cells (a start with ColumnFirst/ColumnLast), as
// BookmarkStart holds it.
namespace WelriTec
{
	public partial class BookmarkEnd
	{
		internal bool IsCellGroupBkmk
		{
			get;
			set;
		}
	}
}
