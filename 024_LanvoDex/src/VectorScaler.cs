internal class VectorScaler : PointTransformBase
{
	public override GradientColor __n4e07408562bedb8b60ce05c1(GradientColor source)
	{
		// Copies source, changing only its third component, which is multiplied by ScaleFactor and
		// then passed through AngleConverter.Convert.
		return new GradientColor(source.ynm(), source.ynn(), AngleConverter.Convert(source.yno() * ifr().ScaleFactor()), source.ynp());
	}

	protected override PointTransformBase __n4e07408562bedb8b60ce05c1()
	{
		// Returns a new scaler instance.
		return new VectorScaler();
	}
}
