using System.Collections.Generic;
using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class BackgroundPosition3 : CssExpression
{
	///	<summary>
	/// Initializes a new instance from the given terms.
	///	</summary>
	///	<param name="list">
	/// The list of defining terms.
	///	</param>
	internal BackgroundPosition3(IList<Token> list)
		: base(Token.CreateEmpty())
	{
		using (var enumerator = list.GetEnumerator())
		{
			State last = State.Undefined;
			enumerator.MoveNext();

			ParseTerm(enumerator.Current, ref last);

			if (!enumerator.MoveNext())
			{
				if (last == State.Horizontal)
				{
					_vertical = new LengthOrKeyword(50f, CssUnitType.Percent);
				}
				else
				{
					_horizontal = new LengthOrKeyword(50f, CssUnitType.Percent);
				}

				return;
			}

			ParseTerm(enumerator.Current, ref last);
		}
	}

	///	<summary>
	/// Initializes a new instance of the <see cref="BackgroundPosition3"/> class.
	///	</summary>
	internal BackgroundPosition3()
		: base(Token.CreateEmpty())
	{
		_vertical = _horizontal = new LengthOrKeyword(0f, CssUnitType.Percent);
	}

	private void ParseTerm(Token term, ref State last)
	{
		var id = term.Kind;

		switch (id)
		{
			case TokenType.KeywordLeft:
				_horizontal = new LengthOrKeyword(0f, CssUnitType.Percent);
				last = State.Horizontal;
				return;

			case TokenType.KeywordCenter:
				_horizontal = new LengthOrKeyword(50f, CssUnitType.Percent);
				_vertical = new LengthOrKeyword(50f, CssUnitType.Percent);
				last = State.Undefined;
				return;

			case TokenType.KeywordRight:
				_horizontal = new LengthOrKeyword(100f, CssUnitType.Percent);
				last = State.Horizontal;
				return;

			case TokenType.KeywordTop:
				_vertical = new LengthOrKeyword(0f, CssUnitType.Percent);
				last = State.Vertical;
				return;

			case TokenType.KeywordBottom:
				_vertical = new LengthOrKeyword(100f, CssUnitType.Percent);
				last = State.Vertical;
				return;
		}

		if (last != State.Undefined)
		{
			_vertical = LengthOrKeyword.FromLength(new CssValueParser(true).Parse(term));
			last = State.Vertical;
		}
		else
		{
			_horizontal = LengthOrKeyword.FromLength(new CssValueParser(true).Parse(term));
			last = State.Horizontal;
		}
	}

	///	<summary>
	/// Returns a string that represents the current position with its name-value pair.
	///	</summary>
	///	<returns>
	/// A string that represents the current position.
	///	</returns>
	protected override string BuildText()
	{
		var sb = new StringBuilder();

		const string positionFormat = "background-position: {0} {1}";

		sb.AppendFormat(positionFormat, _horizontal, _vertical);

		return sb.ToString();
	}

	///	<summary>
	/// Initializes a new <see cref="BackgroundPosition3"/> instance with the default settings.
	///	</summary>
	///	<returns>
	/// The <see cref="BackgroundPosition3"/> instance.
	///	</returns>
	public static BackgroundPosition3 CreateInitial()
	{
		return new BackgroundPosition3();
	}

	///	<summary>
	/// Gets the horizontal offset.
	///	</summary>
	///	<value>
	/// The horizontal offset.
	///	</value>
	public LengthOrKeyword HorizontalPosition
	{
		get
		{
			return _horizontal;
		}
	}

	///	<summary>
	/// Gets the vertical offset.
	///	</summary>
	///	<value>
	/// The vertical offset.
	///	</value>
	public LengthOrKeyword VerticalPosition
	{
		get
		{
			return _vertical;
		}
	}

	private enum State
	{
		Undefined,

		Horizontal,

		Vertical
	}
}
