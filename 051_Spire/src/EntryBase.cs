/*
 * Keeps CellValue items in a TypedPartCollection and gives each item added through InsertItem or
 * SetItemAt the OnItemDeleted handler. That handler later removes the sender from the collection.
 * Each insertion resets the modified flag, which subclasses read and write through IsModified and
 * SetModified. OnItemAdded and OnItemChanged are empty hooks for subclasses.
 */
using System;
using System.Collections;

internal class EntryBase : TypedPartCollection
{
	private bool modified;

	public EntryBase(SheetStream stream) : base(stream)
	{
	}

	/// <summary>
	/// Matches by reference, so only the exact sending instance is removed. It returns straight
	/// after Remove so the enumerator never moves on over the changed collection. Senders that are
	/// not a CellValue are ignored.
	/// </summary>
	private void OnItemDeleted(object sender, System.EventArgs e)
	{
		if (sender is CellValue)
		{
			CellValue item = default(CellValue);
			System.Collections.IEnumerator enumerator = base.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					item = (CellValue)enumerator.Current;
					if (object.ReferenceEquals(item, sender))
					{
						this.Remove(item);
						return;
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	protected virtual void OnItemAdded(CellValue item)
	{
	}

	protected virtual void OnItemChanged(CellValue item)
	{
	}

	public int InsertItem(CellValue item)
	{
		this.modified = false;
		int result = base.AddItem((IndexedRecord)item);
		((DataRecord)item).__n5feceb66ffc86f38d952786c(new System.EventHandler(this.OnItemDeleted));
		this.OnItemAdded(item);
		// Only an add that leaves exactly one item fires OnItemChanged. On an empty collection,
		// the first add fires both hooks and a second add fires only OnItemAdded.
		if (this.Count() == 1)
		{
			this.OnItemChanged(item);
		}
		return result;
	}

	/// <summary>
	/// Unlike InsertItem, this calls neither OnItemAdded nor OnItemChanged.
	/// </summary>
	public void SetItemAt(int index, CellValue item)
	{
		this.modified = false;
		base.InsertItem(index, item);
		((DataRecord)item).__n5feceb66ffc86f38d952786c(new System.EventHandler(this.OnItemDeleted));
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected bool IsModified()
	{
		return this.modified;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetModified(bool value)
	{
		this.modified = value;
	}

	public new CellValue this[int index]
	{
		get
		{
			// Returns null when the stored element is not a CellValue.
			return base[index] as CellValue;
		}
		set
		{
			base[index] = (IndexedRecord)value;
		}
	}
}
