/*
 * Chooses among section formatters using parallel arrays of criteria, with an optional fallback
 * section. Numbers and dates go to the first section whose threshold they match, and strings the
 * serial-date converter knows pass through unchanged as text. Other types are handled by the typed
 * SelectPiece overload. Every result is the one shared output object, reset on each text path
 * here. Register passes the context to every section and to the fallback.
 */
using System;

internal partial class PiecewiseFunction : ValueWriterBase
{
	/// <summary>
	/// Each tests[i] belongs to pieces[i], so the criteria array must be at least as long as the
	/// sections array.
	/// </summary>
	internal PiecewiseFunction(ColorTagParser pattern, IPtgFactory[] arConditions, ComparisonCriterion[] arRanges, IPtgFactory elseStyle)
		: base(pattern, "")
	{
		pieces = arConditions;
		tests = arRanges;
		fallback = elseStyle;
	}

	protected override void ParseFormat(char[] pattern, int iIndex, int iNumberCount)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ComparisonCriterion[] Tests()
	{
		return tests;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IPtgFactory[] Pieces()
	{
		return pieces;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal IPtgFactory FallbackOperand()
	{
		return fallback;
	}

	/// <summary>
	/// Zero stays 0, and with fewer than two sections the number is unchanged. Positive values use
	/// section 0 and negative values use section 1. Only number, percent and scientific sections
	/// round-trip the value through their scaling.
	/// </summary>
	internal double AdjustForSection(double number)
	{
		if (number == 0)
		{
			return 0;
		}
		if (pieces.Length < 2)
		{
			return number;
		}
		IPtgFactory xfs = number > 0 ? pieces[0] : pieces[1];
		ProtectionLevel type = xfs.Parser();
		switch (type)
		{
			case ProtectionLevel.Number:
			case ProtectionLevel.Percent:
			case ProtectionLevel.Scientific:
				return ((ScaledNumberWriter)xfs).ScaleRoundTrip(number);
		}
		return number;
	}

	public override StyledText Format(ParseSettings context, TypeCode typeCode, object oValue)
	{
		switch (typeCode)
		{
			case TypeCode.Int32:
				// The int converts implicitly to double, so integers follow the double path.
				return FormatNumber(context, (int)oValue);
			case TypeCode.Double:
				return FormatNumber(context, (double)oValue);
			case TypeCode.DateTime:
				return FormatDate(context, (DateTime)oValue);
			case TypeCode.String:
				if (SerialDateConverter.IsKnownKey((string)oValue))
				{
					output.Reset();
					output.SetText(ProtectionLevel.Text, oValue.ToString());
					return output;
				}
				break;
		}

		IPtgFactory xfs = SelectPiece(context, typeCode, oValue);
		if (xfs == null)
		{
			return EmptyResult();
		}
		// This is the only route here where a selected text section gets the text-aware call. In
		// every other case Format uses Create.
		if (pieces.Length == 3 && fallback != null && xfs.Parser() == ProtectionLevel.Text)
		{
			return ((CellFormatWriter)xfs).FormatValue(context, typeCode, oValue, true);
		}
		return xfs.Create(context, typeCode, oValue);
	}

	internal IPtgFactory SelectPiece(ParseSettings context, double number)
	{
		for (int iIndex = 0; iIndex < pieces.Length; iIndex++)
		{
			if (tests[iIndex].MatchesThreshold(number))
			{
				return pieces[iIndex];
			}
		}
		return fallback;
	}

	internal IPtgFactory SelectPiece(ParseSettings context, DateTime date)
	{
		double number = base.ToSerialNumber(date);
		for (int iIndex = 0; iIndex < pieces.Length; iIndex++)
		{
			if (tests[iIndex].MatchesThreshold(number))
			{
				return pieces[iIndex];
			}
		}
		return fallback;
	}

	internal IPtgFactory SelectPiece(ParseSettings context, TypeCode typeCode, object oValue)
	{
		switch (typeCode)
		{
			case TypeCode.Int32:
				// The int converts to double, so this resolves to the double overload.
				return SelectPiece(context, (int)oValue);
			case TypeCode.Double:
				return SelectPiece(context, (double)oValue);
			case TypeCode.DateTime:
				return SelectPiece(context, (DateTime)oValue);
			case TypeCode.Boolean:
			case TypeCode.String:
				// Booleans and strings go to the fallback when there is one. Otherwise they fall
				// through to the typed match below.
				if (fallback != null)
				{
					return fallback;
				}
				break;
		}

		for (int i = 0; i < pieces.Length; i++)
		{
			// Used for all other type codes, and for booleans or strings when there is no
			// fallback.
			if (tests[i].MatchesTypedValue(typeCode, oValue, this.context.Source.IsEnabled()))
			{
				return pieces[i];
			}
		}
		return fallback;
	}

	private StyledText FormatWith(IPtgFactory xfs, ParseSettings context, TypeCode typeCode, object oValue)
	{
		if (xfs.Parser() == ProtectionLevel.Text)
		{
			return ((CellFormatWriter)xfs).FormatValue(context, typeCode, oValue, true);
		}
		return xfs.Create(context, typeCode, oValue);
	}

	private StyledText FormatDate(ParseSettings context, DateTime oValue)
	{
		double number = base.ToSerialNumber(oValue);
		IPtgFactory xfs = SelectPiece(context, number);
		if (xfs == null)
		{
			return EmptyResult();
		}
		// A date-time section receives both the original date and its serial. Any other section
		// formats the serial as a plain double.
		if (xfs.Parser() == ProtectionLevel.DateTime)
		{
			return ((DateTimeFormatter)xfs).FormatDateTime(context, oValue, number, true);
		}
		return FormatWith(xfs, context, TypeCode.Double, number);
	}

	private StyledText FormatNumber(ParseSettings context, double number)
	{
		for (int iIndex = 0; iIndex < pieces.Length; iIndex++)
		{
			if (tests[iIndex].MatchesThreshold(number))
			{
				IPtgFactory xfs = pieces[iIndex];
				// The matched section receives the magnitude only, so -3 is formatted as 3. The
				// fallback below receives the signed number.
				double value = number < 0 ? -number : number;
				return FormatWith(xfs, context, TypeCode.Double, value);
			}
		}
		if (fallback == null)
		{
			return EmptyResult();
		}
		return FormatWith(fallback, context, TypeCode.Double, number);
	}

	/// <summary>
	/// Returns the shared output object, so a result returned earlier is overwritten by this call.
	/// </summary>
	private StyledText EmptyResult()
	{
		output.Reset();
		output.SetText(ProtectionLevel.Text, "");
		return output;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ProtectionLevel Parser()
	{
		return ProtectionLevel.Conditional;
	}

	public override void Register(FormatContext recs)
	{
		IPtgFactory[] arrXfs = pieces;
		for (int iIndex = 0; iIndex < arrXfs.Length; iIndex++)
		{
			IPtgFactory xfs = arrXfs[iIndex];
			xfs.Register(recs);
		}
		if (fallback != null)
		{
			fallback.Register(recs);
		}
	}
}
