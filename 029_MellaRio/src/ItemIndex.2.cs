/*
 * An index entry with level, index and link numbers and a lazily created node list; the pair
 * constructor sets Index and Link to ushort.MaxValue and stores the pair instead.
 */
using System;

internal partial class ItemIndex
{
	internal ushort Level;

	internal ushort Index;

	internal ushort Link;

	private NodeList2 nodeList;

	/// <summary>
	/// Returns null until GetOrCreateNodeList or the pair constructor creates the list.
	/// </summary>
	internal NodeList2 GetNodeList()
	{
		return this.nodeList;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal NodeList2 GetOrCreateNodeList()
	{
		if (this.nodeList == null)
		{
			this.nodeList = new NodeList2();
		}
		return this.nodeList;
	}

	internal ItemIndex()
	{
	}

	internal ItemIndex(int index)
	{
		this.Index = (ushort)index;
		this.Level = 0;
		this.Link = 65535;
	}

	internal ItemIndex(int first, int second)
	{
		this.Index = 65535;
		this.Link = 65535;
		IndexPair pair = new IndexPair();
		pair.avoh = (ushort)first;
		pair.avoi = (ushort)second;
		this.GetOrCreateNodeList().znd(pair);
	}
}
