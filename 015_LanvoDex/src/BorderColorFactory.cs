/*
 * Expands a border-color shorthand into four per-side color longhands. ExpandLonghands maps one to
 * four value tokens onto top, bottom, left and right using the usual box-side repetition,
 * appending to the list it is given and returning that same list. CreateDefaultLonghands builds
 * the four sides from each side's CreateDefault instead.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderColorFactory : ShorthandProperty
{
    internal BorderColorFactory(TokenReader declaration, IList<TokenReader> history)
        : base(PropertyType.BorderColor, declaration, history)
    {
    }

    private BorderColorFactory()
    {
    }

    /// <summary>
    /// Each longhand gets its own one-token array and the shorthand's Name, so every side parses
    /// only the token assigned to it. Sides are always appended in the order top, bottom, left,
    /// right, whatever the value count.
    /// </summary>
    protected override PropertyList ExpandLonghands(IList<TokenReader> last, PropertyList factories)
    {
        switch (last.Count)
        {
            // An empty value list and a list of more than four values are both parse errors
            // reported with the property name.
            case 0:
                throw new CssParseException(Name);
            // One value covers all sides, e.g. red gives red on top, bottom, left and right.
            case 1:
                {
                    factories.Add(new BorderTopColorProperty(Name, new TokenReader[] { last[0] }));
                    factories.Add(new BorderBottomColorProperty(Name, new TokenReader[] { last[0] }));
                    factories.Add(new BorderLeftColorProperty(Name, new TokenReader[] { last[0] }));
                    factories.Add(new BorderRightColorProperty(Name, new TokenReader[] { last[0] }));
                }
                break;
            // Two values: the first is vertical and the second horizontal, so red blue gives top
            // and bottom red, left and right blue.
            case 2:
                {
                    factories.Add(new BorderTopColorProperty(Name, new TokenReader[] { last[0] }));
                    factories.Add(new BorderBottomColorProperty(Name, new TokenReader[] { last[0] }));
                    factories.Add(new BorderLeftColorProperty(Name, new TokenReader[] { last[1] }));
                    factories.Add(new BorderRightColorProperty(Name, new TokenReader[] { last[1] }));
                }
                break;
            // Three values: top, then horizontal, then bottom, so red blue green gives top red,
            // left and right blue, bottom green.
            case 3:
                {
                    factories.Add(new BorderTopColorProperty(Name, new TokenReader[] { last[0] }));
                    factories.Add(new BorderBottomColorProperty(Name, new TokenReader[] { last[2] }));
                    factories.Add(new BorderLeftColorProperty(Name, new TokenReader[] { last[1] }));
                    factories.Add(new BorderRightColorProperty(Name, new TokenReader[] { last[1] }));
                }
                break;
            // Four values run clockwise from the top: red blue green black gives top red, right
            // blue, bottom green, left black.
            case 4:
                {
                    factories.Add(new BorderTopColorProperty(Name, new TokenReader[] { last[0] }));
                    factories.Add(new BorderBottomColorProperty(Name, new TokenReader[] { last[2] }));
                    factories.Add(new BorderLeftColorProperty(Name, new TokenReader[] { last[3] }));
                    factories.Add(new BorderRightColorProperty(Name, new TokenReader[] { last[1] }));
                }
                break;
            default:
                throw new CssParseException(Name);
        }
        return factories;
    }

    protected override PropertyList CreateDefaultLonghands()
    {
        // Uses a fresh list in the same top, bottom, left, right order that ExpandLonghands
        // produces.
        PropertyList factories = new PropertyList();
        factories.Add(BorderTopColorProperty.CreateDefault());
        factories.Add(BorderBottomColorProperty.CreateDefault());
        factories.Add(BorderLeftColorProperty.CreateDefault());
        factories.Add(BorderRightColorProperty.CreateDefault());
        return factories;
    }

    protected override TypedStyleProperty<DeclarationListText> CreateInitial()
    {
        return new BorderColorFactory();
    }
}
