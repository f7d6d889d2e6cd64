/*
 * Converts between DateTime values and spreadsheet day serials in the 1900 or 1904 date system,
 * and checks strings against a fixed token table. The token check fills the shared
 * FunctionTable.azlt dictionary on its first call and reuses it afterwards.
 */
using System;
using System.Collections.Generic;

internal class ExcelDateConverter
{
	public static DateTime ToDateTime(double serial, bool use1904)
	{
		// Serials past this limit clamp to DateTime.MaxValue rather than reaching FromOADate.
		if (serial > 2958465.99)
		{
			return DateTime.MaxValue;
		}
		if (use1904)
		{
			// Shifts a 1904-system serial onto the 1900 scale before conversion.
			serial += 1462.0;
		}
		// FromOADate counts from 30 December 1899, so serials below 60 gain one day; serial 1
		// becomes 2, giving 1 January 1900.
		if (serial < 60.0)
		{
			serial++;
		}
		return DateTime.FromOADate(serial);
	}

	public static double ToSerialDays(DateTime date, bool use1904)
	{
		if (use1904)
		{
			double macDays = (date - SpreadsheetConstants.MacEpoch).TotalDays;
			// Dates before the chosen epoch return -1.
			if (macDays < 0.0)
			{
				return -1.0;
			}
			return macDays;
		}
		TimeSpan span = DateTime.MaxValue - date;
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		span = date - SpreadsheetConstants.LotusEpoch;
		if (span.TotalDays > 0.0)
		{
			span = date - SpreadsheetConstants.ExcelEpoch;
		}
		else
		{
			span = date - SpreadsheetConstants.ExcelLeapYearEpoch;
		}
		if (span.TotalDays < 0.0)
		{
			return -1.0;
		}
		double days = span.TotalDays;
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			days++;
		}
		return days;
	}

	internal static bool IsKnownToken(string value)
	{
		if (value == null)
		{
			return false;
		}
		if (value.Length == 0)
		{
			return false;
		}
		if (value[0] != '#')
		{
			return false;
		}
		// Filled only while the shared field is null, then reused by later calls.
		if (FunctionTable.azlt == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add(
				"", 
				0);
			dictionary.Add(
				"", 
				1);
			dictionary.Add(
				"", 
				2);
			dictionary.Add(
				"", 
				3);
			dictionary.Add(
				"", 
				4);
			dictionary.Add(
				"", 
				5);
			dictionary.Add(
				"", 
				6);
			FunctionTable.azlt = dictionary;
		}
		int index;
		if (!FunctionTable.azlt.TryGetValue(value, out index))
		{
			return false;
		}
		switch (index)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
			return true;
		}
		return false;
	}
}
