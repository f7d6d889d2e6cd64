using System.Collections;

internal abstract class ActionCollection : PrototypeBase
{
	private TransformMatrix2 owner;

	private ArrayList items = new ArrayList();

	public PrototypeBase this[int index]
	{
		get
		{
			return (PrototypeBase)items[index];
		}
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public TransformMatrix2 Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	public virtual void Accept(Handler handler)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].Apply(handler);
		}
	}

	public override PrototypeBase Clone()
	{
		ActionCollection collection = (ActionCollection)MemberwiseClone();
		ArrayList arrayList = new ArrayList();
		for (int num = 0; num < items.Count; num++)
		{
			PrototypeBase item = (PrototypeBase)items[num];
			arrayList.Insert(num, item.Clone());
		}
		collection.items = arrayList;
		return collection;
	}

	public int Add(PrototypeBase item)
	{
		return items.Add(item);
	}

	protected ActionCollection()
	{
	}
}
