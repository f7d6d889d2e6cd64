/*
 * Holds a lazily created list of DashElement items and turns it into a custom dash array for a
 * stroke target; Clone copies each element through aajw().
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections;

internal partial class DashPattern2 : StrokeStyleBase
{
	public DashPattern2()
	{
	}

	public ArrayList GetDashes()
	{
		if (this.dashes == null)
		{
			this.dashes = new ArrayList();
		}
		return this.dashes;
	}

	public void SetDashes(ArrayList value)
	{
		this.dashes = value;
	}

	public override void ApplyTo(StrokeTarget target)
	{
		// Each element gives two entries, so 3 elements make 6 floats: even indexes come from
		// aaju(), odd ones from aajv().
		float[] array = new float[this.GetDashes().Count * 2];
		for (int i = 0; i < this.GetDashes().Count; i++)
		{
			DashElement element = (DashElement)this.GetDashes()[i];
			array[i * 2] = (float)element.aaju().ainb();
			array[i * 2 + 1] = (float)element.aajv().ainb();
		}
		target.yob(DashStyle.Custom);
		target.yoe(array);
	}

	public override StrokeStyleBase Clone()
	{
		DashPattern2 clone = new DashPattern2();
		// The clone gets its own list, sized to the current count.
		clone.SetDashes(new ArrayList(this.GetDashes().Count));
		for (int i = 0; i < this.GetDashes().Count; i++)
		{
			clone.GetDashes().Add(((DashElement)this.GetDashes()[i]).aajw());
		}
		return clone;
	}
}
