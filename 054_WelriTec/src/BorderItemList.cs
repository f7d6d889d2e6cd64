// Written from its callers: the list type of PageLayoutCalculator's three floating-item lists (behind, anchored, front; DrawPage order). Its entry is the given PictureRecord (picture, laid-out node, image mode, z-order, header/footer flag; twins FloatingItemGroup/PictureList).
using System;
using System.Collections.Generic;
using WelriTec.Fields;

internal class BorderItemList : List<PictureRecord>
{
	internal void SortByZOrder()
	{
		for (int a = Count - 1; a >= 0; a--)
		{
			for (int b = a - 1; b >= 0; b--)
			{
				PictureRecord first = base[a];
				PictureRecord second = base[b];
				if (first.CompareTo(second) < 0)
				{
					base[a] = second;
					base[b] = first;
				}
			}
		}
	}
}
