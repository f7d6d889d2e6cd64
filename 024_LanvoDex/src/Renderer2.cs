/*
 * A base renderer whose Render always returns an empty string.
 */
using System.Text;

internal abstract class Renderer2
{
	public string Render(PatternNode node)
	{
		StringBuilder builder = new StringBuilder();
		return builder.ToString();
	}

	protected Renderer2()
	{
	}
}
