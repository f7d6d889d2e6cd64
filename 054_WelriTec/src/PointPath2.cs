/*
 * Keeps a list of AlignmentSequence items and joins new items with the ones already held.
 * MergeItem tries PathZalnenor.qep against each stored item; whenever that yields exactly one
 * sequence, both inputs are replaced by the joined one, and merging continues with the result.
 * AppendPath sends another path through MergeItem one item at a time. ReplaceAll rebuilds the list
 * from PathZalnenor.qer results.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;

internal class PointPath2
{
	private readonly ArrayList items;

	internal PointPath2(AlignmentSequence A_0)
		: this()
	{
		items.Add(A_0);
	}

	internal PointPath2(AlignmentSequence A_0, AlignmentSequence A_1)
		: this()
	{
		items.Add(A_0);
		items.Add(A_1);
	}

	internal PointPath2(PointPath2 A_0)
		: this()
	{
		items.AddRange(A_0.items);
	}

	internal PointPath2()
	{
		items = new ArrayList();
	}

	internal void MergeItem(AlignmentSequence A_0)
	{
		// The loop runs over a snapshot because items changes inside it, and later entries are
		// tried against the already joined A_0.
		ArrayList arrayList = (ArrayList)items.Clone();
		bool flag = false;
		for (int i = 0; i < arrayList.Count; i++)
		{
			AlignmentSequence existing = (AlignmentSequence)arrayList[i];
			PointPath2 joined = PathZalnenor.qep(existing, A_0);
			if (joined.Count == 1)
			{
				flag = true;
				// After a first join, A_0 is the joined sequence already in the list, so it has to
				// be removed as well before the new join is added.
				items.Remove(existing);
				items.Remove(A_0);
				A_0 = joined[0];
				items.Add(A_0);
			}
		}
		if (!flag)
		{
			items.Add(A_0);
		}
	}

	internal void AppendPath(PointPath2 A_0)
	{
		foreach (AlignmentSequence item in A_0.items)
		{
			MergeItem(item);
		}
	}

	internal void AddItem(AlignmentSequence A_0)
	{
		items.Add(A_0);
	}

	internal void SetAllFlags(bool A_0)
	{
		for (int i = 0; i < Count; i++)
		{
			((AlignmentSequence)items[i]).rqf(A_0);
		}
	}

	internal void Accept(TransformMatrix A_0)
	{
		foreach (AlignmentSequence item in items)
		{
			item.rqf(A_0);
		}
	}

	internal AlignmentSequence[] ToItemArray()
	{
		return (AlignmentSequence[])items.ToArray(typeof(AlignmentSequence));
	}

	internal RectangleF GetBounds()
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < Count; i++)
		{
			arrayList.AddRange(this[i].rqj());
		}
		// No items, or items without points, give RectangleF.Empty.
		if (arrayList.Count == 0)
		{
			return RectangleF.Empty;
		}
		return GeometryHelper2.__n6b86b273ff34fce19d6b804e((PointF[])arrayList.ToArray(typeof(PointF)));
	}

	internal void ReplaceAll(AlignmentSequence A_0)
	{
		ArrayList arrayList = new ArrayList(items.Count);
		for (int i = 0; i < Count; i++)
		{
			AlignmentSequence result = PathZalnenor.qer(A_0, this[i]);
			// Results whose rqh() is 0 are dropped.
			if (result.rqh() != 0)
			{
				arrayList.Add(result);
			}
		}
		items.Clear();
		items.AddRange(arrayList);
	}

	internal int Count
	{
		get
		{
			return items.Count;
		}
	}

	internal AlignmentSequence this[int A_0]
	{
		get
		{
			if (A_0 < 0 || A_0 >= Count)
			{
				throw new ArgumentOutOfRangeException(BookmarkStart.b("", 16));
			}
			return (AlignmentSequence)items[A_0];
		}
	}
}
