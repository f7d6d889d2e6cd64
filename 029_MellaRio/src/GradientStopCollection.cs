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
		stop.Color = color;
		stop.Position = position;
		base.InnerList.Add(stop);
	}

	internal ColorStop GetStop(int index)
	{
		return (ColorStop)this.InnerList[index];
	}

	internal bool IsEqual(GradientStopCollection other)
	{
		// Equality is order-sensitive: stops are compared pairwise at the same index, and a null
		// argument throws.
		if (this.Count != other.Count)
		{
			return false;
		}
		for (int i = 0; i < this.InnerList.Count; i++)
		{
			if (!this.GetStop(i).IsEqual(other.GetStop(i)))
			{
				return false;
			}
		}
		return true;
	}
}
