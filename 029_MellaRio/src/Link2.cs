/*
 * A button-kind drawing object with a RangeSegmenter body; Forward copies state from a snapshot
 * through the inherited CopyFrom.
 */
using System.ComponentModel.Design;

internal class Link2 : DrawingObject
{
    internal Link2(ShapeCollection owner)
        : base(owner, ShapeKind.Button, owner)
    {
        this.Body = new RangeSegmenter(this);
    }

    internal void Forward(Link2 snapshot, PropertyBag worksheet)
    {
        CopyFrom(snapshot, worksheet);
    }
}
