/*
 * Wraps an ObjectPositionValue as the background-position property. It can be built from a
 * declaration token and its value tokens, from a ready value, or as the default through
 * CreateInitial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BackgroundPositionProperty : PropertyBase<ObjectPositionValue>
{
	/// <summary>
	/// The parameterless constructor exists so that CreateInstance can produce a blank copy.
	/// </summary>
	private BackgroundPositionProperty()
	{
	}

	internal BackgroundPositionProperty(CssToken tokenDecl, IList<CssToken> innerDecls)
        : base(PropertyType.BackgroundPosition, tokenDecl, innerDecls)
	{
	}

	internal BackgroundPositionProperty(ObjectPositionValue resolve) : base(PropertyType.BackgroundPosition, resolve)
	{
	}

	internal override ObjectPositionValue CreateValue(IList<CssToken> values)
	{
		// An empty value list is rejected, and the error is reported against the owning
		// declaration token.
		if (values.Count == 0)
		{
			throw new CssUnexpectedTokenException(GetOwner());
		}
		else
		{

			return new ObjectPositionValue(values);
		}
	}

	protected override PropertyBase<ObjectPositionValue> CreateInstance()
	{
		return new BackgroundPositionProperty();
	}

	public static BackgroundPositionProperty CreateInitial()
	{
        return new BackgroundPositionProperty(ObjectPositionValue.CreateDefault());
	}
}
