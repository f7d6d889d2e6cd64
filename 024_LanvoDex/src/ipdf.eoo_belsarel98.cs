using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TargetProperty : ShorthandPropertyBase
{
	internal TargetProperty(ComponentValue2 value,System.Collections.Generic.IList<ComponentValue2> values) : base(PropertyType.Target,value,values)
	{
	}
	private TargetProperty()
	{
	}
	protected override DeclarationList __n5feceb66ffc86f38d952786c(System.Collections.Generic.IList<ComponentValue2> values,DeclarationList declarations)
	{
		foreach(ComponentValue2 value in values)
		{
			TokenType type = value.wit();
			switch(type)
			{
			case TokenType.KeywordFront:
			case TokenType.KeywordBack:
			case TokenType.KeywordBehind:
			case TokenType.KeywordAbove:
				declarations.Add(new FrameTarget(ilz(),new ComponentValue2[]{value}));
				break;
			case TokenType.KeywordWindow:
			case TokenType.KeywordTab:
			case TokenType.KeywordNone:
				declarations.Add(new TargetNewProperty(ilz(),new ComponentValue2[]{value}));
				break;
			case TokenType.String:
			case TokenType.KeywordCurrent:
			case TokenType.KeywordRoot:
			case TokenType.KeywordParent:
			case TokenType.KeywordNew:
			case TokenType.KeywordModal:
				declarations.Add(new StringTarget(ilz(),new ComponentValue2[]{value}));
				break;
			default:
				throw new CssParseException(value);
			}
		}
		return declarations;
	}
	protected override DeclarationList GetDefaultTokens()
	{
		return new DeclarationList
		{
			StringTarget.afqh(),
			TargetNewProperty.CreateDefault(),
			FrameTarget.yfl()
		};
	}
	protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
	{
		return new TargetProperty();
	}
}
