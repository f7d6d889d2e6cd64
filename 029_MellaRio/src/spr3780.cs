// Written from its callers (ZipEntry.cs: the argument names and messages of its exceptions): a number-keyed
// lookup of hidden strings whose table is in no folder; not written, each returns "" (as spr3814).
internal static class spr3780
{
	internal static string qjb(int key)
	{
		return "";
	}
}
