/*
 * Parses the align-self property: Resolve reads the processed tokens through a PropertyTermParser
 * into a Property_AlignSelf, and a static factory returns an instance preloaded with the default
 * value.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AlignSelfPropertyDeserializer
	: TypedProperty<Property_AlignSelf>
{
	internal AlignSelfPropertyDeserializer(TokenReader context, IList<TokenReader> parameters)
		: base(PropertyType.AlignSelf, context, parameters)
	{ }

	internal AlignSelfPropertyDeserializer(Property_AlignSelf initialValue)
		: base(PropertyType.AlignSelf, initialValue)
	{ }

	internal override Property_AlignSelf Resolve(IList<TokenReader> processedData)
	{
		PropertyTermParser parser = new PropertyTermParser(GetContext(), processedData);
		// The keyword pass runs before ParseTerm, so keyword input is handled before the term is
		// read.
		parser.ProcessKeyword();

		return new Property_AlignSelf(parser.ParseTerm());
	}

	#region ICloneable 成员

	protected override TypedProperty<Property_AlignSelf> Clone()
	{
		return new AlignSelfPropertyDeserializer();
	}

	#endregion

	private AlignSelfPropertyDeserializer()
	{ }

	public static AlignSelfPropertyDeserializer AlignSelf_Auto()
	{
		return new AlignSelfPropertyDeserializer(Property_AlignSelf.CreateDefault());
	}
}
