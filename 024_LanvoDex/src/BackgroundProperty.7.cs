/// <summary>
/// Parses the background shorthand in one pass over its tokens. Each recognised token becomes a
/// longhand item (color, image, repeat, attachment or position) added to an AnimationList, and the
/// token type alone decides which item. An important marker right after a value flags that item and
/// is skipped. Two adjacent position tokens combine into one position item. CreateDefaultItems
/// supplies one default item for each of the five longhands.
/// </summary>
internal class BackgroundProperty : ListParserBase
{
	internal BackgroundProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, token, tokens)
	{
	}

	private BackgroundProperty()
	{
	}

	/// <summary>
	/// Items are appended to the list passed in, and that same list is returned. A token that fits
	/// no case throws ParseErrorException at that token, and input that yields no items throws at
	/// the property token.
	/// </summary>
	protected override AnimationList ParseLayers(System.Collections.Generic.IList<CssTokenStream> tokens, AnimationList items)
	{
		for (int i = 0; i < tokens.Count; i++)
		{
			CssTokenStream token = tokens[i];
			LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.GetTokenType();
			switch (tokenType)
			{
			case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
			case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
				// Ident and hex-color tokens both become a color item. When
				// TokenListHelper.IsImportant reports a marker at i + 1, the item is flagged and i
				// is bumped so the marker is not read as a value.
				items.Add(new BackgroundColorItem(GetPropertyToken(), new CssTokenStream[] { token }));
				if (TokenListHelper.IsImportant(tokens, i + 1))
				{
					items.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor).SetImportant(true);
					i++;
				}
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
				items.Add(new BackgroundImageItem(GetPropertyToken(), new CssTokenStream[] { token }));
				if (TokenListHelper.IsImportant(tokens, i + 1))
				{
					items.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage).SetImportant(true);
					i++;
				}
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatX:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatY:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoRepeat:
				items.Add(new BackgroundRepeatItem(GetPropertyToken(), new CssTokenStream[] { token }));
				if (TokenListHelper.IsImportant(tokens, i + 1))
				{
					items.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat).SetImportant(true);
					i++;
				}
				break;
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll:
			case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed:
				items.Add(new BackgroundAttachmentItem(GetPropertyToken(), new CssTokenStream[] { token }));
				if (TokenListHelper.IsImportant(tokens, i + 1))
				{
					items.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment).SetImportant(true);
					i++;
				}
				break;
			default:
				// Any token not matched above must be a number, length, percentage or
				// left/center/right/top/bottom keyword; anything else fails at that token.
				if (!IsPositionToken(tokenType))
				{
					throw new ParseErrorException(token);
				}
				// On the last token there is no neighbour to pair with, and this check keeps
				// tokens[i + 1] from reading past the end.
				if (i >= tokens.Count - 1)
				{
					items.Add(new BackgroundPositionFactory(GetPropertyToken(), new CssTokenStream[] { token }));
				}
				else
				{
					CssTokenStream next = tokens[i + 1];
					// Two adjacent position tokens form one item. For example, left followed by
					// top gives one two-token item, and i moves past both; a third position token
					// would start a new item.
					if (IsPositionToken(next.GetTokenType()))
					{
						items.Add(new BackgroundPositionFactory(GetPropertyToken(), new CssTokenStream[] { token, next }));
						i++;
					}
					else
					{
						items.Add(new BackgroundPositionFactory(GetPropertyToken(), new CssTokenStream[] { token }));
					}
				}
				// The important check runs after any pairing, so it looks at the token that
				// follows the whole position.
				if (TokenListHelper.IsImportant(tokens, i + 1))
				{
					items.GetItem(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).SetImportant(true);
					i++;
				}
				break;
			}
		}
		// An empty token list never enters the loop and ends up at the throw below.
		if (items.GetItemCount() != 0)
		{
			return items;
		}
		throw new ParseErrorException(GetPropertyToken());
	}

	/// <summary>
	/// The list includes Number, so a bare number counts as a position token.
	/// </summary>
	private static bool IsPositionToken(LanvoDex.General.Paper.Css.Parser.TokenType tokenType)
	{
		switch (tokenType)
		{
		case LanvoDex.General.Paper.Css.Parser.TokenType.Number:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
		case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
		case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// The default list holds one item per longhand, in the order attachment, color, image, repeat,
	/// position.
	/// </summary>
	protected override AnimationList CreateDefaultItems()
	{
		AnimationList items = new AnimationList();
		items.Add(BackgroundAttachmentItem.CreateDefault());
		items.Add(BackgroundColorItem.CreateDefault());
		items.Add(BackgroundImageItem.CreateDefault());
		items.Add(BackgroundRepeatItem.CreateDefault());
		items.Add(BackgroundPositionFactory.CreateDefault());
		return items;
	}

	protected override PropertyBase<BackgroundValue> CreateEmpty()
	{
		return new BackgroundProperty();
	}
}
