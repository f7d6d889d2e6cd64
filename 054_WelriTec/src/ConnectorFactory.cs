/*
 * Builds Connector shapes that run from a start point along one axis: a plain stroked segment, a
 * single zigzag, two side-by-side zigzags and a looping wave. Each shaped variant fills a flat
 * float array of x,y pairs, wraps it in PolylineData inside a PointSequence added to the
 * connector, and ends with SetBounds, which applies a rectangle starting at start and centred
 * across the axis.
 */
using System;
using System.Drawing;

internal class ConnectorFactory
{
    internal static Connector Connect(PointF start, PointF end, float width, FillStyle fill)
    {
        return Connect(start, end, new StrokeStyle(fill, width));
    }

    internal static Connector Connect(PointF start, PointF end, StrokeStyle style)
    {
        Connector connector = Connector.Between(start, end);
        connector.Apply(style);
        return connector;
    }

    internal static Connector ConnectAndOffset(PointF start, PointF end, float width, FillStyle fill, bool horizontal)
    {
        // The stroke gets only the fill here; width instead sets the zigzag size, and the bounds
        // are width plus 1.5 thick.
        Connector connector = new Connector(new StrokeStyle(fill));
        float length = GetLength(start, end, horizontal);
        ((IShapeContainer)connector).Add(CreateZigzag(start, length, width, horizontal));
        SetBounds(connector, start, length, width + 1.5f, horizontal);
        return connector;
    }

    internal static Connector ConnectBranched(PointF start, PointF end, float width, FillStyle fill, bool horizontal)
    {
        PointF first;
        PointF second;
        Connector connector = new Connector(new StrokeStyle(fill));
        float length = GetLength(start, end, horizontal);
        if (horizontal)
        {
            // Each half-size zigzag sits a quarter width off centre: with width 8 the origins are
            // Y-2 and Y+2 and each swings 2 either way, so together they cover Y-4 to Y+4.
            first = new PointF(start.X, start.Y - width * 0.25f);
            second = new PointF(start.X, start.Y + width * 0.25f);
        }
        else
        {
            first = new PointF(start.X - width * 0.25f, start.Y);
            second = new PointF(start.X + width * 0.25f, start.Y);
        }
        ((IShapeContainer)connector).Add(CreateZigzag(first, length, width * 0.5f, horizontal));
        ((IShapeContainer)connector).Add(CreateZigzag(second, length, width * 0.5f, horizontal));
        SetBounds(connector, start, length, width + 1.5f, horizontal);
        return connector;
    }

    private static PointSequence CreateZigzag(PointF origin, float length, float size, bool horizontal)
    {
        float step = size;
        PointSequence sequence = new PointSequence();
        // Origin plus length/step + 1 zigzag points: length 20 and step 4 give 7 points at x
        // offsets 0, 2, 6, 10, 14, 18, 22, passing the length by half a step. Length -10 gives 0,
        // which Max raises to one point.
        int count = Math.Max(1, (int)(length / step) + 2);
        float[] coords = new float[count * 2];
        coords[0] = origin.X;
        coords[1] = origin.Y;
        if (horizontal)
        {
            for (int i = 0; i < count - 1; i++)
            {
                coords[i * 2 + 2] = origin.X + i * step + step / 2f;
                if (NumberUtil.IsEven(i))
                    coords[i * 2 + 3] = origin.Y + step / 2f;
                else
                    coords[i * 2 + 3] = origin.Y - step / 2f;
            }
        }
        else
        {
            for (int i = 0; i < count - 1; i++)
            {
                if (NumberUtil.IsEven(i))
                    coords[i * 2 + 2] = origin.X + step / 2f;
                else
                    coords[i * 2 + 2] = origin.X - step / 2f;
                coords[i * 2 + 3] = origin.Y + i * step + step / 2f;
            }
        }
        PolylineData polyline = new PolylineData(coords);
        ((IShapeContainer)sequence).Add(polyline);
        return sequence;
    }

