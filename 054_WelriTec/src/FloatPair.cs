/// <summary>
/// Holds a mutable pair of floats, one horizontal and one vertical, each read and written through
/// overloaded accessor methods.
/// </summary>
internal class FloatPair
{
	private float horizontal;

	private float vertical;

	internal FloatPair(float A_0, float A_1)
	{
		Horizontal(A_0);
		Vertical(A_1);
	}

	internal float Horizontal()
	{
		return horizontal;
	}

	internal void Horizontal(float A_0)
	{
		horizontal = A_0;
	}

	internal float Vertical()
	{
		return vertical;
	}

	internal void Vertical(float A_0)
	{
		vertical = A_0;
	}
}
