/// <summary>
/// Holds only a static Initialize method, whose body is empty.
/// </summary>
internal class ShapeWriter4
{
	private ShapeWriter4()
	{
	}

	internal static void Initialize(DocumentWriter writer, ExtendedNode node)
	{
	}
}
