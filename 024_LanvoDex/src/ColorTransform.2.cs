/// <summary>
/// Color filter that scales the buffer's afuj by iaa.afbr through afuh and rebuilds the color,
/// keeping ycd. Clone needs no state to copy.
/// </summary>
internal class ColorTransform : ColorFilter2
{
	public override ColorValue Apply( ColorValue value )
	{
		CoordinateBuffer	hsl = new CoordinateBuffer( value );

		hsl.afuh(	hsl.afuj * iaa.afbr );

		return new ColorValue( value.ycd, hsl.afui );
	}


	protected override ColorFilter2 Clone()
	{
		return new ColorTransform();
	}
}
