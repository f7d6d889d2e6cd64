/// <summary>
/// Rotates the hue of a color.
/// </summary>
internal partial class RotateOperator : ImageFilter
{
	#region Properties

	public RotationMatrix Matrix
	{
		get
		{
			return _matrix;
		}
		set
		{
			_matrix = value;
		}
	}
	#endregion

	#region Ctor

	public RotateOperator()
		: base()
	{
		_matrix = new RotationMatrix();
	}
	#endregion

	#region Override Methord
	public override ArgbColor Apply(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		// The matrix angle in degrees becomes a fraction of a full turn by dividing by 360, so an
		// angle of 90 adds 0.25 to the hue.
		hsl.Hue = hsl.Hue + this.Matrix.GetAngle() / 360.0;
		// Alpha comes from the input color, so only the color channels change.
		return new ArgbColor(color.GetAlpha(), hsl.ToColor());
	}

	public override ChainContext Clone()
	{
		RotateOperator copy = new RotateOperator();
		copy.Matrix = this.Matrix;
		return copy;
	}
	#endregion
}
