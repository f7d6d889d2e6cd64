/// <summary>
/// Declares a subtype of spr3778 with no members of its own, so it behaves like its base.
/// </summary>
internal class PlaceholderSubtype : spr3778
{
}
