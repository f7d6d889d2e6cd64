// Written from its caller (ListStyleWriter via CellFormat3.FontTable()): a font name's index in the sheet's name table, added when new.
namespace Spire.CompoundFile.Doc
{
	internal partial class StyleSheet2
	{
		internal int GetFontIndex(string name)
		{
			int index = GetNameIndex(name);
			if (index >= 0)
			{
				return index;
			}
			AddName(name);
			return GetNameIndex(name);
		}
	}
}
