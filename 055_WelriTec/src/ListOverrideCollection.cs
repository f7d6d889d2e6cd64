/*
 * Typed StyleCollection for ListOverride items. The indexer and the name lookup cast stored
 * entries, and AddStyle appends directly to the inner list. CreateItem supplies empty ListOverride
 * objects bound to the owning document for the base reader.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;

internal class ListOverrideCollection : StyleCollection
{
	internal ListOverrideCollection(Document document)
		: base(document)
	{
	}

	public ListOverride this[int index]
	{
		get
		{
			// The direct cast throws InvalidCastException if the inner list holds some other type.
			return (ListOverride)base.InnerList[index];
		}
	}

	internal int AddStyle(ListOverride style)
	{
		return base.InnerList.Add(style);
	}

	public ListOverride GetStyleByName(string name)
	{
		// Because it uses as, this returns null both when no name matches and when the match is
		// not a ListOverride.
		return FindByName(name) as ListOverride;
	}

	protected override OwnerHolder CreateItem(IXDLSContentReader reader)
	{
		// The reader is not consulted, so every created item gets the same type.
		return new ListOverride(base.Document);
	}

	protected override string GetTagItemName()
	{
		int num = 2;
		return ColumnCollection.DecodeString("ᔁᕃᕅ", num);
	}
}
