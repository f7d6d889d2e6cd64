/*
 * Expands the overflow-x shorthand into an OverflowXComponent and an OverflowYComponent built from
 * one or two value nodes.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class OverflowXProperty : CssShorthandProperty
{
	internal OverflowXProperty(CssNode node, IList<CssNode> values)
		: base(PropertyType.OverflowX, node, values)
	{
	}

	private OverflowXProperty()
	{
	}

	protected override CssPropertyCollection ExpandShorthand(IList<CssNode> values, CssPropertyCollection properties)
	{
		// A single value is handed whole to both components, so both axes take the same setting.
		if (values.Count == 1)
		{
			properties.Add(new OverflowXComponent(ilg(), values));
			properties.Add(new OverflowYComponent(ilg(), values));
			return properties;
		}
		if (values.Count != 2)
		{
			// With three or more values, the exception points at the third node.
			throw new CssParseException(values[2]);
		}
		CssTransformParser parser = new CssTransformParser(ilg(), values);
		// When aamx() is true, each component gets the node from its own aamw() call; otherwise
		// the first node goes to X and the second to Y.
		if (parser.aamx())
		{
			properties.Add(new OverflowXComponent(ilg(), new CssNode[1] { parser.aamw() }));
			properties.Add(new OverflowYComponent(ilg(), new CssNode[1] { parser.aamw() }));
		}
		else
		{
			properties.Add(new OverflowXComponent(ilg(), new CssNode[1] { values[0] }));
			properties.Add(new OverflowYComponent(ilg(), new CssNode[1] { values[1] }));
		}
		return properties;
	}

	protected override CssPropertyCollection DefaultValues()
	{
		CssPropertyCollection collection = new CssPropertyCollection();
		// The defaults come from each component's own factory, OverflowXComponent.aiww() and
		// OverflowYComponent.kxa().
		collection.Add(OverflowXComponent.aiww());
		collection.Add(OverflowYComponent.kxa());
		return collection;
	}

	protected override CssProperty<CssPropertyValue> CreateInstance()
	{
		return new OverflowXProperty();
	}
}
