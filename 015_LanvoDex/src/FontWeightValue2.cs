/*
 * Holds a CSS font-weight as either a keyword or a number; the isKeyword flag, fixed by whichever
 * constructor ran, decides which field ToCssValue writes out.
 */
using System.Text;
using LanvoDex.General.Paper.Css.Model;

internal class FontWeightValue2 : ComponentBase
{
	private readonly FontWeight weight;
	private readonly int numericWeight;
	/// <summary>
	/// Only the field picked by this flag is set; the other keeps its default value.
	/// </summary>
	private readonly bool isKeyword;

	internal FontWeightValue2(TokenReader reader, FontWeight weight) : base(reader)
	{
		this.weight = weight;
		isKeyword = true;
	}

	internal FontWeightValue2(TokenReader reader, int numericWeight) : base(reader)
	{
		this.numericWeight = numericWeight;
		isKeyword = false;
	}

	public bool IsKeyword
	{
		get { return isKeyword; }
	}

	public int NumericWeight
	{
		get { return numericWeight; }
	}

	public FontWeight Weight
	{
		get { return weight; }
	}

	protected override string ToCssValue
	{
		get
		{
			StringBuilder builder = new StringBuilder();
			if (!IsKeyword)
			{
				builder.Append(NumericWeight);
			}
			else
			{
				// Keywords become text through the FontWeight handler from CssEnumRegistry.
				builder.Append(CssEnumRegistry.GetHandler<FontWeight>().Format(Weight));
			}
			return builder.ToString();
		}
	}

	/// <summary>
	/// Builds a new instance on each access, with an empty token reader.
	/// </summary>
	public static FontWeightValue2 CreateNormal
	{
		get { return new FontWeightValue2(TokenReader.CreateEmpty(), FontWeight.Normal); }
	}
}
