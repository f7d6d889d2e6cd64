// Rest of ColorPalette2 (src/ColorPalette2.cs): the names the left-out rendering ColorPalette2.2.cs gives its members, forwarded.
using System;
using System.Drawing;

internal partial class ColorPalette2
{
	internal Color GetIndexedColor(int index)
	{
		return LookupColor(index);
	}

	internal Color GetColorByIndex(int index)
	{
		return GetColor(index);
	}

	internal int FindNearestIndexByRgb(int rgb)
	{
		return FindClosestIndex(rgb);
	}

	internal void SetColor(int rgb, int index)
	{
		SetIndexedColor(rgb, index);
	}
}
