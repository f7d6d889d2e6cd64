using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;

/// <summary>
/// A collection of list overrides.
/// </summary>
internal class ListOverrideMap : StyleCollection
{
	/// <summary>
	///  Initializes a new instance of the <see cref="ListOverrideMap"/> class.
	/// </summary>
	/// <param name="doc">The doc.</param>
	internal ListOverrideMap(Document doc) : base(doc)
	{
	}

	/// <summary>
	/// Gets the <see cref="ListOverride"/> at the specified index.
	/// </summary>
	/// <value></value>
	public new ListOverride this[int index]
	{
		get
		{
			return (ListOverride) InnerList[index];
		}
	}

	internal int Add(ListOverride item)
	{
		return InnerList.Add(item);
	}

	/// <summary>
	/// Gets the <see cref="ListOverride"/> with the specified name.
	/// </summary>
	/// <value></value>
	public ListOverride FindListOverride(string name)
	{
		return FindByName(name) as ListOverride;
	}

	internal ListOverride FindById(int id)
	{
		foreach (ListOverride item in InnerList)
		{
			if (item.fwp() == id)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// creates item
	/// </summary>
	/// <returns></returns>
	protected override OwnerHolder CreateItem(IXDLSContentReader reader)
	{
		return new ListOverride(Document);
	}

	/// <summary>
	/// gets tag name
	/// </summary>
	/// <returns></returns>
	protected override string GetTagItemName()
	{
		int tagKey = 4;
		return ColumnCollection.b("", tagKey);
	}
}
