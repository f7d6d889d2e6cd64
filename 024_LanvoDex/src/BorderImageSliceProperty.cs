/*
 * Wraps a BorderImageSliceValue as a property, rejecting an empty token list and otherwise handing
 * every token to the value's constructor for splitting and expansion.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///             see <see cref="PropertyType.BorderImageSlice"/>
///             </summary>
internal class BorderImageSliceProperty : PropertyBase<BorderImageSliceValue>
{
	internal BorderImageSliceProperty(ComponentValue2 first, IList<ComponentValue2> others)
		: base(PropertyType.BorderImageSlice, first, others)
	{
	}

	internal BorderImageSliceProperty(BorderImageSliceValue value)
		: base(PropertyType.BorderImageSlice, value)
	{
	}

	private BorderImageSliceProperty()
	{
	}

	internal override BorderImageSliceValue CreateFromValues(IList<ComponentValue2> others)
	{
		// With no component values there is nothing to point at, so the error reports the
		// declaration's own token.
		if (others.Count == 0)
		{
			throw new TokenException(GetToken());
		}
		return new BorderImageSliceValue(others);
	}

	protected override PropertyBase<BorderImageSliceValue> CreateEmpty()
	{
		return new BorderImageSliceProperty();
	}

	/// <summary>
	/// The default is 100% on all four sides.
	/// </summary>
	public static BorderImageSliceProperty CreateDefault()
	{
		return new BorderImageSliceProperty(BorderImageSliceValue.CreateDefault());
	}
}
