/// <summary>
/// Gives access to a Graphics2 object through a single accessor.
/// </summary>
internal interface IGraphicsSource
{
	[System.Runtime.CompilerServices.SpecialName]
	Graphics2 Graphics();
}
