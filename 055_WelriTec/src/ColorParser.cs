/*
 * Turns text into a Color: comma-separated triples become RGB, "gray" in any case becomes
 * Color.Empty, and other text goes to ColorTranslator.FromHtml, where failures give Color.Empty.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

internal class ColorParser
{
	private static Regex pattern;

	public static Color ParseColor(string colStr)
	{
		colStr = colStr.Trim();
		Match match = ColorParser.pattern.Match(colStr);
		if (match.Success)
		{
			// Unlike the FromHtml path, int.Parse failures here are not caught.
			return Color.FromArgb(int.Parse(match.Groups[1].Value), int.Parse(match.Groups[2].Value), int.Parse(match.Groups[3].Value));
		}
		if (colStr.ToLower() == "gray")
		{
			return Color.Empty;
		}
		Color color;
		try
		{
			color = ColorTranslator.FromHtml(colStr);
		}
		catch (Exception)
		{
			color = Color.Empty;
		}
		return color;
	}

	static ColorParser()
	{
		ColorParser.pattern = new Regex("(\\S+),(\\S+),(\\S+)");
	}
}
