/*
 * Converts between the CSS counter-style system keywords and CounterContext.CounterStyleType
 * values. TryParse maps text to a member, and ToCssName maps a member back to the same lowercase
 * text, so each of the seven names round-trips. Token-based reading is not offered: ReadToken
 * throws NotSupportedException for every input.
 */
using System;

internal class CounterStyleTypeConverter : EnumConvBase<CounterContext.CounterStyleType>
{
	public override bool ReadToken(TokenReader token, out CounterContext.CounterStyleType enm)
	{
		throw (new NotSupportedException());
	}

	public override bool TryParse(string str, out CounterContext.CounterStyleType enm)
	{
		string lowerStr;

		// Lowercasing first makes the match case-insensitive, so "Non-Repeating" yields
		// NonRepeating. A null str fails here, before the switch.
		lowerStr = str.ToLower();
		switch (lowerStr)
		{
			case "additive":
				enm = CounterContext.CounterStyleType.Additive;
				return true;
			case "alphabetic":
				enm = CounterContext.CounterStyleType.Alphabetic;
				return true;
			case "numeric":
				enm = CounterContext.CounterStyleType.Numeric;
				return true;
			case "non-repeating":
				enm = CounterContext.CounterStyleType.NonRepeating;
				return true;
			case "override":
				enm = CounterContext.CounterStyleType.Override;
				return true;
			case "repeating":
				enm = CounterContext.CounterStyleType.Repeating;
				return true;
			case "symbolic":
				enm = CounterContext.CounterStyleType.Symbolic;
				return true;
		}

		// Unmatched text throws rather than returning false, so TryParse only ever returns true.
		throw (new ArgumentException("the argument is an invalid value"));
	}

	public override string ToCssName(CounterContext.CounterStyleType enm)
	{
		switch (enm)
		{
			case CounterContext.CounterStyleType.Additive:
				return "additive";
			case CounterContext.CounterStyleType.Alphabetic:
				return "alphabetic";
			case CounterContext.CounterStyleType.Numeric:
				return "numeric";
			case CounterContext.CounterStyleType.NonRepeating:
				return "non-repeating";
			case CounterContext.CounterStyleType.Override:
				return "override";
			case CounterContext.CounterStyleType.Repeating:
				return "repeating";
			case CounterContext.CounterStyleType.Symbolic:
				return "symbolic";
			// Reached for values outside the seven named members, such as an integer cast to the
			// enum.
			default:
				throw (new ArgumentException("the argument is an invalid value"));
		}
	}
}
