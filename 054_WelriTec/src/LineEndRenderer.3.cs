/*
 * Builds the shapes drawn at the ends of a stroked line. For each sub-path of the input, it visits
 * the first element with isReverse set and the last element with it cleared, so the same callbacks
 * serve both the start and end styles. RenderEnd handles point-list elements and ApplyLineEnd
 * handles curve segments. Each may pull the line's end back by a distance based on width, then
 * works out a rotation angle from the last two points. BuildEndShape then scales, offsets, rotates
 * and moves a unit shape from the static tables, and adds it to basePath when filled or to endPath
 * when outlined.
 */
using System;

internal partial class LineEndRenderer : ShapeVisitor
{
    /// <summary>
    /// initialize arrow shape and position
    /// </summary>
    /// <param name="line">the body of the line</param>
    /// <param name="style">the property of the line</param>
    /// <returns>
    /// return whole shape which contain the line and its endings.
    /// </returns>
    internal static IRenderPass[] BuildLineEnds(IRenderPass line, StrokeStyle style)
    {
        // A null style gives null instead of an array, so callers must handle null both from here
        // and from Build.
        if (style == null)
            return null;
        // A new instance is used for each call because lineStyle, basePath, endPath and isReverse
        // hold state for one build only.
        return new LineEndRenderer().Build(line, style);
    }

    /// <summary>
    /// constructors
    /// </summary>
    public LineEndRenderer()
    {	
    }

    static LineEndRenderer()
    {
        // The open arrow's tip is at the origin and its arms reach back along positive Y, so after
        // rotation and translation the tip sits on the line's end point.
        openArrowCoords = new Single[6] { 
            -1.5f, 3f, 0f, 0f, 1.5f, 3f };
        // The closed arrow adds a fourth point on the Y axis, which closes the outline behind the
        // tip.
        closedArrowCoords = new Single[8] { 
            -1.5f, 3f, 0f, 0f, 1.5f, 3f, 0f, ᜄ };
        // Used for PsLineEndOpen: the same three-point outline as the open arrow but spread to
        // ±1.75 instead of ±1.5.
        circleCoords = new Single[6] { 
            -1.75f, 3f, 0f, 0f, 1.75f, 3f };
        // The diamond is centred on the origin with half-extent 1.5, so it straddles the end
        // point; this is why diamond ends get no pull-back.
        diamondCoords = new Single[8] {
             0f, -1.5f, 1.5f, 0f, 0f, 1.5f, -1.5f, 0f };
        // Indexed by (int)PsLineEndSize, so the enum values must map to 0..2; index 1 leaves the
        // shape at unit size.
        lineEndScales = new Single[3] { 0.65f, 1f, 1.68f };
        // Rows are chosen by the length size and columns by the width size. Width depends only on
        // the row and Height only on the column, e.g. [2][0] is (1.42, 0.65).
        lineEndSizeTable = new System.Drawing.SizeF[3][]
        {
            new System.Drawing.SizeF[3]
            {
                new System.Drawing.SizeF(0.7f, 0.65f),
                new System.Drawing.SizeF(0.7f, 1f),
                new System.Drawing.SizeF(0.7f, 1.5f)
            },
            new System.Drawing.SizeF[3]
            {
                new System.Drawing.SizeF(1f, 0.65f),
                new System.Drawing.SizeF(1f, 1f),
                new System.Drawing.SizeF(1f, 1.5f)
            },
            new System.Drawing.SizeF[3]
            {
                new System.Drawing.SizeF(1.42f, 0.65f),
                new System.Drawing.SizeF(1.42f, 1f),
                new System.Drawing.SizeF(1.42f, 1.5f)
            }
        };
    }

