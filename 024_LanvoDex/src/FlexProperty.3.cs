/*
 * Parses the flex property into a component list filled in the order basis, then grow or shrink,
 * then shrink. The none keyword gives three fixed LengthValue2-based components. Otherwise the
 * terms fill the slots by position. DefaultComponents supplies the basis, grow and shrink defaults
 * from the component types.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FlexProperty : ComponentPropertyBase
{
    internal FlexProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Flex, term, terms)
    {
    }

    private FlexProperty()
    {
    }

    protected override AnimationItemList __n5feceb66ffc86f38d952786c(IList<CssTerm> terms, AnimationItemList components)
    {
        IEnumerator<CssTerm> enumerator = terms.GetEnumerator();
        // An empty term list throws, so at least one term is required.
        if (!enumerator.MoveNext())
        {
            throw new CssParseException(ini());
        }

        if (enumerator.Current.wiq() == TokenType.KeywordNone)
        {
            components.Add(new FlexBasisComponent(LengthValue2.ipb()));
            components.Add(new FlexGrowComponent(LengthValue2.ipb()));
            components.Add(new FlexShrinkComponent(LengthValue2.ipe()));
            return components;
        }

        // After the none case, the first term must pass TokenChecker.uoc against TokenType.Number
        // before it becomes the basis component.
        TokenChecker.uoc(enumerator.Current, TokenType.Number);
        components.Add(new FlexBasisComponent(ini(), new CssTerm[] { enumerator.Current }));
        if (!enumerator.MoveNext())
        {
            return components;
        }

        // A Number second term becomes grow and any other second term becomes shrink. For example,
        // 1 2 3 gives basis 1, grow 2 and shrink 3, while 1 auto gives basis 1 and shrink auto.
        if (enumerator.Current.wiq() == TokenType.Number)
        {
            components.Add(new FlexGrowComponent(ini(), new CssTerm[] { enumerator.Current }));
        }
        else
        {
            components.Add(new FlexShrinkComponent(ini(), new CssTerm[] { enumerator.Current }));
        }

        // A third term is added as shrink, and terms after the third are never read.
        if (enumerator.MoveNext())
        {
            components.Add(new FlexShrinkComponent(ini(), new CssTerm[] { enumerator.Current }));
        }
        return components;
    }

    protected override AnimationItemList DefaultComponents()
    {
        AnimationItemList components = new AnimationItemList();
        components.Add(FlexBasisComponent.abvc());
        components.Add(FlexGrowComponent.kzf());
        components.Add(FlexShrinkComponent.ioy());
        return components;
    }

    protected override CssValue<AnimationItemBase> __n5feceb66ffc86f38d952786c()
    {
        return new FlexProperty();
    }
}
