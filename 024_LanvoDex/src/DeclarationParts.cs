/*
 * Splits a declaration into its content token and its argument tokens and answers questions about
 * them. Validate rejects an empty argument list, and FirstValue reads index 0 without a bounds
 * check.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class DeclarationParts
{
	private CssToken _Content;
	private IList<CssToken> _Arguments;

	public DeclarationParts(CssToken content, IList<CssToken> arguments)
	{
		_Content = content;
		_Arguments = arguments;
	}

	public CssToken FirstValue
	{
		get { return _Arguments[0]; }
	}

	public bool IsImportant
	{
		get
		{
			bool set = false;

			if (IsSingle)
			{
				set = true;
			}

			// The second argument is read as the importance marker, and only when IsSingle allows
			// at most two arguments.
			if (_Arguments.Count > 1)
			{
				if (!set) return false;

				return _Arguments[1].TokenKind == TokenType.Important;
			}

			return false;
		}
	}
	
	public bool IsInherit
	{
		get
		{
			if (IsSingle)
			{
				return FirstValue.TokenKind == TokenType.Inherit;
			}

			return false;
		}
	}

	public bool IsSingle
	{
		get { return _Arguments.Count <= 2; }
	}

	public void Validate()
	{
		if (_Arguments.Count == 0)
		{
			throw new CssParseException(_Content);
		}
	}
}
