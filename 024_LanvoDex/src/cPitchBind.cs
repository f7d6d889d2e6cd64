/*
 * Converts the five pitch levels between their CSS keywords and Pitch values. ReadPitch takes the
 * next non-whitespace token from a CssTokenReader, ParsePitch matches a string after lowercasing
 * it, and FormatPitch writes the hyphenated keyword back. Each method stands alone with no shared
 * state.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class cPitchBind : cValueBind<Pitch>
{
	public override bool ReadPitch(CssTokenReader reader, out Pitch value)
	{
		// An out parameter must be assigned on every path, so a false return still leaves value as
		// XLow.
		value = Pitch.XLow;
		switch (reader.NextNoneWhiteSpaceToken())
		{
			case TokenType.KeywordMedium:
				{
					value = Pitch.Medium;
					break;
				}
			case TokenType.KeywordXLow:
			case TokenType.KeywordLeftSide:
				{
					value = Pitch.XLow;
					break;
				}
			case TokenType.KeywordLow:
				{
					value = Pitch.Low;
					break;
				}
			case TokenType.KeywordHigh:
				{
					value = Pitch.High;
					break;
				}
			case TokenType.KeywordXHigh:
				{
					value = Pitch.XHigh;
					break;
				}
			default:
				{
					return false;
				}
		}
		return true;
	}

	/// <summary>
	/// The keywords written here, such as "x-low", are the same strings ParsePitch accepts, so a
	/// formatted value parses back to itself.
	/// </summary>
	public override string FormatPitch(Pitch value)
	{
		switch (value)
		{
			case Pitch.XLow:
				{
					return "x-low";
				}
			case Pitch.Low:
				{
					return "low";
				}
			case Pitch.Medium:
				{
					return "medium";
				}
			case Pitch.High:
				{
					return "high";
				}
			case Pitch.XHigh:
				{
					return "x-high";
				}
		}
		throw new ArgumentException("value");
	}

	public override bool ParsePitch(string s, out Pitch value)
	{
		switch (s.ToLower())
		{
			case "medium":
				{
					value = Pitch.Medium;
					return true;
				}
			case "x-low":
				{
					value = Pitch.XLow;
					return true;
				}
			case "low":
				{
					value = Pitch.Low;
					return true;
				}
			case "high":
				{
					value = Pitch.High;
					return true;
				}
			case "x-high":
				{
					value = Pitch.XHigh;
					return true;
				}
		}
		throw new ArgumentException("str");
	}
}
