/*
 * Holds the value tokens of a declaration and checks their shape, reporting the declaration token
 * on failure.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal partial class DeclarationValues
{
	private Token token;
	private IList<Token> values;
	private bool singleValue;

	public DeclarationValues(Token token, IList<Token> values)
	{
		this.token = token;
		this.values = values;
		singleValue = values.Count == 1;
	}

	public Token FirstValue
	{
		get { return values[0]; }
	}

	public bool IsImportant
	{
		get
		{
			if (!singleValue)
				return values[1].Kind == TokenType.Important;
			return false;
		}
	}

	/// <summary>
	/// Passes for one value, or for several when the second token is Important; an empty list
	/// throws.
	/// </summary>
	public void Validate()
	{
		if (values.Count == 0)
			throw new UnexpectedTokenException(token);
		if (singleValue)
			return;
		if (!IsImportant)
			throw new UnexpectedTokenException(token);
	}
}
