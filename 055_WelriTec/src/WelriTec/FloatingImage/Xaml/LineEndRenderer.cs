/*
 * Builds line-end shapes (triangles, stealth heads, diamonds, ovals and arrows) for the paths of a
 * group and returns them as two new groups. Create makes a fresh renderer for each call. Build
 * stores ᜏ from the source, prepares the output groups ᜑ and ixe, then passes the renderer to the
 * first and last segment of each eligible path, with ᜐ set true and then false. The polyline and
 * curve overrides read ᜐ to choose the end and its settings, pull that endpoint inward, work out
 * the angle and call DrawLineEnd. DrawLineEnd adds the placed shape to ᜑ or ixe according to the
 * path's flag.
 */
namespace WelriTec.FloatingImage.Xaml
{
	internal partial class LineEndRenderer : __n026a81b87bedbbbd4aafbe9c
	{
		/// <summary>
		/// A null source gives null without creating a renderer. Otherwise a new instance is used,
		/// because Build overwrites the fields ᜏ, ᜐ, ᜑ and ixe.
		/// </summary>
		internal static sprᤘ[] Create(sprᤘ group, __ndf9c5f253ebabc29df565b46 source)
        {
            if (source == null)
            {
                return null;
            }
            LineEndRenderer renderer = new LineEndRenderer();
            return renderer.Build(group, source);
        }

		/// <summary>
		/// Returns null when there is nothing to draw, otherwise a two-element array holding ᜑ and
		/// then ixe.
		/// </summary>
		private sprᤘ[] Build(sprᤘ group, __ndf9c5f253ebabc29df565b46 source)
        {
            ᜏ = source.ᜁ();
            // A Round cap with end type None at both ends needs no shapes, so no groups are made.
            if (ᜏ.ᜂ() == LanvoDex.General.Paper.Drawing.PsLineEndingCapType.Round
                && ᜏ.ᜃ().ᜃ() == LanvoDex.General.Paper.Drawing.PsLineEndType.None
                && ᜏ.ᜀ().ᜃ() == LanvoDex.General.Paper.Drawing.PsLineEndType.None)
            {
                return null;
            }
            ᜑ = new sprᤘ();
            // ᜑ takes group.ᜀ().ᜌ(), while ixe is built from group.ᜀ().ᜈ() and then gets its own
            // pen settings below.
            ᜑ.ᜀ(group.ᜀ().ᜌ());
            ixe = new sprᤘ(group.ᜀ().ᜈ());
            sprᤛ pen = ixe.ᜀ();
            // The pen width never drops below 0.75: a value of 0.5 becomes 0.75 and a value of 2
            // stays 2.
            float penWidth = (ᜏ.ᜄ() > 0.75f) ? ᜏ.ᜄ() : 0.75f;
            pen.ᜂ(penWidth);
            ixe.ᜀ().ᜀ(System.Drawing.Drawing2D.DashStyle.Solid);
            ixe.ᜀ().ᜀ(System.Drawing.Drawing2D.LineJoin.Miter);
            // Round caps at both ends and a miter join on a solid pen are what the arrow paths
            // routed to ixe are drawn with.
            ixe.ᜀ().ᜁ(System.Drawing.Drawing2D.LineCap.Round);
            ixe.ᜀ().ᜀ(System.Drawing.Drawing2D.LineCap.Round);
            int index = 0;
            while (index < ((sprᝤ)group).ᜋ())
            {
                sprề path = (sprề)((sprᝤ)group).ᜀ(index);
                // Paths whose ᜁ() flag is set, and paths with no segments, are skipped.
                if (!path.ᜁ() && ((sprᝤ)path).ᜋ() != 0)
                {
                    // ᜐ must be set before each visit, since the overrides and the Get* helpers
                    // read it to choose ᜏ.ᜃ() or ᜏ.ᜀ(). A path with a single segment is visited
                    // twice, once for each end.
                    ᜐ = true;
                    ((sprᝤ)path).ᜀ(0).ᜀ(this);
                    ᜐ = false;
                    ((sprᝤ)path).ᜀ(((sprᝤ)path).ᜋ() - 1).ᜀ(this);
                }
                index++;
            }
            return new sprᤘ[2]
            {
                ᜑ,
                ixe
            };
        }

