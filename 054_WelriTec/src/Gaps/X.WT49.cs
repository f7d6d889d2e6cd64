// Written from its callers (WT49 S21): the floating entry of PageLayoutCalculator's three shape lists (picture, laid-out node, z-order), as the out-of-build BookmarkTextFitter.10/TableRowLayout.4 fill it; twins FloatingLayoutArgs/PictureList.
using System;
using System.Collections.Generic;
using WelriTec.Fields;

internal class BorderItem : IComparable, IDisposable
{
	private DocPicture shape;

	private LayoutBlock node;

	private bool imageMode;

	private long zOrder;

	private bool behindText;

	internal DocPicture GetShape()
	{
		return shape;
	}

	internal void SetShape(DocPicture value)
	{
		shape = value;
	}

	internal LayoutBlock GetNode()
	{
		return node;
	}

	internal void SetNode(LayoutBlock value)
	{
		node = value;
	}

	internal bool GetImageMode()
	{
		return imageMode;
	}

	internal void SetImageMode(bool value)
	{
		imageMode = value;
	}

	internal long GetZOrder()
	{
		return zOrder;
	}

	internal void SetZOrder(long value)
	{
		zOrder = value;
	}

	internal bool IsBehindText()
	{
		return behindText;
	}

	internal void SetBehindText(bool value)
	{
		behindText = value;
	}

	public void Dispose()
	{
		shape = null;
		node = null;
	}

	public int CompareTo(object obj)
	{
		if (!(obj is BorderItem))
		{
			throw new ArgumentException();
		}
		BorderItem other = obj as BorderItem;
		if (zOrder > other.zOrder)
		{
			return 1;
		}
		if (zOrder < other.zOrder)
		{
			return -1;
		}
		if (shape == null)
		{
			return other.shape == null ? 0 : 1;
		}
		return other.shape != null ? 0 : -1;
	}
}

internal class BorderItemList : List<BorderItem>
{
	internal void SortByZOrder()
	{
		for (int a = Count - 1; a >= 0; a--)
		{
			for (int b = a - 1; b >= 0; b--)
			{
				BorderItem first = base[a];
				BorderItem second = base[b];
				if (first.CompareTo(second) < 0)
				{
					base[a] = second;
					base[b] = first;
				}
			}
		}
	}
}
