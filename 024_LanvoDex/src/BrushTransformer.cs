/*
 * Runs the base painting step, then applies a one-time appended matrix operation to texture
 * brushes, remembering each transformed brush so it is never transformed twice.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;

internal class BrushTransformer : BrushPainterBase
{
	public override void Paint(BrushContext context)
	{
		base.isr(context);
		ApplyTextureTransform(context);
	}

	private void ApplyTextureTransform(BrushContext context)
	{
		if (context.ilg() != null)
		{
			if (!transformedBrushes.Contains(context.ilg()))
			{
				if (context.ilg().rhg() == LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
				{
					((TransformHolder)context.ilg()).rhk().akuu(iss(), iss(), MatrixOrder.Append);
					// Recording the brush stops later Paint calls from appending the operation
					// again and compounding it.
					transformedBrushes.Add(context.ilg(), null);
					return;
				}
			}
			else
			{
				return;
			}
		}
	}

	private readonly Hashtable transformedBrushes = new Hashtable();
}
