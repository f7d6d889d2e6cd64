/*
 * Abstract brush base that keeps the PsBrushType passed to its protected constructor and reports
 * non-solid unless overridden. CreateDefault builds a DefaultBrush from Brush2.qem.
 */
using LanvoDex.General.Paper.Drawing;

internal abstract class BrushBase
{
	private readonly PsBrushType brushType;

	protected BrushBase(PsBrushType brushType)
	{
		this.brushType = brushType;
	}

	public PsBrushType BrushType()
	{
		return this.brushType;
	}

	public virtual bool IsSolid()
	{
		return false;
	}

	public BrushBase()
	{
	}

	public static BrushBase CreateDefault()
	{
		return new DefaultBrush(Brush2.qem);
	}
}
