/*
 * Converts ScanType values to and from their CSS keywords, interlace and progressive, for both
 * strings and keyword tokens.
 */
using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ScanTypeConverter : EnumConverter<ScanType>
{
	public override string NativeTry(ScanType natively)
	{
		switch (natively)
		{
			case ScanType.Interlace:
				return "interlace";
			case ScanType.Progressive:
				return "progressive";
			default:
				throw new ArgumentException("natively");
		}
	}

	public override bool TryParse(string str, out ScanType nativeEnum)
	{
		// Matching ignores case, but an unknown string throws ArgumentException instead of
		// returning false, and a null string fails at ToLower.
		switch (str.ToLower())
		{
			case "interlace":
				nativeEnum = ScanType.Interlace;
				return true;

			case "progressive":
				nativeEnum = ScanType.Progressive;
				return true;
		}
		throw new ArgumentException("str");
	}

	public override bool TryParse(CssToken tokenDecl, out ScanType nativeEnum)
	{
		switch (tokenDecl.Type())
		{
			case TokenType.KeywordInterlace:
				nativeEnum = ScanType.Interlace;
				return true;
			case TokenType.KeywordProgressive:
				nativeEnum = ScanType.Progressive;
				return true;
		}
		// An unknown token returns false with Progressive as the out value, which the caller
		// should disregard.
		nativeEnum = ScanType.Progressive;
		return false;
	}
}
