/*
 * Turns one CSS token into a reference with a kind and an optional name. ReferenceParser maps the
 * token type: Ident becomes Target and Id becomes Id, both taking the token's text as name, while
 * the Auto, Current and Root keywords carry no name. BuildValue returns the stored token's text,
 * and CreateDefault builds an auto-keyword token.
 */
using System;

internal class ReferenceExpression : CssValueNode
{
	private ReferenceExpression.ReferenceParser reference;

	internal ReferenceExpression(CssToken token) : base(token)
	{
		this.reference = new ReferenceExpression.ReferenceParser(token);
	}

	/// <summary>
	/// No parser is created here, so reference stays null and Reference() returns null.
	/// </summary>
	internal ReferenceExpression() : base(CssToken.zcy())
	{
	}

	protected override string BuildValue()
	{
		return this.reference.ToString();
	}

	public ReferenceExpression.ReferenceParser Reference()
	{
		return this.reference;
	}

	public static ReferenceExpression CreateDefault()
	{
		int num = 3;
		return new ReferenceExpression(new CssToken(global::LanvoDex.Actions.PdfNamedAction.b("", num), global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto, CssReaderFactory.abka()));
	}

	internal class ReferenceParser
	{
		private readonly ReferenceExpression.ValueType kind;

		private readonly string name;

		private CssToken token;

		internal ReferenceParser(CssToken token)
		{
			this.token = token;
			global::LanvoDex.General.Paper.Css.Parser.TokenType type = token.zcw();
			// Token types not listed leave kind at its default, Auto, and name null.
			switch (type)
			{
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				this.kind = ReferenceExpression.ValueType.Target;
				this.name = token.zcv();
				// An Ident name starting with an underscore is rejected with ParseException2; an
				// empty name fails on the index instead.
				if (this.name[0] == '_')
				{
					throw new ParseException2(token);
				}
				break;
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.Id:
				this.kind = ReferenceExpression.ValueType.Id;
				this.name = token.zcv();
				break;
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
				this.kind = ReferenceExpression.ValueType.Auto;
				break;
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCurrent:
				this.kind = ReferenceExpression.ValueType.Current;
				break;
			case global::LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRoot:
				this.kind = ReferenceExpression.ValueType.Root;
				break;
			}
		}

		public ReferenceExpression.ValueType Kind()
		{
			return this.kind;
		}

		public string Name()
		{
			return this.name;
		}

		public override string ToString()
		{
			return this.token.zct();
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
