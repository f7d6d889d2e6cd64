// Written from its caller (FormulaDecoder2.cs: the quote marks and booleans of array constants): a
// number-keyed lookup of hidden strings whose table is in no folder; not written, it returns "" (as spr3780).
internal static class spr3167
{
	internal static string get(int key)
	{
		return "";
	}
}
