/*
 * Holds a grid line value for the grid-row and grid-column properties. The value is either auto, a
 * single start line, or a start and an end line. Each line is a nested GridLineValue holding an
 * integer, a quoted name, or the start or end keyword. Parsing in the constructor sets the fields,
 * and BuildText and ToCssString turn them back into text.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

internal class GridLine : PropertyValue
{
	internal GridLine() : base(CssTerm.ForNone())
	{
	}

	/// <summary>
	/// The first term becomes the value's source term. With one term the value is auto or a start
	/// line only; with two terms it gets both a start and an end.
	/// </summary>
	internal GridLine(IList<CssTerm> terms) : base(terms[0])
	{
		if (terms.Count != 1)
		{
			if (terms.Count != 2)
			{
				// Three or more terms are rejected by reporting the third term as unexpected.
				throw new UnexpectedTokenException(terms[2]);
			}
			this.start = GridLine.ParseLineValue(terms[0]);
			this.end = GridLine.ParseLineValue(terms[1]);
		}
		else
		{
			CssTerm token = terms[0];
			// Auto is recognised only as a lone term, and in that case start stays null.
			if (token.GetTokenType() == TokenType.KeywordAuto)
			{
				this.isAuto = true;
				return;
			}
			this.start = GridLine.ParseLineValue(token);
		}
	}

	private static GridLine.GridLineValue ParseLineValue(CssTerm term)
	{
		TokenType tokenType = term.GetTokenType();
		// Integer tokens go through NumberConverter, and the resulting number is cast to int.
		if (tokenType == TokenType.Integer)
		{
			return new GridLine.GridLineValue((int)new NumberConverter(true).Convert(term).GetNumber());
		}
		if (tokenType == TokenType.String)
		{
			// Strips every leading and trailing quote of either kind, so a string term 'a' becomes
			// a.
			return new GridLine.GridLineValue(term.GetValue().Trim(new char[]
			{
				'\'',
				'"'
			}));
		}
		if (tokenType == TokenType.KeywordEnd)
		{
			return GridLine.GridLineValue.CreateEnd();
		}
		// Any token type other than Integer, String, KeywordEnd or KeywordStart throws
		// UnexpectedTokenException.
		if (tokenType != TokenType.KeywordStart)
		{
			throw new UnexpectedTokenException(term);
		}
		return GridLine.GridLineValue.CreateStart();
	}

	[SpecialName]
	protected override string BuildText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Auto text takes precedence; otherwise the start line is written, followed by the end
		// line only when one was parsed.
		if (this.IsAuto())
		{
			stringBuilder.Append("auto");
		}
		else
		{
			stringBuilder.Append((object)this.GetStart());
			if (this.GetEnd() != null)
			{
				stringBuilder.Append((object)this.GetEnd());
			}
		}
		return stringBuilder.ToString();
	}

	[SpecialName]
	public bool IsAuto()
	{
		return this.isAuto;
	}

	[SpecialName]
	public GridLine.GridLineValue GetStart()
	{
		return this.start;
	}

	[SpecialName]
	public GridLine.GridLineValue GetEnd()
	{
		return this.end;
	}

	[SpecialName]
	internal static GridLine CreateAuto()
	{
		// Uses the parameterless constructor, so the source term is CssTerm.ForNone().
		return new GridLine
		{
			isAuto = true
		};
	}

	private GridLine.GridLineValue start;

	private GridLine.GridLineValue end;

	private bool isAuto;

	/// <summary>
	/// Holds one side of a grid line. Exactly one of its four flags is set by whichever constructor
	/// or factory creates it.
	/// </summary>
	internal class GridLineValue
	{
		private GridLineValue()
		{
		}

		internal GridLineValue(string text)
		{
			this.text = text;
			this.hasText = true;
		}

		internal GridLineValue(int integer)
		{
			this.integer = integer;
			this.hasInteger = true;
		}

		[SpecialName]
		public bool HasInteger()
		{
			return this.hasInteger;
		}

		[SpecialName]
		public bool HasText()
		{
			return this.hasText;
		}

		[SpecialName]
		public bool IsEndKeyword()
		{
			return this.isEnd;
		}

		[SpecialName]
		public bool IsStartKeyword()
		{
			return this.isStart;
		}

		[SpecialName]
		public int GetInteger()
		{
			return this.integer;
		}

		[SpecialName]
		public string GetText()
		{
			return this.text;
		}

		public string ToCssString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Output follows a fixed order: integer, then text, then start, with "end" written
			// when none of the others is set.
			if (this.HasInteger())
			{
				stringBuilder.Append(this.GetInteger());
			}
			else if (this.HasText())
			{
				stringBuilder.Append(this.GetText());
			}
			else if (this.IsStartKeyword())
			{
				stringBuilder.Append("start");
			}
			else
			{
				stringBuilder.Append("end");
			}
			return stringBuilder.ToString();
		}

		public override string ToString()
		{
			return this.ToCssString();
		}

		internal static GridLine.GridLineValue CreateStart()
		{
			// The private constructor is reached only through this factory and CreateEnd, which
			// each set one keyword flag.
			return new GridLine.GridLineValue
			{
				isStart = true
			};
		}

		internal static GridLine.GridLineValue CreateEnd()
		{
			return new GridLine.GridLineValue
			{
				isEnd = true
			};
		}

		private int integer;

		private string text;

		private bool hasInteger;

		private bool hasText;

		private bool isEnd;

		private bool isStart;
	}
}
