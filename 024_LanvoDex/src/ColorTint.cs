/*
 * Holds a color literal, passes it resolver.jit() when sgx() is true, and Tint returns its sgy().
 */
using System.Drawing;

internal class ColorTint
{
	private ColorLiteral color;

	public ColorTint(ColorLiteral color, CssResolver resolver)
	{
		this.color = color;
		if (color != null)
		{
			if (color.sgx())
			{
				color.sgx(resolver.jit());
			}
		}
	}

	public Color Tint()
	{
		return this.color.sgy();
	}
}
