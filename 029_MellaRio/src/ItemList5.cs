/*
 * Wraps an ArrayList of records, and the indexer casts each entry to BiffRecord2, so an entry of
 * another type throws when read.
 */
using System.Collections;


class ItemList5
{
	internal ArrayList Items;

	internal ItemList5()
	{
		Items = new ArrayList();
	}

	internal BiffRecord2 this[int index]
	{
		get
		{
			return (BiffRecord2)Items[index];
		}
	}

	internal void Flush()
	{
	}

	internal void Normalize()
	{
	}

	internal void Insert(PivotField2 field, int index, int count)
	{
	}
}
