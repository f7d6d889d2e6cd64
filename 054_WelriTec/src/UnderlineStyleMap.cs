/*
 * Translates underline style names to WelriTec.Documents.UnderlineStyle values and back through
 * two static Hashtables. The static constructor fills both tables once, from a single list of name
 * and value pairs, before either lookup method can run. Parsing falls back to None and formatting
 * to an empty string when CollectionUtil.uhi finds no entry.
 */
using System;
using System.Collections;

internal class UnderlineStyleMap {
	private static readonly Hashtable styleByName;
	private static readonly Hashtable nameByStyle;

	internal static WelriTec.Documents.UnderlineStyle ParseUnderlineStyle(string value) {
		// A name missing from the table parses as None, the same as the literal "None", so callers
		// cannot tell the two apart.
		return (WelriTec.Documents.UnderlineStyle)(CollectionUtil.uhi(UnderlineStyleMap.styleByName, value, WelriTec.Documents.UnderlineStyle.None));
	}

	internal static string FormatUnderlineStyle(WelriTec.Documents.UnderlineStyle value) {
		return (string)(CollectionUtil.uhi(UnderlineStyleMap.nameByStyle, value, String.Empty));
	}

	static UnderlineStyleMap() {
		styleByName = new Hashtable();
		nameByStyle = new Hashtable();
		// The array alternates name and style and both tables are handed over together, so adding
		// a style takes one name-value pair here.
		CollectionUtil.uhh(new Object[] {
			"Dash", WelriTec.Documents.UnderlineStyle.Dash,
			"DashHeavy", WelriTec.Documents.UnderlineStyle.DashHeavy,
			"DashLong", WelriTec.Documents.UnderlineStyle.DashLong,
			"DashLongHeavy", WelriTec.Documents.UnderlineStyle.DashLongHeavy,
			"DotDash", WelriTec.Documents.UnderlineStyle.DotDash,
			"DotDashHeavy", WelriTec.Documents.UnderlineStyle.DotDashHeavy,
			"Dotted", WelriTec.Documents.UnderlineStyle.Dotted,
			"DotDotDash", WelriTec.Documents.UnderlineStyle.DotDotDash,
			"DotDotDashHeavy", WelriTec.Documents.UnderlineStyle.DotDotDashHeavy,
			"DottedHeavy", WelriTec.Documents.UnderlineStyle.DottedHeavy,
			"Double", WelriTec.Documents.UnderlineStyle.Double,
			"None", WelriTec.Documents.UnderlineStyle.None,
			"Single", WelriTec.Documents.UnderlineStyle.Single,
			"Thick", WelriTec.Documents.UnderlineStyle.Thick,
			"Wavy", WelriTec.Documents.UnderlineStyle.Wavy,
			"WavyDouble", WelriTec.Documents.UnderlineStyle.WavyDouble,
			"WavyHeavy", WelriTec.Documents.UnderlineStyle.WavyHeavy,
			"Words", WelriTec.Documents.UnderlineStyle.Words,
		}, styleByName, nameByStyle);
	}
}
