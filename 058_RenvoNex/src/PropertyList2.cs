/// <summary>
/// A plain Collection of Property items that adds no members of its own.
/// </summary>
internal sealed class PropertyList2 : System.Collections.ObjectModel.Collection<Property>
{
}
