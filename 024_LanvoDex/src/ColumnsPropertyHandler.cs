/*
 * Expands a columns shorthand value list into separate column-span and column-width declarations,
 * appended to a caller-supplied list, and supplies initial values for both longhands.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ColumnsPropertyHandler : ShorthandPropertyBase
{
	internal ColumnsPropertyHandler(ComponentValue2 value, IList<ComponentValue2> values) : base(PropertyType.Columns, value, values)
	{
	}

	private ColumnsPropertyHandler()
	{
	}

	/// <summary>
	/// An empty list throws; otherwise only the first two values are read and any further values
	/// are ignored. For example, two values give a width declaration and then a span declaration.
	/// </summary>
	protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values, DeclarationList declarations)
	{
		IEnumerator<ComponentValue2> enumerator;
		if (values.Count == 0)
		{
			throw new CssParseException(ilz());
		}
		else
		{
			enumerator = values.GetEnumerator();
			enumerator.MoveNext();
			// When the first value is the all keyword, only a span declaration is added and later
			// values are never read.
			if (enumerator.Current.wit() == TokenType.KeywordAll)
			{
				declarations.Add(new ColumnSpanProperty(ilz(), new ComponentValue2[] { enumerator.Current }));
			}
			else
			{
				declarations.Add(new ColumnWidthProperty(ilz(), new ComponentValue2[] { enumerator.Current }));
				if (enumerator.MoveNext())
				{
					declarations.Add(new ColumnSpanProperty(ilz(), new ComponentValue2[] { enumerator.Current }));
				}
			}
		}
		return declarations;
	}

	/// <summary>
	/// Span comes before width here, the reverse of the parsed order.
	/// </summary>
	protected override DeclarationList CreateDefaultValues()
	{
		return new DeclarationList
		{
			ColumnSpanProperty.InitialColumnSpan(),
			ColumnWidthProperty.CreateDefault()
		};
	}

	/// <summary>
	/// Creates a blank instance through the parameterless private constructor.
	/// </summary>
	protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
	{
		return new ColumnsPropertyHandler();
	}
}
