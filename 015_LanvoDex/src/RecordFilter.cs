/*
 * Filters RecordData on four fields, each with its own list of allowed values. An empty list
 * accepts any value, a non-empty list needs one equal value, and every field must pass. The Add
 * methods widen a list, and the Reset methods replace it with a single value. BuildRecord turns a
 * filter holding at most one value per field into a record.
 */
using System.Collections;
using LanvoDex.Actions;

internal class RecordFilter
{
	private ArrayList shortValues = new ArrayList();

	private ArrayList longValues = new ArrayList();

	private ArrayList intValues = new ArrayList();

	private ArrayList tailShortValues = new ArrayList();

	internal void AddShort(short A_0)
	{
		shortValues.Add(A_0);
	}

	internal void AddLong(long A_0)
	{
		longValues.Add(A_0);
	}

	internal void AddInt(int A_0)
	{
		intValues.Add(A_0);
	}

	internal void AddTailShort(short A_0)
	{
		tailShortValues.Add(A_0);
	}

	internal void ResetShort(short A_0)
	{
		shortValues.Clear();
		shortValues.Add(A_0);
	}

	internal void ResetLong(long A_0)
	{
		longValues.Clear();
		longValues.Add(A_0);
	}

	internal void ResetInt(int A_0)
	{
		intValues.Clear();
		intValues.Add(A_0);
	}

	internal void ResetTailShort(short A_0)
	{
		tailShortValues.Clear();
		tailShortValues.Add(A_0);
	}

	internal static bool ReadAndMatch(RecordFilter A_0, System.IO.BinaryReader A_1)
	{
		// At the end of the stream there is no record to test, so this returns false without
		// reading.
		if (A_1.BaseStream.Position == A_1.BaseStream.Length)
		{
			return false;
		}
		RecordData record = new RecordData();
		record.ᜉ(A_1);
		// Steps back 8 bytes, which returns the position to the record's start when RecordData.ᜉ
		// consumed exactly 8.
		A_1.BaseStream.Position -= 8L;
		return A_0.MatchesRecord(record);
	}

	internal bool MatchesRecord(RecordData A_0)
	{
		// Each field starts as matched only if its list is empty, then ORs in equality with each
		// listed value. For example, a short list {3, 5} passes a record value of 5. The first
		// field that fails returns false.
		bool matched = shortValues.Count == 0;
		foreach (short item in shortValues)
		{
			matched |= item == A_0.ᜃ();
		}
		if (!matched)
		{
			return false;
		}
		matched = longValues.Count == 0;
		foreach (long item2 in longValues)
		{
			matched |= item2 == A_0.ᜁ();
		}
		if (!matched)
		{
			return false;
		}
		matched = intValues.Count == 0;
		foreach (int item3 in intValues)
		{
			matched |= item3 == A_0.ᜀ();
		}
		if (!matched)
		{
			return false;
		}
		matched = tailShortValues.Count == 0;
		foreach (short item4 in tailShortValues)
		{
			matched |= item4 == A_0.ᜂ();
		}
		return matched;
	}

	internal RecordData BuildRecord()
	{
		// A field with several allowed values cannot become one record value, so any list longer
		// than one throws.
		if (shortValues.Count > 1)
		{
			throw new System.ArgumentException(PdfNamedAction.b("", 19));
		}
		if (longValues.Count > 1)
		{
			throw new System.ArgumentException(PdfNamedAction.b("", 19));
		}
		if (intValues.Count > 1)
		{
			throw new System.ArgumentException(PdfNamedAction.b("", 19));
		}
		if (tailShortValues.Count > 1)
		{
			throw new System.ArgumentException(PdfNamedAction.b("", 19));
		}
		RecordData record = new RecordData();
		// A field with an empty list keeps whatever RecordData's constructor set.
		if (shortValues.Count != 0)
		{
			record.ᜀ((short)shortValues[0]);
		}
		if (longValues.Count != 0)
		{
			record.ᜀ((long)longValues[0]);
		}
		if (intValues.Count != 0)
		{
			record.ᜀ((int)intValues[0]);
		}
		if (tailShortValues.Count != 0)
		{
			record.ᜁ((short)tailShortValues[0]);
		}
		return record;
	}

	/// <summary>
	/// Builds a filter whose only allowed value in each of the four fields is -1.
	/// </summary>
	internal static RecordFilter CreateSentinel()
	{
		RecordFilter filter = new RecordFilter();
		filter.ResetShort(-1);
		filter.ResetLong(-1L);
		filter.ResetInt(-1);
		filter.ResetTailShort(-1);
		return filter;
	}
}
