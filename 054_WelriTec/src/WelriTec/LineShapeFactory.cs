/*
 * Builds freeform line shapes: plain stroked lines, one or two parallel zigzag waves, and a denser
 * zigzag band, each measured along a single axis. The wave, bracket and band builders take a
 * signed length along the chosen axis and fill a flat x,y float array of vertices inside a figure.
 * They add that figure to a shape whose stroke carries only the style, then add a rectangle around
 * the run. In those builders the width sets vertex spacing, amplitude and rectangle thickness, not
 * stroke width.
 */
using System.Drawing;

namespace WelriTec
{
	internal class LineShapeFactory
    {
        /// <summary>
        /// Of these builders, only this path puts the width into the stroke itself.
        /// </summary>
        internal static FreeformShape CreateLine(PointF start, PointF end, float width, LineStyle style)
        {
            return LineShapeFactory.CreateStyledLine(start, end, new StrokeFormat(style, width));
        }

        internal static FreeformShape CreateStyledLine(PointF start, PointF end, StrokeFormat stroke)
        {
            FreeformShape shape = FreeformShape.FromLine(start, end);
            shape.ApplyStroke(stroke);
            return shape;
        }

        /// <summary>
        /// Vertices sit at start.Y ± width/2 (or start.X for vertical runs), and the rectangle is
        /// width + 1.5 thick and centred on start, so it reaches 0.75 past the zigzag peaks on each
        /// side.
        /// </summary>
        internal static FreeformShape CreateWave(PointF start, PointF end, float width, LineStyle style, bool horizontal)
        {
            FreeformShape shape = new FreeformShape(new StrokeFormat(style));
            float length = LineShapeFactory.GetLength(start, end, horizontal);
            ((IPathContainer)shape).Add(LineShapeFactory.CreateZigzagFigure(start, length, width, horizontal));
            LineShapeFactory.AddBoundingRectangle(shape, start, length, width + 1.5f, horizontal);
            return shape;
        }

        internal static FreeformShape CreateBracket(PointF start, PointF end, float width, LineStyle style, bool horizontal)
        {
            PointF first;
            PointF second;
            FreeformShape shape = new FreeformShape(new StrokeFormat(style));
            float length = LineShapeFactory.GetLength(start, end, horizontal);
            // Two half-size zigzags, each with amplitude width/4, are shifted width/4 to either
            // side of the axis, so together they fill the same band from -width/2 to +width/2 as a
            // single wave.
            if (!horizontal)
            {
                first = new PointF(start.X - width * 0.25f, start.Y);
                second = new PointF(start.X + width * 0.25f, start.Y);
            }
            else
            {
                first = new PointF(start.X, start.Y - width * 0.25f);
                second = new PointF(start.X, start.Y + width * 0.25f);
            }
            ((IPathContainer)shape).Add(LineShapeFactory.CreateZigzagFigure(first, length, width * 0.5f, horizontal));
            ((IPathContainer)shape).Add(LineShapeFactory.CreateZigzagFigure(second, length, width * 0.5f, horizontal));
            LineShapeFactory.AddBoundingRectangle(shape, start, length, width + 1.5f, horizontal);
            return shape;
        }

        private static FigureArgs CreateZigzagFigure(PointF start, float length, float size, bool horizontal)
        {
            float step = size;
            FigureArgs figure = new FigureArgs();
            // The start vertex is followed by one vertex per whole step plus one: with length 10
            // and size 4, count is 4, giving start, then (+2,+2), (+6,-2), (+10,+2) relative to
            // start, so the last vertex lands on the end.
            int count = (int)(length / step) + 2;
            float[] points = new float[count * 2];
            points[0] = start.X;
            points[1] = start.Y;
            if (horizontal)
            {
                for (int i = 0; i < count - 1; i++)
                {
                    // Vertex i+1 sits mid-way through step i along the axis; even steps go to the
                    // positive side, odd steps to the negative side.
                    points[i * 2 + 2] = (float)(start.X + i * step) + (float)(step / 2f);
                    if (NumberHelper.IsEven(i))
                    {
                        points[i * 2 + 3] = start.Y + step / 2f;
                    }
                    else
                    {
                        points[i * 2 + 3] = start.Y - step / 2f;
                    }
                }
            }
            else
            {
                for (int i = 0; i < count - 1; i++)
                {
                    if (NumberHelper.IsEven(i))
                    {
                        points[i * 2 + 2] = start.X + step / 2f;
                    }
                    else
                    {
                        points[i * 2 + 2] = start.X - step / 2f;
                    }
                    points[i * 2 + 3] = (float)(start.Y + i * step) + (float)(step / 2f);
                }
            }
            PointArrayArgs pointArgs = new PointArrayArgs(points);
            ((IPathContainer)figure).Add(pointArgs);
            return figure;
        }