		/// <summary>
		/// For a polyline, the endpoint is pulled back toward its neighbour by an amount that
		/// depends on the end type. A shape is then drawn at the original endpoint, aimed along the
		/// last stretch of the line.
		/// </summary>
		public override void ᜀ(sprᨁ polyline)
        {
            LanvoDex.General.Paper.Drawing.PsLineEndType endType = GetEndType();
            LanvoDex.General.Paper.Drawing.PsLineEndSize endWidth = GetEndWidth();
            LanvoDex.General.Paper.Drawing.PsLineEndSize endLength = GetEndLength();
            float shift;
            switch (endType)
            {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Triangle:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Stealth:
                // For example, if ᜏ.ᜄ() is 2 and ᜍ gives 1 for this length, the shift is 1.5 × 2 ×
                // 1 = 3.
                shift = 1.5f * ᜏ.ᜄ() * ᜍ[(int)endLength];
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Oval:
                shift = 0f;
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Arrow:
            {
                // The ᜎ row is chosen by width and the column by length. With a height of 1 and
                // ᜏ.ᜄ() equal to 2, the shift is 2 × 1 × 1.3 = 2.6.
                System.Drawing.SizeF sizeF = ᜎ[(int)endWidth][(int)endLength];
                shift = ᜏ.ᜄ() * sizeF.Height;
                if (endLength == LanvoDex.General.Paper.Drawing.PsLineEndSize.Large && endWidth == LanvoDex.General.Paper.Drawing.PsLineEndSize.Small)
                {
                    shift *= 2.5f;
                }
                else
                {
                    shift *= 1.3f;
                }
                break;
            }
            default:
                // Any other end type, such as None, draws nothing and leaves the polyline
                // unchanged.
                return;
            }
            int pointIndex;
            int neighbourIndex;
            LanvoDex.General.Paper.Drawing.PsLineEndSize widthSize;
            LanvoDex.General.Paper.Drawing.PsLineEndSize lengthSize;
            if (ᜐ)
            {
                pointIndex = 0;
                neighbourIndex = 1;
                widthSize = ᜏ.ᜃ().ᜂ();
                lengthSize = ᜏ.ᜃ().ᜀ();
            }
            else
            {
                // At the end, the last point and the one before it are used, mirroring points 0
                // and 1 at the start.
                pointIndex = polyline.ᜀ().Count - 1;
                neighbourIndex = pointIndex - 1;
                widthSize = ᜏ.ᜀ().ᜂ();
                lengthSize = ᜏ.ᜀ().ᜀ();
            }
            // Both points are read before the endpoint is moved, so the angle and the shape
            // position use the original tip, while the line itself is shortened.
            System.Drawing.PointF pointF = (System.Drawing.PointF)polyline.ᜀ()[pointIndex];
            System.Drawing.PointF pointF2 = (System.Drawing.PointF)polyline.ᜀ()[neighbourIndex];
            if (shift > 0f)
            {
                polyline.ᜀ()[pointIndex] = MovePoint(pointF, pointF2, shift);
            }
            // The direction runs from the neighbour to the tip. The arccosine of -Y over the
            // length measures it against the negative Y axis, and negative X mirrors it to 360
            // minus that value. For example, a direction of (0, -5) gives a cosine of 1 and an
            // angle of 0. A zero-length direction keeps the angle at 0.
            System.Drawing.PointF direction = new System.Drawing.PointF(pointF.X - pointF2.X, pointF.Y - pointF2.Y);
            float angle = 0f;
            if (direction.X != 0f || direction.Y != 0f)
            {
                float cosine = -direction.Y / (float)System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
                angle = (float)sprᝏ.ᜃ(System.Math.Acos(cosine));
                if (direction.X < 0f)
                {
                    angle = 360f - angle;
                }
            }
            DrawLineEnd(pointF, angle, widthSize, lengthSize);
        }

