/*
 * Converts between theme color names and ThemeColor values. FromName builds a shared name-to-index
 * table on its first call with a non-null name, looks the name up, and turns the index from 0 to
 * 15 into a color through a switch. ToName maps each of the sixteen colors listed in its switch
 * back to a name.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using System;
using System.Collections.Generic;

internal class ThemeColorNames
{
	/// <summary>
	/// Static and created on demand, so it stays null until FromName first gets a non-null name.
	/// </summary>
	private static Dictionary<string, int> nameIndices;

	public static ThemeColor FromName(string name)
	{
		// A null name returns Dark1 without building the table, which is the same result an
		// unknown name gets.
		if (name == null)
		{
			return ThemeColor.Dark1;
		}
		if (nameIndices == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
			dictionary.Add("/", 0);
			dictionary.Add("/", 1);
			dictionary.Add("/", 2);
			dictionary.Add("/", 3);
			dictionary.Add("/", 4);
			dictionary.Add("/", 5);
			dictionary.Add("/", 6);
			dictionary.Add("/", 7);
			dictionary.Add("/", 8);
			dictionary.Add("/", 9);
			dictionary.Add("/", 10);
			dictionary.Add("/", 11);
			dictionary.Add("/", 12);
			dictionary.Add("/", 13);
			dictionary.Add("/", 14);
			dictionary.Add("/", 15);
			nameIndices = dictionary;
		}
		int value;
		if (!nameIndices.TryGetValue(name, out value))
		{
			return ThemeColor.Dark1;
		}
		// The table stores only integers, and this switch turns them into colors. For example,
		// index 6 gives Dark1 and index 9 gives Hyperlink.
		switch (value)
		{
		case 0:
			return ThemeColor.Accent1;
		case 1:
			return ThemeColor.Accent2;
		case 2:
			return ThemeColor.Accent3;
		case 3:
			return ThemeColor.Accent4;
		case 4:
			return ThemeColor.Accent5;
		case 5:
			return ThemeColor.Accent6;
		case 6:
			return ThemeColor.Dark1;
		case 7:
			return ThemeColor.Dark2;
		case 8:
			return ThemeColor.FollowedHyperlink;
		case 9:
			return ThemeColor.Hyperlink;
		case 10:
			return ThemeColor.Light1;
		case 11:
			return ThemeColor.Light2;
		case 12:
			return ThemeColor.Text1;
		case 13:
			return ThemeColor.Text2;
		case 14:
			return ThemeColor.Background1;
		case 15:
			return ThemeColor.Background2;
		}
		// Reached only for an index outside 0 to 15, which none of the added entries holds.
		return ThemeColor.Dark1;
	}

	public static string ToName(ThemeColor color)
	{
		switch (color)
		{
		case ThemeColor.Dark1:
			return "/";
		case ThemeColor.Light1:
			return "/";
		case ThemeColor.Dark2:
			return "/";
		case ThemeColor.Light2:
			return "/";
		case ThemeColor.Accent1:
			return "/";
		case ThemeColor.Accent2:
			return "/";
		case ThemeColor.Accent3:
			return "/";
		case ThemeColor.Accent4:
			return "/";
		case ThemeColor.Accent5:
			return "/";
		case ThemeColor.Accent6:
			return "/";
		case ThemeColor.Hyperlink:
			return "/";
		case ThemeColor.FollowedHyperlink:
			return "/";
		case ThemeColor.Text1:
			return "/";
		case ThemeColor.Text2:
			return "/";
		case ThemeColor.Background1:
			return "/";
		case ThemeColor.Background2:
			return "/";
		}
		// Any ThemeColor outside the sixteen cases throws instead of falling back to a default,
		// unlike FromName.
		throw new ArgumentOutOfRangeException("/");
	}
}
