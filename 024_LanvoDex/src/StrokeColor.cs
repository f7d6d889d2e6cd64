/*
 * Style view over a CSS context that reads stroke color, font and border through GetPropertyValue.
 */
using System.Drawing;

internal class StrokeColor : StyleBase
{
	internal StrokeColor(CssContext context)
		: base(context)
	{
	}

	public Color Color
	{
		get
		{
			// The state's stroke RGB, converted by CssColor.FromCss, is what GetPropertyValue
			// receives.
			ResolvedValue resolved = GetPropertyValue<CssColor>(CssColor.FromCss(State.GetStrokeRgb())).Current;
			return new ColorBuilder(resolved.Value, State).Build();
		}
	}

	public FontValue Font => GetPropertyValue<FontParser>(FontParser.Instance).Current;

	public BorderValue Border => GetPropertyValue<BorderParser>(BorderParser.Instance).Current;
}