        internal static FreeformShape CreateZigzagShape(PointF start, PointF end, float width, LineStyle style, bool horizontal)
        {
            FreeformShape shape = new FreeformShape(new StrokeFormat(style));
            // The band is 3 wider than the line; origin lies size before start along the axis and
            // size/2 to the positive side, and total lengthens the run by size at both ends.
            float size = width + 3f;
            PointF origin;
            if (horizontal)
            {
                origin = new PointF(start.X - size, start.Y + size / 2f);
            }
            else
            {
                origin = new PointF(start.X + size / 2f, start.Y - size);
            }
            FigureArgs figure = new FigureArgs();
            ((IPathContainer)shape).Add(figure);
            float length = LineShapeFactory.GetLength(start, end, horizontal);
            float total = length + size * 2f;
            // Two vertices per unit of extended length plus origin: length 10 and width 1 give
            // size 4, total 18 and count 37.
            int count = (int)(total * 2f) + 1;
            float[] points = new float[count * 2];
            points[0] = origin.X;
            points[1] = origin.Y;
            int stepIndex = 0;
            if (horizontal)
            {
                float low = origin.X;
                float high = low + size;
                // Bit 1 of i picks the side: i mod 4 of 0 or 1 writes low on the positive side, 2
                // or 3 writes high on the negative side. Odd i first advance that side by NextStep
                // and keep low and high exactly size apart, so each side gets a short run, then a
                // diagonal crosses over, alternately forward and back by size. i = 0 repeats
                // origin.
                for (int i = 0; i < count - 1; i++)
                {
                    bool odd = (i & 1) == 1;
                    if ((i & 2) == 2)
                    {
                        if (odd)
                        {
                            high += LineShapeFactory.NextStep(ref stepIndex);
                            low = high - size;
                        }
                        points[i * 2 + 2] = high;
                        points[i * 2 + 3] = start.Y - size / 2f;
                    }
                    else
                    {
                        if (odd)
                        {
                            low += LineShapeFactory.NextStep(ref stepIndex);
                            high = low + size;
                        }
                        points[i * 2 + 2] = low;
                        points[i * 2 + 3] = start.Y + size / 2f;
                    }
                }
            }
            else
            {
                float low = origin.Y;
                float high = low + size;
                for (int i = 0; i < count - 1; i++)
                {
                    bool odd = (i & 1) == 1;
                    if ((i & 2) == 2)
                    {
                        if (odd)
                        {
                            high += LineShapeFactory.NextStep(ref stepIndex);
                            low = high - size;
                        }
                        points[i * 2 + 2] = start.X - size / 2f;
                        points[i * 2 + 3] = high;
                    }
                    else
                    {
                        if (odd)
                        {
                            low += LineShapeFactory.NextStep(ref stepIndex);
                            high = low + size;
                        }
                        points[i * 2 + 2] = start.X + size / 2f;
                        points[i * 2 + 3] = low;
                    }
                }
            }
            PointArrayArgs pointArgs = new PointArrayArgs(points);
            ((IPathContainer)figure).Add(pointArgs);
            // Here the rectangle uses the plain width, not width + 1.5 as the wave builders do.
            LineShapeFactory.AddBoundingRectangle(shape, start, length, width, horizontal);
            return shape;
        }

        /// <summary>
        /// Indices 1 to 4 return 0.75; 5 returns 2.25; 6 returns 2.25 and resets to 0. The caller's
        /// counter therefore cycles every six calls, advancing 7.5 in all.
        /// </summary>
        private static float NextStep(ref int index)
        {
            index = index + 1;
            if (index % 5 == 0)
            {
                return 2.25f;
            }
            if (index % 6 == 0)
            {
                index = 0;
                return 2.25f;
            }
            return 0.75f;
        }

        /// <summary>
        /// For example, a horizontal run from (0,10) with length 20 and thickness 4 gives x 0..20,
        /// y 8..12; it is added as its own shape, not as a figure.
        /// </summary>
        private static void AddBoundingRectangle(FreeformShape shape, PointF start, float length, float thickness, bool horizontal)
        {
            RectangleF bounds;
            if (!horizontal)
            {
                bounds = new RectangleF(start.X - thickness / 2f, start.Y, thickness, length);
            }
            else
            {
                bounds = new RectangleF(start.X, start.Y - thickness / 2f, length, thickness);
            }
            shape.AddShape(FreeformShape.FromRectangle(bounds));
        }

        /// <summary>
        /// Signed distance along one axis; the other coordinate of end is ignored, and an end
        /// before start gives a negative length.
        /// </summary>
        private static float GetLength(PointF start, PointF end, bool horizontal)
        {
            if (horizontal)
            {
                return end.X - start.X;
            }
            return end.Y - start.Y;
        }
    }
}
