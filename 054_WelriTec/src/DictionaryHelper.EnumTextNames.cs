// DictionaryHelper (055 WelriTec.cs) members under the names EnumTextMappings, DocEnumConverter and
// DocumentPropertiesWriter call: men = look up with a default, mem = fill name/value maps from pairs or look up.
using System.Collections;

internal partial class DictionaryHelper
{
	/// <summary>The value stored under <paramref name="key"/>, or <paramref name="defaultValue"/> when there is none.</summary>
	internal static object men(IDictionary map, object key, object defaultValue)
	{
		if (key != null && map.Contains(key))
		{
			return map[key];
		}
		return defaultValue;
	}

	/// <summary>Fills <paramref name="map"/> (and <paramref name="reverseMap"/>) from key/value pairs, as FillMap.</summary>
	internal static void mem(object[] pairs, IDictionary map, IDictionary reverseMap)
	{
		FillMap(pairs, map, reverseMap);
	}

	/// <summary>The value stored under <paramref name="key"/>, or null.</summary>
	internal static object mem(IDictionary map, object key)
	{
		return men(map, key, null);
	}
}
