using System;
internal class SortableGroup : IComparable
{
	private int order;
#if WELRITEC_SORTABLEGROUP_ITEMS_UNUSED // read by nothing built (its one user NodeGroup is out); GeometryHelper3 is declared nowhere (its LanvoDex copy is out), and the twin SortableGroup.2 names FitContext, declared nowhere too
	private GeometryHelper3[] items;
#endif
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
#if WELRITEC_SORTABLEGROUP_ITEMS_UNUSED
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
#endif
}
