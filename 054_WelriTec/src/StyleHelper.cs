/*
 * Carries one named style with start and end positions, an id, a hidden flag, two marker objects,
 * a converted color and a FontStyle. The constructor sets the name and routes the color and
 * BookmarkTextStyle through the static converters, so Color() and Style() hold converted values;
 * SetColor and ApplyTextStyle reuse the same converters later.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using WelriTec;

internal class StyleHelper
{
	private int startPosition;

	private int endPosition;

	private int id;

	private bool isHidden;

	private string name;

	private FontStyle style;

	/// <summary>
	/// Both markers are readonly: StartMarker() and EndMarker() hand out these same instances,
	/// which callers can change but never replace.
	/// </summary>
	private readonly spr㾜 startMarker = new spr㾜(false);

	private readonly spr㾜 endMarker = new spr㾜();

	/// <summary>
	/// The constructor overwrites this through SetColor, so the initial value is only seen before
	/// construction finishes.
	/// </summary>
	private spr䎛 color = spr䎛.ផ;

	public StyleHelper(string name, Color color, BookmarkTextStyle textStyle)
	{
		this.name = name;
		this.SetColor(color);
		this.ApplyTextStyle(textStyle);
	}

	[SpecialName]
	public int StartPosition()
	{
		return this.startPosition;
	}

	[SpecialName]
	public void StartPosition(int value)
	{
		this.startPosition = value;
	}

	[SpecialName]
	public int EndPosition()
	{
		return this.endPosition;
	}

	[SpecialName]
	public void EndPosition(int value)
	{
		this.endPosition = value;
	}

	[SpecialName]
	public int Id()
	{
		return this.id;
	}

	[SpecialName]
	public void Id(int value)
	{
		this.id = value;
	}

	[SpecialName]
	public spr㾜 StartMarker()
	{
		return this.startMarker;
	}

	[SpecialName]
	public bool IsHidden()
	{
		return this.isHidden;
	}

	[SpecialName]
	public void IsHidden(bool value)
	{
		this.isHidden = value;
	}

	[SpecialName]
	public spr㾜 EndMarker()
	{
		return this.endMarker;
	}

	[SpecialName]
	public string Name()
	{
		return this.name;
	}

	[SpecialName]
	public spr䎛 Color()
	{
		return this.color;
	}

	[SpecialName]
	public FontStyle Style()
	{
		return this.style;
	}

	public void SetName(string value)
	{
		this.name = value;
	}

	public void SetColor(Color value)
	{
		this.color = StyleHelper.ConvertToColor(value);
	}

	public void ApplyTextStyle(BookmarkTextStyle textStyle)
	{
		this.style = StyleHelper.ConvertToFontStyle(textStyle);
	}

	/// <summary>
	/// Regular and Italic map one to one, Italic|Bold gives Bold|Italic, and any other value, Bold
	/// alone included, falls to the default and yields Bold.
	/// </summary>
	internal static FontStyle ConvertToFontStyle(BookmarkTextStyle textStyle)
	{
		switch (textStyle)
		{
		case BookmarkTextStyle.Regular:
			return FontStyle.Regular;
		case BookmarkTextStyle.Italic:
			return FontStyle.Italic;
		default:
			return FontStyle.Bold;
		case BookmarkTextStyle.Italic | BookmarkTextStyle.Bold:
			return FontStyle.Bold | FontStyle.Italic;
		}
	}

	/// <summary>
	/// SetColor calls this, so every color stored in the field passes through the same conversion.
	/// </summary>
	internal static spr䎛 ConvertToColor(Color value)
	{
		return spr䎛.ᜀ(value);
	}
}
