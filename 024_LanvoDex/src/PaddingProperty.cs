/*
 * Expands the padding shorthand into four longhand declarations for top, bottom, left and right,
 * following the CSS one-to-four value rule. ValueSplitter.Split groups the value tokens, and the
 * group count decides which group each side receives. Each side is added as its own property under
 * the shorthand's name, and CreateList gives the four sides' default declarations.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Linq;

internal class PaddingProperty : ListPropertyBase{

    internal PaddingProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.Padding, name, tokens) {
    }

    private PaddingProperty() {
    }

    protected override DeclarationList Expand(IList<TokenReader> tokens, DeclarationList declarations) {
        // An empty value is rejected before splitting, and the property name is used as the error
        // token.
        if (tokens.Count == 0)
            throw new CssParseException(GetName());

        var groups = ValueSplitter.Split(tokens);
        // Traced: with groups A B C D, top gets A, right B, bottom C and left D. With A B C, left
        // and right share B. With A B, top and bottom take A and left and right take B. A single
        // group goes to all four sides.
        switch (groups.Count)
        {
            case 1:
                declarations.Add(new PaddingTopProperty(GetName(), groups[0]));
                declarations.Add(new PaddingBottomProperty(GetName(), groups[0]));
                declarations.Add(new PaddingLeftProperty(GetName(), groups[0]));
                declarations.Add(new PaddingRightProperty(GetName(), groups[0]));
            break;
            
            case 2:
                declarations.Add(new PaddingTopProperty(GetName(), groups[0]));
                declarations.Add(new PaddingBottomProperty(GetName(), groups[0]));
                declarations.Add(new PaddingLeftProperty(GetName(), groups[1]));
                declarations.Add(new PaddingRightProperty(GetName(), groups[1]));
            break;
            
            case 3:
                declarations.Add(new PaddingTopProperty(GetName(), groups[0]));
                declarations.Add(new PaddingBottomProperty(GetName(), groups[2]));
                declarations.Add(new PaddingLeftProperty(GetName(), groups[1]));
                declarations.Add(new PaddingRightProperty(GetName(), groups[1]));
            break;
            
            case 4:
                declarations.Add(new PaddingTopProperty(GetName(), groups[0]));
                declarations.Add(new PaddingBottomProperty(GetName(), groups[2]));
                declarations.Add(new PaddingLeftProperty(GetName(), groups[3]));
                declarations.Add(new PaddingRightProperty(GetName(), groups[1]));
            break;
            
            // Five or more groups are not a valid padding value, so the declaration fails.
            default:
                throw new CssParseException(GetName());
        }

        return declarations;
    }

    /// <summary>
    /// Builds one default declaration per side, in the same top, bottom, left, right order that
    /// Expand uses.
    /// </summary>
    protected override DeclarationList CreateList() {
        var list = new DeclarationList();
        list.Add(PaddingTopProperty.CreateInitial());
        list.Add(PaddingBottomProperty.Initial());
        list.Add(PaddingLeftProperty.CreateInitial());
        list.Add(PaddingRightProperty.CreateInitial());

        return list;
    }

    protected override TypedProperty<CommaSeparatedList> CreateEmpty() {
        return new PaddingProperty();
    }
}