    /// <summary>
    /// initialize arrow shape and position
    /// </summary>
    /// <param name="line">the body of the line</param>
    /// <param name="style">the property of the line</param>
    /// <returns>
    /// return whole shape which contain the line and its endings.
    /// </returns>
    private IRenderPass[] Build(IRenderPass line, StrokeStyle style)
    {		
        // Every later callback reads lineStyle, so it must be set before any element is visited.
        this.lineStyle = style.ᜁ();
        // When the cap type is PsClipLineArrow and neither end has an ending, nothing is built and
        // null is returned.
        if (this.lineStyle.ᜂ() == LanvoDex.General.Paper.Drawing.PsLineEndingCapType.PsClipLineArrow
            && this.lineStyle.ᜃ().ᜃ() == LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndNone
            && this.lineStyle.ᜀ().ᜃ() == LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndNone)
        {
            return null;
        }

        //outline
        basePath = new IRenderPass();
        basePath.ᜀ(line.ᜀ().ᜌ());
        endPath = new IRenderPass(line.ᜀ().ᜈ());

        PatternSpec pattern = endPath.ᜀ();
        Single width = this.lineStyle.ᜄ();

        // Only the outline pen width is clamped here, e.g. 0.5 becomes 0.75; the sizing code in
        // the other methods still reads the unclamped lineStyle.ᜄ().
        if (width <= 0.75f)
        {
            width = 0.75f;
        }

        pattern.ᜂ(width);
        // Outlined endings are always solid with miter joins and round caps, whatever the line's
        // own dash style.
        endPath.ᜀ().ᜀ(System.Drawing.Drawing2D.DashStyle.Solid);
        endPath.ᜀ().ᜀ(System.Drawing.Drawing2D.LineJoin.Miter);
        endPath.ᜀ().ᜁ(System.Drawing.Drawing2D.LineCap.Round);
        endPath.ᜀ().ᜀ(System.Drawing.Drawing2D.LineCap.Round);

        //arrows		
        for (int i = 0; i < line.ᜋ(); i++)
        {
            // Sub-paths with no elements, or where ᜁ() is true, get no endings.
            IEffectVisitor path2 = (IEffectVisitor)line.ᜀ(i);
            if (path2.ᜁ() || path2.ᜋ() == 0)
            {
                continue;
            }
            // isReverse must be set before each accept call because GetEndType, GetEndWidth and
            // GetEndLength read it. A sub-path with a single element is visited twice, once for
            // each end.
            isReverse = true;
            path2.ᜀ(0).ᜀ(this);
            isReverse = false;
            path2.ᜀ(path2.ᜋ() - 1).ᜀ(this);
        }

        // Index 0 collects filled endings and index 1 collects outlined ones.
        return new IRenderPass[2]{
                              basePath,
                              endPath
                          };
    }

    /// <summary>
    /// Pulls the end point of the line back to make room for its ending
    /// and creates the shape of that ending.
    /// </summary>
    /// <param name="lineSet"></param>
    public override void RenderEnd(ILineSet lineSet)
    {
        LanvoDex.General.Paper.Drawing.PsLineEndType lineEndType = this.GetEndType();
        LanvoDex.General.Paper.Drawing.PsLineEndSize lengthSize = this.GetEndLength();
        LanvoDex.General.Paper.Drawing.PsLineEndSize widthSize = this.GetEndWidth();
        Single outerWidth;

        // outerWidth is how far the end point is pulled back. For arrow or stealth with line width
        // 2 and middle width size: 1.5*2*1 = 3. For open with middle sizes: 2*1*1.3 = 2.6. Any
        // other type leaves the line untouched.
        switch (lineEndType)
        {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndArrow:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndStealth:
                outerWidth = 1.5f * this.lineStyle.ᜄ() * lineEndScales[(int)widthSize];
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndDiamond:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndOval:
                outerWidth = 0f;
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndOpen:
                System.Drawing.SizeF rectSize = lineEndSizeTable[(int)lengthSize][(int)widthSize];
                outerWidth = this.lineStyle.ᜄ() * rectSize.Height;
                if (widthSize == LanvoDex.General.Paper.Drawing.PsLineEndSize.PsLineEndSizeLarge
                    && lengthSize == LanvoDex.General.Paper.Drawing.PsLineEndSize.PsLineEndSizeSmall)
                {
                    outerWidth *= 2.5f;
                }
                else
                {
                    outerWidth *= 1.3f;
                }
                break;
            default:
                return;
        }

        #region initialize of the end 
        Int32 endIndex;
        Int32 offsetEndIndex;
        LanvoDex.General.Paper.Drawing.PsLineEndSize startXSize;
        LanvoDex.General.Paper.Drawing.PsLineEndSize startYSize;
        // The far end uses the last point and the one before it; the near end uses the first and
        // second points, so the list needs at least two points. The two sizes read here are the
        // ones GetEndLength and GetEndWidth would return.
        if (!this.isReverse)
        {
            endIndex = lineSet.ᜀ().Count - 1;
            offsetEndIndex = endIndex - 1;
            startXSize = this.lineStyle.ᜀ().ᜂ();
            startYSize = this.lineStyle.ᜀ().ᜀ();
        }
        else
        {
            endIndex = 0;
            offsetEndIndex = 1;
            startXSize = this.lineStyle.ᜃ().ᜂ();
            startYSize = this.lineStyle.ᜃ().ᜀ();
        }
        #endregion

        // Both points are captured before the pull-back, so the shape is placed at the original
        // end while the stored point moves toward offsetEndPoint.
        System.Drawing.PointF endPoint = (System.Drawing.PointF)lineSet.ᜀ()[endIndex];
        System.Drawing.PointF offsetEndPoint = (System.Drawing.PointF)lineSet.ᜀ()[offsetEndIndex];

        if (outerWidth > 0f)
        {
            lineSet.ᜀ()[endIndex] = Translate(endPoint, offsetEndPoint, outerWidth);
        }

        System.Drawing.PointF direction = new System.Drawing.PointF(endPoint.X - offsetEndPoint.X, endPoint.Y - offsetEndPoint.Y);
        Single angle = 0f;
        // A zero-length direction keeps angle 0 and avoids dividing by zero. temp is the cosine
        // against the negative-Y axis, so direction (0,-1) gives Acos(1) = 0. Acos only covers
        // half a turn, so when X is negative the result is mirrored with 360 - angle.
        if (direction.X != 0f || direction.Y != 0f)
        {
            Single dy = -direction.Y;
            Single temp = dy / (Single)System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
            angle = (Single)sprἣ.ᜃ(System.Math.Acos(temp));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }

        this.BuildEndShape(endPoint, angle, startXSize, startYSize);
    }

