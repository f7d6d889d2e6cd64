/*
 * Expands the border-left shorthand into its component longhands. Expand splits the value tokens
 * into groups with BoxSideSplitter. For each group it picks a longhand from the type of the
 * group's first token and appends it to the supplied list, which it then returns.
 * CreateDefaultList supplies one initial longhand of each kind for use when no value is given.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderLeftShorthand : CompositeProperty
{
	internal BorderLeftShorthand(CssToken tokenDecl, IList<CssToken> innerDecls) : base(PropertyType.BorderLeft, tokenDecl, innerDecls)
	{
	}

	private BorderLeftShorthand()
	{
	}

	protected override DeclarationList Expand(IList<CssToken> values, DeclarationList resolveBorder)
	{
		// An empty value is an error on the owning declaration, not an empty expansion.
		if (values.Count == 0)
		{
			throw new CssUnexpectedTokenException(GetOwner());
		}

        foreach (IList<CssToken> allDecls in BoxSideSplitter.Split(values))
		{
			// Only the first token of a group decides its kind, and the whole group is handed to
			// the chosen longhand to parse.
			var firstDecl = allDecls[0];

			switch (firstDecl.Type())
			{
				case TokenType.Hexcolor:
				case TokenType.Ident:
					resolveBorder.Add(new BorderLeftColorProperty(GetOwner(), allDecls));
					break;

				case TokenType.KeywordNone:
					resolveBorder.Add(new BorderLeftStyleProperty(GetOwner(), allDecls));
					break;

				case TokenType.KeywordThin:
				case TokenType.KeywordThick:
				case TokenType.KeywordMedium:
					resolveBorder.Add(new BorderBottomWidth2(GetOwner(), allDecls));
					break;

				#region Length
				case TokenType.ValueEms:
				case TokenType.ValueExs:
				case TokenType.ValuePx:
				case TokenType.ValueCm:
				case TokenType.ValueMm:
				case TokenType.ValueIn:
				case TokenType.ValuePt:
				case TokenType.ValuePc:
					resolveBorder.Add(new BorderBottomWidth2(GetOwner(), allDecls));
					// Here continue has the same effect as break, because nothing follows the
					// switch inside the loop.
					continue;
				#endregion

				case TokenType.KeywordHidden:
				case TokenType.KeywordDotted:
				case TokenType.KeywordDashed:
				case TokenType.KeywordSolid:
				case TokenType.KeywordDouble:
				case TokenType.KeywordGroove:
				case TokenType.KeywordRidge:
				case TokenType.KeywordInset:
				case TokenType.KeywordOutset:
					resolveBorder.Add(new BorderLeftStyleProperty(GetOwner(), allDecls));
					break;

				default:
					// Any token type not listed above aborts the whole expansion, and the error
					// reports the offending token.
					throw new CssUnexpectedTokenException(firstDecl);
			}
		}
		return resolveBorder;
	}

	protected override DeclarationList CreateDefaultList()
	{
		DeclarationList decls = new DeclarationList();
		decls.Add(BorderBottomWidth2.CreateInitial());
		decls.Add(BorderLeftColorProperty.CreateInitial());
		decls.Add(BorderLeftStyleProperty.CreateInitial());
		return decls;
	}

	protected override PropertyBase<PropertyValue> CreateInstance()
	{
		return new BorderLeftShorthand();
	}
}
