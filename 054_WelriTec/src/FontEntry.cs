/*
 * Holds the names recorded for one font (a name, an alternate name and a resolved name) and a
 * font-family object, each with a plain setter, plus a shallow copy that FontRegistry2.Copy uses
 * when it duplicates its font tables.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Fields.Shapes.ShapeGroup;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec = WelriTec;
using Drawing = System.Drawing;

internal class FontEntry
{
	#region Internal Field

	private string fontName;
	private FontFamilyData fontFamily;
	private string altName;
	private string resolvedName;


	#endregion

	#region Internal Prpoerty

	public string FontName
	{
		get
		{
			return this.fontName;
		}
		set
		{
			this.fontName = value;
		}
	}

	public FontFamilyData FontFamily
	{
		get
		{
			return this.fontFamily;
		}
	}

	public void SetFontFamily(FontFamilyData value)
	{
		this.fontFamily = value;
	}

	public string AltName
	{
		get
		{
			return this.altName;
		}
	}

	public void SetAltName(string value)
	{
		this.altName = value;
	}

	public string ResolvedName
	{
		get
		{
			return this.resolvedName;
		}
	}

	public void SetResolvedName(string value)
	{
		this.resolvedName = value;
	}

	/// <summary>
	/// Trims before measuring, so a resolved name of only spaces counts as length 0, which
	/// FontRegistry2 treats as unresolved. ResolvedName must be set first, since a null value fails
	/// on Trim.
	/// </summary>
	public int ResolvedNameLength
	{
		get
		{
			return this.resolvedName.Trim().Length;
		}
	}

	#endregion

	#region Constructor

	public FontEntry()
	{

	}

	#endregion

	#region Method

	/// <summary>
	/// 克隆一个备份
	/// </summary>
	internal FontEntry Clone()
	{
		// MemberwiseClone copies fields shallowly; the strings are immutable, but the clone and
		// the original share the same FontFamilyData object.
		return (FontEntry)this.MemberwiseClone();
	}

	#endregion
}
