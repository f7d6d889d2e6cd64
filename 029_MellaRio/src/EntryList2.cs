/*
 * Keeps FormulaCell4 items in the order they were added, with appending and index reads only.
 */
using System.Collections;


internal class EntryList2 : CollectionBase
{
// Methods
	public FormulaCell4 this[int index]
	{
		get
		{
			return (FormulaCell4) base.InnerList[index];
		}
	}

	internal void Add(FormulaCell4 item)
	{
		base.InnerList.Add(item);
	}

	internal EntryList2()
	{
	}

}
