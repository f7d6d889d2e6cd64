/// <summary>
/// Wraps one token as a content value and classifies it by token kind: an identifier becomes
/// Target, an Id token becomes Id, and the auto, current and root keywords become Auto, Current and
/// Root. Only identifier and Id values keep the token's normalized text, and an identifier whose
/// text starts with an underscore throws UnexpectedTokenException. Any other token kind leaves kind
/// at Auto, the enum's first member, and text at null. BuildText returns the raw token value
/// through ContentValue.ToString. CreateAuto builds a KeywordAuto token at an empty source
/// location, and the parameterless constructor leaves content unset.
/// </summary>
internal class ContentProperty : CssExpression
{
	internal enum ValueType
	{
		Auto, 
		Id, 
		Current, 
		Root, 
		Target
	}
	
#pragma warning disable 169
	internal class ContentValue
	{
		private readonly ContentProperty.ValueType kind;
		private readonly string text;
		private Token token;
		
		internal ContentValue(Token token)
		{
			this.token = token;
			
			switch (token.Kind)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				{
					this.kind = ContentProperty.ValueType.Target;
					this.text = token.NormalizedValue;
					
					if (this.text[0] == '_')
					{
						throw new UnexpectedTokenException(token);
					}
					
					break;
				}
				case LanvoDex.General.Paper.Css.Parser.TokenType.Id:
				{
					this.kind = ContentProperty.ValueType.Id;
					this.text = token.NormalizedValue;
					break;
				}
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto:
				{
					this.kind = ContentProperty.ValueType.Auto;
					break;
				}
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCurrent:
				{
					this.kind = ContentProperty.ValueType.Current;
					break;
				}
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRoot:
				{
					this.kind = ContentProperty.ValueType.Root;
					break;
				}
			}
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public ContentProperty.ValueType Kind()
		{
			return this.kind;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public string Text()
		{
			return this.text;
		}

#pragma warning disable 1591
		public override string ToString()
		{
			return this.token.Value;
		}
	}
	
	private ContentProperty.ContentValue content;
#pragma warning restore 169
	internal ContentProperty(Token token)
		: base(token)
	{
		this.content = new ContentProperty.ContentValue(token);
	}
	
	internal ContentProperty()
		: base(Token.CreateEmpty())
	{
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected override string BuildText()
	{
		return this.content.ToString();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public ContentProperty.ContentValue Content()
	{
		return this.content;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public static ContentProperty CreateAuto()
	{
		return new ContentProperty(new Token(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 11), LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto, SourceLocation.Empty()));
	}
}
