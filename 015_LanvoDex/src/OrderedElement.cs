/*
 * Holds an element's position, size, raw bytes and display flags, and orders elements ascending by
 * the integer Order field through CompareTo. Accept passes the element to the visitor's Visit.
 */
using System;
using System.Drawing;

internal class OrderedElement : IListenerRegistry, IComparable
{
	private PointF position;

	private SizeF size;

	private byte[] data;

	private bool pinned;

	private bool hidden;

	private bool selected;

	private bool expanded;

	internal bool IsDirty;

	internal int Order;

	public PointF Position2
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public SizeF Size2
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public byte[] Data2
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public bool Pinned
	{
		set
		{
			pinned = value;
		}
	}

	public bool Hidden
	{
		set
		{
			hidden = value;
		}
	}

	public bool Selected2
	{
		get
		{
			return selected;
		}
		set
		{
			selected = value;
		}
	}

	internal bool Expanded2
	{
		get
		{
			return expanded;
		}
		set
		{
			expanded = value;
		}
	}

	public void Accept(Visitor visitor)
	{
		visitor.Visit(this);
	}

	public int CompareTo(object obj)
	{
		// An obj that is not an OrderedElement throws on the cast, and a null obj throws when
		// other.Order is read.
		OrderedElement other = (OrderedElement)obj;
		if (Order > other.Order)
		{
			return 1;
		}
		if (Order < other.Order)
		{
			return -1;
		}
		return 0;
	}
}
