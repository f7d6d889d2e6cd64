/*
 * Border-top-width property holding a single LengthValue, with a blank instance for CreateEmpty
 * and a default built from LengthValue.Medium.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///             see <see cref="PropertyType.BorderTopWidth"/>
///             </summary>
internal class BorderTopWidthProperty : PropertyBase<LengthValue>
{
	internal BorderTopWidthProperty(ComponentValue2 first, IList<ComponentValue2> others)
		: base(PropertyType.BorderTopWidth, first, others)
	{
	}

	/// <summary>
	/// Wraps an already built value without parsing tokens, as CreateDefault does.
	/// </summary>
	internal BorderTopWidthProperty(LengthValue first)
		: base(PropertyType.BorderTopWidth, first)
	{
	}

	private BorderTopWidthProperty()
	{
	}

	protected override PropertyBase<LengthValue> CreateEmpty()
	{
		return new BorderTopWidthProperty();
	}

	public static BorderTopWidthProperty CreateDefault()
	{
		return new BorderTopWidthProperty(LengthValue.Medium());
	}
}
