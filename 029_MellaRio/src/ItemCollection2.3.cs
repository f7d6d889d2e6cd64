/*
 * Keeps an ordered, duplicate-free set of evaluation contexts. Each context is identified by its
 * worksheet, row and column packed into one ulong. Add records the key and appends the context to
 * items. Next hands out contexts in insertion order through a cursor that only Clear and
 * ReleaseAll reset. PromotePending pulls in the Pending contexts, then grows the set with each
 * member's dependents and related contexts until nothing new appears.
 */
using System;
using System.Collections;

internal partial class ItemCollection2
{
	private Hashtable keys = new Hashtable(8);

	internal Hashtable Pending = new Hashtable(8);

	private ArrayList items = new ArrayList(8);

	private int position;

	public void Clear()
	{
		keys.Clear();
		items.Clear();
		position = 0;
	}

	/// <summary>
	/// Calls llh on every held context before emptying. Pending is left untouched here, as it is in
	/// Clear.
	/// </summary>
	public void ReleaseAll()
	{
		if (items.Count > 0)
		{
			IEnumerator enumerator = items.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					EvaluationContext2 context = (EvaluationContext2)enumerator.Current;
					context.llh();
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
		keys.Clear();
		items.Clear();
		position = 0;
	}

	public bool Contains(EvaluationContext2 context)
	{
		// The worksheet sits above bit 34, the row in bits 14 to 33 and the column below. For
		// example, worksheet 1, row 2, column 3 gives 17179869184 + 32768 + 3 = 17179901955. Keys
		// stay distinct only while the column is below 16384 and the row is below 1048576.
		return keys.Contains(((ulong)context.GetCell().GetWorksheet().argb() << 34) + ((ulong)context.GetRow() << 14) + (ulong)context.GetColumn());
	}

	public void Add(EvaluationContext2 context)
	{
		ulong num = ((ulong)context.GetCell().GetWorksheet().argb() << 34) + ((ulong)context.GetRow() << 14) + (ulong)context.GetColumn();
		if (!keys.Contains(num))
		{
			keys[num] = 0;
			items.Add(context);
			// llj(0) is called only for a context that is newly added.
			context.llj(0);
		}
	}

	public void AddPending(EvaluationContext2 context)
	{
		Pending[context] = 0;
	}

	/// <summary>
	/// Returns null both when the set is empty and when the cursor has passed the last item.
	/// </summary>
	public EvaluationContext2 Next()
	{
		while (keys.Count > 0)
		{
			if (position == items.Count)
			{
				return null;
			}
			EvaluationContext2 result = (EvaluationContext2)items[position];
			position++;
			return result;
		}
		return null;
	}

	public int Count
	{
		get
		{
			return keys.Count;
		}
	}

	public int Remaining
	{
		get
		{
			return keys.Count - position;
		}
	}

	public void PromotePending()
	{
		if (Pending.Count > 0)
		{
			IEnumerator enumerator = Pending.Keys.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					EvaluationContext2 context = (EvaluationContext2)enumerator.Current;
					context.llj(0);
					Add(context);
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
		int num = 0;
		// keys.Count is re-read on every pass, so contexts appended during the walk are visited as
		// well. The walk ends because Add skips keys it already holds.
		while (num < keys.Count)
		{
			EvaluationContext2 context = (EvaluationContext2)items[num];
			IEnumerator enumerator3 = context.lle();
			if (enumerator3 != null)
			{
				while (enumerator3.MoveNext())
				{
					EvaluationContext2 dependent = (EvaluationContext2)enumerator3.Current;
					Add(dependent);
				}
			}
			ArrayList arrayList = context.lli();
			if (arrayList.Count > 0)
			{
				IEnumerator enumerator2 = arrayList.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						EvaluationContext2 related = (EvaluationContext2)enumerator2.Current;
						Add(related);
					}
				}
				finally
				{
					if (enumerator2 is IDisposable disposable2)
					{
						disposable2.Dispose();
					}
				}
			}
			num++;
		}
	}
}
