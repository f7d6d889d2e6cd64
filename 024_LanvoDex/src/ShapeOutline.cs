/*
 * Keeps a run of attributed text as a sequence of positioned layout items and moves those items
 * for anchor shifts, extra spacing and one-axis scaling. The constructor stores the text, an index
 * array and an anchor, and sets layout to null, so most queries return empty results until a
 * layout is assigned. EnsureLayout is the lazy step: when an attribute flag is set it calls
 * ComputeEndPoint to respace items and find origin, then calls ApplyScale to scale item origins
 * relative to the first item. The flags pointsMoved, layoutReady and rotationValid, plus the
 * cached flattenedCoords, record what must be recomputed, and SetScale clears them. The indices
 * array maps text positions to items, and each item consumes GetIndexedValue(j, j) entries in
 * turn.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Widget;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

internal class ShapeOutline : ShapeBase
{
    /// <summary>
    /// NearlyEqual treats two floats as equal when they differ by strictly less than this amount.
    /// </summary>
    public const float Tolerance = 1E-05f;

    /// <summary>
    /// Cache built by GetFlattenedCoords and reused until SetScale sets it back to null.
    /// </summary>
    internal float[] flattenedCoords;

    internal PathHolder pathHolder;

    internal static Hashtable primaryKeys;

    internal static Hashtable secondaryKeys;

    /// <summary>
    /// Text positions in item order; item j owns the next GetIndexedValue(j, j) consecutive
    /// entries, as FindSegmentIndex and FindPreviousIndex walk them.
    /// </summary>
    internal int[] indices;

    internal PointF origin;

    internal PointF anchor;

    /// <summary>
    /// Together with layoutReady, decides whether MoveAnchor must shift existing item origins;
    /// ApplyScale and EnsureLayout clear it.
    /// </summary>
    private bool pointsMoved = false;

    /// <summary>
    /// Set by EnsureLayout and cleared by SetScale, so scaling and spacing are applied at most once
    /// per change of scale.
    /// </summary>
    private bool layoutReady = false;

    private bool rotationValid = false;

    /// <summary>
    /// Only one of scaleX and scaleY can differ from 1, because SetScale forces the axis that does
    /// not match IsAnchored back to 1.
    /// </summary>
    internal float scaleX = 1f;

    internal float scaleY = 1f;

    internal SegmentPathLayout layout = new SegmentPathLayout(null, new LayoutItem[0], new PathSettings());

    /// <summary>
    /// Chooses the working axis: when true, spacing and scaling act on Y and GetFlattenedCoords
    /// reads Y components; when false, they act on X.
    /// </summary>
    internal bool IsAnchored = true;

    internal bool keepMatrices = true;

    internal PointF currentPoint = default(PointF);

    internal AttributedText attributes;

    private static readonly AttributedText ActionKey1;

    private static readonly AttributedText ActionKey2;

    private static readonly AttributedText ActionKey3;

    private static readonly AttributedText ActionKey4;

    public static readonly AttributedText ActionKey5;

    public static readonly AttributedText ActionKey6;

    public static readonly AttributedText ActionKey7;

    public static readonly AttributedText ActionKey8;

    private static readonly AttributedText ActionKey9;

    private static readonly AttributedText ActionKey10;

    private static readonly AttributedText ActionKey11;

    public static readonly AttributedText ActionKey12;

    public static readonly AttributedText ActionKey13;

    public static readonly AttributedText ActionKey14;

    public static readonly AttributedText ActionKey15;

    private static readonly AttributedText ActionKey16;

    private static readonly AttributedText ActionKey17;

    /// <summary>
    /// Creates seventeen key objects and registers six of them in the two tables, using the current
    /// Count as the key, so primaryKeys ends with keys 0 to 5 and secondaryKeys with keys 0 and 1.
    /// Because Count grows with each Add, no key repeats and Hashtable.Add never sees a duplicate.
    /// </summary>
    static ShapeOutline()
    {
        primaryKeys = new Hashtable();
        secondaryKeys = new Hashtable();
        int num = 18;
        ActionKey1 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey2 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey3 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey4 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey5 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey6 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey7 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey8 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey9 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey10 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey11 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey12 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey13 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey14 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey15 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey16 = new AttributedText(PdfNamedAction.b("", num));
        ActionKey17 = new AttributedText(PdfNamedAction.b("", num));
        primaryKeys.Add(primaryKeys.Count, ActionKey4);
        primaryKeys.Add(primaryKeys.Count, ActionKey9);
        primaryKeys.Add(primaryKeys.Count, ActionKey10);
        secondaryKeys.Add(secondaryKeys.Count, ActionKey12);
        secondaryKeys.Add(secondaryKeys.Count, ActionKey15);
        primaryKeys.Add(primaryKeys.Count, ActionKey1);
        primaryKeys.Add(primaryKeys.Count, ActionKey2);
        primaryKeys.Add(primaryKeys.Count, ActionKey3);
    }

    public ShapeOutline(AttributedText A_0, int[] A_1, PointF A_2, PathSettings A_3)
    {
        int num = 13;
        attributes = A_0;
        anchor = A_2;
        indices = A_1;
        // Overrides the empty layout created by the field initializer, so GetPointCount returns 0
        // and GetOutlinePath returns an empty path until a layout is set.
        layout = null;
        if (attributes != null)
        {
            attributes.GetFirstChar();
        }
        // The cast to object makes this a reference comparison, so only the ActionKey17 instance
        // itself sets IsAnchored; an equal but separate text does not.
        IsAnchored = (A_0.GetAttribute(PdfNamedAction.b("", num)) == (object)ActionKey17);
        if (A_0.GetAttribute(PdfNamedAction.b("", num)) == null)
        {
            // Without the attribute, a holder around an empty GraphicsPath is made, so pathHolder
            // is not null once the constructor finishes.
            pathHolder = new PathHolder(new GraphicsPath());
            return;
        }
        pathHolder = (PathHolder)A_0.GetAttribute(PdfNamedAction.b("", num));
    }

    public virtual SegmentPathLayout GetLayout()
    {
        return layout;
    }

    public virtual PointF GetAnchor()
    {
        return anchor;
    }

    /// <summary>
    /// Does nothing when the new anchor equals the old one. Otherwise, once points have been laid
    /// out, every point moves by the same delta, including the trailing point at index Count. For
    /// example, moving the anchor from (10,5) to (12,8) adds (2,3) to every origin.
    /// </summary>
    public virtual void MoveAnchor(PointF A_0)
    {
        if (A_0.X != anchor.X || A_0.Y != anchor.Y)
        {
            if (pointsMoved || layoutReady)
            {
                float num = A_0.X - anchor.X;
                float num2 = A_0.Y - anchor.Y;
                int num3 = layout.Count();
                // Returns Count+1 points as interleaved x,y pairs, so point i sits at indices 2i
                // and 2i+1.
                float[] array = layout.CopyItemPoints(0, num3 + 1, null);
                PointF A_ = default(PointF);
                for (int i = 0; i <= num3; i++)
                {
                    A_.X = array[2 * i] + num;
                    A_.Y = array[2 * i + 1] + num2;
                    layout.SetItemOrigin(i, A_);
                }
            }
            anchor = A_0;
            rotationValid = false;
        }
    }

    /// <summary>
    /// The off-axis scale is forced to 1 before comparing. For example, with IsAnchored,
    /// SetScale(2, 3, true) stores scaleX=1 and scaleY=3. When nothing changes, it returns early
    /// and keeps the caches; otherwise the next EnsureLayout applies the new scale.
    /// </summary>
    public virtual void SetScale(float A_0, float A_1, bool A_2)
    {
        if (IsAnchored)
        {
            A_0 = 1f;
        }
        else
        {
            A_1 = 1f;
        }
        if (A_0 == scaleX)
        {
            if (A_1 == scaleY)
            {
                if (A_2 == keepMatrices)
                {
                    return;
                }
            }
        }
        layoutReady = false;
        flattenedCoords = null;
        rotationValid = false;
        scaleX = A_0;
        scaleY = A_1;
        keepMatrices = A_2;
    }

    public virtual GlyphMetrics2 GetSegment(int A_0)
    {
        if (layout != null)
        {
            return layout.GetItemSegment(A_0);
        }
        return new GlyphMetrics2();
    }

    public virtual RenderState GetRenderState()
    {
        return new RenderState();
    }

    /// <summary>
    /// Reports the item count; the point arrays used elsewhere hold one more point than this.
    /// </summary>
    public virtual int GetPointCount()
    {
        if (layout != null)
        {
            return layout.Count();
        }
        return 0;
    }

    /// <summary>
    /// Callers pass (j, j) to get how many entries of indices belong to item j.
    /// </summary>
    public virtual int GetIndexedValue(int A_0, int A_1)
    {
        if (layout != null)
        {
            return layout.MeasureTextLength(A_0, A_1);
        }
        return 0;
    }

    /// <summary>
    /// Reads an integer attribute, treats a missing one as 0, and tests bit 0. For example, 6 gives
    /// true and 7 gives false.
    /// </summary>
    internal bool IsFlagClear()
    {
        int num = 0;
        attributes.GetFirstChar();
        int num2 = 0;
        if (attributes.GetAttribute(PdfNamedAction.b("", num)) != null)
        {
            num2 = (int)attributes.GetAttribute(PdfNamedAction.b("", num));
        }
        return (num2 & 1) == 0;
    }

    /// <summary>
    /// Runs EnsureLayout first, so the returned origin already includes spacing and scale.
    /// </summary>
    public virtual PointF GetOrigin()
    {
        EnsureLayout();
        return origin;
    }

    public virtual GraphicsPath GetOutlinePath()
    {
        if (layout != null)
        {
            return layout.Bounds();
        }
        return new GraphicsPath();
    }

    /// <summary>
    /// Produces one coordinate per point (Count+1 values) along the working axis, each relative to
    /// point 0. For example, with IsAnchored false and X values 3, 7 and 12, the result is [0, 4,
    /// 9]. An empty result is cached as well when there is no layout.
    /// </summary>
    public virtual float[] GetFlattenedCoords()
    {
        if (flattenedCoords != null)
        {
            return flattenedCoords;
        }
        if (!layoutReady)
        {
            EnsureLayout();
        }
        flattenedCoords = new float[0];
        if (layout == null)
        {
            return flattenedCoords;
        }
        int num = layout.Count();
        float[] array = layout.CopyItemPoints(0, num + 1, null);
        flattenedCoords = new float[num + 1];
        int num2 = 0;
        // The offset 1 selects the Y component of each interleaved pair; 0 selects X.
        if (IsAnchored)
        {
            num2 = 1;
        }
        float num3 = array[num2];
        for (int i = 0; i < num + 1; i++)
        {
            flattenedCoords[i] = array[2 * i + num2] - num3;
        }
        return flattenedCoords;
    }

    public virtual GraphicsPath GetSegmentPath(int A_0)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        return graphicsPath;
    }

    public virtual RectangleF GetBounds2()
    {
        if (layout != null)
        {
            return layout.MeasureBounds(attributes);
        }
        return default(RectangleF);
    }

    public virtual float GetRotationAt(int A_0)
    {
        return GetRotation();
    }

    /// <summary>
    /// Swaps the bounds so that (5,2) behaves like (2,5). It returns null unless at least one item
    /// starts in range and yields a path.
    /// </summary>
    public virtual GraphicsPath BuildRangePath(int A_0, int A_1)
    {
        if (A_0 > A_1)
        {
            int num = A_0;
            A_0 = A_1;
            A_1 = num;
        }
        GraphicsPath graphicsPath = null;
        int num2 = GetPointCount();
        int num3 = 0;
        for (int num4 = 0; num4 < num2; num4++)
        {
            // num3 points at the first index entry of the current item and moves forward by each
            // item's entry count.
            int num5 = indices[num3];
            if (num5 >= A_0 && num5 <= A_1 && layout.IsItemStart(num4))
            {
                GraphicsPath graphicsPath2 = layout.GetItemPath(num4);
                if (graphicsPath2 != null && graphicsPath == null)
                {
                    graphicsPath = new GraphicsPath();
                }
            }
            num3 += GetIndexedValue(num4, num4);
            if (num3 >= indices.Length)
            {
                // Clamped to the last entry so that indices[num3] stays in range when the counts
                // add up to more than indices.Length.
                num3 = indices.Length - 1;
            }
        }
        return graphicsPath;
    }

    /// <summary>
    /// The comparison is strict on both sides: NearlyEqual(1, 1.000005f) is true, but a difference
    /// of exactly Tolerance gives false.
    /// </summary>
    public static bool NearlyEqual(float A_0, float A_1)
    {
        if (A_0 + Tolerance > A_1)
        {
            return A_0 - Tolerance < A_1;
        }
        return false;
    }

    /// <summary>
    /// Snaps the angle attribute to the nearest quarter turn after reducing it to 0–359. Boundaries
    /// go to the lower quarter: 45 gives 0, 46 gives 90, 135 gives 90, 225 gives 180, and 316 gives
    /// 0. For example, -100 becomes 260 and then 270. A missing attribute gives 0.
    /// </summary>
    internal virtual int GetRotation()
    {
        int num = 4;
        int num2 = 0;
        attributes.GetFirstChar();
        float num3 = 0f;
        if (attributes.GetAttribute(PdfNamedAction.b("", num)) != null)
        {
            num3 = (int)attributes.GetAttribute(PdfNamedAction.b("", num));
        }
        if (num3 != 0f)
        {
            num2 = (int)num3;
        }
        while (num2 < 0)
        {
            num2 += 360;
        }
        while (num2 >= 360)
        {
            num2 -= 360;
        }
        if (num2 <= 45 || num2 > 315)
        {
            return 0;
        }
        if (num2 <= 135)
        {
            return 90;
        }
        if (num2 <= 225)
        {
            return 180;
        }
        return 270;
    }

    public virtual bool ContainsIndex(int A_0)
    {
        for (int i = 0; i < indices.Length; i++)
        {
            if (A_0 == indices[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Merges the paths pairwise in rounds and halves the count each round; an odd last path is
    /// appended to the last merged one. For A_2=5, round one builds 0+1 and 2+3+4, round two joins
    /// them, and A_0 receives the result. Consumed slots in A_1 are set to null. When A_2 is 0,
    /// nothing is added.
    /// </summary>
    public static void CombinePaths(GraphicsPath A_0, GraphicsPath[] A_1, int A_2)
    {
        while (A_2 > 1)
        {
            int num = 0;
            for (int num2 = 1; num2 < A_2; num2 += 2)
            {
                A_1[num2 - 1].AddPath(A_1[num2], false);
                A_1[num++] = A_1[num2 - 1];
                A_1[num2] = null;
            }
            if ((A_2 & 1) == 1)
            {
                A_1[num - 1].AddPath(A_1[A_2 - 1], false);
            }
            A_2 /= 2;
        }
        if (A_2 == 1)
        {
            A_0.AddPath(A_1[0], false);
        }
    }

    /// <summary>
    /// Runs only while layoutReady is false. Spacing comes first, so the spacing offsets and the
    /// new origin are then scaled by ApplyScale. Matrices are scaled only when keepMatrices is
    /// false.
    /// </summary>
    internal virtual void EnsureLayout()
    {
        int num = 19;
        if (layoutReady)
        {
            return;
        }
        attributes.GetFirstChar();
        bool flag = false;
        if (attributes.GetAttribute(PdfNamedAction.b("", num)) != null)
        {
            flag = (bool)attributes.GetAttribute(PdfNamedAction.b("", num));
        }
        if (flag)
        {
            origin = this.ComputeEndPoint((float)attributes.GetAttribute(PdfNamedAction.b("", num)), (float)attributes.GetAttribute(PdfNamedAction.b("", num)), (float)attributes.GetAttribute(PdfNamedAction.b("", num)));
            pointsMoved = false;
        }
        this.ApplyScale(!keepMatrices);
        layoutReady = true;
        rotationValid = false;
    }

    /// <summary>
    /// A_0 and A_1 widen every step between points along the working axis; A_1 alone is used when
    /// A_0 is 0. A_2 is spread over runs of blank or near-zero-width segments. For example, with
    /// IsAnchored false, X values 0, 10 and 20, A_0=1 and A_1=0.5, the first pass gives 0, 11.5 and
    /// 23.
    /// </summary>
    internal virtual PointF ComputeEndPoint(float A_0, float A_1, float A_2)
    {
        bool flag = true;
        bool flag2 = false;
        bool flag3 = false;
        float num = 0f;
        float num2 = 0f;
        if (A_0 != 0f)
        {
            num = A_0;
            flag = false;
        }
        if (A_1 != 0f)
        {
            num2 = A_1;
            flag3 = true;
        }
        if (A_2 != 0f)
        {
            flag2 = true;
        }
        if (layout == null)
        {
            return default(PointF);
        }
        int num3 = layout.Count();
        float num4 = 0f;
        float num5 = 0f;
        PointF[] array = new PointF[num3 + 1];
        PointF pointF = layout.GetItemPoint(0);
        layout.GetItemId(0);
        float num6 = pointF.X;
        float num7 = pointF.Y;
        // Subtracts the old span, from point 0 to the last item, from origin; the new span is
        // added at the end. The result is origin plus the growth of the span plus A_0+A_1.
        PointF pointF2 = new PointF(origin.X - (layout.GetItemPoint(num3 - 1).X - num6), origin.Y - (layout.GetItemPoint(num3 - 1).Y - num7));
        try
        {
            // The first pass needs at least two items and a nonzero A_0 or A_1.
            if (num3 > 1 && (flag3 || !flag))
            {
                for (int i = 1; i <= num3; i++)
                {
                    PointF pointF3 = layout.GetItemPoint(i);
                    if (i != num3)
                    {
                        layout.GetItemId(i);
                    }
                    num4 = pointF3.X - pointF.X;
                    num5 = pointF3.Y - pointF.Y;
                    if (flag)
                    {
                        if (IsAnchored)
                        {
                            num5 += num2;
                        }
                        else
                        {
                            num4 += num2;
                        }
                    }
                    else if (IsAnchored)
                    {
                        num5 += num + num2;
                    }
                    else
                    {
                        num4 += num + num2;
                    }
                    num6 += num4;
                    num7 += num5;
                    array[i] = new PointF(num6, num7);
                    pointF = pointF3;
                }
                for (int j = 1; j <= num3; j++)
                {
                    layout.SetItemOrigin(j, array[j]);
                }
            }
            if (IsAnchored)
            {
                pointF2.Y = pointF2.Y + num + num2;
            }
            else
            {
                pointF2.X = pointF2.X + num + num2;
            }
            num4 = 0f;
            num5 = 0f;
            pointF = layout.GetItemPoint(0);
            num6 = pointF.X;
            num7 = pointF.Y;
            if (num3 > 1 && flag2)
            {
                int k = 1;
                while (k < num3)
                {
                    PointF pointF4 = layout.GetItemPoint(k);
                    bool flag4 = false;
                    int num8 = k;
                    int num9 = k;
                    GlyphMetrics2 segment = layout.GetItemSegment(k);
                    // Extends the run across consecutive blank or very narrow segments and stops
                    // at item Count-1. The first non-blank item, or that last item, is included in
                    // the run.
                    while (segment.GetBounds().Width < 0.01 || segment.IsBlank())
                    {
                        flag4 = true;
                        if (k == num3 - 1)
                        {
                            break;
                        }
                        k++;
                        num9++;
                        pointF4 = layout.GetItemPoint(k);
                        segment = layout.GetItemSegment(k);
                    }
                    if (flag4)
                    {
                        int num10 = num9 - num8;
                        // Splits the gap from the previous point to the end of the run into equal
                        // steps of run length num10+1, each of which also carries an equal share
                        // of A_2. For example, a run of 2 with a gap of 8 and A_2=4 gives steps of
                        // 6 each.
                        num4 = (pointF4.X - pointF.X) / (num10 + 1);
                        num5 = (pointF4.Y - pointF.Y) / (num10 + 1);
                        if (IsAnchored)
                        {
                            num5 += A_2 / (num10 + 1);
                        }
                        else
                        {
                            num4 += A_2 / (num10 + 1);
                        }
                        for (int m = num8; m <= num9; m++)
                        {
                            num6 += num4;
                            num7 += num5;
                            array[m] = new PointF(num6, num7);
                        }
                    }
                    else
                    {
                        num4 = pointF4.X - pointF.X;
                        num5 = pointF4.Y - pointF.Y;
                        num6 += num4;
                        num7 += num5;
                        array[k] = new PointF(num6, num7);
                    }
                    pointF = pointF4;
                    k++;
                }
                // The trailing point keeps its original distance from the point before it.
                PointF pointF5 = layout.GetItemPoint(num3);
                num6 += pointF5.X - pointF.X;
                num7 += pointF5.Y - pointF.Y;
                array[num3] = new PointF(num6, num7);
                for (int n = 1; n <= num3; n++)
                {
                    layout.SetItemOrigin(n, array[n]);
                }
            }
        }
        catch (Exception)
        {
        }
        // If either pass throws, the exception ends respacing and is ignored, and this computation
        // still runs on the origins as they stand.
        float width = layout.GetItemPoint(num3 - 1).X - layout.GetItemPoint(0).X;
        float height = layout.GetItemPoint(num3 - 1).Y - layout.GetItemPoint(0).Y;
        return new PointF(width + pointF2.X, height + pointF2.Y);
    }

    /// <summary>
    /// Scales each point's offset from point 0, so point 0 stays fixed. For example, with scaleY=2
    /// and first Y equal to 1, a point at Y=5 moves to 9. It returns before touching origin when
    /// both scales are 1.
    /// </summary>
    internal virtual void ApplyScale(bool A_0)
    {
        if (scaleX == 1f && scaleY == 1f)
        {
            return;
        }
        Matrix matrix = new Matrix();
        matrix.Scale(scaleX, scaleY);
        if (layout == null)
        {
            return;
        }
        int num = layout.Count();
        float[] array = layout.CopyItemPoints(0, num + 1, null);
        float x = array[0];
        float y = array[1];
        PointF A_ = default(PointF);
        for (int i = 0; i <= num; i++)
        {
            float num2 = array[2 * i] - x;
            float num3 = array[2 * i + 1] - y;
            A_.X = x + num2 * scaleX;
            A_.Y = y + num3 * scaleY;
            layout.SetItemOrigin(i, A_);
            // When A_0 is true, the scale is also applied to item matrices; the trailing point at
            // index Count has no item, so it is skipped.
            if (A_0 && i != num)
            {
                Matrix matrix2 = layout.GetItemMatrix(i);
                if (matrix2 == null)
                {
                    layout.SetItemMatrix(i, matrix);
                }
                else
                {
                    matrix2.Scale(scaleX, scaleY);
                    layout.SetItemMatrix(i, matrix2);
                }
            }
        }
        pointsMoved = false;
        // Origin is scaled about (0,0), not about point 0.
        origin = new PointF((float)(origin.X * scaleX), (float)(origin.Y * scaleY));
    }

    public virtual RectangleF GetPaddedBounds()
    {
        if (layout != null)
        {
            RectangleF result = layout.Bounds();
            RectangleF bounds = GetSegmentPath(1).GetBounds();
            // Inflate adds the width and height to both sides, so each dimension grows by twice
            // that amount.
            result.Inflate(bounds.Width, bounds.Height);
            return result;
        }
        return default(RectangleF);
    }

    /// <summary>
    /// While a path holder exists, returns the stored currentPoint; otherwise returns the laid-out
    /// origin.
    /// </summary>
    public virtual PointF GetCurrentPoint()
    {
        if (pathHolder != null)
        {
            return currentPoint;
        }
        return GetOrigin();
    }

    /// <summary>
    /// Walks indices forward and returns the first item that owns A_0, or -1 when A_0 is absent or
    /// the entries run out. For example, with counts 2, 1 and 3 and indices [4,5,6,7,8,9], the
    /// value 6 maps to item 1.
    /// </summary>
    public virtual int FindSegmentIndex(int A_0)
    {
        int num = GetPointCount();
        int i = 0;
        for (int j = 0; j < num; j++)
        {
            int num2 = GetIndexedValue(j, j);
            for (int k = 0; k < num2; k++)
            {
                int num3 = indices[i++];
                if (A_0 == num3)
                {
                    return j;
                }
                if (i >= indices.Length)
                {
                    return -1;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Walks both items and entries backward from the end, so the last occurrence decides the
    /// result. With the same counts and indices, the value 6 is reached after 9, 8 and 7, and again
    /// maps to item 1.
    /// </summary>
    public virtual int FindPreviousIndex(int A_0)
    {
        int num = GetPointCount();
        int num2 = indices.Length - 1;
        for (int num3 = num - 1; num3 >= 0; num3--)
        {
            int num4 = GetIndexedValue(num3, num3);
            for (int num5 = 0; num5 < num4; num5++)
            {
                int num6 = indices[num2--];
                if (A_0 == num6)
                {
                    return num3;
                }
                if (num2 < 0)
                {
                    return -1;
                }
            }
        }
        return -1;
    }
}
