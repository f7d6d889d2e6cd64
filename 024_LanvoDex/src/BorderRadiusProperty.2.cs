/*
 * Expands a border-radius shorthand into four corner sub-properties. AddSubProperties splits the
 * tokens at the slash into horizontal and vertical radius lists and expands each list to four with
 * ToQuad. It then pairs them per corner in top-left, top-right, bottom-right, bottom-left order,
 * and CreateInitial builds the same four corners from their defaults.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
///             see <see cref="PropertyType.BorderRadius"/>
///             </summary>
internal class BorderRadiusProperty : CssListProperty
{
	internal BorderRadiusProperty(ComponentValue2 first, IList<ComponentValue2> others)
		: base(PropertyType.BorderRadius, first, others)
	{
	}

	private BorderRadiusProperty()
	{
	}

	protected override ComponentList AddSubProperties(IList<ComponentValue2> others, ComponentList quad)
	{
		if (others.Count == 0)
		{
			throw new TokenException(GetToken());
		}
		IList<ComponentValue2> values = new List<ComponentValue2>();
		IList<ComponentValue2> values2 = new List<ComponentValue2>();
		bool flag = true;
		foreach (ComponentValue2 current in others)
		{
			// Only one slash is allowed, and a second one throws on itself. Tokens before it are
			// horizontal radii and tokens after it are vertical.
			if (current.GetTokenType() == TokenType.OperatorDevide)
			{
				if (!flag)
				{
					throw new TokenException(current);
				}
				flag = false;
			}
			else if (flag)
			{
				values.Add(current);
			}
			else
			{
				values2.Add(current);
			}
		}
		if (values.Count > 4)
		{
			throw new TokenException(values[4]);
		}
		if (values2.Count > 4)
		{
			throw new TokenException(values2[4]);
		}
		// A leading slash leaves no horizontal radii, which throws.
		if (values.Count == 0)
		{
			throw new TokenException(GetToken());
		}
		values = ToQuad(values);
		// Without a vertical part, each corner reuses its horizontal radius. For example, "10px
		// 20px / 5px" gives horizontal 10 20 10 20 and vertical 5 5 5 5, so top-left gets (10px,
		// 5px) and top-right gets (20px, 5px).
		if (values2.Count == 0)
		{
			values2 = values;
		}
		else
		{
			values2 = ToQuad(values2);
		}
		quad.Add(new TopLeftRadius(GetToken(), new ComponentValue2[2]
		{
			values[0],
			values2[0]
		}));
		quad.Add(new TopRightRadius(GetToken(), new ComponentValue2[2]
		{
			values[1],
			values2[1]
		}));
		quad.Add(new BottomRightRadius(GetToken(), new ComponentValue2[2]
		{
			values[2],
			values2[2]
		}));
		quad.Add(new BottomLeftRadius(GetToken(), new ComponentValue2[2]
		{
			values[3],
			values2[3]
		}));
		return quad;
	}

	private static IList<ComponentValue2> ToQuad(IList<ComponentValue2> values)
	{
		ComponentValue2[] array = new ComponentValue2[4];
		values.CopyTo(array, 0);
		// Uses the same expansion as the corner lists need: one value fills all four, two repeat
		// as a b a b, and three give a b c b.
		switch (values.Count)
		{
		case 2:
			array[2] = values[0];
			array[3] = values[1];
			break;
		case 1:
			array[1] = array[2] = array[3] = values[0];
			break;
		case 3:
			array[3] = values[1];
			break;
		}
		return array;
	}

	protected override ComponentList CreateInitial()
	{
		ComponentList quad = new ComponentList();
		quad.Add(TopLeftRadius.CreateDefault());
		quad.Add(TopRightRadius.CreateDefault());
		quad.Add(BottomRightRadius.CreateDefault());
		quad.Add(BottomLeftRadius.CreateDefault());
		return quad;
	}

	protected override PropertyBase<BackgroundValue2> CreateEmpty()
	{
		return new BorderRadiusProperty();
	}
}