    internal static Connector BuildWave(PointF start, PointF end, float width, FillStyle fill, bool horizontal)
    {
        Connector connector = new Connector(new StrokeStyle(fill));
        // Origin lies one amplitude before start and half an amplitude to the positive cross side,
        // the same side the low-edge points use below.
        float amplitude = width + 3f;
        PointF origin;
        if (horizontal)
        {
            origin = new PointF(start.X - amplitude, start.Y + amplitude / 2f);
        }
        else
        {
            origin = new PointF(start.X + amplitude / 2f, start.Y - amplitude);
        }
        PointSequence sequence = new PointSequence();
        ((IShapeContainer)connector).Add(sequence);
        float length = GetLength(start, end, horizontal);
        float span = length + amplitude * 2f;
        // Two points per unit of the padded span: length 10 and width 1 give amplitude 4, span 18
        // and 37 points.
        int count = Math.Max(1, (int)(span * 2f) + 1);
        float[] coords = new float[count * 2];
        coords[0] = origin.X;
        coords[1] = origin.Y;
        int counter = 0;
        if (horizontal)
        {
            float low = origin.X;
            float high = low + amplitude;
            for (int i = 0; i < count - 1; i++)
            {
                // Bit 1 of i pairs the points: i 0 and 1 lie on the low edge at the positive side,
                // i 2 and 3 on the high edge at the negative side, so the line jumps an amplitude
                // forward, then back, tracing loops; each odd i first moves the current edge by
                // NextStep and drags the other along.
                if ((i & 2) != 2)
                {
                    if ((i & 1) == 1)
                    {
                        low += NextStep(ref counter);
                        high = low + amplitude;
                    }
                    coords[i * 2 + 2] = low;
                    coords[i * 2 + 3] = start.Y + amplitude / 2f;
                }
                else
                {
                    if ((i & 1) == 1)
                    {
                        high += NextStep(ref counter);
                        low = high - amplitude;
                    }
                    coords[i * 2 + 2] = high;
                    coords[i * 2 + 3] = start.Y - amplitude / 2f;
                }
            }
        }
        else
        {
            float low = origin.Y;
            float high = low + amplitude;
            for (int i = 0; i < count - 1; i++)
            {
                if ((i & 2) != 2)
                {
                    if ((i & 1) == 1)
                    {
                        low += NextStep(ref counter);
                        high = low + amplitude;
                    }
                    coords[i * 2 + 2] = start.X + amplitude / 2f;
                    coords[i * 2 + 3] = low;
                }
                else
                {
                    if ((i & 1) == 1)
                    {
                        high += NextStep(ref counter);
                        low = high - amplitude;
                    }
                    coords[i * 2 + 2] = start.X - amplitude / 2f;
                    coords[i * 2 + 3] = high;
                }
            }
        }
        PolylineData polyline = new PolylineData(coords);
        ((IShapeContainer)sequence).Add(polyline);
        SetBounds(connector, start, length, width, horizontal);
        return connector;
    }

    private static float NextStep(ref int counter)
    {
        // Counter values 1 to 4 give 0.75, 5 gives 2.25, and 6 gives 2.25 and resets to 0, so
        // every six calls advance 7.5; the counter starts at 0 in each BuildWave call.
        counter = counter + 1;
        if (counter % 5 == 0)
        {
            return 2.25f;
        }
        if (counter % 6 == 0)
        {
            counter = 0;
            return 2.25f;
        }
        return 0.75f;
    }

    private static void SetBounds(Connector connector, PointF start, float length, float thickness, bool horizontal)
    {
        RectangleF bounds;
        float size = thickness;
        if (horizontal)
        {
            // Thickness 4 with start Y 10 spans Y 8 to 12, running length units along the axis
            // from start.
            bounds = new RectangleF(start.X, start.Y - size / 2f, length, size);
        }
        else
        {
            bounds = new RectangleF(start.X - size / 2f, start.Y, size, length);
        }
        connector.Apply(Connector.FromRectangle(bounds));
    }

    /// <summary>
    /// Signed difference on the chosen axis only, so an end before start gives a negative length
    /// and end's other coordinate is ignored.
    /// </summary>
    private static float GetLength(PointF start, PointF end, bool horizontal)
    {
        if (horizontal)
            return end.X - start.X;
        else
            return end.Y - start.Y;
    }
}
