/// <summary>
/// Adds no members to ShapeContainer and only gives it a distinct type.
/// </summary>
internal class ShapeGroup : ShapeContainer
{
}
