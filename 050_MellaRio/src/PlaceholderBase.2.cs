#region Using directives


#endregion

/// <summary>
/// Empty base type with only a parameterless constructor; it adds no behaviour.
/// </summary>
internal class PlaceholderBase
{
	public PlaceholderBase()
	{
	}
}
