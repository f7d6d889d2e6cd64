/*
 * Parses the token list of the Background property into nodes. Each token is sorted by its token
 * type into one of four groups. Each non-empty group becomes one node, added in a fixed order:
 * PositionNode, ColorValueNode, RepeatNode, ImageValueNode. CreateDefaultNodes supplies one
 * default node of each of those four kinds in the same order, and CreateProcessor returns a fresh
 * instance built by the private constructor.
 */
using System.Collections.Generic;

internal class BackgroundParser : ListPropertyHandler
{
	internal BackgroundParser(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, token, values)
	{
	}

	private BackgroundParser() : base()
	{
	}

	/// <summary>
	/// Tokens may come in any order, and each group keeps their relative order. For example, ident,
	/// KeywordSolid, hexcolor gives a PositionNode holding the ident and then the hexcolor, plus a
	/// RepeatNode holding the solid keyword.
	/// </summary>
	protected override AnimationList ParseItems(IList<ComponentValue> values, AnimationList items)
	{
		// An empty list is rejected with an exception built from imw() rather than from a token,
		// since there is no token to report.
		if (values.Count == 0)
		{
			throw new CssParseException(imw());
		}

		IList<ComponentValue> positionValues = new List<ComponentValue>();
		IList<ComponentValue> colorValues = new List<ComponentValue>();
		IList<ComponentValue> repeatValues = new List<ComponentValue>();
		IList<ComponentValue> imageValues = new List<ComponentValue>();

		for (int index = 0; index < values.Count; index++)
		{
			ComponentValue value = values[index];
			LanvoDex.General.Paper.Css.Parser.TokenType type = value.wjr();
			switch (type)
			{
				case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
				case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
				case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
					positionValues.Add(value);
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
					colorValues.Add(value);
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
					repeatValues.Add(value);
					break;
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
				case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
					imageValues.Add(value);
					break;
				// Any token type not listed here fails the whole parse at that token, before any
				// node has been added to items.
				default:
					throw new CssParseException(value);
			}
		}

		// A group with no tokens adds no node, so items gains one to four nodes. Repeated tokens
		// of one group all land in that group's single node.
		if (positionValues.Count != 0)
		{
			items.Add(new PositionNode(imw(), positionValues));
		}
		if (colorValues.Count != 0)
		{
			items.Add(new ColorValueNode(imw(), colorValues));
		}
		if (repeatValues.Count != 0)
		{
			items.Add(new RepeatNode(imw(), repeatValues));
		}
		if (imageValues.Count != 0)
		{
			items.Add(new ImageValueNode(imw(), imageValues));
		}
		return items;
	}

	protected override AnimationList CreateDefaultNodes()
	{
		AnimationList list = new AnimationList();
		list.Add(PositionNode.adwz());
		list.Add(ColorValueNode.aizt());
		list.Add(RepeatNode.ahio());
		list.Add(ImageValueNode.aizs());
		return list;
	}

	protected override PropertyBase<AnimationValue> CreateProcessor()
	{
		return new BackgroundParser();
	}
}
