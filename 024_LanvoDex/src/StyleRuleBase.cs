/*
 * Base for style accessors. It holds one StyleContext, passes every GetProperty overload straight
 * to the context's jvj methods, and gives subclasses the context through Source.
 */
using LanvoDex.General.Paper.Css.Model;

internal class StyleRuleBase
{
	private readonly StyleContext context;

	protected StyleContext Source
	{
		get
		{
			return context;
		}
	}

	internal StyleRuleBase(StyleContext context)
	{
		this.context = context;
	}

	internal T GetProperty<T>(PropertyType propertyType) where T : CssTerm
	{
		return context.jvj<T>(propertyType);
	}

	internal T GetProperty<T>(PropertyType propertyType, T defaultValue) where T : CssTerm
	{
		return context.jvj<T>(propertyType, defaultValue);
	}

	internal T GetProperty<T>(T value) where T : CssTerm
	{
		return context.jvj<T>(value);
	}
}
