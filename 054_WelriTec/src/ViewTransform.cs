/// <summary>
/// Pairs a Transform2 with horizontal and vertical scale factors and a rotation, all fixed at
/// construction. The parameterless constructor and CreateDefault give a new Transform2, unit scales
/// and zero rotation.
/// </summary>
internal class ViewTransform
{
	private readonly Transform2 source;
	private readonly float scaleX;
	private readonly float scaleY;
	private readonly float rotation;

	internal ViewTransform(Transform2 A_0, float A_1, float A_2, float A_3)
	{
		source = A_0;
		scaleX = A_1;
		scaleY = A_2;
		rotation = A_3;
	}

	internal ViewTransform()
		: this(new Transform2(), 1f, 1f, 0f)
	{
	}

	internal static ViewTransform CreateDefault()
	{
		return new ViewTransform();
	}

	internal Transform2 Source()
	{
		return source;
	}

	internal float ScaleX()
	{
		return scaleX;
	}

	internal float ScaleY()
	{
		return scaleY;
	}

	internal float Rotation()
	{
		return rotation;
	}
}
