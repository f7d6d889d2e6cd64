/// <summary>
/// Holds a mutable point of three float components; both constructors assign them through the
/// setters, and Accept hands the point to a visitor.
/// </summary>
internal class Point3 : VectorBase
{
	private float x;

	private float y;

	private float z;

	public Point3()
	{
		X(0f);
		Y(0f);
		Z(0f);
	}

	public Point3(float A_0, float A_1, float A_2)
	{
		X(A_0);
		Y(A_1);
		Z(A_2);
	}

	public float X()
	{
		return x;
	}

	public void X(float A_0)
	{
		x = A_0;
	}

	public float Y()
	{
		return y;
	}

	public void Y(float A_0)
	{
		y = A_0;
	}

	public float Z()
	{
		return z;
	}

	public void Z(float A_0)
	{
		z = A_0;
	}

	public override void Accept(IVisitor A_0)
	{
		// Visitor dispatch: the visitor receives this point itself, so it can act on its
		// components.
		A_0.__n6b86b273ff34fce19d6b804e(this);
	}
}
