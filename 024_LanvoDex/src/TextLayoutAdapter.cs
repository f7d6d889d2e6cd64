/*
 * Adds nothing to CommandBase; its constructor only forwards the theme resolver.
 */
using LanvoDex.General.Paper.Drawing;

internal class TextLayoutAdapter : CommandBase
{
	public TextLayoutAdapter(IThemeResolver resolver) : base(resolver)
	{
	}
}
