/*
 * Walks a display-list tree with the visitor pattern and gathers page statistics: an element
 * count, a count of top-level groups, and two running maxima of absolute coordinate values.
 * MeasureContent zeroes the counters and passes the visitor to the root's Accept, which calls back
 * into the VisitN overrides for the nodes it reaches. The overrides feed numbers into
 * Measure(float), which raises maxAbsX, and Collect(float), which raises maxAbsY, so X and Y of
 * one point can land in the same maximum. The inGroup flag decides whether path pieces count as
 * separate elements and whether their points also reach maxAbsY.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing;

/// <summary> 
/// Gather statistical information while walking the display list
/// </summary>
internal class ElementBoundsVisitor : ExportState {
    /// <summary> 
    /// command number in the page
    /// </summary>
    private int elementCount;

    /// <summary> 
    /// group number in the page
    /// </summary>
    private int groupCount;

    /// <summary> 
    /// Maximum absolute value of the second kind
    /// </summary>
    private float maxAbsY;

    /// <summary> 
    /// Maximum absolute value of the first kind
    /// </summary>
    private float maxAbsX;

    /// <summary>
    /// true while the children of a group are visited
    /// </summary>
    private bool inGroup;

    public float MaxAbsX {
        get { return maxAbsX; }
    }

    public float MaxAbsY {
        get { return maxAbsY; }
    }

    public int ElementCount {
        get { return elementCount; }
    }

    public int GroupCount {
        get { return groupCount; }
    }

    /// <summary> 
    /// Carry out statistical collection of page
    /// </summary>
    /// <param name="pageInfo"></param>
    public void MeasureContent(TreeNode pageInfo) {
        // Reset must run first so reusing one visitor does not carry counts or maxima over from an
        // earlier page; inGroup is cleared here because Reset leaves it alone.
        Reset();
        inGroup = false;
        //Go over all display-list cells
        pageInfo.Accept(this);
    }

    /// <summary> 
    /// Initialize statistical variable
    /// </summary>
    private void Reset() {
        maxAbsX = 0;
        maxAbsY = 0;
        elementCount = 0;
        groupCount = 0;
    }

    public override void Visit8(LayoutElement2 cmd) {
        elementCount++;
        if (TransformMatrix2.NotEquals(cmd.Page, null)) {
            Collect(cmd.Page);
        }
        if (cmd.GetPageContext() != null) {
            Collect(cmd.GetPageContext());
        }
        Measure(cmd.Clip);
    }

    /// <summary>
    /// The hyperlink's bounds are passed on to the Collect overload that matches their type.
    /// </summary>
    private void Collect(PsHyperlink path) {
        Collect(path.Bounds);
    }

    /// <summary>
    /// Keeps the largest magnitude seen, ignoring sign: feeding -40 then 25 leaves maxAbsX at 40,
    /// and a page with no values reports 0.
    /// </summary>
    private void Measure(float value) {
        if (System.Math.Abs(value) > maxAbsX) {
            maxAbsX = System.Math.Abs(value);
        }
    }

    /// <summary>
    /// Same magnitude rule as Measure(float), applied to maxAbsY.
    /// </summary>
    private void Collect(float value) {
        if (System.Math.Abs(value) > maxAbsY) {
            maxAbsY = System.Math.Abs(value);
        }
    }

    /// <summary>
    /// All four edges go to maxAbsX: a box at X -10 with width 30 has Left -10 and Right 20, so
    /// maxAbsX becomes at least 20.
    /// </summary>
    private void Collect(RectangleF box) {
        //Upper edge
        Measure(box.Top);
        //Left border
        Measure(box.Left);
        //Right border
        Measure(box.Right);
        //Lower edge
        Measure(box.Bottom);
    }

    private void Collect(TransformMatrix2 color) {
    }

    /// <summary> 
    /// Statistical display-list cell group
    /// </summary>
    private void Measure(LineShape cmdGroup) {
        TreeNode group;
        if (cmdGroup == null) {
            return;
        }
        if (TransformMatrix2.NotEquals(cmdGroup.Page, null)) {
            Collect(cmdGroup.Page);
        }
        // The previous flag is saved and restored instead of being reset to false, so when a
        // nested group finishes, its enclosing group's children are still treated as inside a
        // group.
        bool wasInGroup = inGroup;
        inGroup = true;
        for (int a = 0; a < cmdGroup.Count; a++) {
            group = cmdGroup.GetChild(a);
            // Each child dispatches back into its VisitN override while inGroup is true, so path,
            // point-path and Bézier children add nothing to elementCount.
            group.Accept(this);
        }
        inGroup = wasInGroup;
    }

    public override void Visit14(TextElement2 cmd) {
        elementCount++;
        Measure(cmd.Clip);
        if (TransformMatrix2.NotEquals(cmd.Page, null)) {
            Collect(cmd.Page);
        }
        if (cmd.Brush != null) {
            Collect(cmd.Brush);
        }
        //Linewidth
        Measure(cmd.LineWidth);
        Collect(cmd.DashPattern);
    }

    private void Collect(FontDescriptor2 fillColor) {
    }

    public override void Visit6(LineShape cmd) {
        // A LineShape outside any group counts once as an element and once as a group; inside a
        // group it changes neither counter, but its page, brush, mask and clip are still examined.
        if (!inGroup) {
            elementCount++;
            groupCount++;
        }
        if (TransformMatrix2.NotEquals(cmd.Page, null)) {
            Collect(cmd.Page);
        }
        if (cmd.Brush != null) {
            Collect(cmd.Brush);
        }
        //Mask
        if (cmd.Mask != null) {
            Collect(cmd.Mask);
        }
        Measure(cmd.Clip);
    }

    private void Collect(BrushElement tmpCS) {
        LinearGradientBrush2 shadingCs;
        IPathGradientDescriptor patternCs;
        if (tmpCS == null) {
            return;
        }
        // Only PatternBrush3 brushes are examined; null and every other brush return without
        // effect.
        if (!(tmpCS is PatternBrush3)) {
            return;
        }
        // The base brush is handled first, so a chain of pattern brushes is followed to its end.
        Collect(((PatternBrush3)tmpCS).BaseBrush);
        switch (tmpCS.BrushType) {
        case PsBrushType.LinearGradient:
            shadingCs = (LinearGradientBrush2)tmpCS;
            Collect(shadingCs.Bounds);
            break;

        case PsBrushType.PathGradient:
            patternCs = (IPathGradientDescriptor)tmpCS;
            // The centre point goes to maxAbsX, and the gradient's path node is visited with this
            // same visitor, so its elements add to the counters and maxima like page content.
            Measure(patternCs.CenterPoint);
            ((TreeNode)patternCs.PathNode).Accept(this);
            break;
        }
    }

    private void Collect(Pen2 shading) {
        Measure(shading.Width);
    }

    public override void Visit15(PointPath cmd) {
        if (!inGroup) {
            elementCount++;
        }
        // Every point raises maxAbsX with both coordinates; inside a group it also raises maxAbsY,
        // so (-12, 5) in a group leaves both maxima at least 12.
        foreach (PointF pointF in cmd.Points) {
            Measure(pointF);
            if (inGroup) {
                Collect(pointF);
            }
        }
    }

    private void Measure(PointF point) {
        Measure(point.X);
        Measure(point.Y);
    }

    private void Collect(PointF point) {
        Collect(point.X);
        Collect(point.Y);
    }

    public override void Visit11(BezierSegment cmd) {
        BezierSegment2 point1;
        BezierSegment2 point2;
        BezierSegment2 point3;
        BezierSegment2 point4;
        if (!inGroup) {
            elementCount++;
        }
        // All four Bézier points reach maxAbsX; the second pass below adds them to maxAbsY only
        // inside a group.
        point1 = cmd.Segment;
        Measure(point1.FirstControl);
        point2 = cmd.Segment;
        Measure(point2.SecondControl);
        point3 = cmd.Segment;
        Measure(point3.EndPoint);
        point4 = cmd.Segment;
        Measure(point4.StartPoint);
        if (inGroup) {
            point1 = cmd.Segment;
            Collect(point1.FirstControl);
            point2 = cmd.Segment;
            Collect(point2.SecondControl);
            point3 = cmd.Segment;
            Collect(point3.StartPoint);
            point4 = cmd.Segment;
            Collect(point4.EndPoint);
        }
    }

    public override void Visit4(PaperImage cmd) {
        elementCount++;
        if (cmd.Style != null) {
            Collect(cmd.Style);
        }
        Measure(cmd.Position);
        // Width and height go through Collect(SizeF), which sends them to maxAbsX.
        Collect(cmd.Size);
    }

    private void Collect(SizeF adjuvantRect) {
        Measure(adjuvantRect.Width);
        Measure(adjuvantRect.Height);
    }

    public override void Visit5(ClippedShape cmd) {
        //command number
        elementCount++;
        Measure(cmd.Center);
    }

    public override void Visit16(ContentControlPart cmd) {
        elementCount++;
        Measure(cmd.Anchor);
    }

    public override void Visit10(MultiLineText cmd) {
        //command number
        elementCount++;
        Measure(cmd.Location);
        Collect(cmd.TextSize);
    }

    public override void Visit13(ArcSegment2 cmd) {
        //command number
        elementCount++;
        Measure(cmd.Location);
        Measure(cmd.EndLocation);
    }

    public override void Visit7(TextBlockElement cmd) {
        //command number
        elementCount++;
        Measure(cmd.Location);
    }

    /// <summary>
    /// Counts the holder as one element and always returns true.
    /// </summary>
    public override bool Visit9(ValueHolder2 cmd) {
        //command number
        elementCount++;
        return true;
    }

    public override void Visit12(PageSizeItem cmd) {
        //command number
        elementCount++;
    }

    public override void Visit3(PdfPath2 cmd) {
        // Like point paths and Bézier segments, a PdfPath2 counts as an element only outside a
        // group.
        if (inGroup) {
            return;
        }
        elementCount++;
    }
}
