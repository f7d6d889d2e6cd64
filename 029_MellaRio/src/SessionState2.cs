/// <summary>
/// Holds a FillPattern3, a ShapeTemplate and two ColorValue2 values built with false.
/// </summary>
internal class SessionState2
{
	internal FillPattern3 Parent;

	internal ShapeTemplate Scope;

	internal ColorValue2 Left = new ColorValue2(false);

	internal ColorValue2 Right = new ColorValue2(false);
}
