/*
 * Holds color stops in the order they were added, each built by Add from a color and a position
 * set through SetWidth. The indexer and IColorPalette2.Item return them as IColorStyle, and
 * GetStop returns them as ColorStop.
 */
using System;
using System.Collections;
using System.Drawing;

internal class GradientStopCollection : CollectionBase, IColorPalette2
{
	public IColorStyle this[int index]
	{
		get
		{
			return (IColorStyle)this.InnerList[index];
		}
	}

	public void Add(Color color, float position)
	{
		ColorStop stop = new ColorStop();
		stop.SetColor(color);
		stop.SetWidth(position);
		base.InnerList.Add(stop);
	}

	// the item getter as its interface IColorPalette2 declares it (a method Item(int), the default member)
	IColorStyle IColorPalette2.Item(int index)
	{
		return this[index];
	}

	internal ColorStop GetStop(int index)
	{
		return (ColorStop)this.InnerList[index];
	}

	internal bool IsEqual(GradientStopCollection other)
	{
		// The count check comes first, so the loop can index both lists safely; stops must match
		// pairwise by IsSameAs, so order matters.
		if (this.Count != other.Count)
		{
			return false;
		}
		for (int i = 0; i < this.InnerList.Count; i++)
		{
			if (!this.GetStop(i).IsSameAs(other.GetStop(i)))
			{
				return false;
			}
		}
		return true;
	}
}
