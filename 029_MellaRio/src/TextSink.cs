/*
 * Formats a value by choosing one of several sections. Each entry of cells is paired with the rule
 * at the same index, the first rule that accepts the value picks its section, and fallback is used
 * when none does. Integers, doubles and dates are matched as numbers, with dates first converted
 * by the base class; booleans and strings go straight to fallback when there is one. WriteCell
 * writes every section and then the fallback.
 */
using System;

internal class TextSink : CellValueWriter {
	private Evaluator2[] cells;
	private Criterion[] rules;
	private Evaluator2 fallback;

	internal TextSink(ColorTagParser iwb, Evaluator2[] exp, Criterion[] exc, Evaluator2 def) : base(iwb, "") {
		this.cells = exp;
		this.rules = exc;
		this.fallback = def;
	}

	protected override void ParseFormat(char[] argsep, int argstart, int arglength) {
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Criterion[] Rules() {
		return this.rules;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Evaluator2[] Cells() {
		return this.cells;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Evaluator2 Fallback() {
		return this.fallback;
	}

	internal double ScaleValue(double d) {
		// Zero, and any format with fewer than two sections, leave the value as it is. Otherwise a
		// positive value is scaled by the first section and a negative one by the second, and only
		// when that section is of the number, percent or scientific kind.
		if (d == 0.0)
		{
			return 0.0;
		}
		if (this.cells.Length < 2)
		{
			return d;
		}
		Evaluator2 section = (d > 0.0) ? this.cells[0] : this.cells[1];
		switch (section.GetValueKind())
		{
		case ValueKind4.Number:
		case ValueKind4.Percent:
		case ValueKind4.Scientific:
			return ((FormatPart)(object)section).pxi(d);
		default:
			return d;
		}
	}

	public override StyledText __n5feceb66ffc86f38d952786c(FormatContext2 ic, TypeCode tc, object v) {
		switch (tc)
		{
		case TypeCode.Int32:
			return this.FormatNumber(ic, (double)(int)v);
		case TypeCode.Double:
			return this.FormatNumber(ic, (double)v);
		case TypeCode.DateTime:
			return this.FormatDate(ic, (DateTime)v);
		case TypeCode.String:
			// Strings that DateConversion.IsErrorText accepts are written out unchanged as general
			// text, without choosing a section.
			if (DateConversion.IsErrorText((string)v))
			{
				this.Output.Reset();
				this.Output.SetKindAndText(ValueKind4.General, v.ToString());
				return this.Output;
			}
			break;
		}
		Evaluator2 section = this.Find(ic, tc, v);
		if (section == null)
		{
			return this.EmptyText();
		}
		// With exactly three sections and a fallback, a general section is formatted through
		// FormatValueCore with its flag set, the same way FormatWith does it.
		if (this.cells.Length == 3 && this.fallback != null && section.GetValueKind() == ValueKind4.General)
		{
			return ((NumberFormatter4)(object)section).FormatValueCore(ic, tc, v, true);
		}
		return section.__n5feceb66ffc86f38d952786c(ic, tc, v);
	}

	internal Evaluator2 Find(FormatContext2 ic, double d) {
		// rules is indexed by the cells index, so it needs at least as many entries as cells.
		for (int i = 0; i < this.cells.Length; i++)
		{
			if (this.rules[i].Matches(d))
			{
				return this.cells[i];
			}
		}
		return this.fallback;
	}

	internal Evaluator2 Find(FormatContext2 ic, DateTime dt) {
		double value = base.__n5feceb66ffc86f38d952786c(dt);
		for (int i = 0; i < this.cells.Length; i++)
		{
			if (this.rules[i].Matches(value))
			{
				return this.cells[i];
			}
		}
		return this.fallback;
	}

	internal Evaluator2 Find(FormatContext2 ic, TypeCode tc, object v) {
		switch (tc)
		{
		case TypeCode.Boolean:
		case TypeCode.String:
			if (this.fallback != null)
			{
				return this.fallback;
			}
			break;
		case TypeCode.Int32:
			return this.Find(ic, (double)(int)v);
		case TypeCode.Double:
			return this.Find(ic, (double)v);
		case TypeCode.DateTime:
			return this.Find(ic, (DateTime)v);
		}
		// Types not handled above, and booleans or strings when there is no fallback, are tested
		// with MatchesValue, passing Context.wop().GetIsCustom().
		for (int i = 0; i < this.cells.Length; i++)
		{
			if (this.rules[i].MatchesValue(tc, v, this.Context.wop().GetIsCustom()))
			{
				return this.cells[i];
			}
		}
		return this.fallback;
	}

	private StyledText FormatWith(Evaluator2 section, FormatContext2 ic, TypeCode tc, object v) {
		if (section.GetValueKind() == ValueKind4.General)
		{
			return ((NumberFormatter4)(object)section).FormatValueCore(ic, tc, v, true);
		}
		return section.__n5feceb66ffc86f38d952786c(ic, tc, v);
	}

	private StyledText FormatDate(FormatContext2 ic, DateTime dt) {
		double value = base.__n5feceb66ffc86f38d952786c(dt);
		Evaluator2 section = this.Find(ic, value);
		if (section == null)
		{
			return this.EmptyText();
		}
		// A date that lands on a non-date section is formatted as its numeric value.
		if (section.GetValueKind() != ValueKind4.Date)
		{
			return this.FormatWith(section, ic, TypeCode.Double, value);
		}
		return ((DateFormatBase)(object)section).__n5feceb66ffc86f38d952786c(ic, dt, value, true);
	}

	private StyledText FormatNumber(FormatContext2 ic, double d) {
		for (int i = 0; i < this.cells.Length; i++)
		{
			if (this.rules[i].Matches(d))
			{
				// A matched section receives the magnitude, so -3 is formatted as 3, while the
				// fallback gets the value with its sign.
				return this.FormatWith(this.cells[i], ic, TypeCode.Double, (d < 0.0) ? -d : d);
			}
		}
		if (this.fallback == null)
		{
			return this.EmptyText();
		}
		return this.FormatWith(this.fallback, ic, TypeCode.Double, d);
	}

	private StyledText EmptyText() {
		this.Output.Reset();
		this.Output.SetKindAndText(ValueKind4.General, "");
		return this.Output;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind4 GetValueKind() {
		return ValueKind4.Conditional;
	}

	public override void WriteCell(LocaleFormatter formatter) {
		foreach (Evaluator2 cell in this.cells)
		{
			cell.WriteCell(formatter);
		}
		if (this.fallback != null)
		{
			this.fallback.WriteCell(formatter);
		}
	}
}
