/// <summary>
/// Bullet style whose Paint scale defaults to 1.0 and is passed as a double to each ScaleEvaluator
/// it creates.
/// </summary>
internal class PaintProvider : BulletStyle
{
	private ScaleValue paint = ScaleValue.FromDouble(1.0);

	public ScaleValue Paint
	{
		get
		{
			return paint;
		}
		set
		{
			paint = value;
		}
	}

	public override IEvaluator CreateWrapper()
	{
		return new ScaleEvaluator(paint.ToDouble());
	}
}
