using System;
internal class SortableGroup : IComparable
{
	private int order;
	private GeometryHelper3[] items;
	public int CompareTo(object obj)
	{
		int num = 1;
		if (obj is SortableGroup)
		{
			return this.order.CompareTo(((SortableGroup)obj).Order);
		}
		throw new ArgumentException(WelriTec.BookmarkStart.b("", num));
	}
	internal int Order
	{
		get
		{
			return this.order;
		}
		set
		{
			this.order = value;
		}
	}
	internal GeometryHelper3[] Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}
}
