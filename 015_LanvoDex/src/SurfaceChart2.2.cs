using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

/// <summary>
/// A surface chart.
/// </summary>
internal class SurfaceChart2 : ChartBase, IAxisProvider2
{
	#region Properties

	internal override DmlChartType ChartType 
	{ 
		get { return DmlChartType.SurfaceChart; } 
	}

	/// <summary>
	/// Gets the band formats.
	/// </summary>
	internal BandFormatCollection BandFormats
	{
		// The casts here and below assume the attribute was stored with this exact type. An unset
		// or mismatched value makes the cast throw.
		get { return (BandFormatCollection)this.Attrs.GetAttr( DmlChartAttrs.BandFmts ); }
	}

	/// <summary>
	/// Gets a value indicating whether this chart is drawn as a wireframe.
	/// </summary>
	/// <value><c>true</c> if wireframe; otherwise, <c>false</c>.</value>
	internal bool Wireframe
	{
		get { return (bool)this.Attrs.GetAttr( DmlChartAttrs.Wireframe ); }
	}

	/// <summary>
	/// Gets the X axis.
	/// </summary>
	/// <value>The X axis.</value>
	public ChartAxis AxisX
	{
		// The stored attribute is an axis id that is resolved through AxisCollection.
		get { return AxisCollection.GetById( (int)this.Attrs.GetAttr( DmlChartAttrs.AxIdX ) ); }
	}

	/// <summary>
	/// Gets the Y axis.
	/// </summary>
	/// <value>The Y axis.</value>
	public ChartAxis AxisY
	{
		get { return AxisCollection.GetById( (int)this.Attrs.GetAttr( DmlChartAttrs.AxIdY ) ); }
	}

	/// <summary>
	/// Gets the Z axis.
	/// </summary>
	/// <value>The Z axis.</value>
	public ChartAxis AxisZ
	{
		get { return AxisCollection.GetById( (int)this.Attrs.GetAttr( DmlChartAttrs.AxIdZ ) ); }
	}

	#endregion

	#region Methods

	/// <summary>
	/// Sets the band formats.
	/// </summary>
	internal void SetBandFormats( BandFormatCollection value )
	{
		this.Attrs.SetAttr( DmlChartAttrs.BandFmts, value );
	}

	/// <summary>
	/// Sets whether this chart is drawn as a wireframe.
	/// </summary>
	internal void SetWireframe( bool value )
	{
		this.Attrs.SetAttr( DmlChartAttrs.Wireframe, value );
	}

	#endregion

	#region IAxisProvider2 Members

	/// <summary>
	/// Only the X axis is exposed through this interface.
	/// </summary>
	ChartAxis IAxisProvider2.GetAxis()
	{
		return this.AxisX;
	}

	#endregion
}
