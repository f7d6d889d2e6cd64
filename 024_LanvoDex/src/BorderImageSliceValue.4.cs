using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#pragma warning disable 1591

/// <summary>
/// Represents the computed value of a rectangle.
/// </summary>
internal class BorderImageSliceValue : SingleValueCssProperty
{
	#region Fields
	private CssLength top;
	private CssLength right;
	private CssLength bottom;
	private CssLength left;
	private bool filled;
	#endregion

	#region Constructor
	/// <summary>
	/// Creates a new rectangular value.
	/// </summary>
	/// <param name="terms">The terms to be evaluated.</param>
	[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Nothing is done with the array.")]
	internal BorderImageSliceValue(IList<CssTerm> terms)
		: base(terms[0])
	{
		IList<CssTerm> terms2 = new List<CssTerm>();

		foreach (var term in terms)
		{
			if (term.wwg() != TokenType.KeywordFill)
			{
				terms2.Add(term);
			}
			else if (filled)
			{
				throw new CssParseException(term);
			}
			else
			{
				filled = true;
			}
		}

		if (terms2.Count > 4)
		{
			throw new CssParseException(terms2[4]);
		}

		terms2 = Normalize(terms2);

		IValueParser<CssLength> values = new LengthParser();
		this.top = values.__n5feceb66ffc86f38d952786c(terms2[0]);
		this.right = values.__n5feceb66ffc86f38d952786c(terms2[1]);
		this.bottom = values.__n5feceb66ffc86f38d952786c(terms2[2]);
		this.left = values.__n5feceb66ffc86f38d952786c(terms2[3]);
	}

	/// <summary>
	/// Creates a new rectangular value.
	/// </summary>
	internal BorderImageSliceValue()
		: base(CssTerm.wwi())
	{
		var all = new CssLength(100, CssUnitType.Percent);
		this.top = this.right = this.bottom = this.left = all;
	}
	#endregion

	#region Method
	private static IList<CssTerm> Normalize(IList<CssTerm> terms)
	{
		var all = new CssTerm[4];
		terms.CopyTo(all, 0);
		switch (terms.Count)
		{
			case 1:
				all[1] = all[2] = all[3] = terms[0];
				break;
			case 2:
				all[2] = terms[0];
				all[3] = terms[1];
				break;
			case 3:
				all[3] = terms[1];
				break;
		}
		return all;
	}

	/// <summary>
	/// Returns a CSS string of the value.
	/// </summary>
	protected override string BuildText()
	{
		var sb = new StringBuilder();

		sb.AppendFormat("rect({0} {1} {2} {3})", this.top, this.right, this.bottom, this.left);

		if (filled)
		{
			sb.Append("auto");
		}

		return sb.ToString();
	}
	#endregion

	#region Properties

	/// <summary>
	/// Creates the default value.
	/// </summary>
	public static BorderImageSliceValue CreateDefault()
	{
		return new BorderImageSliceValue();
	}

	/// <summary>
	/// Gets the top part of the rectangle.
	/// </summary>
	public CssLength GetTop()
	{
		return this.top;
	}

	/// <summary>
	/// Gets the right part of the rectangle.
	/// </summary>
	public CssLength GetRight()
	{
		return this.right;
	}

	/// <summary>
	/// Gets the bottom part of the rectangle.
	/// </summary>
	public CssLength GetBottom()
	{
		return this.bottom;
	}

	/// <summary>
	/// Gets the left part of the rectangle.
	/// </summary>
	public CssLength GetLeft()
	{
		return this.left;
	}

	/// <summary>
	/// Gets if the fill keyword was given.
	/// </summary>
	public bool IsFilled()
	{
		return this.filled;
	}

	/// <summary>
	/// Sets if the fill keyword was given.
	/// </summary>
	public void SetFilled(bool value)
	{
		this.filled = value;
	}
	#endregion
	
}

#pragma warning restore 1591
