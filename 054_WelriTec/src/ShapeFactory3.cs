/*
 * Builds a new GeometryHelper3 from an existing one by passing this instance to the source, which
 * then calls the Visit overloads. Each element group and each Line2 or ArcData element gets a new
 * counterpart, so the groups and shapes match the source.
 */
using System.Collections;

internal class ShapeFactory3 : IPropertySource
{
    private GeometryHelper3 resultGroup;
    private ElementGroup currentGroup;

    internal GeometryHelper3 CreateGroup(GeometryHelper3 A_0, bool A_1, bool A_2)
    {
        this.resultGroup = new GeometryHelper3();
        ((IShapeElement)A_0).__n454f63ac30c8322997ef025e((IPropertySource)this);
        // When A_1 is false, null is passed here instead of A_0's value; A_2 works the same way on
        // the next line.
        this.resultGroup.__n454f63ac30c8322997ef025e(A_1 ? A_0.__nf6e0a1e2ac41945a9aa7ff8a() : null);
        this.resultGroup.__n454f63ac30c8322997ef025e(A_2 ? A_0.__n3346f2bbf6c34bd2dbe28bd1() : null);
        return this.resultGroup;
    }

    public override void Visit(ElementGroup A_0)
    {
        // currentGroup is replaced on each group visit, so later Line2 and ArcData copies go into
        // the most recent group. If an element comes before any group, currentGroup is still null.
        this.currentGroup = new ElementGroup();
        this.currentGroup.__n454f63ac30c8322997ef025e(A_0.__n1253e9373e781b7500266caa());
        ((BrushSettings)this.resultGroup).__n454f63ac30c8322997ef025e((IShapeElement)this.currentGroup);
    }

    public override void Visit(Line2 A_0)
    {
        Line2 line = new Line2();
        // AddRange fills the new line's own collection with the source items.
        line.__n5ef6fdf32513aa7cd11f72be().AddRange((ICollection)A_0.__n5ef6fdf32513aa7cd11f72be());
        ((BrushSettings)this.currentGroup).__n454f63ac30c8322997ef025e((IShapeElement)line);
    }

    public override void Visit(ArcData A_0)
    {
        ArcData arc = new ArcData(A_0.__n5ef6fdf32513aa7cd11f72be());
        ((BrushSettings)this.currentGroup).__n454f63ac30c8322997ef025e((IShapeElement)arc);
    }
}
