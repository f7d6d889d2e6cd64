/*
 * Stores RecurrenceDay items in an ArrayList. It can build them from comma-separated text and
 * prints them back joined by commas.
 */
#pragma warning disable 1591
using System;
using System.Collections;
using System.Text;

internal class WeekDayCollection : ArrayList
{
	public WeekDayCollection()
	{
	}

	public WeekDayCollection(int capacity)
		: base(capacity)
	{
	}

	public WeekDayCollection(string value)
	{
		bool flag = true;
		StringTokenizer tokenizer = new StringTokenizer(value, ",");
		while (tokenizer.HasMoreTokens())
		{
			// flag is never cleared, so every token has its spaces removed before parsing. For
			// example, "MO, TU" yields "MO" and "TU".
			if (flag)
			{
				AddWeekDay(new RecurrenceDay(tokenizer.NextToken().Replace(" ", "")));
			}
			else
			{
				AddWeekDay(new RecurrenceDay(tokenizer.NextToken()));
			}
		}
	}

	public bool AddWeekDay(RecurrenceDay weekDay)
	{
		return base.Add(weekDay) >= 0;
	}

	public override int Add(object weekDay)
	{
		// Adding anything other than a RecurrenceDay throws InvalidCastException from this cast.
		return base.Add((RecurrenceDay)weekDay);
	}

	public void RemoveWeekDay(RecurrenceDay weekDay)
	{
		base.Remove(weekDay);
	}

	public override string ToString()
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (object item in this)
		{
			stringBuilder.Append(item).Append(',');
		}
		// The final comma is cut off, so "MO,TU," prints as "MO,TU". An empty list returns an
		// empty string.
		if (stringBuilder.Length > 0)
		{
			return stringBuilder.ToString(0, stringBuilder.Length - 1);
		}
		return stringBuilder.ToString();
	}
}
#pragma warning restore 1591
