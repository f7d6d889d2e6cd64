/*
 * Holds the four slice lengths and the fill flag of a border-image-slice value. The list
 * constructor separates the fill keyword from the side tokens and uses ToQuad to expand one to
 * three tokens into top, right, bottom and left. It then parses each side through
 * ExpressionReader, while the parameterless constructor gives 100% on every side.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
///             see <see cref="PropertyType.BorderImageSlice"/>
///             property value
///             </summary>
internal partial class BorderImageSliceValue : CssValueBase
{
	internal BorderImageSliceValue(IList<ComponentValue2> others)
		: base(others[0])
	{
		IList<ComponentValue2> quadValues = new List<ComponentValue2>();
		foreach (ComponentValue2 other in others)
		{
			if (other.GetTokenType() == TokenType.KeywordFill)
			{
				// A second fill keyword throws on that token.
				if (Fill)
				{
					throw new TokenException(other);
				}
				Fill = true;
			}
			else
			{
				quadValues.Add(other);
			}
		}
		// A fifth side value throws on itself, which also keeps the copy within ToQuad's four-slot
		// array.
		if (4 < quadValues.Count)
		{
			throw new TokenException(quadValues[4]);
		}
		quadValues = ToQuad(quadValues);
		ILengthConverter<CssLength> converter = new ExpressionReader();
		Top2 = converter.Parse(quadValues[0]);
		Right2 = converter.Parse(quadValues[1]);
		Bottom2 = converter.Parse(quadValues[2]);
		Left2 = converter.Parse(quadValues[3]);
	}

	internal BorderImageSliceValue()
		: base(ComponentValue2.CreateDummy())
	{
		// One CssLength instance is shared by all four sides.
		CssLength cssLength = new CssLength(100f, CssUnitType.Percent);
		Top2 = Right2 = Bottom2 = Left2 = cssLength;
	}

	/// <summary>
	///         expand the list to 4 elements.
	///         </summary>
	private static IList<ComponentValue2> ToQuad(IList<ComponentValue2> others)
	{
		ComponentValue2[] array = new ComponentValue2[4];
		others.CopyTo(array, 0);
		// Missing sides copy from their opposite side: [a] becomes a a a a, [a b] becomes a b a b,
		// and [a b c] becomes a b c b. Four values are already complete.
		switch (others.Count)
		{
		case 2:
			array[2] = others[0];
			array[3] = others[1];
			break;
		case 1:
			array[1] = array[2] = array[3] = others[0];
			break;
		case 3:
			array[3] = others[1];
			break;
		}
		return array;
	}

	protected override string FormatValue()
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendFormat("{0} {1} {2} {3}", new object[] { GetTop(), GetRight(), GetBottom(), GetLeft() });
		if (GetFill())
		{
			stringBuilder.Append("{0} {1} {2} {3}");
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	///         Returns the initial value of property
	///         </summary>
	public static BorderImageSliceValue CreateDefault()
	{
		return new BorderImageSliceValue();
	}

	public CssLength GetTop()
	{
		return Top2;
	}

	public CssLength GetRight()
	{
		return Right2;
	}

	public CssLength GetBottom()
	{
		return Bottom2;
	}

	public CssLength GetLeft()
	{
		return Left2;
	}

	public bool GetFill()
	{
		return Fill;
	}

	public void SetFill(bool value)
	{
		Fill = value;
	}
}
