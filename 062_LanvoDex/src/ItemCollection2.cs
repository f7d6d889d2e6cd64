/*
 * Keeps a list of sprᵦ items in which each newly added item absorbs the stored items it
 * intersects. Add finds the intersecting items, unions them into one item with Merge, stores the
 * result and then removes the originals. FindStart and FindEnd probe the list with a unit-length
 * sprᵦ at a position and report the lowest Top among the first two hits.
 */
using System;
using System.Collections;

using LanvoDex.Actions;


internal class ItemCollection2
{
	private ArrayList items;

	internal int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	public ItemCollection2()
	{
		this.items = new ArrayList();
	}

	public void Add(sprᵦ item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 16));
		}
		// The intersecting items are collected before the merged value is stored, so the array
		// passed to RemoveAll holds only items that were already in the list.
		sprᵦ[] array = this.FindIntersecting(item);
		sprᵦ value = this.Merge(array, item);
		this.items.Add(value);
		this.RemoveAll(array);
	}

	public float FindStart(float position)
	{
		// If nothing is hit, the position itself is returned. If there are more than two hits,
		// only the first two are compared.
		sprᵦ[] array = this.FindIntersecting(new sprᵦ(position, 1f));
		if (array == null)
		{
			return position;
		}
		if (array.Length == 0)
		{
			return position;
		}
		if (array.Length == 1)
		{
			return array[0].Top;
		}
		sprᵦ first = array[0];
		sprᵦ second = array[1];
		if (first.Top < second.Top)
		{
			return first.Top;
		}
		return second.Top;
	}

	internal float FindEnd(float position)
	{
		// The probe is the same as in FindStart, but a miss yields 0 rather than the position.
		sprᵦ[] array = this.FindIntersecting(new sprᵦ(position, 1f));
		if (array == null)
		{
			return 0f;
		}
		if (array.Length == 0)
		{
			return 0f;
		}
		if (array.Length == 1)
		{
			return array[0].Top;
		}
		sprᵦ first = array[0];
		sprᵦ second = array[1];
		if (first.Top < second.Top)
		{
			return first.Top;
		}
		return second.Top;
	}

	public void Clear()
	{
		this.items.Clear();
	}

	private sprᵦ[] FindIntersecting(sprᵦ item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 4));
		}
		ArrayList arrayList = new ArrayList();
		int i = 0;
		int count = this.items.Count;
		while (i < count)
		{
			sprᵦ current = (sprᵦ)this.items[i];
			if (item.Intersects(current))
			{
				arrayList.Add(current);
			}
			i++;
		}
		return (sprᵦ[])arrayList.ToArray(typeof(sprᵦ));
	}

	private void RemoveAll(sprᵦ[] toRemove)
	{
		if (toRemove == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
		}
		int i = 0;
		int num = toRemove.Length;
		while (i < num)
		{
			sprᵦ obj = toRemove[i];
			this.items.Remove(obj);
			i++;
		}
	}

	private sprᵦ Merge(sprᵦ[] intersecting, sprᵦ merged)
	{
		if (intersecting == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
		}
		if (merged == null)
		{
			throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
		}
		int i = 0;
		int num = intersecting.Length;
		while (i < num)
		{
			sprᵦ current = intersecting[i];
			// Each later item is tested against the result of the earlier unions, not against the
			// original item.
			if (merged.Intersects(current))
			{
				merged = sprᵦ.Union(merged, current);
			}
			i++;
		}
		return merged;
	}
}
