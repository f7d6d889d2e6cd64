/*
 * Reads up to four side lengths plus an optional fill keyword from a term list. Fewer than four
 * values are expanded to four by ExpandToFourSides, then each is matched as a length and stored
 * with the fill flag. The default instance sets all four sides to 100 percent. FormatValues writes
 * the four sides through a format string from PdfNamedAction.b, and appends a second such string
 * when the flag, exposed as IsImportant, is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

partial class BoxSidesProperty : CssPropertyBase2 {
	/// <summary>
	/// terms[0] is read for the base before anything else, so the list needs at least one term.
	/// </summary>
	internal BoxSidesProperty(IList<CssTerm> terms)
		: base(terms[0])
	{
		IList<CssTerm> values = new List<CssTerm>();

		foreach (var term in terms) {
			if (term.wha() != TokenType.KeywordFill) {
				values.Add(term);
			}
			else if (!m_fill) {
				m_fill = true;
			}
			else {
				throw new CssValueException(term);
			}
		}

		// A fifth non-fill value throws, citing that term.
		if (values.Count > 4) {
			throw new CssValueException(values[4]);
		}

		values = ExpandToFourSides(values);
		IMatcher<CssLength> lengthStep = new LengthMatcher();
		m_top = lengthStep.__n5feceb66ffc86f38d952786c(values[0]);
		m_right = lengthStep.__n5feceb66ffc86f38d952786c(values[1]);
		m_bottom = lengthStep.__n5feceb66ffc86f38d952786c(values[2]);
		m_left = lengthStep.__n5feceb66ffc86f38d952786c(values[3]);
	}

	internal BoxSidesProperty()
		: base(CssTerm.whc())
	{
		var value = new CssLength(100f, CssUnitType.Percent);
		m_top = m_right = m_bottom = m_left = value;
	}

	/// <summary>
	/// Sides are ordered top, right, bottom, left. [a] gives a a a a, [a b] gives a b a b, and [a b
	/// c] gives a b c b; four values are kept as given.
	/// </summary>
	static IList<CssTerm> ExpandToFourSides(IList<CssTerm> values)
	{
		var result = new CssTerm[4];
		values.CopyTo(result, 0);
		int length = values.Count;

		switch (length) {
			case 1:
				result[1] = result[2] = result[3] = values[0];
				break;
			case 2:
				result[2] = values[0];
				result[3] = values[1];
				break;
			case 3:
				result[3] = values[1];
				break;
		}

		return result;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	protected override string FormatValues()
	{
		var builder = new StringBuilder();
		int level = 2;

		builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", level), GetTop(), GetRight(), GetBottom(), GetLeft());

		if (IsImportant())
		{
			builder.Append(LanvoDex.Actions.PdfNamedAction.b("", level));
		}

		return builder.ToString();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public static BoxSidesProperty CreateDefault()
	{
		return new BoxSidesProperty();
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public CssLength GetTop()
	{
		return m_top;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public CssLength GetRight()
	{
		return m_right;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public CssLength GetBottom()
	{
		return m_bottom;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public CssLength GetLeft()
	{
		return m_left;
	}

	/// <summary>
	/// Returns m_fill, the flag that the fill keyword sets in the constructor.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public bool IsImportant()
	{
		return m_fill;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetImportant(bool value)
	{
		m_fill = value;
	}
}
