/*
 * Keeps a scheme color name and converts it to and from its position in a fixed list of 17 names.
 * It falls back to accent1 when a name or an index is not in the list.
 */
using System;

internal class SchemeColorMap : EnumAttributeBase
{
	private static readonly string[] SchemeColorNames = new string[17]
	{
		"accent1", "accent2", "accent3", "accent4", "accent5", "accent6", "bg1", "bg2", "dk1", "dk2",
		"folHlink", "hlink", "lt1", "lt2", "phClr", "tx1", "tx2"
	};

	internal SchemeColorMap()
	{
		string_0 = "accent1";
	}

	internal SchemeColorMap SetSchemeColor(string value)
	{
		string_0 = value;
		// This round trip normalises the value. For example, "tx1" maps to index 15 and stays tx1,
		// while an unknown name maps to 0 and becomes accent1.
		ApplyIndex(GetIndex());
		return this;
	}

	internal override void ApplyIndex(byte index)
	{
		string_0 = index < SchemeColorNames.Length ? SchemeColorNames[index] : "accent1";
	}

	internal override byte GetIndex()
	{
		int index = Array.IndexOf(SchemeColorNames, string_0);
		return index < 0 ? (byte)0 : (byte)index;
	}
}
