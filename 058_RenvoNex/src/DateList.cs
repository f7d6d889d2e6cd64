/*
 * ArrayList whose indexer casts each element to DateTime, so reading an element of another type
 * throws.
 */
using System;
using System.Collections;

internal class DateList : ArrayList
{
	internal DateList()
	{
	}

	internal DateList(DateList list) : base(list)
	{
	}

	public new DateTime this[int index]
	{
		get { return (DateTime)base[index]; }
		set { base[index] = value; }
	}
}
