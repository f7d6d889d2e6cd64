/*
 * Collects values tagged with their original positions, sorts them into buckets by kind, and
 * returns those positions as a sort permutation. AddObject converts each value and routes it to a
 * typed Add overload. Numbers, strings and errors are kept sorted as they arrive, while true,
 * false and null positions keep arrival order. ToArray joins the buckets in one fixed order when
 * KeepOrder is set and in the reverse order otherwise. Clear empties every bucket so the instance
 * can be reused.
 */
#region

using System;
using System.Collections;

#endregion

internal class ValueBuffer
{
	/// <summary>
	/// When true, null values get their own bucket; when false, null is stored as the number 0.0.
	/// </summary>
	internal bool IsSingleBucket;

	internal bool KeepOrder;

	private ArrayList stringEntries = default(ArrayList);

	private ArrayList numberEntries;

	private ArrayList trueIndices = default(ArrayList);

	private ArrayList falseIndices = default(ArrayList);

	private ArrayList nullIndices = default(ArrayList);

	/// <summary>
	/// Counts AddObject calls and sizes the array ToArray returns, so every path through AddObject
	/// must store exactly one index.
	/// </summary>
	private int count;

	private ArrayList errorEntries = default(ArrayList);

	internal ValueBuffer(bool singleBucket, bool keepOrder)
	{
		numberEntries = new ArrayList();
		IsSingleBucket = singleBucket;
		KeepOrder = keepOrder;
		if (!singleBucket)
		{
			stringEntries = new ArrayList();
		}
	}

	internal void AddObject(object value, int index)
	{
		count++;
		if (value == null)
		{
			if (IsSingleBucket)
			{
				if (nullIndices == null)
				{
					nullIndices = new ArrayList();
				}
				nullIndices.Add(index);
				return;
			}
			// Null becomes zero here, so it sorts among the numbers.
			value = 0.0;
		}
		switch (Type.GetTypeCode(value.GetType()))
		{
		case TypeCode.String:
			Add((string)value, index);
			break;
		case TypeCode.Int32:
			Add((double)(int)value, index);
			break;
		case TypeCode.Double:
			Add((double)value, index);
			break;
		case TypeCode.Boolean:
			Add((bool)value, index);
			break;
		case TypeCode.DateTime:
		{
			DateTime dateTime = (DateTime)value;
			Add(DateConverter.asia(dateTime, false), index);
			break;
		}
		case TypeCode.Decimal:
			Add((double)(decimal)value, index);
			break;
		default:
			if (value is ErrorValue)
			{
				Add((ErrorValue)value, index);
			}
			else
			{
				// Types not handled above are compared by their ToString text.
				Add(value.ToString(), index);
			}
			break;
		}
	}

	/// <summary>
	/// Insertion sort that inserts before the first entry strictly greater, so ties keep arrival
	/// order. With existing values 1,3,3, adding 3 appends after both 3s and adding 2 inserts at
	/// position 1.
	/// </summary>
	private void Add(double value, int index)
	{
		DoubleEntry entry = new DoubleEntry();
		entry.ajje = value;
		entry.ajjf = index;
		bool flag = false;
		for (int i = 0; i < numberEntries.Count; i++)
		{
			DoubleEntry existing = (DoubleEntry)numberEntries[i];
			if (value >= existing.ajje)
			{
				continue;
			}
			numberEntries.Insert(i, entry);
			flag = true;
			break;
		}
		if (!flag)
		{
			numberEntries.Add(entry);
		}
	}

	private void Add(ErrorValue value, int index)
	{
		if (errorEntries == null)
		{
			errorEntries = new ArrayList();
		}
		KeyedEntry entry = new KeyedEntry();
		entry.ajji = value;
		entry.ajjj = index;
		bool flag = false;
		for (int i = 0; i < errorEntries.Count; i++)
		{
			KeyedEntry existing = (KeyedEntry)errorEntries[i];
			// Uses the same stable insertion rule as the number list, with TextHelper.ayjn as the
			// comparer.
			if (TextHelper.ayjn(value, existing.ajji) >= 0)
			{
				continue;
			}
			errorEntries.Insert(i, entry);
			flag = true;
			break;
		}
		if (!flag)
		{
			errorEntries.Add(entry);
		}
	}

