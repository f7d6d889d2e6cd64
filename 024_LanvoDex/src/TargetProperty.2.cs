/*
 * Parses target into a ComponentList by classifying each slot token on its own. Strings and the
 * current, root, parent, new and modal keywords become NamedItem; window, tab and none become
 * WindowItem; and front, back, above and behind become PositionItem. Any other token throws
 * TokenException for that token.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

using System.Collections.Generic;

/// <summary>
/// A class that parses the css property 'target' the syntax refer to the css spec:"target "http://www.w3.org/TR/css3-content/#propdef-target".
/// </summary>
internal class TargetProperty : CssListProperty
{
    internal TargetProperty(ComponentValue2 source, IList<ComponentValue2> values)
        : base(PropertyType.Target, source, values)
    {
    }

    private TargetProperty()
    {
    }

    /// <summary>
    /// Turns each token into a target component.
    /// </summary>
    /// <param name="slots">token value property source list</param>
    /// <param name="values">the value holder</param>
    /// <returns>the concreat value</returns>
    protected override ComponentList Parse(IList<ComponentValue2> slots, ComponentList values)
    {
        ComponentValue2 source = null;
        TokenType elementType;

        // Every slot adds one item, in slot order, to the supplied list, which is then returned.
        // No count or order of kinds is enforced, so two strings give two NamedItem entries, and
        // an empty slot list returns the list unchanged.
        foreach (ComponentValue2 propSource in slots)
        {
            source = propSource;
            elementType = source.SourceType;
            switch (elementType)
            {
                case TokenType.String:
                case TokenType.KeywordCurrent:
                case TokenType.KeywordRoot:
                case TokenType.KeywordParent:
                case TokenType.KeywordNew:
                case TokenType.KeywordModal:
                    // Each item is built from the property's Source and a one-token array holding
                    // only the current slot.
                    values.Add(new NamedItem(this.Source, new ComponentValue2[] { source }));
                    break;
                case TokenType.KeywordWindow:
                case TokenType.KeywordTab:
                case TokenType.KeywordNone:
                    values.Add(new WindowItem(this.Source, new ComponentValue2[] { source }));
                    break;
                case TokenType.KeywordFront:
                case TokenType.KeywordBack:
                case TokenType.KeywordAbove:
                case TokenType.KeywordBehind:
                    values.Add(new PositionItem(this.Source, new ComponentValue2[] { source }));
                    break;
                default:
                    throw new TokenException(source);
            }
        }

        return values;
    }

    /// <summary>
    /// The default list holds one item of each kind, taken from each type's Create, in the order
    /// named, window, position.
    /// </summary>
    protected override ComponentList CreateDefaultComponents()
    {
        ComponentList components = new ComponentList();
        components.Add(NamedItem.Create);
        components.Add(WindowItem.Create);
        components.Add(PositionItem.Create);
        return components;
    }

    protected override PropertyBase<BackgroundValue2> CreateFactory()
    {
        return new TargetProperty();
    }
}
