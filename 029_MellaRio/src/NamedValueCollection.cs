using System.Collections;

/// <summary>
/// Represents a strongly typed list of objects that can be accessed by index. 
/// </summary>
internal class NamedValueCollection : CollectionBase
{
	#region Members

	internal ArrayList itemList;

    #endregion

	#region Constructors

	internal NamedValueCollection()
	{
		itemList = new ArrayList();
	}

	#endregion

	#region Methods
	
	public int SetNamedValue(string name, string comment)
	{
		int i;

		RecordCursor2 nr;

		for(i=0; i < Count; i++)
		{
			if (this[i].Title == name)
			{
				this[i].Value = comment;
				return i;
			}
		}

		nr = new RecordCursor2(this);
		nr.Title = name;
		nr.Value = comment;
		InnerList.Add(nr);
		return InnerList.Count - 1;
	}

	#endregion

	#region Properties.
	internal int Add(RecordCursor2 item)
	{
		InnerList.Add(item);
		return InnerList.Count - 1;
	}
	
	/// <summary>
	/// Gets the <see cref="RecordCursor2"/> at the specified index. [C#] In C#, this property is the indexer for the <see cref="NamedValueCollection"/> class.
	/// </summary>
	public RecordCursor2 this[int index]
	{
		get
		{
			return (RecordCursor2)InnerList[index];
		}
	}

	/// <summary>
	/// Gets the <see cref="RecordCursor2"/> with the specified name. [C#] In C#, this property is the indexer for the <see cref="NamedValueCollection"/> class.
	/// </summary>
	public RecordCursor2 this[string name]
	{
		get
		{
			int i;

			for(i=0; i < Count; i++)
			{
				if (this[i].Title == name)
				{
					return this[i];
				}
			}
			return null;
		}
	}

	#endregion
}
