/// <summary>
/// Holds three float components, each behind its own getter and setter pair; both constructors go
/// through the setters, so a default instance is all zeros. Apply passes the instance to the
/// handler's Handle method, which decides what to do with it.
/// </summary>
internal class ColorTriplet : PrototypeBase
{
	private float x;
	private float y;
	private float z;

	public ColorTriplet()
	{
		X(0f);
		Y(0f);
		Z(0f);
	}

	public ColorTriplet(float first, float second, float third)
	{
		X(first);
		Y(second);
		Z(third);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float X()
	{
		return x;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void X(float value)
	{
		x = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float Y()
	{
		return y;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Y(float value)
	{
		y = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public float Z()
	{
		return z;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Z(float value)
	{
		z = value;
	}

	public override void Apply(Handler handler)
	{
		handler.Handle(this);
	}
}