    /// <summary>
    /// Pulls the end of a curve segment back to make room for its ending
    /// and creates the shape of that ending.
    /// </summary>
    /// <param name="capPath"></param>
    public override void ApplyLineEnd(sprỠ capPath)
    {
        Single width;
        // For arrow, stealth and open, the curve is pulled back by just the line width, unlike the
        // scaled distances in RenderEnd. Diamond and oval are not pulled back. Other types return
        // with no change.
        switch (this.GetEndType())
        {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndArrow:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndStealth:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndOpen:
                width = this.lineStyle.ᜄ();
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndDiamond:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndOval:
                width = 0f;
                break;
            default:
                return;
        }

        System.Drawing.PointF lineEnd;
        System.Drawing.PointF offsetEnd;
        LanvoDex.General.Paper.Drawing.PsLineEndSize lengthSize;
        LanvoDex.General.Paper.Drawing.PsLineEndSize widthSize;
        // The far end takes ᜀ() as its point and ᜃ() as its neighbour, and the near end takes ᜂ()
        // and ᜄ(). The rebuilt pair replaces only the moved endpoint, copies the other three, and
        // is written back to capPath.
        EndpointPair segment = capPath.ᜀ();
        if (!this.isReverse)
        {
            lineEnd = segment.ᜀ();
            offsetEnd = segment.ᜃ();
            if (width > 0f)
            {
                EndpointPair preDrawing = default(EndpointPair);
                preDrawing.ᜀ(Translate(lineEnd, offsetEnd, width));
                preDrawing.ᜃ(segment.ᜄ());
                preDrawing.ᜂ(segment.ᜃ());
                preDrawing.ᜁ(segment.ᜂ());
                capPath.ᜀ(preDrawing);
            }
            lengthSize = this.lineStyle.ᜀ().ᜂ();
            widthSize = this.lineStyle.ᜀ().ᜀ();
        }
        else
        {
            lineEnd = segment.ᜂ();
            offsetEnd = segment.ᜄ();
            if (width > 0f)
            {
                EndpointPair preDrawing = default(EndpointPair);
                preDrawing.ᜁ(Translate(lineEnd, offsetEnd, width));
                preDrawing.ᜃ(segment.ᜄ());
                preDrawing.ᜂ(segment.ᜃ());
                preDrawing.ᜀ(segment.ᜀ());
                capPath.ᜀ(preDrawing);
            }
            lengthSize = this.lineStyle.ᜃ().ᜂ();
            widthSize = this.lineStyle.ᜃ().ᜀ();
        }

        // temp is computed before the zero check and can be NaN for a zero-length direction. The
        // conditional then discards it and uses 0.
        System.Drawing.PointF direction = new System.Drawing.PointF(lineEnd.X - offsetEnd.X, lineEnd.Y - offsetEnd.Y);
        Single dy = -direction.Y;
        Single temp = dy / (Single)System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
        Single angle = (direction.X != 0f || direction.Y != 0f) ? (Single)sprἣ.ᜃ(System.Math.Acos(temp)) : 0f;
        if (direction.X < 0f)
        {
            angle = 360f - angle;
        }

        this.BuildEndShape(lineEnd, angle, lengthSize, widthSize);
    }

 
    /// <summary>
    /// Returns the base point moved some distance towards another point.
    /// </summary>
    /// <param name="basePoint">the base point.</param>
    /// <param name="sourcePoint">the source point.</param>
    /// <param name="translateDistance">the distanceof translation.</param>
    /// <returns>a point</returns>
    private static System.Drawing.PointF Translate(System.Drawing.PointF basePoint, System.Drawing.PointF sourcePoint, Single translateDistance)
    {
        // avoid a divide by zero when computing the slope
        Double deltaX = (Double)(sourcePoint.X - basePoint.X);
        Double deltaY = (Double)(sourcePoint.Y - basePoint.Y);
        // The base point moves toward the source point. For example, base (0,0), source (3,4) and
        // distance 2 give dist 5, ratio 0.4 and a result of (1.2,1.6). Coincident points give
        // ratio 0, so the base is returned unchanged; a distance larger than dist goes past the
        // source.
        Double dist = System.Math.Sqrt(Square(deltaX) + Square(deltaY));
        Double ratio = 0d;
        if (dist != 0d)
        {
            ratio = (Double)translateDistance / dist;
        }

        Single newX = (Single)((Double)basePoint.X + deltaX * ratio);
        Single newY = (Single)((Double)basePoint.Y + deltaY * ratio);
        return new System.Drawing.PointF(newX, newY);

    }

 
    /// <summary>
    /// Creates the shape of the line ending and adds it to the filled or the outlined path.
    /// </summary>
    /// <param name="end"></param>
    /// <param name="angle"></param>
    /// <param name="lex"></param>
    /// <param name="ley"></param>
    private void BuildEndShape(System.Drawing.PointF end, Single angle, LanvoDex.General.Paper.Drawing.PsLineEndSize lex,
        LanvoDex.General.Paper.Drawing.PsLineEndSize ley)
    {
        #region initialize
        LanvoDex.General.Paper.Drawing.PsLineEndType lineEndType = this.GetEndType();

        IEffectVisitor grp = new IEffectVisitor();
        System.Collections.ArrayList path = new System.Collections.ArrayList();
        #endregion

        // The scale factor is the line width but never less than 2, e.g. width 1 gives 2 and width
        // 3 gives 3. Open ends replace it with endPath's pattern value.
        Single karembittopoint;
        if (this.lineStyle.ᜄ() <= 2d)
        {
            karembittopoint = 2f;
        }
        else
        {
            karembittopoint = this.lineStyle.ᜄ();
        }

        // True routes the group to basePath as a filled shape; the open case sets it false so the
        // group goes to endPath.
        grp.ᜀ(true);
        Single length = lineEndScales[(int)lex];
        Single width = lineEndScales[(int)ley];

        switch (lineEndType)
        {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndArrow:
                path.Add(new ILineSet(openArrowCoords));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndStealth:
                path.Add(new ILineSet(closedArrowCoords));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndDiamond:
                path.Add(new ILineSet(diamondCoords));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndOval:
                #region psLineEndOval
                // A bounding box of 3x3 at (-1.5,-1.5) with a 360 sweep gives a full circle of
                // radius 1.5 around the origin. Each arc segment is wrapped in its own element.
                sprᶄ arc = new sprᶄ();
                arc.ᜀ(new System.Drawing.PointF(-1.5f, -1.5f));
                arc.ᜀ(new System.Drawing.SizeF(3f, 3f));
                arc.ᜃ(0d);
                arc.ᜂ(360d);
                EndpointPair[] segments = arc.ᜃ();
                for (int j = 0; j < segments.Length; j++)
                {
                    sprỠ segment = new sprỠ();
                    segment.ᜀ(segments[j]);
                    path.Add(segment);
                }
                #endregion
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndOpen:
                path.Add(new ILineSet(circleCoords));
                grp.ᜀ(false);
                karembittopoint = endPath.ᜀ().ᜀ();
                // Open ends take both factors from the size table instead of lineEndScales.
                System.Drawing.SizeF sizeConstant = lineEndSizeTable[(int)lex][(int)ley];
                length = sizeConstant.Width;		//change length
                width = sizeConstant.Height;	//change width
                break;
        }

        // A type with no matching case, such as none, adds nothing.
        if (path.Count == 0)
        {
            return;
        }

        //set size
        length *= karembittopoint;
        // With line width 2 and middle sizes, both length and width become 2*1 = 2.
        width *= karembittopoint;
        __n87ddeee92ed64c8e3edae0bf tran = new __n87ddeee92ed64c8e3edae0bf();
        tran.ᜁ(length, width, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        // Each step uses Append, so the transform applies the (length, width) call first, then the
        // Y offset from GetEndOffset, then the rotation, then the move to the end point.
        tran.ᜀ(0f, this.GetEndOffset(lineEndType, lex, ley), System.Drawing.Drawing2D.MatrixOrder.Append);
        tran.ᜀ(angle, System.Drawing.Drawing2D.MatrixOrder.Append);//Rotation
        tran.ᜀ(end.X, end.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
        for (int i = 0; i < path.Count; i++)
        {
            __nd32a8d2ab08b72de4162e900 p = (__nd32a8d2ab08b72de4162e900)path[i];
            // Each shape is transformed in place before it is added to the group.
            p.ᜀ(tran);
            grp.ᜁ((IPathElement)path[i]);
        }

        if (grp.ᜁ())
        {
            basePath.ᜁ(grp);
        }
        else
        {
            endPath.ᜁ(grp);//for outline drawing
        }
    }

    /// <summary>
    /// return the height of arrow end
    /// </summary>
    /// <param name="destination"></param>
    /// <param name="size"></param>
    /// <param name="line"></param>
    /// <returns></returns>
    private Single GetEndOffset(LanvoDex.General.Paper.Drawing.PsLineEndType destination, LanvoDex.General.Paper.Drawing.PsLineEndSize size, LanvoDex.General.Paper.Drawing.PsLineEndSize line)
    {
        // Only open ends are shifted along the line. The shift is endPath's pattern value,
        // multiplied by 2.5 in the same small-length, large-width case that RenderEnd multiplies
        // by 2.5.
        if (destination != LanvoDex.General.Paper.Drawing.PsLineEndType.PsLineEndOpen)
        {
            return 0f;
        }
        if (size == LanvoDex.General.Paper.Drawing.PsLineEndSize.PsLineEndSizeSmall
            && line == LanvoDex.General.Paper.Drawing.PsLineEndSize.PsLineEndSizeLarge)
        {
            return endPath.ᜀ().ᜀ() * 2.5f;
        }
        else
        {
            return endPath.ᜀ().ᜀ();
        }
    }

    /// <summary>
    /// The near end reads its settings from ᜃ() and the far end from ᜀ(); GetEndWidth and
    /// GetEndLength follow the same rule.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.PsLineEndType GetEndType()
    {
        if (!isReverse)
        {
            return this.lineStyle.ᜀ().ᜃ();
        }
        return this.lineStyle.ᜃ().ᜃ();
    }

    private LanvoDex.General.Paper.Drawing.PsLineEndSize GetEndWidth()
    {
        if (!isReverse)
        {
            return this.lineStyle.ᜀ().ᜀ();
        }
        return this.lineStyle.ᜃ().ᜀ();
    }

    private LanvoDex.General.Paper.Drawing.PsLineEndSize GetEndLength()
    {
        if (!isReverse)
        {
            return this.lineStyle.ᜀ().ᜂ();
        }
        return this.lineStyle.ᜃ().ᜂ();
    }

    /// <summary>
    /// Used by Translate to get the squared distance.
    /// </summary>
    private static Double Square(Double value)
    {
        return value * value;
    }
}
