/*
 * Splits a bottom-border shorthand into separate width, style and color declarations. ParseInto
 * asks BoxSideSplitter for sub-expressions and sorts each one by the type of its first token. It
 * adds one declaration per sub-expression to the list it was given. A token type outside the
 * listed cases stops the parse with CssUnexpectedTokenException. GetDefaultDeclarations supplies
 * the three initial declarations instead.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

class BorderBottomProperty : CompositeProperty
{
    internal BorderBottomProperty(CssToken item, IList<CssToken> items)
		: base (PropertyType.BorderBottom, item, items)
	{
	}
	
	BorderBottomProperty ()
	{
	}
	
	protected override DeclarationList ParseInto(IList<CssToken> items, DeclarationList list)
	{
		var expressions = BoxSideSplitter.Split(items);
		
		foreach (var expr in expressions)
		{
			// Only the first token chooses the target declaration, and the whole sub-expression is
			// handed to it.
			var item = expr[0];
			var type = item.Type();
			
			switch (type)
			{
				case TokenType.ValueEms:
				case TokenType.ValueExs:
				case TokenType.ValuePx:
				case TokenType.ValueCm:
				case TokenType.ValueMm:
				case TokenType.ValueIn:
				case TokenType.ValuePt:
				case TokenType.ValuePc:
				case TokenType.KeywordThin:
				case TokenType.KeywordThick:
				case TokenType.KeywordMedium:
					list.Add(new BorderBottomWidthDeclaration(GetOwner(), expr));
					break;
				
				case TokenType.KeywordHidden:
				case TokenType.KeywordDotted:
				case TokenType.KeywordDashed:
				case TokenType.KeywordSolid:
				case TokenType.KeywordDouble:
				case TokenType.KeywordGroove:
				case TokenType.KeywordRidge:
				case TokenType.KeywordInset:
				case TokenType.KeywordOutset:
					list.Add(new BorderBottomStyleDeclaration(GetOwner(), expr));
					break;
				
				// Any bare identifier, such as a color name, is treated as a color, because width
				// and style keywords have their own token types matched above.
				case TokenType.Ident:
				case TokenType.Hexcolor:
					list.Add(new BorderBottomColorProperty(GetOwner(), expr));
					break;
				
				// none goes to the style declaration, the same as hidden, and not to width or
				// color.
				case TokenType.KeywordNone:
					list.Add(new BorderBottomStyleDeclaration(GetOwner(), expr));
					break;
				
				// url and transparent are rejected explicitly, and so is every token type not
				// listed.
				case TokenType.Url:
				case TokenType.KeywordTransparent:
				default:
					throw new CssUnexpectedTokenException(item);
			}
		}
		
		return list;
	}
	
	/// <summary>
	/// Builds a fresh list of the initial width, color and style declarations, in that order.
	/// </summary>
	protected override DeclarationList GetDefaultDeclarations()
	{
		var list = new DeclarationList();
		list.Add (BorderBottomWidthDeclaration.CreateInitial());
		list.Add (BorderBottomColorProperty.CreateInitial());
		list.Add (BorderBottomStyleDeclaration.CreateInitial());
		return list;
	}
	
	protected override PropertyBase<PropertyValue> CreateDefault()
	{
		return new BorderBottomProperty();
	}
}
