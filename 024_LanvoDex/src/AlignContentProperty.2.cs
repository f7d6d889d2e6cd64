/*
 * Defines the align-content property as an enum-valued property, built from parsed tokens or from
 * an AlignContent value, with Stretch as its initial value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AlignContentProperty : EnumProperty<AlignContent>
{
	internal AlignContentProperty(CssTokenReader reader, IList<CssTokenReader> values) : base(PropertyType.AlignContent, reader, values)
	{
	}

	internal AlignContentProperty(AlignContent alignContent) : base(PropertyType.AlignContent, alignContent)
	{
	}

	private AlignContentProperty()
	{
	}

	/// <summary>
	/// Supplies a blank instance of this concrete type through the private constructor.
	/// </summary>
	protected override CssProperty<EnumValue<AlignContent>> CreateDefault()
	{
		return new AlignContentProperty();
	}

	public static AlignContentProperty CreateInitial()
	{
		return new AlignContentProperty(AlignContent.Stretch);
	}
}
