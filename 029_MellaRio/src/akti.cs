// Written from its caller (CellTokenMapper.ShouldSkipRecord.cs: the names of the repeat modes and the other code lists it
// prints and parses): a number-keyed lookup of hidden strings whose table is in no folder; not written, it returns ""
// (as spr5433).
internal static class akti
{
	internal static class apnm
	{
		internal static string azag(int index, int key)
		{
			return "";
		}
	}
}
