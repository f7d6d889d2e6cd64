/*
 * Shifts characters between the range 32 to 255 and the private-use range at offset 61440, and
 * compares names against fixed strings.
 */
using System;
using System.Text;

internal class TextEncodingHelper {
	public static bool ContainsSpecialChar(string text) {
		return text.IndexOf(" ") >= 0 || text.IndexOf(" ") >= 0 || text.IndexOf(" ") >= 0 || text.IndexOf(" ") >= 0;
	}
	public static string NormalizeName(string name) {
		if (name == " ")
			return " ";
		if (name == " ")
			return " ";
		if (name == " ")
			return " ";
		if (name == " ")
			return " ";
		if (name == " ")
			return " ";
		return name;
	}
	/// <summary>
	/// Example: 'A' is 65, ToPrivateUse gives 61505, which lies in 61472 to 61695, so this returns
	/// 65; characters outside that range pass unchanged.
	/// </summary>
	public static char FromPrivateUse(char c) {
		return IsSymbolFontChar(c) ? (char)(c - 61440) : c;
	}
	public static string FromPrivateUseString(string text) {
		StringBuilder builder = new StringBuilder();
		foreach (char c in text)
			builder.Append(FromPrivateUse(c));
		return builder.ToString();
	}
	public static bool IsSymbolFontChar(char c) {
		return c >= 61472 && c <= 61695;
	}
	public static bool IsLatin1Char(char c) {
		return c >= ' ' && c <= 255;
	}
	public static char ToPrivateUse(char c) {
		return IsLatin1Char(c) ? (char)(c + 61440) : c;
	}
}
