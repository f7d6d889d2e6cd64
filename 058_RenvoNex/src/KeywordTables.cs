using System.Collections.Generic;

/// <summary>
/// The lazily built string-switch tables of the code: each caller fills its own field on first use (text -> case index) and then
/// looks keys up in it. Only the fields a compiled caller names are here (ZoneDataBuilder.GetZonesByName: UTC offset -> zone group).
/// </summary>
internal static partial class KeywordTables
{
	internal static Dictionary<string, int> KeyTableDk;
}
