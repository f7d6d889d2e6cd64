/*
 * Holds a named theme color whose Color and HexCode stay in step. Setting Color rewrites the hex
 * text, and setting HexCode parses the text into Color.
 */
using System;
using System.Drawing;
using System.Globalization;
internal class ThemeColorEntry
{
	private string name;
	private WelriTec.ThemeColorTypes themeColorType;
	private Color color;
	private string value;
	private string hexCode;
	public Color Color
	{
		get
		{
			return this.color;
		}
		set
		{
			this.color = value;
			// The hex text is RRGGBB, with alpha dropped.
			this.UpdateHexCode(value);
		}
	}
	public string Value
	{
		get
		{
			return this.value;
		}
		internal set
		{
			this.value = value;
		}
	}
	/// <summary>
	/// The text is stored as given. A blank value leaves Color unchanged.
	/// </summary>
	public string HexCode
	{
		get
		{
			return this.hexCode;
		}
		internal set
		{
			this.hexCode = value;
			this.ApplyHexCode(this.hexCode);
		}
	}
	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}
	public WelriTec.ThemeColorTypes ThemeColorType
	{
		get
		{
			return this.themeColorType;
		}
		set
		{
			this.themeColorType = value;
		}
	}
	private void UpdateHexCode(Color source)
	{
		this.hexCode = source.R.ToString("X2") + source.G.ToString("X2") + source.B.ToString("X2");
	}
	private void ApplyHexCode(string code)
	{
		if (code.Trim() == string.Empty)
		{
			return;
		}
		this.color = this.ParseColor(code);
	}
	/// <summary>
	/// After '#' is removed, a longer code keeps its first six digits. Three digits are doubled, so
	/// "abc" becomes "aabbcc". Other short codes are left-padded with zeros, so "FF" becomes
	/// "0000FF". Text that still fails to parse goes to ColorTranslator.FromHtml, and if that also
	/// throws, Color.Empty is returned. Parsed colors are fully opaque.
	/// </summary>
	private Color ParseColor(string code)
	{
		code = code.Replace("#", string.Empty);
		if (code.Length > 6)
		{
			code = code.Substring(0, 6);
		}
		else if (code.Length < 6)
		{
			if (code.Length == 3)
			{
				code = code.Insert(0, code[0].ToString());
				code = code.Insert(2, code[2].ToString());
				code = code.Insert(4, code[4].ToString());
			}
			else
			{
				int num = 6 - code.Length;
				for (int i = 0; i < num; i++)
				{
					code = code.Insert(0, "0");
				}
			}
		}
		Color result;
		try
		{
			string red = code.Substring(0, 2);
			string green = code.Substring(2, 2);
			string blue = code.Substring(4, 2);
			int r = int.Parse(red, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int g = int.Parse(green, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			int b = int.Parse(blue, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			result = Color.FromArgb(r, g, b);
		}
		catch
		{
			return this.FromHtmlColor(code);
		}
		return result;
	}
	private Color FromHtmlColor(string code)
	{
		int num = code.IndexOf('#');
		if (num != -1)
		{
			code = code.Remove(num, code.Length - num);
			code = code.Trim();
		}
		Color result;
		try
		{
			result = ColorTranslator.FromHtml(code);
		}
		catch
		{
			return Color.Empty;
		}
		return result;
	}
}
