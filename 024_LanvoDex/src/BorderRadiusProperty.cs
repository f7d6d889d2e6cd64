/*
 * Expands the border-radius shorthand into per-corner declarations. ParseInto splits the tokens at
 * a single divide operator into a horizontal list and a vertical list, each limited to four. It
 * widens both lists with ExpandToFour and pairs their i-th entries into one two-token declaration
 * per corner. When no vertical list is given, the horizontal list is reused, so each corner gets
 * equal radii. CreateComponents builds the defaults in the same corner order, and CreateProperty
 * supplies the empty instance.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusProperty : ListPropertyBase
{
	internal BorderRadiusProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.BorderRadius, token, tokens)
	{
	}

	private BorderRadiusProperty()
	{
	}

	protected override DeclarationList ParseInto(IList<TokenReader> tokens, DeclarationList declarations)
	{
	    // Empty input is reported at the shorthand's own source token, since there is no value
	    // token to point at.
	    if (tokens.Count == 0)
	    {
	        throw new CssParseException(GetSourceToken());
	    }
	    IList<TokenReader> list = new List<TokenReader>();
	    IList<TokenReader> list2 = new List<TokenReader>();
	    // True until the divide is seen. Tokens before it go to list and tokens after it go to
	    // list2.
	    bool flag = true;
	    foreach (TokenReader current in tokens)
	    {
	        if (current.GetTokenType() == TokenType.OperatorDevide)
	        {
	            // Only one divide is allowed. A second one throws at that divide.
	            if (!flag)
	            {
	                throw new CssParseException(current);
	            }
	            flag = false;
	        }
	        else if (flag)
	        {
	            list.Add(current);
	        }
	        else
	        {
	            list2.Add(current);
	        }
	    }
	    if (list.Count > 4)
	    {
	        throw new CssParseException(list[4]);
	    }
	    if (list2.Count > 4)
	    {
	        throw new CssParseException(list2[4]);
	    }
	    list = ExpandToFour(list);
	    // Covers both a missing divide and a trailing one. For "10px /", list2 stays empty, so
	    // every corner gets 10px twice.
	    if (list2.Count == 0)
	    {
	        list2 = list;
	    }
	    else
	    {
	        list2 = ExpandToFour(list2);
	    }
	    declarations.Add(new BoxShadowProperty(GetSourceToken(), new TokenReader[]
	    {
	        list[0],
	        list2[0]
	    }));
	    // Each corner declaration takes one horizontal and one vertical token at the same index.
	    // For "1px 2px / 3px", index 1 pairs 2px with 3px.
	    declarations.Add(new BorderTopRightRadiusProperty(GetSourceToken(), new TokenReader[]
	    {
	        list[1],
	        list2[1]
	    }));
	    declarations.Add(new BorderBottomRightRadiusProperty(GetSourceToken(), new TokenReader[]
	    {
	        list[2],
	        list2[2]
	    }));
	    declarations.Add(new BorderBottomLeftRadiusProperty(GetSourceToken(), new TokenReader[]
	    {
	        list[3],
	        list2[3]
	    }));
	    return declarations;
	}

	/// <summary>
	/// Uses the same widening as the slice value: one value fills all four, two values repeat as a
	/// b a b, and three values give a b c b.
	/// </summary>
	private static IList<TokenReader> ExpandToFour(IList<TokenReader> tokens)
	{
	    TokenReader[] array = new TokenReader[4];
	    tokens.CopyTo(array, 0);
	    switch (tokens.Count)
	    {
	        case 1:
	            array[1] = (array[2] = (array[3] = tokens[0]));
	            break;
	        case 2:
	            array[2] = tokens[0];
	            array[3] = tokens[1];
	            break;
	        case 3:
	            array[3] = tokens[1];
	            break;
	    }
	    return array;
	}

	/// <summary>
	/// The defaults are added in the same corner order that ParseInto uses.
	/// </summary>
	protected override DeclarationList CreateComponents()
	{
	    DeclarationList declarations = new DeclarationList();
	    declarations.Add(BoxShadowProperty.CreateDefault());
	    declarations.Add(BorderTopRightRadiusProperty.Initial());
	    declarations.Add(BorderBottomRightRadiusProperty.Initial());
	    declarations.Add(BorderBottomLeftRadiusProperty.Initial());
	    return declarations;
	}

	protected override TypedProperty<CommaSeparatedList> CreateProperty()
	{
	    return new BorderRadiusProperty();
	}
}
