/*
 * Collects line segments into three collections chosen by orientation and keeps one bounding
 * rectangle that covers them all, padded by each segment's thickness. Dispatch is the single entry
 * point: it files a segment and then calls ExtendBounds, and AddSegments and AddSequence feed
 * segments from other collections or sequences through it. TestBounds uses the accumulated
 * rectangle to decide whether a segment touches the sequence, and it treats an empty rectangle as
 * matching everything. Draw, Connect and Disconnect pass straight through to the collections.
 */
using System.Drawing;

internal partial class ElementSequence : RenderableBase
{
    internal Color highlightColor;
    /// <summary>
    /// A rectangle with zero width and height counts as unset, and ExtendBounds replaces it rather
    /// than forming a union with it.
    /// </summary>
    private RectangleF bounds;

    /// <summary>
    /// Each instance starts with three separate, freshly created collections that belong to this
    /// sequence.
    /// </summary>
    internal ElementSequence()
    {
        this.highlightColor = Color.OrangeRed;
        this.bounds = RectangleF.Empty;
        this.startAnchor = new ContentWriter2(this);
        this.endAnchor = new ContentWriter2(this);
        this.midAnchor = new ContentWriter2(this);
    }

    /// <summary>
    /// Draws the horizontal segments first (end collection), then the vertical ones (start), then
    /// the rest (mid).
    /// </summary>
    internal override void Draw(Graphics graphics, PointF offset)
    {
        this.GetStartAnchor().Draw(graphics, offset);
        this.GetEndAnchor().Draw(graphics, offset);
        this.GetMidAnchor().Draw(graphics, offset);
    }

    /// <summary>
    /// Dispatches every segment of other again, so each one is reclassified and widens this
    /// sequence's bounds.
    /// </summary>
    internal void AddSequence(ElementSequence other)
    {
        this.AddSegments(other.GetEndAnchor());
        this.AddSegments(other.GetStartAnchor());
        this.AddSegments(other.GetMidAnchor());
    }

    internal void AddSegments(ContentWriter2 segments)
    {
        for (int i = 0; i < segments.GetCount(); i++)
        {
            this.Dispatch(segments.GetItem(i));
        }
    }

    /// <summary>
    /// With no bounds yet (zero width and height), any segment is accepted, so the first segment
    /// offered to an empty sequence passes. Otherwise the segment must intersect the padded bounds.
    /// </summary>
    internal bool TestBounds(LineSegment2 segment)
    {
        RectangleF rectangle = this.GetBounds();
        if (rectangle.Width == 0f)
        {
            RectangleF rectangle2 = this.GetBounds();
            if (rectangle2.Height == 0f)
            {
                return true;
            }
        }
        return segment.IntersectsWith(this.GetBounds());
    }

    /// <summary>
    /// Horizontal segments go to the end collection, vertical ones to the start collection, and all
    /// others to the mid collection; the bounds grow in every case.
    /// </summary>
    internal void Dispatch(LineSegment2 segment)
    {
        if (segment.IsHorizontal())
        {
            this.GetEndAnchor().Add(segment);
        }
        else if (segment.IsVertical())
        {
            this.GetStartAnchor().Add(segment);
        }
        else
        {
            this.GetMidAnchor().Add(segment);
        }
        this.ExtendBounds(segment);
    }

    /// <summary>
    /// Builds a rectangle around the segment, padded by its thickness. A horizontal segment from
    /// (10,5) to (30,5) with thickness 2 gives x 8, y 3, width 22 and height 2; diagonal segments
    /// get the thickness added on all four sides through FromLTRB.
    /// </summary>
    internal void ExtendBounds(LineSegment2 segment)
    {
        RectangleF rectangle;
        if (segment.IsHorizontal())
        {
            rectangle = new RectangleF(segment.MinXPoint().X - segment.Thickness(), segment.MinYPoint().Y - segment.Thickness(), (segment.MaxXPoint().X - segment.MinXPoint().X) + segment.Thickness(), segment.Thickness());
        }
        else if (segment.IsVertical())
        {
            rectangle = new RectangleF(segment.MinXPoint().X - segment.Thickness(), segment.MinYPoint().Y - segment.Thickness(), segment.Thickness(), (segment.MaxYPoint().Y - segment.MinYPoint().Y) + segment.Thickness());
        }
        else
        {
            rectangle = RectangleF.FromLTRB(segment.MinXPoint().X - segment.Thickness(), segment.MinYPoint().Y - segment.Thickness(), segment.MaxXPoint().X + segment.Thickness(), segment.MaxYPoint().Y + segment.Thickness());
        }
        if ((this.bounds.Width == 0f) && (this.bounds.Height == 0f))
        {
            this.bounds = rectangle;
        }
        else
        {
            this.bounds = RectangleF.Union(this.bounds, rectangle);
        }
    }

    /// <summary>
    /// Links the end and start collections to each other, passing true on the end side and false on
    /// the start side; Disconnect calls each collection with the same flags.
    /// </summary>
    internal void Connect()
    {
        this.endAnchor.Connect(true, this.startAnchor);
        this.startAnchor.Connect(false, this.endAnchor);
    }

    internal void Disconnect()
    {
        this.endAnchor.Disconnect(true);
        this.startAnchor.Disconnect(false);
    }

    internal ContentWriter2 GetStartAnchor()
    {
        return this.startAnchor;
    }

    internal ContentWriter2 GetEndAnchor()
    {
        return this.endAnchor;
    }

    internal ContentWriter2 GetMidAnchor()
    {
        return this.midAnchor;
    }

    internal RectangleF GetBounds()
    {
        return this.bounds;
    }
}
