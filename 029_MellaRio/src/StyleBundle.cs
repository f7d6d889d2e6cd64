/// <summary>
/// Groups five SessionState values by position, with visible and enabled flags.
/// </summary>
internal class StyleBundle
{
	internal SessionState left;

	internal SessionState right;

	internal SessionState top;

	internal SessionState bottom;

	internal SessionState center;

	internal bool visible;

	internal bool enabled;
}
