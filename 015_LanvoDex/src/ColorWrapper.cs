/*
 * Keeps a color reference and, if it depends on context, resolves it against the context's current
 * color once, at construction.
 */
using System.Drawing;

internal class ColorWrapper
{
	// Fields
	private ColorReference m_source;

	public ColorWrapper(ColorReference source, ColorContext context)
	{
		m_source = source;
		if (source != null && source.IsContextDependent)
		{
			source.Resolve(context.GetCurrentColor());
		}
	}

	public Color Color
	{
		get
		{
			return m_source.ToColor();
		}
	}
}
