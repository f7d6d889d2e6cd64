// Written from its caller (CellStyleReader.ReadShapes.cs: the element and attribute names of the sheet part it reads): a
// number-keyed lookup of hidden strings whose table is in no folder; not written, it returns "" (as spr3167).
internal static class spr5433
{
	internal static string b(int index, int key)
	{
		return "";
	}
}
