// DictionaryHelper (055 WelriTec.cs) under the names the DocEnumConverter maps (CollectionUtil: uhh = fill name/value maps,
// uhi = look up with a default) and EmptyMarker/BinaryTextCodec (DictionaryHelpers) call it.
global using CollectionUtil = DictionaryHelper;
global using DictionaryHelpers = DictionaryHelper;
using System.Collections;

internal partial class DictionaryHelper
{
	internal static void uhh(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}

	internal static object uhi(IDictionary map, object key, object defaultValue)
	{
		return GetValue(map, key, defaultValue);
	}

	internal static void __n6b86b273ff34fce19d6b804e(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}

	internal static object __n5feceb66ffc86f38d952786c(IDictionary map, object key, object defaultValue)
	{
		return GetValue(map, key, defaultValue);
	}
}
