/*
 * Holds one token from RtfTokenizer: its type, its text, an optional int and long parameter, hex
 * text for quote escapes, and a link to a next token so tokens can be chained. IsText and ToString
 * derive a classification and a debug string from these fields.
 */
using System;








using System.Runtime.CompilerServices;



internal class RtfToken2
{
	private sprゴ tokenType;

	private String text;

	private bool hasNumber;

	/// <summary>
	/// Stays 0 when a parameter overflows int, and in that case longNumber carries the value.
	/// </summary>
	private int number;

	private long longNumber;

	private String hexText;

	private RtfToken2 next;

	[SpecialName]
	public sprゴ GetTokenType()
	{
		 return tokenType;
	}

	[SpecialName]
	public void SetTokenType(sprゴ value)
	{
		 tokenType = value;
	}

	[SpecialName]
	public String GetText()
	{
		 return text;
	}

	[SpecialName]
	public void SetText(String value)
	{
		 text = value;
	}

	[SpecialName]
	public bool GetHasNumber()
	{
		 return hasNumber;
	}

	[SpecialName]
	public void SetHasNumber(bool value)
	{
		 hasNumber = value;
	}

	[SpecialName]
	public int GetNumber()
	{
		 return number;
	}

	[SpecialName]
	public void SetNumber(int value)
	{
		 number = value;
	}

	[SpecialName]
	public long GetLongNumber()
	{
		 return longNumber;
	}

	[SpecialName]
	public void SetLongNumber(long value)
	{
		 longNumber = value;
	}

	[SpecialName]
	public String GetHexText()
	{
		 return hexText;
	}

	[SpecialName]
	public void SetHexText(String value)
	{
		 hexText = value;
	}

	[SpecialName]
	public RtfToken2 GetNext()
	{
		 return next;
	}

	[SpecialName]
	public void SetNext(RtfToken2 value)
	{
		 next = value;
	}

	[SpecialName]
	public bool IsText()
	{
		if (tokenType == sprゴ.const_4)
		{
			return true;
		}
		// A quote escape with its number set also counts as text.
		if (tokenType == sprゴ.const_3 && text == "'" && hasNumber)
		{
			return true;
		}
		return false;
	}

	public override String ToString()
	{
		if (tokenType == sprゴ.const_1)
		{
			// Control words print as text followed by the long number, so a word without a
			// parameter shows a trailing 0, e.g. "par0".
			return GetText() + GetLongNumber();
		}
		if (tokenType == sprゴ.const_6)
		{
			return "{";
		}
		if (tokenType == sprゴ.const_7)
		{
			return "}";
		}
		if (tokenType == sprゴ.const_4)
		{
			return "Text:" + GetText();
		}
		return tokenType.ToString() + ":" + GetText() + " " + GetLongNumber();
	}
}
