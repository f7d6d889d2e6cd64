/// <summary>
/// Abstract base that records a PsBrushType fixed at construction; the parameterless constructor
/// leaves it at its default. IsTransparent answers false unless a subclass overrides it, and
/// CreateDefault returns a SolidPaintBrush of ArgbColor.ArgbZero.
/// </summary>
internal abstract class PsBrush
{
	private readonly LanvoDex.General.Paper.Drawing.PsBrushType brushType;

	protected PsBrush(LanvoDex.General.Paper.Drawing.PsBrushType type)
	{
		brushType = type;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Drawing.PsBrushType BrushType()
	{
		return brushType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual bool IsTransparent()
	{
		return false;
	}

	public PsBrush()
	{
	}

	public static PsBrush CreateDefault()
	{
		return new SolidPaintBrush(ArgbColor.ArgbZero);
	}
}
