// DictionaryHelper (055 WelriTec.cs) members under the names EnumStringMaps, ParagraphSprmReader and ShapePositionConverter
// call: ᜀ(map, key, default) = GetValue, ᜀ(map, key) = Lookup (callers test for null), ᜁ = FillMap; and the same two
// members under the names the name/enum maps use (lookup with a default: ujd, uii, GetValueOrDefault; fill from
// name/value pairs and the reverse map: uih, ujc, InitMapping, Populate, AddPairs, FillBidirectional).
using System.Collections;

internal partial class DictionaryHelper
{
	internal static object ᜀ(IDictionary map, object key, object defaultValue)
	{
		return GetValue(map, key, defaultValue);
	}

	internal static object ᜀ(IDictionary map, object key)
	{
		return Lookup(map, key);
	}

	internal static void ᜁ(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}
	internal static object ujd(IDictionary map, object key, object defaultValue)
	{
		return GetValue(map, key, defaultValue);
	}

	internal static object uii(IDictionary map, object key, object defaultValue)
	{
		return GetValue(map, key, defaultValue);
	}

	internal static object GetValueOrDefault(IDictionary map, object key, object defaultValue)
	{
		return GetValue(map, key, defaultValue);
	}

	internal static void uih(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}

	internal static void ujc(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}

	internal static void InitMapping(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}

	internal static void Populate(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}

	internal static void AddPairs(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}

	internal static void FillBidirectional(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}
}
