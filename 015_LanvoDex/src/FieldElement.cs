/// <summary>
/// Subclass of PageOptions that adds no members of its own.
/// </summary>
internal class FieldElement : PageOptions
{
}
