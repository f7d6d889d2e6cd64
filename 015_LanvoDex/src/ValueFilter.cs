/*
 * Selects records by four header fields. Each Add call widens the set of accepted values for one
 * field, and each Reset call narrows it to a single value. ReadAndMatch peeks at the next header
 * in a stream and tests it with MatchesEntry. BuildEntry turns a filter holding at most one value
 * per field into a header.
 */
using System;
using System.Collections;
using System.IO;

internal class ValueFilter
{
	private ArrayList primaryShorts = new ArrayList();

	private ArrayList longs = new ArrayList();

	private ArrayList ints = new ArrayList();

	private ArrayList secondaryShorts = new ArrayList();

	internal void AddPrimaryShort(short value)
	{
		primaryShorts.Add(value);
	}

	internal void AddLong(long value)
	{
		longs.Add(value);
	}

	internal void AddInt(int value)
	{
		ints.Add(value);
	}

	internal void AddSecondaryShort(short value)
	{
		secondaryShorts.Add(value);
	}

	/// <summary>
	/// Clearing before adding leaves exactly one accepted value, unlike AddPrimaryShort.
	/// </summary>
	internal void ResetPrimaryShort(short value)
	{
		primaryShorts.Clear();
		primaryShorts.Add(value);
	}

	internal void ResetLong(long value)
	{
		longs.Clear();
		longs.Add(value);
	}

	internal void ResetInt(int value)
	{
		ints.Clear();
		ints.Add(value);
	}

	internal void ResetSecondaryShort(short value)
	{
		secondaryShorts.Clear();
		secondaryShorts.Add(value);
	}

	internal static bool ReadAndMatch(ValueFilter filter, BinaryReader reader)
	{
		// At end of stream there is no header to test, so nothing matches.
		if (reader.BaseStream.Position == reader.BaseStream.Length)
		{
			return false;
		}
		DrawingRecordHeader header = new DrawingRecordHeader();
		header.Read(reader);
		// Steps the stream back 8 bytes after reading the header, so the next read starts at that
		// point again.
		reader.BaseStream.Position -= 8L;
		return filter.MatchesEntry(header);
	}

	internal bool MatchesEntry(DrawingRecordHeader header)
	{
		// An empty list accepts any value. Within a list, any equal value passes, and all four
		// lists must pass. For example, the list {1, 2} accepts a header with Level 2.
		bool flag = primaryShorts.Count == 0;
		foreach (short item in primaryShorts)
		{
			flag |= item == header.Level;
		}
		if (!flag)
		{
			return false;
		}
		flag = longs.Count == 0;
		foreach (long item2 in longs)
		{
			flag |= item2 == header.Offset;
		}
		if (!flag)
		{
			return false;
		}
		flag = ints.Count == 0;
		foreach (int item3 in ints)
		{
			flag |= item3 == header.Index;
		}
		if (!flag)
		{
			return false;
		}
		flag = secondaryShorts.Count == 0;
		foreach (short item4 in secondaryShorts)
		{
			flag |= item4 == header.Kind;
		}
		return flag;
	}

	internal DrawingRecordHeader BuildEntry()
	{
		// A list with more than one value gives no single value for the header, so this throws.
		if (primaryShorts.Count > 1 || longs.Count > 1 || ints.Count > 1 || secondaryShorts.Count > 1)
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("眀畽潙潥", 17));
		}
		DrawingRecordHeader result = new DrawingRecordHeader();
		if (primaryShorts.Count != 0)
		{
			result.Level = (short)primaryShorts[0];
		}
		if (longs.Count != 0)
		{
			result.Offset = (long)longs[0];
		}
		if (ints.Count != 0)
		{
			result.Index = (int)ints[0];
		}
		if (secondaryShorts.Count != 0)
		{
			result.Kind = (short)secondaryShorts[0];
		}
		return result;
	}

	internal static ValueFilter CreateDefault()
	{
		ValueFilter filter = new ValueFilter();
		// Every list holds only -1, so the filter matches only headers whose four fields are all
		// -1.
		filter.ResetPrimaryShort(-1);
		filter.ResetLong(-1L);
		filter.ResetInt(-1);
		filter.ResetSecondaryShort(-1);
		return filter;
	}
}
