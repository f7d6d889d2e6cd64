// Written from its callers: the ColumnFirst/ColumnLast setters the docx readers use
// (DocxReader.ReadField ReadBookmarkStart, w:colFirst/w:colLast), kept as the "first,last" string under key 243 that the getters split.
namespace WelriTec
{
	public partial class BookmarkStart
	{
		private void SetColumn(int index, int value)
		{
			string inAttrs = base.AttrCollection.GetString(243);
			int first = FindColumn(0, inAttrs);
			int last = FindColumn(1, inAttrs);
			if (index == 0)
			{
				first = value;
			}
			else
			{
				last = value;
			}
			base.AttrCollection.SetString(243, first + "," + last);
		}
	}
}
