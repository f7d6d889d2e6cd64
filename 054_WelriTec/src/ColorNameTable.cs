/*
 * Keeps a two-way lookup between names and colors in two static hashtables. The static constructor
 * fills both once, before first use, by passing a flat array of paired entries to a shared helper.
 */
using System.Drawing;
using System.Collections;

internal class ColorNameTable
{

	static readonly Hashtable colorsByName;
	static readonly Hashtable namesByColor;
	internal static Color ColorForName(string name)
	{
		// Color.Empty is passed as the fallback when the name has no entry.
		return (Color)DictionaryHelper.GetValueOrDefault(colorsByName, name, Color.Empty);
	}
	internal static string NameForColor(Color color)
	{
		// An empty string is passed as the fallback when the color has no entry.
		return (string)DictionaryHelper.GetValueOrDefault(namesByColor, color, "");
	}
	static ColorNameTable()
	{
		colorsByName = new Hashtable();
		namesByColor = new Hashtable();
		DictionaryHelper.FillMap(
		new object[] {
	null,
		Color.Transparent,
	null,
		Color.Maroon,
	null,
		Color.Red,
	null,
		Color.Orange,
	null,
		Color.Yellow,
	null,
		Color.Olive,
	null,
		Color.Purple,
	null,
		Color.Fuchsia,
	null,
		Color.White,
	null,
		Color.Lime,
	null,
		Color.Green,
	null,
		Color.Navy,
	null,
		Color.Blue,
	null,
		Color.Aqua,
	null,
		Color.Teal,
	null,
		Color.Black,
	null,
		Color.Silver,
	null,
		Color.Gray },
		colorsByName,
		namesByColor);
	}
}
