/*
 * Typed style list over InnerList that adds, indexes and finds sprិ items by name or ᜇ() id,
 * creating each read item bound to the owning Document.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;

internal class StyleList2 : StyleCollection
{
	internal StyleList2(Document document):base(document)
	{
	}

	public new sprិ this[int index]
	{
		get
		{
			return (sprិ) InnerList[index];
		}
	}

	internal int Add(sprិ style)
	{
		return InnerList.Add(style);
	}

	public sprិ GetByName(string name)
	{
		return FindByName(name) as sprិ;
	}

	internal sprិ FindById(int id)
	{
		// The scan returns the first match, so a later style with a duplicate id is never found;
		// null means no match.
		foreach (sprិ style in InnerList)
		{
			if (style.ᜇ() == id)
			{
				sprិ found = style;
				return found;
			}
		}
		
		return null;
	}

	protected override OwnerHolder CreateItem(IXDLSContentReader reader)
	{
		return new sprិ(Document);
	}

	protected override string GetTagItemName()
	{
		int key=5;
		return BookmarkStart.b("", key);
	}
}
