/*
 * Builds date comparison filters on one field, each passing its own operator symbol to the
 * inherited jbd.
 */
using System;
using System.Globalization;

internal sealed class DateQueryField : CriteriaBase
{
	internal DateQueryField(string name, MessageSearchFields fields)
		: base(name, fields)
	{
	}

	public QueryFilter Before(DateTime date) => Compare(jbb, date, "<");

	public QueryFilter OnOrAfter(DateTime date) => Compare(jbb, date, ">=");

	public QueryFilter IsOn(DateTime date) => Compare(jbb, date, "=");

	public QueryFilter IsNotOn(DateTime date) => Compare(jbb, date, "!=");

	private QueryFilter Compare(string field, DateTime date, string op)
	{
		// The date is formatted with a fixed en-US culture as day without a leading zero,
		// abbreviated month name and a year of at least three digits, so the text does not change
		// with the current culture. The time of day is dropped.
		return jbd(field, date.ToString("d-MMM-yyy", CultureInfo.CreateSpecificCulture("en-US")), op);
	}
}
