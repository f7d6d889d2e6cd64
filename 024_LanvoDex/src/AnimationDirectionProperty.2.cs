/*
 * Declares the animation-direction property as an enum-valued property whose parsing is inherited
 * from EnumProperty; the constructors feed the base either raw tokens or a ready value, and
 * CreateDefault yields Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDirectionProperty : EnumProperty<AnimationDirection>
{
	internal AnimationDirectionProperty(ComponentValue2 tokenSource, IList<ComponentValue2> cssParseExceptions)
		: base(PropertyType.AnimationDirection, tokenSource, cssParseExceptions)
	{
	}

	private AnimationDirectionProperty()
	{
	}

	internal AnimationDirectionProperty(AnimationDirection value)
		: base(PropertyType.AnimationDirection, value)
	{
	}

	/// <summary>
	/// Hands the base a blank instance of this subclass.
	/// </summary>
	protected override CssProperty<CssValue2<AnimationDirection>> CreateEmpty()
	{
		return new AnimationDirectionProperty();
	}

	public static AnimationDirectionProperty CreateDefault()
	{
		return new AnimationDirectionProperty(AnimationDirection.Normal);
	}
}
