/*
 * Stores objects by integer key. GetItem falls back to the owner's list when no local value
 * exists, which makes values inheritable, while Lookup reads only the local store.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class PropertyBag : IIndexedList
{
	private ElementStore2 store = new ElementStore2();

	private IIndexedOwner owner;

	/// <summary>
	/// A stored null counts as absent, so the lookup moves on to the owner's list. When that list
	/// is another PropertyBag, the fallback continues up its chain.
	/// </summary>
	public object GetItem(int key)
	{
		object value = this.store.aouw(key);
		if (value == null)
		{
			if (this.Owner != null)
			{
				IIndexedList list = this.Owner.List;
				if (list != null)
				{
					return list.GetItem(key);
				}
			}
		}
		return value;
	}

	public object Lookup(int key)
	{
		return this.store.aouw(key);
	}

	public void SetItem(int key, object value)
	{
		this.store.aouu(key, value);
	}

	/// <summary>
	/// The copy keeps the same owner but gets a new ElementStore2 built from this one, so the two
	/// bags no longer share a store object.
	/// </summary>
	public PropertyBag Clone()
	{
		PropertyBag copy = (PropertyBag)this.MemberwiseClone();
		copy.store = new ElementStore2(this.store);
		return copy;
	}

	public IIndexedOwner Owner
	{
		get
		{
			return this.owner;
		}
	}

	public void SetOwner(IIndexedOwner owner)
	{
		this.owner = owner;
	}
}
