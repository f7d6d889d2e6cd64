/*
 * Parses a clip declaration into a ClipValue with four sides. BuildValue looks only at the first
 * term. An auto term is copied into every side. A shape term has its content rescanned into
 * sub-terms, which are read in top, right, bottom, left order. Each side must be auto or a length
 * that LengthParser accepts, and anything else raises CssParseException at the offending term.
 * CreateBlank and Default supply an empty instance and one holding ClipValue.Initial.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

/// <summary>
/// The clip property: either auto or a shape with four sides (top, right, bottom, left),
/// each of them auto or a length.
/// </summary>
internal class ClipProperty : PropertyBase<ClipValue>
{
	internal ClipProperty(CssTerm token, IList<CssTerm> remainder)
		: base(PropertyType.Clip, token, remainder)
	{
	}

	internal ClipProperty(ClipValue value)
		: base(PropertyType.Clip, value)
	{
	}

	private ClipProperty()
	{
	}

	internal override ClipValue BuildValue(IList<CssTerm> tokens)
	{
		// With no term to point at, the error is reported against the property's own Token.
		if (tokens.Count == 0)
			throw new CssParseException(Token);

		var first = tokens[0];

		// Terms after the first are never inspected.
		if (first.Type == TokenType.KeywordAuto)
		{
			var auto = new ClipValue();
			auto.SetTop(first);
			auto.SetLeft(first);
			auto.SetBottom(first);
			auto.SetRight(first);
			return auto;
		}

		if (first.Type != TokenType.KeywordShape)
			throw new CssParseException(Token);

		var clip = new ClipValue();
		// TokenScanner splits the shape's inner content with every number kind enabled, so each
		// side can be tested as its own term.
		var parts = TokenScanner.Scan(first.Content, TokenScanner.NumberType.All);
		FontSizeMeasure length;

		// Top
		parts.MoveNext();
		if (parts.Current.Type == TokenType.KeywordAuto)
			clip.SetTop(parts.Current);
		else if (new LengthParser().TryParse(parts.Current, out length))
			clip.SetTop(parts.Current, length);
		else
			throw new CssParseException(parts.Current);

		// Right
		parts.MoveNext();
		if (parts.Current.Type == TokenType.KeywordAuto)
			clip.SetRight(parts.Current);
		else if (new LengthParser().TryParse(parts.Current, out length))
			clip.SetRight(parts.Current, length);
		else
			throw new CssParseException(parts.Current);

		// Bottom
		parts.MoveNext();
		if (parts.Current.Type == TokenType.KeywordAuto)
			clip.SetBottom(parts.Current);
		else if (new LengthParser().TryParse(parts.Current, out length))
			clip.SetBottom(parts.Current, length);
		else
			throw new CssParseException(parts.Current);

		// Left
		parts.MoveNext();
		if (parts.Current.Type == TokenType.KeywordAuto)
			clip.SetLeft(parts.Current);
		else if (new LengthParser().TryParse(parts.Current, out length))
			clip.SetLeft(parts.Current, length);
		else
			throw new CssParseException(parts.Current);

		return clip;
	}

	protected override PropertyBase<ClipValue> CreateBlank()
	{
		return new ClipProperty();
	}

	public static ClipProperty Default
	{
		get { return new ClipProperty(ClipValue.Initial); }
	}
}
