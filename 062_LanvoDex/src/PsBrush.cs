internal abstract partial class PsBrush
{
	/// <summary>
	/// Set only by the protected constructor; the public parameterless one leaves the enum default.
	/// </summary>
	private readonly LanvoDex.General.Paper.Drawing.PsBrushType brushType;

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Drawing.PsBrushType GetBrushType()
	{
		return brushType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual bool IsComplex()
	{
		return false;
	}

	protected PsBrush(LanvoDex.General.Paper.Drawing.PsBrushType A_0)
	{
		brushType = A_0;
	}

	public PsBrush()
	{
	}

	/// <summary>
	/// Returns a new SolidBrush2 on each call, using ArgbColor.PredefinedColor142.
	/// </summary>
	public static PsBrush CreateDefault()
	{
		return new SolidBrush2(ArgbColor.PredefinedColor142);
	}
}