		/// <summary>
		/// This is the curve counterpart of the polyline override. Triangle, Stealth and Arrow all
		/// shift by ᜏ.ᜄ() alone, with no size table.
		/// </summary>
		public override void ᜀ(sprᣳ curve)
        {
            LanvoDex.General.Paper.Drawing.PsLineEndType endType = GetEndType();
            float shift;
            switch (endType)
            {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Triangle:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Stealth:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Arrow:
                shift = ᜏ.ᜄ();
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Oval:
                shift = 0f;
                break;
            default:
                return;
            }
            System.Drawing.PointF point;
            System.Drawing.PointF next;
            LanvoDex.General.Paper.Drawing.PsLineEndSize widthSize;
            LanvoDex.General.Paper.Drawing.PsLineEndSize lengthSize;
            if (ᜐ)
            {
                // At the start, the endpoint is read with ᜂ() and its adjacent point with ᜄ().
                point = curve.ᜀ().ᜂ();
                next = curve.ᜀ().ᜄ();
                if (shift > 0f)
                {
                    // A new segment is filled with the moved endpoint and the other three points
                    // copied, then written back through curve.ᜀ(segment). Only the endpoint
                    // changes.
                    __n0501fd0dd6e1ed7cb37fde1b segment = default(__n0501fd0dd6e1ed7cb37fde1b);
                    segment.ᜁ(MovePoint(point, next, shift));
                    segment.ᜃ(curve.ᜀ().ᜄ());
                    segment.ᜂ(curve.ᜀ().ᜃ());
                    segment.ᜀ(curve.ᜀ().ᜀ());
                    curve.ᜀ(segment);
                }
                widthSize = ᜏ.ᜃ().ᜂ();
                lengthSize = ᜏ.ᜃ().ᜀ();
            }
            else
            {
                // At the end, the endpoint is read with ᜀ() and its adjacent point with ᜃ(). Only
                // the ᜀ point is replaced below.
                point = curve.ᜀ().ᜀ();
                next = curve.ᜀ().ᜃ();
                if (shift > 0f)
                {
                    __n0501fd0dd6e1ed7cb37fde1b segment = default(__n0501fd0dd6e1ed7cb37fde1b);
                    segment.ᜀ(MovePoint(point, next, shift));
                    segment.ᜃ(curve.ᜀ().ᜄ());
                    segment.ᜂ(curve.ᜀ().ᜃ());
                    segment.ᜁ(curve.ᜀ().ᜂ());
                    curve.ᜀ(segment);
                }
                widthSize = ᜏ.ᜀ().ᜂ();
                lengthSize = ᜏ.ᜀ().ᜀ();
            }
            // The angle is worked out as in the polyline override, using the original endpoint and
            // its adjacent point.
            System.Drawing.PointF direction = new System.Drawing.PointF(point.X - next.X, point.Y - next.Y);
            float angle = 0f;
            if (direction.X != 0f || direction.Y != 0f)
            {
                float cosine = -direction.Y / (float)System.Math.Sqrt(direction.X * direction.X + direction.Y * direction.Y);
                angle = (float)sprᝏ.ᜃ(System.Math.Acos(cosine));
                if (direction.X < 0f)
                {
                    angle = 360f - angle;
                }
            }
            DrawLineEnd(point, angle, widthSize, lengthSize);
        }

		/// <summary>
		/// Moves a point the given distance along the line toward another point. For example, from
		/// (0,0) toward (3,4) with distance 2.5, the length is 5 and the ratio 0.5, giving (1.5,
		/// 2). Coinciding points give a ratio of 0 and return the first point.
		/// </summary>
		private static System.Drawing.PointF MovePoint(System.Drawing.PointF from, System.Drawing.PointF to, float distance)
        {
            double num = to.X - from.X;
            double num2 = to.Y - from.Y;
            double num3 = System.Math.Sqrt(Square(num) + Square(num2));
            double num4 = 0.0;
            if (num3 != 0.0)
            {
                num4 = (double)distance / num3;
            }
            return new System.Drawing.PointF((float)((double)from.X + num * num4), (float)((double)from.Y + num2 * num4));
        }

