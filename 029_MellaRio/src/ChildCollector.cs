/*
 * Collects the shapes on the same sheet that lie inside this group-box shape, and keeps an
 * expanded flag. CollectChildren reads this shape's start and end anchors once. It then tests each
 * other shape that is not nested: free-floating shapes by pixel rectangle, and move-only and
 * move-and-size shapes by anchor pairs. Matches are returned in sheet order, each followed by its
 * child array when it reports HasHyperlink.
 */
using System.Collections;

internal class ChildCollector : DrawingObject
{
    private bool expanded = false;
    internal ChildCollector(ShapeCollection shapes) : base(shapes, ShapeKind.GroupBox, shapes)
    {
        Body = new RangeSegmenter(this);
    }
    public bool Expanded()
    {
        return expanded;
    }
    public void Expanded(bool value)
    {
        expanded = value;
    }
    internal ArrayList CollectChildren()
    {
        ArrayList children = new ArrayList();
        // The mode is forced to MoveAndSize only while the anchors are read, then restored, so the
        // caller sees no change.
        ScaleMode savedMode = State();
        this.State(ScaleMode.MoveAndSize);
        int column = this.Left();
        int columnOffset = this.Right();
        int row = this.Top();
        int rowOffset = this.Bottom();
        int lastColumn = this.Extent();
        int lastColumnOffset = this.Offset2();
        int lastRow = this.GetLeftEdge();
        int lastRowOffset = this.GetTopEdge();
        this.State(savedMode);
        // -1 marks this shape's pixel rectangle as not yet computed; it is filled on the first
        // free-floating shape and reused for the rest.
        int ownTop = -1;
        int ownLeft = -1;
        int ownRight = -1;
        int ownBottom = -1;
        foreach (DrawingObject shape in this.Sheet)
        {
            if (ReferenceEquals(shape, this))
            {
                continue;
            }
            if (shape.IsNestedShape())
            {
                continue;
            }
            bool inside = false;
            switch (shape.State())
            {
                case ScaleMode.FreeFloating:
                {
                    if (ownTop == -1)
                    {
                        ownTop = this.GetFrozenExtent();
                        ownLeft = this.ResolveWidth();
                        ownRight = ownLeft + this.GetWidthPixels();
                        ownBottom = ownTop + this.GetHeightPixels();
                    }
                    int shapeTop = shape.GetFrozenExtent();
                    int shapeLeft = shape.ResolveWidth();
                    int shapeRight = shapeLeft + shape.GetWidthPixels();
                    int shapeBottom = shapeTop + shape.GetHeightPixels();
                    // Containment is inclusive on all four edges, so a shape that exactly matches
                    // this rectangle counts as inside.
                    if (shapeTop >= ownTop && shapeBottom <= ownBottom && shapeLeft >= ownLeft && shapeRight <= ownRight)
                    {
                        inside = true;
                    }
                    break;
                }
                case ScaleMode.MoveOnly:
                case ScaleMode.MoveAndSize:
                {
                    int shapeColumn = shape.Left();
                    int shapeColumnOffset = shape.Right();
                    int shapeRow = shape.Top();
                    int shapeRowOffset = shape.Bottom();
                    // Anchors compare as (cell, offset) pairs: the cell decides unless the cells
                    // are equal, and then the offset decides. Column 3 offset 10 against this
                    // shape's column 3 offset 20 fails, while column 4 offset 0 passes.
                    bool startsInside = (shapeColumn > column || (shapeColumn == column && shapeColumnOffset >= columnOffset))
                        && (shapeRow > row || (shapeRow == row && shapeRowOffset >= rowOffset));
                    if (startsInside)
                    {
                        ScaleMode shapeMode = shape.State();
                        // The other shape's mode is switched the same way to read its end anchor,
                        // and it is restored afterwards even when the shape ends outside.
                        shape.State(ScaleMode.MoveAndSize);
                        int shapeLastColumn = shape.Extent();
                        int shapeLastColumnOffset = shape.Offset2();
                        int shapeLastRow = shape.GetLeftEdge();
                        int shapeLastRowOffset = shape.GetTopEdge();
                        if ((shapeLastColumn < lastColumn || (shapeLastColumn == lastColumn && shapeLastColumnOffset <= lastColumnOffset))
                            && (shapeLastRow < lastRow || (shapeLastRow == lastRow && shapeLastRowOffset <= lastRowOffset)))
                        {
                            inside = true;
                        }
                        shape.State(shapeMode);
                    }
                    break;
                }
                // Shapes in any other mode are never collected.
                default:
                {
                    break;
                }
            }
            if (inside)
            {
                children.Add(shape);
                // Such a shape is cast to ShapeGroup2, and its children are added right after it.
                if (shape.HasHyperlink())
                {
                    children.AddRange(((ShapeGroup2)shape).GetChildArray());
                }
            }
        }
        return children;
    }
    internal void CopyFrom(ChildCollector source, PropertyBag options)
    {
        base.CopyFrom(source, options);
        this.expanded = source.expanded;
        return;
    }
}
