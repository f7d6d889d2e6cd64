/*
 * Expands the padding shorthand into four side declarations. It splits the tokens into value
 * groups and assigns the groups to sides according to how many there are. Each case adds the sides
 * in the order top, bottom, left, right, and CreateItems builds its defaults in that same order.
 */
using System.Collections.Generic;

/// <summary>
/// Shorthand property for setting padding-top, padding-right, padding-bottom and padding-left at the same place in the style sheet.
/// </summary>
internal class PaddingProperty : MultiValueProperty
{
    internal PaddingProperty(Token rule, IList<Token> parameters)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Padding, rule, parameters)
    {
    }

    private PaddingProperty() { ; }

    protected override ComponentList ParseValues(IList<Token> values, ComponentList result)
    {
        // An empty declaration throws at once; a group count outside 1 to 4 throws in the default
        // branch.
        if (values.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }
        // Groups follow the top, right, bottom, left order, so index 1 is right and index 3 is
        // left. For padding: 1px 2px 3px 4px, top gets 1px, bottom 3px, left 4px and right 2px.
        IList<IList<Token>> multiValues = CssParsingHelper.SplitTokenGroups(values);
        switch (multiValues.Count)
        {
            case 4:
                result.Add(new PaddingTopDeclaration(this.Reader(), multiValues [0]));
                result.Add(new PaddingBottomProperty(this.Reader(), multiValues [2]));
                result.Add(new PaddingLeftProperty(this.Reader(), multiValues [3]));
                result.Add(new PaddingRightProperty(this.Reader(), multiValues [1]));
                break;
            // With three groups, left and right both take group 1, so 1px 2px 3px gives top 1px,
            // left and right 2px, and bottom 3px.
            case 3:
                result.Add(new PaddingTopDeclaration(this.Reader(), multiValues [0]));
                result.Add(new PaddingBottomProperty(this.Reader(), multiValues [2]));
                result.Add(new PaddingLeftProperty(this.Reader(), multiValues [1]));
                result.Add(new PaddingRightProperty(this.Reader(), multiValues [1]));
                break;
            // With two groups, group 0 covers top and bottom and group 1 covers left and right.
            case 2:
                result.Add(new PaddingTopDeclaration(this.Reader(), multiValues [0]));
                result.Add(new PaddingBottomProperty(this.Reader(), multiValues [0]));
                result.Add(new PaddingLeftProperty(this.Reader(), multiValues [1]));
                result.Add(new PaddingRightProperty(this.Reader(), multiValues [1]));
                break;
            // A single group applies to all four sides.
            case 1:
                result.Add(new PaddingTopDeclaration(this.Reader(), multiValues [0]));
                result.Add(new PaddingBottomProperty(this.Reader(), multiValues [0]));
                result.Add(new PaddingLeftProperty(this.Reader(), multiValues [0]));
                result.Add(new PaddingRightProperty(this.Reader(), multiValues [0]));
                break;
            default:
                throw new UnexpectedTokenException(Reader());
        }
        return result;
    }

    /// <summary>
    /// The defaults keep the top, bottom, left, right order used by ParseValues; the right side
    /// comes from Initial rather than CreateDefault.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        ComponentList result = new ComponentList();
        result.Add(PaddingTopDeclaration.CreateDefault());
        result.Add(PaddingBottomProperty.CreateDefault());
        result.Add(PaddingLeftProperty.CreateDefault());
        result.Add(PaddingRightProperty.Initial());
        return result;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new PaddingProperty();
    }
}
