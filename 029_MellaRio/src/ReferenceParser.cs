/*
 * Base for reference parsers that match text against a pattern and return a configured copy of
 * themselves. Parse accepts only a match covering the entire input before handing off to the Match
 * overload. The capability methods give defaults that subclasses override. The two static helpers
 * shift encoded cell records in place after a column or row insertion.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal abstract partial class ReferenceParser : ICloneable
{
	protected const char Separator = ':';

	public virtual ReferenceParser Parse(
		string text)
	{
		if (text == null)
		{
			return null;
		}
		if (text.Length == 0)
		{
			return null;
		}
		// Requiring the match length to equal the text length stops a partial match from being
		// accepted.
		Match match = CreatePattern().Match(text);
		bool matched = match.Success ? match.Length == text.Length : false;
		if (!matched)
		{
			return null;
		}
		return this.Parse(match);
	}

	public virtual object Clone()
	{
		return MemberwiseClone();
	}

	public virtual int MaxPartCount()
	{
		return int.MaxValue;
	}

	public virtual bool IsRelative()
	{
		return false;
	}

	public virtual bool IsWholeRow()
	{
		return false;
	}

	public virtual bool IsWholeColumn()
	{
		return false;
	}

	protected static void EncodeRecords(
		IList<long> records, 
		int startIndex, 
		int position)
	{
		if (records == null)
		{
			throw new ArgumentNullException(string.Empty);
		}
		int count = records.Count;
		// The start index must point at an existing record, so an empty list always throws here.
		if (startIndex < 0 || startIndex > count - 1)
		{
			throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
		}
		// Each record from startIndex on whose column is at or past position moves right by one
		// and is re-encoded in place; for position 3, columns 3 and 5 become 4 and 6 while 2 is
		// left alone.
		for (int i = startIndex; i < count; i++)
		{
			long record = records[i];
			int column = ColumnLetterConverter.iw(record);
			if (column >= position)
			{
				column++;
				int row = ColumnLetterConverter.ix(record);
				record = ColumnLetterConverter.ix(row, column);
				records[i] = record;
			}
		}
	}

	protected static void EncodeRowRecords(
		IList<long> records, 
		int startIndex, 
		int position)
	{
		if (records == null)
		{
			throw new ArgumentNullException(string.Empty);
		}
		int count = records.Count;
		if (startIndex < 0 || startIndex > count - 1)
		{
			throw new ArgumentOutOfRangeException(string.Empty, string.Empty);
		}
		// Same shift as EncodeRecords but on the row: rows at or past position grow by one, and
		// the column is kept.
		for (int i = startIndex; i < count; i++)
		{
			long record = records[i];
			int row = ColumnLetterConverter.ix(record);
			if (row >= position)
			{
				row++;
				int column = ColumnLetterConverter.iw(record);
				record = ColumnLetterConverter.ix(row, column);
				records[i] = record;
			}
		}
	}
}
