/*
 * Converts the seven counter style types to text and back. Formatting uses a switch. Text parsing
 * looks the lowercased keyword up in a dictionary held in the shared static SymbolTables.aplx,
 * which is built on first use and then reused, and maps the resulting index to an enum member
 * through a second switch. Token parsing is not supported and always throws.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class CounterStyleTypeConverter : ValueParser2<CounterStyle2.CounterStyleType>
{
	public override string Format(CounterStyle2.CounterStyleType value)
	{
		switch (value)
		{
		case CounterStyle2.CounterStyleType.Repeating:
			return PdfNamedAction.b("", 6);
		case CounterStyle2.CounterStyleType.Numeric:
			return PdfNamedAction.b("", 6);
		case CounterStyle2.CounterStyleType.Alphabetic:
			return PdfNamedAction.b("", 6);
		case CounterStyle2.CounterStyleType.Symbolic:
			return PdfNamedAction.b("", 6);
		case CounterStyle2.CounterStyleType.Additive:
			return PdfNamedAction.b("", 6);
		case CounterStyle2.CounterStyleType.NonRepeating:
			return PdfNamedAction.b("", 6);
		case CounterStyle2.CounterStyleType.Override:
			return PdfNamedAction.b("", 6);
		}
		throw new ArgumentException(PdfNamedAction.b("", 6));
	}

	public override bool TryParse(Token token, out CounterStyle2.CounterStyleType result)
	{
		// Every call with a token throws NotSupportedException, so callers must use the string
		// overload for this type.
		throw new NotSupportedException();
	}

	public override bool TryParse(string value, out CounterStyle2.CounterStyleType result)
	{
		string lower = value.ToLower();
		// The table is filled only while the shared field is still null, and later calls go
		// straight to the lookup.
		if (SymbolTables.aplx == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(7);
			table.Add(PdfNamedAction.b("", 19), 0);
			table.Add(PdfNamedAction.b("", 19), 1);
			table.Add(PdfNamedAction.b("", 19), 2);
			table.Add(PdfNamedAction.b("", 19), 3);
			table.Add(PdfNamedAction.b("", 19), 4);
			table.Add(PdfNamedAction.b("", 19), 5);
			table.Add(PdfNamedAction.b("", 19), 6);
			SymbolTables.aplx = table;
		}
		int index;
		// A keyword missing from the table throws ArgumentException, so this method never returns
		// false.
		if (!SymbolTables.aplx.TryGetValue(lower, out index))
		{
			throw new ArgumentException(PdfNamedAction.b("", 19));
		}
		// Indices 0 to 6 here must match the numbers added to the table above, because changing
		// one side without the other maps keywords to the wrong type.
		switch (index)
		{
		case 0:
			result = CounterStyle2.CounterStyleType.Additive;
			return true;
		case 1:
			result = CounterStyle2.CounterStyleType.Alphabetic;
			return true;
		case 2:
			result = CounterStyle2.CounterStyleType.NonRepeating;
			return true;
		case 3:
			result = CounterStyle2.CounterStyleType.Numeric;
			return true;
		case 4:
			result = CounterStyle2.CounterStyleType.Override;
			return true;
		case 5:
			result = CounterStyle2.CounterStyleType.Repeating;
			return true;
		case 6:
			result = CounterStyle2.CounterStyleType.Symbolic;
			return true;
		}
		throw new ArgumentException(PdfNamedAction.b("", 19));
	}
}
