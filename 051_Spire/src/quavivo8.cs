/*
 * Keeps spra9 items in a collection that is sorted lazily by each item's d() value. Adding or
 * inserting through a(spra9) and b(int, spra9) clears the sorted flag. The search sorts first when
 * the flag is clear, then binary-searches for a key and reports whether it matched and at which
 * position. b() totals f() over all items.
 */
using System;
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class quavivo8 : sprcy
{
	/// <summary>
	/// Cleared by a(spra9) and b(int, spra9); set only by a() after sorting.
	/// </summary>
	private bool isSorted = false;

	public quavivo8(sprf9 f9) : base(f9)
	{
	}

	public int a(spra9 iz)
	{
		isSorted = false;
		return base.b(iz);
	}

	public void b(int i, spra9 iz)
	{
		isSorted = false;
		base.b(i, iz);
	}

	public bool a(int i, ref int c)
	{
		if (!isSorted)
		{
			a();
		}
		bool found = false;
		int low = 0;
		int high = base.m() - 1;
		int cmp = 0;
		while (low <= high)
		{
			// Addition binds tighter than >>, so this halves (low + high).
			int mid = low + high >> 1;
			int key = this.a(mid).d();
			if (key < i)
			{
				cmp = -1;
			}
			else if (key > i)
			{
				cmp = 1;
			}
			else
			{
				cmp = 0;
			}
			if (cmp < 0)
			{
				low = mid + 1;
				continue;
			}
			high = mid - 1;
			if (cmp == 0)
			{
				found = true;
				// On a match, high has just dropped below mid, so the loop ends at once with low
				// on the match.
				low = mid;
			}
		}
		// Without a match, low is the insertion point: searching 5 in keys 2, 8 ends with low 1.
		c = low;
		return found;
	}

	public void a()
	{
		base.a((IComparer)new quavivo8.ItemComparer());
		isSorted = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spra9 a(int i)
	{
		return base.a(i) as spra9;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void a(int i, spra9 iz)
	{
		base.a(i, (object)iz);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int b()
	{
		int num = 0;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				spra9 iz = (spra9)enumerator.Current;
				num += iz.f();
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return num;
	}

	private class ItemComparer : IComparer
	{
		int IComparer.Compare(object x, object y)
		{
			if ((x as spra9).d() > (y as spra9).d())
			{
				return 1;
			}
			if ((x as spra9).d() < (y as spra9).d())
			{
				return -1;
			}
			return 0;
		}
	}
}
