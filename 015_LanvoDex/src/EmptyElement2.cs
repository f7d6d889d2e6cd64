/// <summary>
/// Element type derived from ElementBase that declares no members of its own.
/// </summary>
internal class EmptyElement2 : ElementBase
{
}
