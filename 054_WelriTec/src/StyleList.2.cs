/*
 * Typed StyleCollection that holds sprី items in InnerList, creates them for the owning Document
 * while content is read, and finds them by name or by ᜇ().
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Interface;

internal class StyleList : StyleCollection
{
	public sprី this[int A_0] => (sprី)(object)InnerList[A_0];

	internal StyleList(Document A_0)
		: base(A_0)
	{
	}

	internal int AddStyle(sprី A_0)
	{
		return InnerList.Add(A_0);
	}

	public sprី GetStyleByName(string A_0)
	{
		return FindByName(A_0) as sprី;
	}

	internal sprី FindStyleById(int A_0)
	{
		// Linear scan where the first match wins; null means no match.
		foreach (sprី inner in InnerList)
		{
			if (inner.ᜇ() == A_0)
			{
				return inner;
			}
		}
		return null;
	}

	protected override OwnerHolder CreateItem(IXDLSContentReader A_0)
	{
		return new sprី(base.Document);
	}

	protected override string GetTagItemName()
	{
		return BookmarkStart.b("ଳ୵\u0b49\u0b71\u0b5d", 5);
	}
}
