/*
 * Wraps one optional inner color source and hands evaluation to it. When no source is set, it
 * yields an empty color value instead. Attach is how the source is supplied.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

class ElementWrapper : ColorSourceBase, ISourceHolder
{
	private ColorSource source;

	[System.Runtime.CompilerServices.SpecialName]
	public ColorSource Source()
	{
		return source;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SetSource(ColorSource value)
	{
		source = value;
	}

	protected override ColorValue Evaluate(RenderContext context)
	{
		if (Source() != null)
		{
			return Source().Evaluate(context,null);
		}
		else
		{
			return ColorValue.Empty;
		}
	}

	public override ColorSource Clone()
	{
		ElementWrapper retValue = new ElementWrapper();
		if (Source() != null)
		{
			// Gives the copy a duplicate of the inner source rather than the same reference; a
			// missing source stays null in the copy.
			retValue.SetSource(Source().Duplicate());
		}
		base.CopyTo(retValue);
		return retValue;
	}
	public override void Attach(ColorSource value)
	{
		SetSource(value);
	}
}
