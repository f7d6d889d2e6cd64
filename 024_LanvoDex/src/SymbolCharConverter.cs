/*
 * Shifts characters 0x20–0xFF up by 0xF000 into 0xF020–0xF0FF and back, and matches action name
 * strings against values from PdfNamedAction.b. Characters outside each source range pass through
 * unchanged, so the two shifts invert each other.
 */
using System.Text;
using LanvoDex.Actions;

internal class SymbolCharConverter
{
	/// <summary>
	/// True if any of four PdfNamedAction.b strings occurs anywhere in the input.
	/// </summary>
	public static bool IsEncodedAction(string A_0)
	{
		if (0 <= A_0.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18)))
		{
			return true;
		}
		if (0 <= A_0.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18)))
		{
			return true;
		}
		if (0 <= A_0.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18)))
		{
			return true;
		}
		return 0 <= A_0.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	/// <summary>
	/// Returns the paired value for the first of five equal matches, otherwise the input unchanged.
	/// </summary>
	public static string DecodeActionName(string A_0)
	{
		if (A_0 == PdfNamedAction.b("", 11))
		{
			return PdfNamedAction.b("", 11);
		}
		if (A_0 == PdfNamedAction.b("", 11))
		{
			return PdfNamedAction.b("", 11);
		}
		if (A_0 == PdfNamedAction.b("", 11))
		{
			return PdfNamedAction.b("", 11);
		}
		if (A_0 == PdfNamedAction.b("", 11))
		{
			return PdfNamedAction.b("", 11);
		}
		if (A_0 == PdfNamedAction.b("", 11))
		{
			return PdfNamedAction.b("", 11);
		}
		return A_0;
	}

	public static char FromPrivateUse(char A_0)
	{
		if (!IsPrivateUseSymbol(A_0))
		{
			return A_0;
		}
		// For example, U+F041 minus 0xF000 gives 'A' (0x41).
		return (char)(A_0 - 61440);
	}

	public static string FromPrivateUseText(string A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		string text = A_0;
		// Converts one char at a time, copying those outside the shifted range as they are.
		for (int num = 0; num < text.Length; num++)
		{
			char a = text[num];
			stringBuilder.Append(SymbolCharConverter.FromPrivateUse(a));
		}
		return stringBuilder.ToString();
	}

	public static bool IsPrivateUseSymbol(char A_0)
	{
		// These bounds are exactly the output range of ToPrivateUse.
		if (A_0 < 61472)
		{
			return false;
		}
		return A_0 <= 61695;
	}

	public static bool IsLatin1Printable(char A_0)
	{
		if (A_0 >= ' ')
		{
			return A_0 <= '\u00ff';
		}
		return false;
	}

	public static char ToPrivateUse(char A_0)
	{
		if (!IsLatin1Printable(A_0))
		{
			return A_0;
		}
		return (char)(A_0 + 61440);
	}
}
