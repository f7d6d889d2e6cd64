/// <summary>
/// Filter that sets the buffer's afug to Angle.akau / 360, replacing the old value rather than
/// adding to it, so 90 gives 0.25. Clone copies Angle.
/// </summary>
internal class HueRotationFilter : ColorFilter
{
	private Angle angle;


	public Angle Angle
	{
		get
		{
			return angle;
		}

		set
		{
			angle = value;
		}
	}


	public override ColorValue ApplyHueShift( ColorValue value )
	{
		CoordinateBuffer	hsl = new CoordinateBuffer( value );

		hsl.afug = Angle.akau / 360d;

		return new ColorValue( value.ycd, hsl.afui );
	}
	
	public override ColorTransformResult Clone()
	{
		HueRotationFilter	adjustment = new HueRotationFilter();

		adjustment.Angle = Angle;

		return adjustment;
	}
};