	private void Add(string value, int index)
	{
		if (stringEntries == null)
		{
			stringEntries = new ArrayList();
		}
		StringEntry entry = new StringEntry();
		entry.ajjg = value;
		entry.ajjh = index;
		bool flag = false;
		for (int i = 0; i < stringEntries.Count; i++)
		{
			StringEntry existing = (StringEntry)stringEntries[i];
			// The new string goes before the first entry that string.Compare ranks after it, so
			// equal strings stay in arrival order.
			if (string.Compare(value, existing.ajjg) == -1)
			{
				stringEntries.Insert(i, entry);
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			stringEntries.Add(entry);
		}
	}

	private void Add(bool value, int index)
	{
		if (value)
		{
			if (trueIndices == null)
			{
				trueIndices = new ArrayList();
			}
			trueIndices.Add(index);
		}
		else
		{
			if (falseIndices == null)
			{
				falseIndices = new ArrayList();
			}
			falseIndices.Add(index);
		}
	}

	internal void Clear()
	{
		// The string list is recreated on demand by Add(string), so null is fine here.
		stringEntries = null;
		// Add(double) does not check for null, so the number list is emptied and kept, not set to
		// null.
		numberEntries.Clear();
		falseIndices = null;
		trueIndices = null;
		nullIndices = null;
		errorEntries = null;
		count = 0;
	}

	internal int[] ToArray()
	{
		int[] array = new int[count];
		int num = 0;
		// The bucket order here is numbers, strings, false, true, errors, then nulls, with each
		// sorted bucket walked from low to high.
		if (KeepOrder)
		{
			if (numberEntries != null)
			{
				for (int i = 0; i < numberEntries.Count; i++)
				{
					DoubleEntry entry = (DoubleEntry)numberEntries[i];
					array[num++] = entry.ajjf;
				}
			}
			if (stringEntries != null)
			{
				for (int i = 0; i < stringEntries.Count; i++)
				{
					StringEntry entry = (StringEntry)stringEntries[i];
					array[num++] = entry.ajjh;
				}
			}
			if (falseIndices != null)
			{
				for (int i = 0; i < falseIndices.Count; i++)
				{
					array[num++] = (int)falseIndices[i];
				}
			}
			if (trueIndices != null)
			{
				for (int i = 0; i < trueIndices.Count; i++)
				{
					array[num++] = (int)trueIndices[i];
				}
			}
			if (errorEntries != null)
			{
				for (int i = 0; i < errorEntries.Count; i++)
				{
					KeyedEntry entry = (KeyedEntry)errorEntries[i];
					array[num++] = entry.ajjj;
				}
			}
			if (nullIndices != null)
			{
				for (int i = 0; i < nullIndices.Count; i++)
				{
					array[num++] = (int)nullIndices[i];
				}
			}
			return array;
		}
		// Reverses the bucket order and walks the sorted buckets backwards, but keeps arrival
		// order within the null, true and false lists. For example, numbers 2 and 5 at indices 0
		// and 1 plus the string "a" at index 2 give [2,1,0].
		if (nullIndices != null)
		{
			for (int i = 0; i < nullIndices.Count; i++)
			{
				array[num++] = (int)nullIndices[i];
			}
		}
		if (errorEntries != null)
		{
			for (int i = errorEntries.Count - 1; i >= 0; i--)
			{
				KeyedEntry entry = (KeyedEntry)errorEntries[i];
				array[num++] = entry.ajjj;
			}
		}
		if (trueIndices != null)
		{
			for (int i = 0; i < trueIndices.Count; i++)
			{
				array[num++] = (int)trueIndices[i];
			}
		}
		if (falseIndices != null)
		{
			for (int i = 0; i < falseIndices.Count; i++)
			{
				array[num++] = (int)falseIndices[i];
			}
		}
		if (stringEntries != null)
		{
			for (int i = stringEntries.Count - 1; i >= 0; i--)
			{
				StringEntry entry = (StringEntry)stringEntries[i];
				array[num++] = entry.ajjh;
			}
		}
		if (numberEntries != null)
		{
			for (int i = numberEntries.Count - 1; i >= 0; i--)
			{
				DoubleEntry entry = (DoubleEntry)numberEntries[i];
				array[num++] = entry.ajjf;
			}
		}
		return array;
	}
}
