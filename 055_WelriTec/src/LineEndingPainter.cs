/*
 * Builds the geometry for the two ends of a shape's paths and returns it as two ShapeElement
 * containers, or null when nothing needs drawing. CreateEndings takes the settings from the source
 * into ᜏ, creates the containers ᜑ and fyz, then hands each non-skipped path's first and last
 * element this painter with ᜐ set true and then false. The ᜀ overrides read ᜐ to pick which end
 * they handle. They pull that end point back toward its neighbour, work out the direction angle,
 * and call DrawEnding, which scales, rotates and places a small shape and adds it to ᜑ or fyz.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class LineEndingPainter : LineEndingBase
{
    /// <summary>
    /// Returns null for a null source; otherwise each call gets a fresh painter, because ᜏ, ᜑ, fyz
    /// and ᜐ hold per-call state in instance fields.
    /// </summary>
    internal static ShapeElement[] ᜁ(ShapeElement shape, LineEndingSource source)
    {
        if (source == null)
        {
            return null;
        }
        LineEndingPainter painter = new LineEndingPainter();
        return painter.CreateEndings(shape, source);
    }

    private ShapeElement[] CreateEndings(ShapeElement shape, LineEndingSource source)
    {
        // ᜏ must be set before anything else, since every later method and override reads it.
        ᜏ = source.ᜁ();
        // With a Round cap type and both end types None there is nothing to build, so null is
        // returned and no containers are created.
        if (ᜏ.ᜂ() == PsLineEndingCapType.Round && ᜏ.ᜃ().ᜃ() == PsLineEndType.None && ᜏ.ᜀ().ᜃ() == PsLineEndType.None)
        {
            return null;
        }
        ᜑ = new ShapeElement();
        ᜑ.ᜀ(shape.ᜀ().ᜌ());
        fyz = new ShapeElement(shape.ᜀ().ᜈ());
        CurveProfile profile = fyz.ᜀ();
        float lineWidth;
        // The value from ᜏ.ᜄ() is given a floor of 0.75: an input of 0.5 gives 0.75, while 2 stays
        // 2.
        if (ᜏ.ᜄ() <= 0.75f)
        {
            lineWidth = 0.75f;
        }
        else
        {
            lineWidth = ᜏ.ᜄ();
        }
        profile.ᜂ(lineWidth);
        fyz.ᜀ().ᜀ(System.Drawing.Drawing2D.DashStyle.Solid);
        fyz.ᜀ().ᜀ(System.Drawing.Drawing2D.LineJoin.Miter);
        fyz.ᜀ().ᜁ(System.Drawing.Drawing2D.LineCap.Round);
        fyz.ᜀ().ᜀ(System.Drawing.Drawing2D.LineCap.Round);
        // For each path, its first element is handled with ᜐ true and its last with ᜐ false. A
        // one-element path hands that same element over twice.
        for (int i = 0; i < ((ElementCollection)shape).ᜋ(); i++)
        {
            sprṸ path = (sprṸ)(object)((ElementCollection)shape).ᜀ(i);
            // Paths for which ᜁ() returns true, and empty paths, get no endings.
            if (path.ᜁ() || ((ElementCollection)path).ᜋ() == 0)
            {
                continue;
            }
            ᜐ = true;
            ((ElementCollection)path).ᜀ(0).ᜀ(this);
            ᜐ = false;
            ((ElementCollection)path).ᜀ(((ElementCollection)path).ᜋ() - 1).ᜀ(this);
        }
        // The order is fixed: ᜑ first, then fyz. Either container may end up with no paths.
        ShapeElement[] result = new ShapeElement[]
        {
            ᜑ,
            fyz
        };
        return result;
    }

    /// <summary>
    /// Handles one end of a point-list element: the end point is moved back toward its neighbour,
    /// and the ending is drawn at the original end point, which was read before the move.
    /// </summary>
    public override void ᜀ(BorderElement element)
    {
        PsLineEndType endType = this.GetEndType();
        PsLineEndSize widthSize = this.GetEndWidth();
        PsLineEndSize lengthSize = this.GetEndLength();
        float offset;
        // The pull-back distance depends on the end type. End types not listed here return with
        // nothing changed or drawn.
        switch (endType)
        {
            case PsLineEndType.Triangle:
            case PsLineEndType.Stealth:
                // ᜍ is indexed by the length size. For example, with ᜏ.ᜄ() = 2 and a size whose
                // int value is 1 (factor 1), the offset is 1.5 × 2 × 1 = 3.
                offset = 1.5f * ᜏ.ᜄ() * ᜍ[(int)lengthSize];
                break;
            case PsLineEndType.Diamond:
            case PsLineEndType.Oval:
                offset = 0f;
                break;
            // The offset is ᜏ.ᜄ() times the Height from ᜎ[width][length], then multiplied by 2.5
            // only for Large length with Small width, otherwise by 1.3. With ᜏ.ᜄ() = 2 and a
            // Height of 1, it is 2.6.
            case PsLineEndType.Arrow:
                {
                    SizeF scale = ᜎ[(int)widthSize][(int)lengthSize];
                    offset = ᜏ.ᜄ() * scale.Height;
                    if (lengthSize == PsLineEndSize.Large && widthSize == PsLineEndSize.Small)
                    {
                        offset *= 2.5f;
                    }
                    else
                    {
                        offset *= 1.3f;
                    }
                    break;
                }
            default:
                return;
        }
        int endIndex;
        int nextIndex;
        PsLineEndSize endWidth;
        PsLineEndSize endLength;
        // ᜐ true means the first point, with the point after it as neighbour, using ᜏ.ᜃ()
        // settings. False means the last point, with the point before it, using ᜏ.ᜀ() settings.
        // Both branches need at least two points.
        if (this.ᜐ)
        {
            endIndex = 0;
            nextIndex = 1;
            endWidth = ᜏ.ᜃ().ᜂ();
            endLength = ᜏ.ᜃ().ᜀ();
        }
        else
        {
            endIndex = element.ᜀ().Count - 1;
            nextIndex = endIndex - 1;
            endWidth = ᜏ.ᜀ().ᜂ();
            endLength = ᜏ.ᜀ().ᜀ();
        }
        PointF endPoint = (PointF)element.ᜀ()[endIndex];
        PointF nextPoint = (PointF)element.ᜀ()[nextIndex];
        if (offset > 0f)
        {
            element.ᜀ()[endIndex] = OffsetPoint(endPoint, nextPoint, offset);
        }
        // The angle is measured from the negative Y axis and becomes 360 minus the value when X is
        // negative. For example, direction (0,-5) gives cos 1, so the angle is 0. Direction (-3,0)
        // gives acos(0), and the converted value is then reflected.
        PointF direction = new PointF(endPoint.X - nextPoint.X, endPoint.Y - nextPoint.Y);
        float angle = 0f;
        // A zero direction, from coincident points, keeps angle 0 and avoids dividing by a zero
        // length.
        if (direction.X != 0f || direction.Y != 0f)
        {
            float negY = -direction.Y;
            float cos = negY / (float)Math.Sqrt((double)(direction.X * direction.X + direction.Y * direction.Y));
            angle = (float)AngleConverter.ᜃ(Math.Acos((double)cos));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }
        this.DrawEnding(endPoint, angle, endWidth, endLength);
    }

    /// <summary>
    /// This is the curve counterpart of the override above. The end point and its neighbouring
    /// control point come from the command's segment, and every arrow-style end type is pulled back
    /// by the plain ᜏ.ᜄ() value.
    /// </summary>
    public override void ᜀ(CubicBezierCommand command)
    {
        float offset;
        switch (this.GetEndType())
        {
            case PsLineEndType.Triangle:
            case PsLineEndType.Stealth:
            case PsLineEndType.Arrow:
                offset = ᜏ.ᜄ();
                break;
            case PsLineEndType.Diamond:
            case PsLineEndType.Oval:
                offset = 0f;
                break;
            default:
                return;
        }
        PointF endPoint;
        PointF controlPoint;
        PsLineEndSize endWidth;
        PsLineEndSize endLength;
        if (this.ᜐ)
        {
            endPoint = command.ᜀ().ᜂ();
            controlPoint = command.ᜀ().ᜄ();
            // The segment is rebuilt with the offset point and three points copied from the
            // current segment, then put back into the command. endPoint still holds the unmoved
            // position used for drawing.
            if (offset > 0f)
            {
                BezierSegment2 segment = default(BezierSegment2);
                segment.ᜁ(OffsetPoint(endPoint, controlPoint, offset));
                segment.ᜃ(command.ᜀ().ᜄ());
                segment.ᜂ(command.ᜀ().ᜃ());
                segment.ᜀ(command.ᜀ().ᜀ());
                command.ᜀ(segment);
            }
            endWidth = ᜏ.ᜃ().ᜂ();
            endLength = ᜏ.ᜃ().ᜀ();
        }
        else
        {
            endPoint = command.ᜀ().ᜀ();
            controlPoint = command.ᜀ().ᜃ();
            if (offset > 0f)
            {
                BezierSegment2 segment = default(BezierSegment2);
                segment.ᜀ(OffsetPoint(endPoint, controlPoint, offset));
                segment.ᜃ(command.ᜀ().ᜄ());
                segment.ᜂ(command.ᜀ().ᜃ());
                segment.ᜁ(command.ᜀ().ᜂ());
                command.ᜀ(segment);
            }
            endWidth = ᜏ.ᜀ().ᜂ();
            endLength = ᜏ.ᜀ().ᜀ();
        }
        PointF direction = new PointF(endPoint.X - controlPoint.X, endPoint.Y - controlPoint.Y);
        float angle = 0f;
        if (direction.X != 0f || direction.Y != 0f)
        {
            float negY = -direction.Y;
            float cos = negY / (float)Math.Sqrt((double)(direction.X * direction.X + direction.Y * direction.Y));
            angle = (float)AngleConverter.ᜃ(Math.Acos((double)cos));
            if (direction.X < 0f)
            {
                angle = 360f - angle;
            }
        }
        this.DrawEnding(endPoint, angle, endWidth, endLength);
    }

    /// <summary>
    /// Moves start toward target by distance. Start (0,0), target (3,4) and distance 2 give length
    /// 5, factor 0.4 and the point (1.2,1.6). When the two points coincide, the factor stays 0 and
    /// start is returned.
    /// </summary>
    private static PointF OffsetPoint(PointF start, PointF target, float distance)
    {
        float num = target.X - start.X;
        float num2 = target.Y - start.Y;
        double length = Math.Sqrt(LineEndingPainter.Square((double)num) + LineEndingPainter.Square((double)num2));
        double factor = 0.0;
        if (length != 0.0)
        {
            factor = (double)distance / length;
        }
        return new PointF((float)((double)start.X + (double)num * factor), (float)((double)start.Y + (double)num2 * factor));
    }

    /// <summary>
    /// Builds one ending shape from the end type's template, transforms it to the given location
    /// and angle, and adds it as a new path to ᜑ or fyz.
    /// </summary>
    private void DrawEnding(PointF location, float angle, PsLineEndSize widthSize, PsLineEndSize lengthSize)
    {
        PsLineEndType endType = this.GetEndType();
        sprṸ path = new sprṸ();
        ArrayList elements = new ArrayList();
        float lineWidth;
        // Gives a floor of 2 here, a different floor from the one in CreateEndings. For example,
        // with ᜏ.ᜄ() = 1 and factor 1 for both sizes, the shape is scaled 2 × 2.
        if (ᜏ.ᜄ() <= 2f)
        {
            lineWidth = 2f;
        }
        else
        {
            lineWidth = ᜏ.ᜄ();
        }
        // Arrow is the only case that passes false here.
        path.ᜀ(true);
        float scaleX = ᜍ[(int)widthSize];
        float scaleY = ᜍ[(int)lengthSize];
        switch (endType)
        {
            case PsLineEndType.None:
                break;
            case PsLineEndType.Triangle:
                elements.Add(new BorderElement(ᜉ));
                break;
            case PsLineEndType.Stealth:
                elements.Add(new BorderElement(ᜊ));
                break;
            case PsLineEndType.Diamond:
                elements.Add(new BorderElement(ᜌ));
                break;
            case PsLineEndType.Oval:
                {
                    ArcGeometry arc = new ArcGeometry();
                    arc.ᜀ(new PointF(-1.5f, -1.5f));
                    arc.ᜀ(new SizeF(3f, 3f));
                    arc.ᜃ(0.0);
                    arc.ᜂ(360.0);
                    BezierSegment2[] segments = arc.ᜃ();
                    for (int i = 0; i < segments.Length; i++)
                    {
                        CubicBezierCommand command = new CubicBezierCommand();
                        command.ᜀ(segments[i]);
                        elements.Add(command);
                    }
                    break;
                }
            // Arrow takes its scale from ᜎ instead of ᜍ and its multiplier from fyz's profile
            // instead of the floored value above.
            case PsLineEndType.Arrow:
                {
                    BorderElement arrow = new BorderElement(ᜋ);
                    elements.Add(arrow);
                    path.ᜀ(false);
                    lineWidth = fyz.ᜀ().ᜀ();
                    SizeF size = ᜎ[(int)widthSize][(int)lengthSize];
                    scaleX = size.Width;
                    scaleY = size.Height;
                    break;
                }
        }
        // An end type of None adds nothing, so no path is added to either container.
        if (elements.Count == 0)
        {
            return;
        }
        scaleX *= lineWidth;
        scaleY *= lineWidth;
        // The scale is prepended and the rest appended, so a template point is scaled first, then
        // shifted along Y by GetOffset, rotated by the angle, and moved to location.
        TransformMatrix matrix = new TransformMatrix();
        matrix.ᜁ(scaleX, scaleY, MatrixOrder.Prepend);
        matrix.ᜀ(0f, this.GetOffset(endType, widthSize, lengthSize), MatrixOrder.Append);
        matrix.ᜀ(angle, MatrixOrder.Append);
        matrix.ᜀ(location.X, location.Y, MatrixOrder.Append);
        for (int i = 0; i < elements.Count; i++)
        {
            sprứ item = (sprứ)elements[i];
            item.ᜀ(matrix);
            ((ElementCollection)path).ᜁ((IGraphicsNode)(object)item);
        }
        // Routing depends on path.ᜁ(): true sends the path into ᜑ, otherwise it goes into fyz.
        if (path.ᜁ())
        {
            ((ElementCollection)ᜑ).ᜁ((IGraphicsNode)path);
            return;
        }
        ((ElementCollection)fyz).ᜁ((IGraphicsNode)path);
    }

    /// <summary>
    /// Only Arrow gets a Y shift: fyz's profile value times 2.5 for Small width with Large length,
    /// otherwise times 1. The other overrides use 1.3 for that case, so the two multipliers differ.
    /// </summary>
    private float GetOffset(PsLineEndType endType, PsLineEndSize widthSize, PsLineEndSize lengthSize)
    {
        if (endType != PsLineEndType.Arrow)
        {
            return 0f;
        }
        if (widthSize == PsLineEndSize.Small && lengthSize == PsLineEndSize.Large)
        {
            return fyz.ᜀ().ᜀ() * 2.5f;
        }
        return fyz.ᜀ().ᜀ();
    }

    /// <summary>
    /// These three helpers follow the same ᜐ rule as the overrides: false reads the ᜏ.ᜀ() settings
    /// and true reads the ᜏ.ᜃ() settings.
    /// </summary>
    private PsLineEndType GetEndType()
    {
        if (!this.ᜐ)
        {
            return ᜏ.ᜀ().ᜃ();
        }
        return ᜏ.ᜃ().ᜃ();
    }

    private PsLineEndSize GetEndLength()
    {
        if (!this.ᜐ)
        {
            return ᜏ.ᜀ().ᜀ();
        }
        return ᜏ.ᜃ().ᜀ();
    }

    private PsLineEndSize GetEndWidth()
    {
        if (!this.ᜐ)
        {
            return ᜏ.ᜀ().ᜂ();
        }
        return ᜏ.ᜃ().ᜂ();
    }

    private static double Square(double value)
    {
        return value * value;
    }

    static LineEndingPainter()
    {
        ᜉ = new float[]
        {
            -1.5f,
            3f,
            0f,
            0f,
            1.5f,
            3f
        };
        ᜊ = new float[]
        {
            -1.5f,
            3f,
            0f,
            0f,
            1.5f,
            3f,
            0f,
            ᜄ
        };
        ᜋ = new float[]
        {
            -1.75f,
            3f,
            0f,
            0f,
            1.75f,
            3f
        };
        ᜌ = new float[]
        {
            0f,
            -1.5f,
            1.5f,
            0f,
            0f,
            1.5f,
            -1.5f,
            0f
        };
        // ᜍ has three factors indexed by the int value of a size, so every size value must fall
        // within 0 to 2.
        ᜍ = new float[]
        {
            0.65f,
            1f,
            1.68f
        };
        // ᜎ is indexed [width][length]. Width is the same across each row (0.7, 1, 1.42), and
        // Height is the same down each column (0.65, 1, 1.5).
        ᜎ = new SizeF[][]
        {
            new SizeF[]
            {
                new SizeF(0.7f, 0.65f),
                new SizeF(0.7f, 1f),
                new SizeF(0.7f, 1.5f)
            },
            new SizeF[]
            {
                new SizeF(1f, 0.65f),
                new SizeF(1f, 1f),
                new SizeF(1f, 1.5f)
            },
            new SizeF[]
            {
                new SizeF(1.42f, 0.65f),
                new SizeF(1.42f, 1f),
                new SizeF(1.42f, 1.5f)
            }
        };
    }
}
