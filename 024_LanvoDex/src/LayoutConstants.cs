/// <summary>
/// Holds one shared constant, a default line width of 72.
/// </summary>
internal class LayoutConstants
{
	public const int DefaultLineWidth = 72;
}
