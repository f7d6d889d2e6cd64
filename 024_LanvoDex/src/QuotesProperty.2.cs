/// <summary>
/// Represents the Quotes property as a CssProperty over CssQuotes, built either from a name with
/// raw component values or from a ready CssQuotes. On the raw path, the __n5feceb66ffc86f38d952786c
/// override turns each value into one open/close QuotePair and keeps the original values alongside
/// the pairs.
/// </summary>
internal class QuotesProperty : CssProperty<CssQuotes> {
	internal QuotesProperty(ComponentValue2 name, System.Collections.Generic.IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Quotes, name, values) {
	}

	internal QuotesProperty(CssQuotes value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Quotes, value) {
	}

	private QuotesProperty() {
	}

	internal override CssQuotes __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> values) {
		System.Collections.Generic.IList<CssQuotes.QuotePair> pairs;
		// An empty value list is rejected at once, with ilz() as the exception argument, so this
		// parse never yields zero pairs.
		if (values.Count == 0)
			throw new CssParseException(ilz());
		else {
			pairs = new System.Collections.Generic.List<CssQuotes.QuotePair>();
			foreach (ComponentValue2 current in values) {
				// Each value must itself be a Quotes token. Its text is tokenized again so that
				// the two quoted strings inside it can be read one after the other.
				if (current.wit() != LanvoDex.General.Paper.Css.Parser.TokenType.Quotes)
					throw new CssParseException(current);
				CssTokenizer tokenizer = TokenStreamFactory.iid(current.wiq());
				tokenizer.MoveNext();
				// Substring(1, Length - 2) drops the first and last characters, the delimiters.
				// For example, a token text of «, wrapped in quotes and three characters long,
				// yields «. The next MoveNext reads the closing string the same way.
				string text = tokenizer.__nd4735e3a265e16eee03f5971().wiq().Substring(1, tokenizer.__nd4735e3a265e16eee03f5971().wiq().Length - 2);
				tokenizer.MoveNext();
				string text2 = tokenizer.__nd4735e3a265e16eee03f5971().wiq().Substring(1, tokenizer.__nd4735e3a265e16eee03f5971().wiq().Length - 2);
				pairs.Add(new CssQuotes.QuotePair(text, text2));
			}
			return new CssQuotes(values, pairs);
		}
	}

	protected override CssProperty<CssQuotes> __n5feceb66ffc86f38d952786c() {
		return new QuotesProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
    public static QuotesProperty CreateDefault()
        {
            return new QuotesProperty(CssQuotes.afqm());
        }
}
