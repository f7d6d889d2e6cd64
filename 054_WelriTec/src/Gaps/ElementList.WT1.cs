// List half of the laid-out element list (ElementList in 055 TordeVio.cs): a LayoutElement's children, read by index, counted and edited by the layouters.
using System.Collections;
using System.Collections.Generic;

internal partial class ElementList : IEnumerable<LayoutElement>
{
	// The element whose children the list holds.
	private LayoutElement owner;

	internal ElementList(LayoutElement A_0) : this()
	{
		owner = A_0;
	}

	public int Count
	{
		get { return elements.Count; }
	}

	public LayoutElement this[int index]
	{
		get { return elements[index]; }
		set { elements[index] = value; }
	}

	internal LayoutElement GetItem(int index)
	{
		return elements[index];
	}

	internal LayoutElement GetAt(int index)
	{
		return elements[index];
	}

	internal int IndexOf(LayoutElement element)
	{
		return elements.IndexOf(element);
	}

	internal void Add(LayoutElement element)
	{
		elements.Add(element);
	}

	internal bool Remove(LayoutElement element)
	{
		return elements.Remove(element);
	}

	internal void RemoveAt(int index)
	{
		elements.RemoveAt(index);
	}

	internal void Clear()
	{
		elements.Clear();
	}

	public IEnumerator<LayoutElement> GetEnumerator()
	{
		return elements.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return elements.GetEnumerator();
	}
}
