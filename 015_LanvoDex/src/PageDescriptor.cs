/*
 * Parses and prints the CSS page size value. The constructor feeds each token to Apply, which
 * sorts it into an orientation keyword, a named paper size or a length, keeping at most two
 * lengths. Afterwards a lone length is copied into the second slot. BuildText writes the named
 * size if there is one, otherwise the lengths, and then the orientation, using the PageSize and
 * PageOrientation converters from CssConverterRegistry.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Implements the value of the CSS page size property:
/// a named page size or up to two lengths, and an optional orientation.
/// </summary>
internal class PageDescriptor : CssExpression
{
	#region Fields
	private CssLength primaryValue;
	private CssLength secondaryValue;
	private Nullable<PageSize> size;
	private Nullable<PageOrientation> orientation;
	#endregion

	#region Constructors
    /// <summary>
    /// Creates an object based on the given expressions
    /// </summary>
    /// <param name="expressions"> List of expressions</param>
    internal PageDescriptor(IList<Token> expressions) : base(Token.CreateEmpty)
	{
		foreach (Token token in expressions)
		{
			Apply(token);
		}

		// A single length means a square page: "10cm" leaves both PrimaryValue and SecondaryValue
		// at 10cm.
		if (primaryValue != null && secondaryValue == null)
		{
			secondaryValue = primaryValue;
		}
	}
	#endregion

	#region Properties
	public CssLength PrimaryValue
	{
		get
		{
			return primaryValue;
		}
	}

	public CssLength SecondaryValue
	{
		get
		{
			return secondaryValue;
		}
	}

	public Nullable<PageOrientation> Orientation
	{
		get
		{
			return orientation;
		}
	}

	public Nullable<PageSize> Size
	{
		get
		{
			return size;
		}
	}

	/// <summary>
	/// Gets an object for the 'auto' value.
	/// </summary>
	internal static PageDescriptor CreateAuto
	{
		get
		{
			// The 'auto' token goes through the orientation branch of Apply, so Size and both
			// lengths stay null.
			return new PageDescriptor(new Token[] { new Token("", TokenType.KeywordAuto, SourceLocation.Empty) });
		}
	}
	#endregion

	#region Override methods
	protected override string BuildText()
	{
		StringBuilder builder = new StringBuilder();

		// A named size takes precedence: when both a size keyword and lengths were given, only the
		// size is written.
		if (Size.HasValue)
		{
			builder.Append(CssConverterRegistry.GetConverter<PageSize>().Format(Size.Value));
		}
		else if (PrimaryValue != null)
		{
			builder.AppendFormat("", PrimaryValue, SecondaryValue);
		}

		// Orientation always comes last, and the extra append before it runs only when a size or
		// lengths were already written.
		if (Orientation.HasValue)
		{
			if (builder.Length != 0)
			{
				builder.Append("");
			}
			builder.Append(CssConverterRegistry.GetConverter<PageOrientation>().Format(Orientation.Value));
		}

		return builder.ToString();
	}
	#endregion

	#region Private methods
	private void Apply(Token token)
	{
		TokenType kind = token.Kind;

		switch (kind)
		{
			// A repeated keyword from the same group replaces the earlier value without error, and
			// 'auto' is stored as an orientation.
			case TokenType.KeywordAuto:
			case TokenType.KeywordLandscape:
			case TokenType.KeywordPortrait:
				orientation = new Nullable<PageOrientation>(CssConverterRegistry.GetConverter<PageOrientation>().Parse(token));
				return;
			case TokenType.KeywordA5:
			case TokenType.KeywordA4:
			case TokenType.KeywordA3:
			case TokenType.KeywordB5:
			case TokenType.KeywordB4:
			case TokenType.KeywordLetter:
			case TokenType.KeywordLegal:
			case TokenType.KeywordLedger:
				size = new Nullable<PageSize>(CssConverterRegistry.GetConverter<PageSize>().Parse(token));
				return;
		}

		// A token that matches no keyword is parsed as a length, filling primary and then
		// secondary; a third length throws UnexpectedTokenException.
		CssLength length = new CssValueParser(false).ParseLength(token);
		if (primaryValue == null)
		{
			primaryValue = length;
		}
		else if (secondaryValue == null)
		{
			secondaryValue = length;
		}
		else
		{
			throw new UnexpectedTokenException(token);
		}
	}
	#endregion
}
