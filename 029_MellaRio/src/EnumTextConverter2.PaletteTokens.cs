/*
 * Converts between token text and the FunctionId, TypeKind and ColorPalette6 enum values, in both
 * directions. Some text-to-enum parsers build a string-to-index dictionary on first use, cache it
 * in a shared LookupTables field and switch on the index. Others compare the text directly.
 * Enum-to-text methods switch on the value. ParseToken and ParseBasicToken throw CriteriaException
 * with StatusCode.XmlLoadError on null or unknown text, while ParseOperandKind falls back to
 * TypeKind.None.
 */
using System;
using System.Collections.Generic;

internal partial class EnumTextConverter2
{
	/// <summary>
	/// Holds 48 entries, indexed by a ColorPalette6 value minus 2 as GetTokenText(ColorPalette6)
	/// does, so values 2 through 49 map to slots 0 through 47.
	/// </summary>
	private static readonly string[] PaletteTokens = new string[]
	{
		"", "", "", "", "", "", "", "", "", "", "", "",
		"", "", "", "", "", "", "", "", "", "", "", "",
		"", "", "", "", "", "", "", "", "", "", "", "",
		"", "", "", "", "", "", "", "", "", "", "", ""
	};

	/// <summary>
	/// Null text, or text not found in the table, reaches the CriteriaException at the end instead
	/// of returning a default.
	/// </summary>
	internal static FunctionId ParseToken(string text)
	{
		if (text != null)
		{
			// The table is built only while the cached field is still null, so later calls reuse
			// the same dictionary.
			if (LookupTables.LookupTable162 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
				dictionary.Add("", 0);
				dictionary.Add("", 1);
				dictionary.Add("", 2);
				dictionary.Add("", 3);
				dictionary.Add("", 4);
				dictionary.Add("", 5);
				LookupTables.LookupTable162 = dictionary;
			}
			int value;
			// The index stored with each key selects the FunctionId in the switch below.
			if (LookupTables.LookupTable162.TryGetValue(text, out value))
			{
				switch (value)
				{
					case 0:
						return FunctionId.BottomReversedAt;
					case 1:
						return FunctionId.TopReversedAt;
					case 2:
						return FunctionId.TopReversedAt;
					case 3:
						return FunctionId.LeftReversedAt;
					case 4:
						return FunctionId.PositionReversedAt;
					case 5:
						return FunctionId.ValueAt;
				}
			}
		}
		throw new CriteriaException(StatusCode.XmlLoadError, "");
	}

	/// <summary>
	/// Returns true only for the three FunctionId values that GetTokenName and ParseBasicToken
	/// handle.
	/// </summary>
	internal static bool IsBasicToken(FunctionId id)
	{
		if (id != FunctionId.nNumericAxisSchemaAt && id != FunctionId.NumericAxisTxPrAt && id != FunctionId.SmoothCFAt)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Any id outside those three throws rather than returning null, unlike
	/// GetTokenText(FunctionId).
	/// </summary>
	internal static string GetTokenName(FunctionId id)
	{
		FunctionId functionId = id;
		switch (functionId)
		{
			case FunctionId.nNumericAxisSchemaAt:
				return "";
			case FunctionId.NumericAxisTxPrAt:
				return "";
			case FunctionId.SmoothCFAt:
				return "";
		}
		throw new CriteriaException(StatusCode.XmlLoadError, "");
	}

	/// <summary>
	/// The comparisons use ordinal string equality and run in order, so the first match wins.
	/// </summary>
	internal static FunctionId ParseBasicToken(string text)
	{
		if (text != null)
		{
			if (text == "")
			{
				return FunctionId.nNumericAxisSchemaAt;
			}
			if (text == "")
			{
				return FunctionId.NumericAxisTxPrAt;
			}
			if (text == "")
			{
				return FunctionId.SmoothCFAt;
			}
		}
		throw new CriteriaException(StatusCode.XmlLoadError, "");
	}

	/// <summary>
	/// Each group of seven ids shares one return value, and ids not listed return null.
	/// </summary>
	internal static string GetTokenText(FunctionId id)
	{
		FunctionId functionId = id;
		switch (functionId)
		{
			case FunctionId.NumFmtAt:
			case FunctionId.nLabelAlignAt:
			case FunctionId.nLabelOffsetAt:
			case FunctionId.nSizeAt:
			case FunctionId.nShapeSchemaAt:
			case FunctionId.nDispRSquaredAt:
			case FunctionId.nDispEqAt:
				return "";
			case FunctionId.nTrendlineLblAt:
			case FunctionId.nTrendlineSchemaAt:
			case FunctionId.nValAxTitleAt:
			case FunctionId.nSerAxAt:
			case FunctionId.nSerAxSchemaAt:
			case FunctionId.nCrossesAt:
			case FunctionId.nCrossBetweenAt:
				return "";
			case FunctionId.RoundedToNearestFlagAt:
			case FunctionId.nBandFmtsAt:
			case FunctionId.nBandFmtAt:
			case FunctionId.nIDxAt:
			case FunctionId.nThicknessAt:
			case FunctionId.nPictureUnitAt:
			case FunctionId.nSizeRepresentsSchemaAt:
				return "";
			case FunctionId.nLegendSchemaAt:
			case FunctionId.nLegendItemAt:
			case FunctionId.nLegendPosAt:
			case FunctionId.nOverlayAt:
			case FunctionId.nLegendEntryAt:
			case FunctionId.XORxEVSchemaAt:
			case FunctionId.nAngAxAt:
				return "";
			default:
				return null;
		}
	}

	internal static string GetTokenText(TypeKind kind)
	{
		switch (kind)
		{
			case TypeKind.None:
				return "";
			case TypeKind.Number:
				return "";
			case TypeKind.Text:
				return "";
			case TypeKind.Boolean:
				return "";
			case TypeKind.Date:
				return "";
			case TypeKind.Error:
				return "";
			default:
				return null;
		}
	}

	/// <summary>
	/// Null text, unmatched text and index 0 all yield TypeKind.None, so callers cannot tell a
	/// missing value from an explicit None.
	/// </summary>
	internal static TypeKind ParseOperandKind(string text)
	{
		if (text == null)
		{
			return TypeKind.None;
		}
		// The table is cached in LookupTable163 and built once, the same way as LookupTable162.
		if (LookupTables.LookupTable163 == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
			dictionary.Add("", 0);
			dictionary.Add("", 1);
			dictionary.Add("", 2);
			dictionary.Add("", 3);
			dictionary.Add("", 4);
			dictionary.Add("", 5);
			LookupTables.LookupTable163 = dictionary;
		}
		int value;
		if (LookupTables.LookupTable163.TryGetValue(text, out value))
		{
			switch (value)
			{
				case 0:
					return TypeKind.None;
				case 1:
					return TypeKind.Error;
				case 2:
					return TypeKind.Date;
				case 3:
					return TypeKind.Boolean;
				case 4:
					return TypeKind.Text;
				case 5:
					return TypeKind.Number;
			}
		}
		return TypeKind.None;
	}

	/// <summary>
	/// Subtracting 2 maps the enum to a zero-based slot; for example, a value of 5 reads
	/// PaletteTokens[3]. Values below 2 or above 49 return the fallback literal instead of
	/// throwing.
	/// </summary>
	internal static string GetTokenText(ColorPalette6 color)
	{
		int index = (int)color - 2;
		if (index >= 0 && index < PaletteTokens.Length)
		{
			return PaletteTokens[index];
		}
		return "";
	}
}
