/*
 * Stores a rectangle that starts empty; Accept calls set_clip with it, passes the renderer to each
 * child, then calls qcp.
 */
using System.Drawing;

internal partial class BoundedElement : spr318
{
	internal RectangleF Bounds
	{
		get
		{
			return qgv;
		}
		set
		{
			qgv = value;
		}
	}

	internal BoundedElement(spr3923 data) 
		:base(data)
	{
		qgv = RectangleF.Empty;
	}

	internal override void Accept(spr776 renderer)
	{
		renderer.set_clip(hyk(), Bounds);
		foreach (spr318 obj in this)
		{
			obj.nev(renderer);
		}
		renderer.qcp();
	}
}
