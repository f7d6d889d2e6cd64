/// <summary>
/// Immutable pair of float X and Y values, set at construction.
/// </summary>
internal class Vector2D
{
	private float x;

	private float y;

	internal Vector2D(float A_0, float A_1)
	{
		x = A_0;
		y = A_1;
	}

	internal float X
	{
		get
		{
			return x;
		}
	}

	internal float Y
	{
		get
		{
			return y;
		}
	}
}
