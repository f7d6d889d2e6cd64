/*
 * Converts between DateTime values and spreadsheet serial day numbers in the 1900 or 1904 date
 * system, and tests a string against a lookup table built lazily and kept on ColorIndexTable.
 */
using System;
using System.Collections.Generic;

internal class DateConversion
{
	public static DateTime OaDateToDateTime(double oaDate, bool date1904)
	{
		// Inputs above this threshold return DateTime.MaxValue and never reach FromOADate.
		if (oaDate > 2958465.9999999367)
		{
			return DateTime.MaxValue;
		}
		if (date1904)
		{
			oaDate += 1462.0;
		}
		// Serials below 60 are shifted by one day; for example, 1.0 becomes 2.0, which FromOADate
		// reads as 1 January 1900.
		if (oaDate < 60.0)
		{
			oaDate += 1.0;
		}
		return DateTime.FromOADate(oaDate);
	}

	public static double DateTimeToOaDate(DateTime date, bool date1904)
	{
		if (date1904)
		{
			TimeSpan span1904 = date - SpreadsheetConstants.MacEpoch;
			double totalDays1904 = span1904.TotalDays;
			// A result of -1.0 means the date falls before the epoch used for its date system.
			if (totalDays1904 < 0.0)
			{
				return -1.0;
			}
			return totalDays1904;
		}
		TimeSpan timeSpan = DateTime.MaxValue - date;
		if (timeSpan.TotalDays < 0.0)
		{
			return -1.0;
		}
		timeSpan = date - SpreadsheetConstants.LotusEpoch;
		// Dates strictly after LotusEpoch are counted from ExcelEpoch, and all others from
		// ExcelLeapYearEpoch.
		if (timeSpan.TotalDays > 0.0)
		{
			timeSpan = date - SpreadsheetConstants.ExcelEpoch;
		}
		else
		{
			timeSpan = date - SpreadsheetConstants.ExcelLeapYearEpoch;
		}
		if (timeSpan.TotalDays < 0.0)
		{
			return -1.0;
		}
		double totalDays = timeSpan.TotalDays;
		if (date.Year == 1900 && date.Month == 3 && date.Day == 1)
		{
			totalDays += 1.0;
		}
		return totalDays;
	}

	internal static bool IsErrorText(string text)
	{
		if (text == null || text.Length == 0)
		{
			return false;
		}
		if (text[0] != '#')
		{
			return false;
		}
		// The table is built once, on the first call that passes the '#' check, and is reused on
		// later calls.
		if (ColorIndexTable.ErrorTextMap == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
			dictionary.Add("key0", 0);
			dictionary.Add("key1", 1);
			dictionary.Add("m/dd/yyyyy", 2);
			dictionary.Add("m-ddd-yy", 3);
			dictionary.Add("key4", 4);
			dictionary.Add("key5", 5);
			dictionary.Add("# ??/??".Trim().Trim(new char[] { '#' }), 6);
			ColorIndexTable.ErrorTextMap = dictionary;
		}
		int index;
		if (!ColorIndexTable.ErrorTextMap.TryGetValue(text, out index))
		{
			return false;
		}
		// Only an exact key match counts, and its value must lie between 0 and 6.
		return index >= 0 && index <= 6;
	}
}
