/*
 * Describes a glyph as a font name plus a character code. Checked and Unchecked are two shared
 * instances built once in the static constructor; they use the same font name and differ only in
 * code, 9746 versus 9744.
 */
using System.Runtime.CompilerServices;
using WelriTec;

internal class CheckSymbol
{
	internal static CheckSymbol Checked;

	internal static CheckSymbol Unchecked;

	private string fontName;

	private int charCode;

	internal CheckSymbol(string fontName, int charCode)
	{
		this.fontName = fontName;
		this.charCode = charCode;
	}

	/// <summary>
	/// The setters change an instance in place, so a copy taken here can be edited without altering
	/// the shared Checked or Unchecked objects.
	/// </summary>
	internal CheckSymbol Clone()
	{
		return (CheckSymbol)MemberwiseClone();
	}

	[SpecialName]
	internal string FontName()
	{
		return fontName;
	}

	[SpecialName]
	internal void FontName(string value)
	{
		fontName = value;
	}

	[SpecialName]
	internal int CharCode()
	{
		return charCode;
	}

	[SpecialName]
	internal void CharCode(int value)
	{
		charCode = value;
	}

	static CheckSymbol()
	{
		int keyIndex = 2;
		Checked = new CheckSymbol(BookmarkStart.b("", keyIndex), 9746);
		Unchecked = new CheckSymbol(BookmarkStart.b("", keyIndex), 9744);
	}
}
