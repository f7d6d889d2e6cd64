/*
 * Wraps a PrivateFontCollection for loading font files or memory fonts and looking up the loaded
 * families by index or name. Every member recreates the collection if the field is null, so
 * lookups on a fresh instance see an empty family list rather than failing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

internal class FontLoader : IDisposable
{
	private PrivateFontCollection fonts;

	public int FamilyCount()
	{
		return GetFamilies().Length;
	}

	private FontFamily[] GetFamilies()
	{
		if (fonts == null)
		{
			fonts = new PrivateFontCollection();
		}
		return fonts.Families;
	}

	public FontLoader()
	{
		fonts = new PrivateFontCollection();
	}

	public void Dispose()
	{
		if (fonts == null)
		{
			return;
		}
		fonts.Dispose();
	}

	public void AddFontFile(string A_0)
	{
		if (fonts == null)
		{
			fonts = new PrivateFontCollection();
		}
		fonts.AddFontFile(A_0);
	}

	public void AddMemoryFont(IntPtr A_0, int A_1)
	{
		if (fonts == null)
		{
			fonts = new PrivateFontCollection();
		}
		fonts.AddMemoryFont(A_0, A_1);
	}

	/// <summary>
	/// Returns the first family whose name contains the text as a case-sensitive substring, or -1.
	/// For example, "Arial" matches a loaded "Arial Black".
	/// </summary>
	public int IndexOfFamily(string A_0)
	{
		int a = 0;
		int num = GetFamilies().Length;
		while (a < num)
		{
			if (GetFamilies()[a].Name.Contains(A_0))
			{
				return a;
			}
			a++;
		}
		return -1;
	}

	/// <summary>
	/// Out-of-range indices, including the -1 from IndexOfFamily, give null instead of throwing.
	/// </summary>
	public FontFamily GetFamily(int A_0)
	{
		if (A_0 < 0)
		{
			return null;
		}
		if (GetFamilies().Length <= A_0)
		{
			return null;
		}
		return GetFamilies()[A_0];
	}

	public FontFamily GetFamilyByName(string A_0)
	{
		return GetFamily(IndexOfFamily(A_0));
	}

	/// <summary>
	/// Needs whole-name, case-insensitive equality. Each family is checked first by its default
	/// name, then by its name in each listed language id. The first family that matches wins, and
	/// an empty list checks default names only.
	/// </summary>
	public FontFamily FindFamily(string A_0, List<int> A_1)
	{
		string text = A_0.ToLowerInvariant();
		int num = 0;
		int num2 = GetFamilies().Length;
		for (; num < num2; num++)
		{
			FontFamily fontFamily = GetFamilies()[num];
			string text2 = fontFamily.Name.ToLowerInvariant();
			if (text.Equals(text2))
			{
				return fontFamily;
			}
			if (A_1.Count > 0)
			{
				foreach (int current in A_1)
				{
					string text3 = fontFamily.GetName(current).ToLowerInvariant();
					if (text.Equals(text3))
					{
						return fontFamily;
					}
				}
			}
		}
		return null;
	}
}