		private void DrawLineEnd(System.Drawing.PointF position, float angle, LanvoDex.General.Paper.Drawing.PsLineEndSize widthSize, LanvoDex.General.Paper.Drawing.PsLineEndSize lengthSize)
        {
            LanvoDex.General.Paper.Drawing.PsLineEndType psLineEndType = GetEndType();
            sprề path = new sprề();
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            // The scale is ᜏ.ᜄ() when that exceeds 2, and 2 otherwise. For example, 1 gives 2 and
            // 3 gives 3.
            float scale = 2f;
            if (ᜏ.ᜄ() > 2.0)
            {
                scale = ᜏ.ᜄ();
            }
            // The path flag defaults to true, and only the Arrow case clears it. The flag decides
            // which output group receives the path.
            path.ᜀ(true);
            float width = ᜍ[(int)widthSize];
            float height = ᜍ[(int)lengthSize];
            switch (psLineEndType)
            {
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Triangle:
                arrayList.Add(new sprᨁ(ᜉ));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Stealth:
                arrayList.Add(new sprᨁ(ᜊ));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Diamond:
                arrayList.Add(new sprᨁ(ᜌ));
                break;
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Oval:
            {
                // The oval is a 3 by 3 ellipse centred on the origin, covering 0 to 360. Its
                // segments are each wrapped in their own curve.
                sprᲴ ellipse = new sprᲴ();
                ellipse.ᜀ(new System.Drawing.PointF(-1.5f, -1.5f));
                ellipse.ᜀ(new System.Drawing.SizeF(3f, 3f));
                ellipse.ᜃ(0.0);
                ellipse.ᜂ(360.0);
                __n0501fd0dd6e1ed7cb37fde1b[] segments = ellipse.ᜃ();
                int num2 = 0;
                while (num2 < segments.Length)
                {
                    sprᣳ sprᣳ = new sprᣳ();
                    sprᣳ.ᜀ(segments[num2]);
                    arrayList.Add(sprᣳ);
                    num2++;
                }
                break;
            }
            case LanvoDex.General.Paper.Drawing.PsLineEndType.Arrow:
            {
                arrayList.Add(new sprᨁ(ᜋ));
                // An arrow is an open path. It is scaled by ixe.ᜀ().ᜀ(), and its width and height
                // come from the ᜎ table instead of ᜍ.
                path.ᜀ(false);
                scale = ixe.ᜀ().ᜀ();
                System.Drawing.SizeF sizeF = ᜎ[(int)widthSize][(int)lengthSize];
                width = sizeF.Width;
                height = sizeF.Height;
                break;
            }
            }
            // An end type without a case adds no figure, so nothing is added to either group.
            if (arrayList.Count == 0)
            {
                return;
            }
            // For example, a triangle with ᜍ factors of 1 and a scale of 2 turns the base points
            // (-1.5, 3) and (1.5, 3) into (-3, 6) and (3, 6), with the tip left at the origin.
            width *= scale;
            height *= scale;
            // The transforms are applied in order: scale the unit shape, shift it along Y by
            // GetOffset, rotate by the angle, then move it to the tip position.
            spr᮪ matrix = new spr᮪();
            matrix.ᜁ(width, height, System.Drawing.Drawing2D.MatrixOrder.Prepend);
            matrix.ᜀ(0f, GetOffset(psLineEndType, widthSize, lengthSize), System.Drawing.Drawing2D.MatrixOrder.Append);
            matrix.ᜀ(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
            matrix.ᜀ(position.X, position.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
            int num3 = 0;
            while (num3 < arrayList.Count)
            {
                sprἯ figure = (sprἯ)arrayList[num3];
                figure.ᜀ(matrix);
                ((sprᝤ)path).ᜁ((__n4fa022bb07619c7cc26034ee)figure);
                num3++;
            }
            // Closed shapes go to ᜑ, and arrows go to ixe, whose pen Build configured.
            if (path.ᜁ())
            {
                ((sprᝤ)ᜑ).ᜁ(path);
            }
            else
            {
                ((sprᝤ)ixe).ᜁ(path);
            }
        }

		/// <summary>
		/// Only arrows are offset. The Small width with Large length combination is offset 2.5
		/// times further, matching the larger shift the polyline override uses for that case.
		/// </summary>
		private float GetOffset(LanvoDex.General.Paper.Drawing.PsLineEndType endType, LanvoDex.General.Paper.Drawing.PsLineEndSize widthSize, LanvoDex.General.Paper.Drawing.PsLineEndSize lengthSize)
        {
            if (endType != LanvoDex.General.Paper.Drawing.PsLineEndType.Arrow)
            {
                return 0f;
            }
            if (widthSize == LanvoDex.General.Paper.Drawing.PsLineEndSize.Small && lengthSize == LanvoDex.General.Paper.Drawing.PsLineEndSize.Large)
            {
                return ixe.ᜀ().ᜀ() * 2.5f;
            }
            return ixe.ᜀ().ᜀ();
        }

		/// <summary>
		/// This and the next two helpers read ᜏ.ᜃ() while ᜐ is true and ᜏ.ᜀ() otherwise, so they
		/// give the settings of whichever end is being visited.
		/// </summary>
		private LanvoDex.General.Paper.Drawing.PsLineEndType GetEndType()
        {
            if (!ᜐ)
            {
                return ᜏ.ᜀ().ᜃ();
            }
            return ᜏ.ᜃ().ᜃ();
        }

		private LanvoDex.General.Paper.Drawing.PsLineEndSize GetEndLength()
        {
            if (!ᜐ)
            {
                return ᜏ.ᜀ().ᜀ();
            }
            return ᜏ.ᜃ().ᜀ();
        }

		private LanvoDex.General.Paper.Drawing.PsLineEndSize GetEndWidth()
        {
            if (!ᜐ)
            {
                return ᜏ.ᜀ().ᜂ();
            }
            return ᜏ.ᜃ().ᜂ();
        }

		private static double Square(double value)
        {
            return value * value;
        }

		static LineEndRenderer()
        {
            // Each shape table holds x, y pairs in unit space with the tip at (0, 0) and the body
            // along positive Y. Triangle, arrow and stealth share this layout, and the diamond is
            // centred on the origin.
            ᜉ = new float[6]
            {
                -1.5f,
                3f,
                0f,
                0f,
                1.5f,
                3f
            };
            ᜊ = new float[8]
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
            ᜋ = new float[6]
            {
                -1.75f,
                3f,
                0f,
                0f,
                1.75f,
                3f
            };
            ᜌ = new float[8]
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
            // ᜍ holds the factors 0.65, 1 and 1.68, indexed by size. ᜎ rows hold widths of 0.7, 1
            // and 1.42, and its columns hold heights of 0.65, 1 and 1.5.
            ᜍ = new float[3]
            {
                0.65f,
                1f,
                1.68f
            };
            ᜎ = new System.Drawing.SizeF[3][]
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
	}
}
