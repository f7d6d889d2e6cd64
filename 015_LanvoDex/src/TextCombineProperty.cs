/// <summary>
/// Parses a text-combine value from a token list. A single token must be the none or all keyword,
/// which sets isNone or isAll, and any other single token throws UnexpectedTokenException. Longer
/// lists are read as pairs: the converter registered for TextCombineHorizontalType parses each type
/// token, and CssValueParser parses the following token into a length whose value is cast to int,
/// so [typeToken, 2] gives one entry with 2 digits. An unparsable type, a missing partner from an
/// odd count or an unparsable number throws, and each of these reports the type token. BuildText
/// joins the entries with a separator string from PdfNamedAction.b.
/// </summary>
internal class TextCombineProperty : CssExpression
{
#pragma warning disable 169
	internal class TextCombineEntry
	{
		private LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType type;
		private int digits;
		
		internal TextCombineEntry(LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType type, int digits)
		{
			this.type = type;
			this.digits = digits;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType Type()
		{
			return this.type;
		}
		
		[System.Runtime.CompilerServices.SpecialName]
		public int Digits()
		{
			return this.digits;
		}

#pragma warning disable 1591
		public override string ToString()
		{
			return string.Format(
				LanvoDex.Actions.PdfNamedAction.b(string.Empty, 14), 
				CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType>().__nef2d127de37b942baad06145(this.type), 
				this.digits);
		}
	}
	
	private bool isNone;
	private bool isAll;
	private System.Collections.Generic.IList<TextCombineProperty.TextCombineEntry> entries;
#pragma warning restore 169
	internal TextCombineProperty(System.Collections.Generic.IList<Token> tokens)
		: base(tokens[0])
	{
		if (tokens.Count == 1)
		{
			if (tokens[0].Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
			{
				this.isNone = true;
				return;
			}
			
			if (tokens[0].Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAll)
			{
				this.isAll = true;
				return;
			}
			
			throw new UnexpectedTokenException(tokens[0]);
		}
		
		this.entries = new System.Collections.Generic.List<TextCombineProperty.TextCombineEntry>();
		IEnumConverter<LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType> converter = CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType>();
		
		for (int index = 0; index < tokens.Count; index += 2)
		{
			Token typeToken = tokens[index];
			LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType type;
			
			if (!converter.TryParse(typeToken, out type))
			{
				throw new UnexpectedTokenException(typeToken);
			}
			
			if (index + 1 == tokens.Count)
			{
				throw new UnexpectedTokenException(typeToken);
			}
			
			Token digitsToken = tokens[index + 1];
			CssLength digits;
			
			if (!new CssValueParser(true).__n5feceb66ffc86f38d952786c(digitsToken, out digits))
			{
				throw new UnexpectedTokenException(typeToken);
			}
			
			this.entries.Add(new TextCombineProperty.TextCombineEntry(type, (int)digits.Value()));
		}
	}
	
	private TextCombineProperty()
		: base(Token.CreateEmpty())
	{
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	protected override string BuildText()
	{
		if (this.IsNone())
		{
			return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15);
		}
		
		if (this.IsAll())
		{
			return LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15);
		}
		
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		
		for (int index = 0; index < this.GetEntries().Count; index++)
		{
			builder.Append(this.GetEntries()[index]);
			
			if (index != this.GetEntries().Count - 1)
			{
				builder.Append(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 15));
			}
		}
		
		return builder.ToString();
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public static TextCombineProperty CreateNone()
	{
		TextCombineProperty property = new TextCombineProperty();
		property.isNone = true;
		return property;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsNone()
	{
		return this.isNone;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsAll()
	{
		return this.isAll;
	}
	
	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IList<TextCombineProperty.TextCombineEntry> GetEntries()
	{
		return this.entries;
	}
}
