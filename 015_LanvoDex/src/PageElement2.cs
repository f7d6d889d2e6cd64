/*
 * Holds a page element's position, size, raw byte payload and state flags behind simple
 * properties, with Hidden and Locked set-only. Accept passes the element to a visitor. CompareTo
 * orders elements by the integer order field, so sorting puts lower values first.
 */
using System;

internal class PageElement2 : BaseElement, IComparable
{
	private System.Drawing.PointF location;

	private System.Drawing.SizeF size;

	private byte[] payload;

	private bool hidden;

	private bool locked;

	private bool selected;

	private bool flagged;

	internal bool dirty;

	internal int order;

	public System.Drawing.PointF Location
	{
		get
		{
			return this.location;
		}
		set
		{
			this.location = value;
		}
	}

	public System.Drawing.SizeF Size
	{
		get
		{
			return this.size;
		}
		set
		{
			this.size = value;
		}
	}

	public byte[] Payload
	{
		get
		{
			return this.payload;
		}
		set
		{
			this.payload = value;
		}
	}

	public bool Hidden
	{
		set
		{
			this.hidden = value;
		}
	}

	public bool Locked
	{
		set
		{
			this.locked = value;
		}
	}

	public bool Selected
	{
		get
		{
			return this.selected;
		}
		set
		{
			this.selected = value;
		}
	}

	internal bool Flagged
	{
		get
		{
			return this.flagged;
		}
		set
		{
			this.flagged = value;
		}
	}

	public void Accept(IVisitor visitor)
	{
		visitor.Visit(this);
	}

	/// <summary>
	/// A non-PageElement2 argument throws InvalidCastException at the cast. Equal orders, e.g. 3
	/// and 3, compare as 0.
	/// </summary>
	public int CompareTo(object obj)
	{
		PageElement2 other = (PageElement2)obj;
		if (this.order > other.order)
		{
			return 1;
		}
		if (this.order < other.order)
		{
			return -1;
		}
		return 0;
	}
}
