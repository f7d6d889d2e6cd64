using System.Collections;

internal class PartDescriptorList : IEnumerable
{
	private readonly ArrayList descriptors = new ArrayList();

	public int Count
	{
		get
		{
			return descriptors.Count;
		}
	}

	public PartDescriptor this[int A_0]
	{
		get
		{
			return (PartDescriptor)descriptors[A_0];
		}
		set
		{
			descriptors[A_0] = value;
		}
	}

	public IEnumerator GetEnumerator()
	{
		return descriptors.GetEnumerator();
	}

	public void Add(PartDescriptor A_0)
	{
		descriptors.Add(A_0);
	}

	public void RemoveAt(int A_0)
	{
		descriptors.RemoveAt(A_0);
	}

	public void Clear()
	{
		descriptors.Clear();
	}

#if PARTDESCRIPTORLIST_CLONE_UNUSED // PartDescriptorList is named by nothing; PartDescriptor.ᜀ() is named by no twin
	public PartDescriptorList Clone()
	{
		PartDescriptorList obj = new PartDescriptorList();
		foreach (PartDescriptor item in descriptors)
		{
			obj.Add(item.ᜀ());
		}
		return obj;
	}
#endif
}
