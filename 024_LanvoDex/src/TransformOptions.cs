internal partial class TransformOptions : DataPoint 
{

	/// <summary>
	/// Shorthand that makes the option visible.
	/// </summary>
	public TransformOptions(int index, float scale) : this(index, scale, true)
	{
	}

	/// <summary>
	/// The base receives the index with the None value type; scale and visibility are kept for
	/// Scale and IsVisible.
	/// </summary>
	public TransformOptions(int index, float scale, bool visible) : base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.None)
    {
        this.wtn = scale;
        this.wto = visible;
    }

	/// <summary>
	/// The name is always empty and IsAuto is always false, whatever the constructor got.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal override string Name()
	{
		return "";
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override float Scale()
	{
		return this.wtn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsAuto()
	{
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override bool IsVisible()
	{
		return this.wto;
	}
}
