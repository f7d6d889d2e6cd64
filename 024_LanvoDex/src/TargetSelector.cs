/*
 * Wraps a target token as a CSS value. The constructor hands the token to TargetValue, which
 * classifies it by token kind and keeps the identifier for names and ids. ValueText prints the
 * token's original text.
 */
using System;

using LanvoDex.General.Paper.Css.Parser;

internal class TargetSelector : CssValue
{
	internal TargetSelector(CssToken content)
		: base(content)
	{
		Target2 = new TargetValue(content);
	}

	internal TargetSelector()
		: base(CssToken.CreateSynthetic())
	{
	}

	protected override string ValueText
	{
		get { return Target2.ToString(); }
	}

	public TargetValue Target2 { get; private set; }

	public static TargetSelector CreateAuto
	{
		// Builds the auto target on a synthetic token whose text is an asterisk.
		get { return new TargetSelector(new CssToken("*", TokenType.KeywordAuto, DefaultOrigin.CreateSynthetic())); }
	}

	internal class TargetValue
	{
		private readonly ValueType _Type;
		private readonly string _Id;
		private CssToken _Content;

		internal TargetValue(CssToken content)
		{
			_Content = content;

			// Token kinds not listed leave _Type at its default, Auto, and _Id null.
			switch (content.TokenKind)
			{
				case TokenType.KeywordAuto:
					_Type = ValueType.Auto;
					break;
				case TokenType.KeywordRoot:
					_Type = ValueType.Root;
					break;
				case TokenType.KeywordCurrent:
					_Type = ValueType.Current;

					break;
				case TokenType.Ident:
					_Type = ValueType.Target;

					_Id = content.Data;

					// Names that begin with an underscore are rejected.
					if (_Id[0] == '_') throw new CssParseException(content);
					break;
				case TokenType.Id:
					_Type = ValueType.Id;

					_Id = content.Data;

					break;
			}
		}

		public ValueType Kind
		{
			get { return _Type; }
		}

		public string Identifier
		{
			get { return _Id; }
		}

		public override string ToString()
		{
			return _Content.Value;
		}
	}

	internal enum ValueType
	{
		Auto,
		Id,
		Current,
		Root,
		Target
	}
}
