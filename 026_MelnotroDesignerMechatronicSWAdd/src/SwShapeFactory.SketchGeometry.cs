using System;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Design;
using Melnotro.Designer.Mechatronic.SWAddIn.Properties;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using Curve = SolidWorks.Interop.sldworks.Curve;
using SketchSegment = SolidWorks.Interop.sldworks.SketchSegment;
using Vertex = SolidWorks.Interop.sldworks.Vertex;

namespace Melnotro.Designer.Mechatronic.SWAddIn;

public static partial class SwShapeFactory
{
    public static SwHoleGeometry TryRecognizeCutout(object[] sketchSegments, ISketchContour sketchContour)
    {
        // A null shape means the contour has no edges, and the cutout is not recognised.
        var shape = GetSketchShape((object[])sketchContour.GetEdges());
        if (shape == null)
        {
            return null;
        }

        return new SwHoleGeometry
        {
            ShapeType = HoleType.Polygon,
            EntityId = sketchSegments.Select(s => ((ISketchSegment)s).IGetUID()).Min(),
            Shape = shape,
        };
    }

    private static bool NeedToInvertXLocation(Sketch sketch)
    {
        if (SwDocFeatures.GetSketchReferencePlane(sketch) is Face refFace)
        {
            var normal = (double[])refFace.Normal;
            // True only when the reference face normal points along -Z within 1e-6. On such a
            // face, callers negate X when this is set.
            return normal[0].IsClose(0, 1e-6) && normal[1].IsClose(0, 1e-6) && normal[2].IsClose(-1, 1e-6);
        }

        return false;
    }

    public static SwHoleGeometry TryRecognizeCircle(object[] sketchSegments, ISketchContour sketchContour, bool mirrorDueToX)
    {
        // A round hole must be a single arc segment that forms a full circle. Any other shape
        // falls through to the other recognisers.
        if (sketchSegments.Length != 1)
        {
            return null;
        }

        var sketchCircle = (ISketchSegment)sketchSegments[0];
        if (sketchCircle.GetType() != (int)swSketchSegments_e.swSketchARC)
        {
            return null;
        }

        var curve = sketchCircle.IGetCurve();
        if (!curve.IsCircle())
        {
            return null;
        }

        var circleParams = curve.CircleParams as double[];
        // CircleParams item 6 is the radius, so the size is twice it.
        var diameter = 2 * circleParams[6];

        return new SwHoleGeometry
        {
            ShapeType = HoleType.Round,
            EntityId = sketchCircle.IGetUID(),
            LocationX = mirrorDueToX ? -circleParams[0] : circleParams[0],
            LocationY = circleParams[1],
            SizeX = diameter,
            SizeY = diameter,
            Shape = GetSketchShape((object[])sketchContour.GetEdges()),
        };
    }

    public static SwHoleGeometry TryRecognizeRectangle(object[] sketchSegments, ISketchContour sketchContour, bool mirrorDueToX)
    {
        if (sketchSegments.Length != 4)
        {
            return null;
        }

        var segment0 = (ISketchSegment)sketchSegments[0];
        var segment1 = (ISketchSegment)sketchSegments[1];
        var segment2 = (ISketchSegment)sketchSegments[2];
        var segment3 = (ISketchSegment)sketchSegments[3];

        if (segment0.GetType() != (int)swSketchSegments_e.swSketchLINE ||
            segment1.GetType() != (int)swSketchSegments_e.swSketchLINE ||
            segment2.GetType() != (int)swSketchSegments_e.swSketchLINE ||
            segment3.GetType() != (int)swSketchSegments_e.swSketchLINE)
        {
            return null;
        }

        var edges = (object[])sketchContour.GetEdges();
        var edge0 = (Edge)edges[0];
        var startVertex0 = (Vertex)edge0.GetStartVertex();
        var startVertexEdges = (object[])startVertex0.GetEdges();
        // A rectangle corner must join exactly two edges. Any other count means the contour is not
        // a simple four-sided loop.
        if (startVertexEdges.Length != 2)
        {
            return null;
        }

        var edge1 = (Edge)startVertexEdges[0];
        var edge2 = (Edge)startVertexEdges[1];

        var curve1 = edge1.IGetCurve();
        var curveParam1 = edge1.GetCurveParams3();
        var curve2 = edge2.IGetCurve();
        var curveParam2 = edge2.GetCurveParams3();

        var p0 = (double[])curveParam1.StartPoint;
        var p1 = (double[])curveParam2.StartPoint;

        // Ok, apparently that's what Solidworks store for one of the rectangle points
        var p2 = (double[])curveParam1.EndPoint;
        var p3 = (double[])curveParam2.EndPoint;

        var resolution = SwUnitConverter.PcbToSw(10);
        // The two edges share one corner, but either may run away from it. If their start points
        // differ, the points of each edge are swapped as needed, so that p0 and p1 name the shared
        // corner and p2 and p3 name the two far corners.
        if (!Points2Equals(p0, p1, resolution))
        {
            if (Points2Equals(p2, p1, resolution) || Points2Equals(p2, p3, resolution))
            {
                (p0, p2) = (p2, p0);
            }

            if (!Points2Equals(p0, p1, resolution))
            {
                (p1, p3) = (p3, p1);
            }
        }

        // The midpoint of the two far corners is the rectangle's centre, because those corners lie
        // on a diagonal.
        var mX = (p2[0] + p3[0]) / 2;
        var mY = (p2[1] + p3[1]) / 2;

        var dX0 = p2[0] - p0[0];
        var dY0 = p2[1] - p0[1];
        var dX1 = p3[0] - p1[0];
        var dY1 = p3[1] - p1[1];
        var length0 = Math.Sqrt(dX0 * dX0 + dY0 * dY0);
        var length1 = Math.Sqrt(dX1 * dX1 + dY1 * dY1);

        var angle = MathUtilities.DegreesToRadians(GeometryUtilities
            .CartesianAngle((p2[0] - p0[0]), p2[1] - p0[1]));

        double longSide, shortSide;
        // The longer side becomes SizeX. The rotation is then taken from the sketch line on that
        // side when it is a SketchLine. Otherwise the angle computed from p0 to p2 is kept.
        if (length1 >= length0)
        {
            longSide = length1;
            shortSide = length0;
            if (segment0 is SketchLine line0)
            {
                angle = line0.Angle;
            }
        }
        else
        {
            longSide = length0;
            shortSide = length1;
            if (segment1 is SketchLine line1)
            {
                angle = line1.Angle;
            }
        }

        return new SwHoleGeometry
        {
            ShapeType = HoleType.Rect,
            SizeX = longSide,
            SizeY = shortSide,
            LocationX = mirrorDueToX ? -mX : mX,
            LocationY = mY,
            RotationRad = angle,
            EntityId = Math.Min(Math.Min(segment0.IGetUID(), segment1.IGetUID()), Math.Min(segment2.IGetUID(), segment3.IGetUID())),
            Shape = GetSketchShape(edges),
        };
    }

    public static SwHoleGeometry TryRecognizeSlot(object[] sketchSegments, ISketchContour sketchContour, bool mirrorDueToX)
    {
        // Slot: 4 segments
        if (sketchSegments.Length != 4)
        {
            return null;
        }

        var slot = ((ISketchSegment)sketchSegments[0]).GetSketchSlot();
        if (slot == null)
        {
            return null;
        }

        // The rotation comes from the first sketch line in the segment order. The slot object
        // itself is only used for centre, length and width.
        var line = SelectSlotLine(sketchSegments);
        if (line == null)
        {
            return null;
        }

        var angle = line.Angle;
        var centre = slot.GetCenterPointHandle();
        var length = slot.Length;
        var width = slot.Width;
        return new SwHoleGeometry
        {
            ShapeType = HoleType.Slot,
            SizeX = length + width,
            SizeY = width,
            LocationX = mirrorDueToX ? -centre.X : centre.X,
            LocationY = centre.Y,
            RotationRad = angle,
            EntityId = centre.IGetID(),
            Shape = GetSketchShape((object[])sketchContour.GetEdges()),
        };
    }

    private static SketchLine SelectSlotLine(object[] slotSegments)
    {
        foreach (SketchSegment segment in slotSegments)
        {
            var swSketchSegment = (ISketchSegment)segment;
            if (swSketchSegment.GetType() != (int)swSketchSegments_e.swSketchLINE)
            {
                continue;
            }

            switch (segment)
            {
                case SketchLine sketchLine:
                    return sketchLine;
            }
        }

        return null;
    }

    /// <summary>
    /// Only X and Y are compared, because sketch points lie in the sketch plane. The comparison is
    /// strict, so a difference equal to epsilon counts as different.
    /// </summary>
    private static bool Points2Equals(double[] p0, double[] p1, double epsilon) =>
        Math.Abs(p0[0] - p1[0]) < epsilon && Math.Abs(p0[1] - p1[1]) < epsilon;


    public static GeometricShape GetSketchShape(Sketch sketch, BoardObjectType objectType)
    {
        var convertedContours = (object[])sketch.GetSketchContours();
        if (convertedContours == null)
        {
            // A null contour array is reported to the user with a message that depends on the
            // board object type.
            throw new InformationMessageException(objectType == BoardObjectType.BoardArea ? "Empty sketches are not supported for Board Areas (Keepouts and Rooms)" : "Empty sketches are not supported for extruded cuts.");
        }

        // Possible cases: 
        // - sketch without filled surface - contours.Length = 0 (case 1)
        // - sketch with filled surface - contours.Length = 1 (case 2)
        // - sketch with filled surface and soid portions - contours.Length = 1 (case 3)
        // - sketch with filled surface and holes - contours.Length = x where x % 2 == 0 (case 4)
        // - sketch with filled surface and holes and soind portions - contours.Length = x where x % 2 == 1 (case 5)
        var allContours = convertedContours.Where(c => c != null).Cast<SketchContour>();
        // Only closed contours can become filled areas. Open ones are set aside so a stray line
        // does not make a filled polyline.
        var contours = allContours.Where(x => x.IsClosed()).ToArray();
        // More than one closed contour is rejected unless SOLIDWORKS returned exactly one contour
        // object.
        if (convertedContours.Length != 1 && contours.Length > 1)
        {
            throw new InformationMessageException(objectType == BoardObjectType.BoardArea ? LocalizedStrings.MessageMultipleContourBoardAreaNotSupported : LocalizedStrings.MessageMultipleContourNotSupported);
        }

        // With no closed contour, the first raw contour is converted. This is an open outline, and
        // it may be null if the array holds only nulls.
        if (contours.Length == 0)
        {
            // Case 1, open contour.
            return GetSketchShape((SketchContour)convertedContours.FirstOrDefault());
        }

        // Case 3, contour with floating area, recognising it as a polyline and filling it would be wrong
        return GetSketchShape(contours[0]);
    }

    /// <summary>
    /// Transform a closed SW contour to a board shape.
    /// </summary>
    private static GeometricShape GetSketchShape(SketchContour contour)
    {
        if (contour == null)
        {
            return null;
        }

        // `GetEdges()` should return the edges ordered in such a way that all edges belonging to the contour can be found
        // in the list. E.g if a contour is composed by a line, a spline and two arcs, the edges will be returned sequentially
        // (line, spline, arc1, arc2). This is an assumption, but seems to be working.
        var edgeObjects = (object[])contour.GetEdges();
        if (edgeObjects.Length == 0)
        {
            return null;
        }

        var shapes = new List<GeometricShape>();
        // The first edge
        var currentEdge = edgeObjects[0] as Edge;
        // Edges are tracked by reference, so each is converted once and the walk stops when no
        // unvisited edge touches the current vertex.
        ISet<Edge> recognisedEdges = new HashSet<Edge>();
        // The Start (or End depending on curve direction) Vertex of the first edge
        Vertex lastVertex = null;
        Vertex nextVertex = null;
        while (currentEdge != null)
        {
            recognisedEdges.Add(currentEdge);
            var shape = GetSketchShape(contour, currentEdge);
            nextVertex = null;
            // Set the next vertex to
            if (lastVertex == null)
            {
                /// The <see cref="Edge.GetEndVertex"/> is always the end of the curve, independently from <see cref="Edge.GetCurveParams3"/>/SE_sense
                /// <see href="https://help.solidworks.com/2019/English/api/sldworksapiprogguide/Examples/NXN_Multiple_Selection_in_Edges.htm"/>
                nextVertex = currentEdge.GetEndVertex() as Vertex;
            }
            else
            {
                // The shape was built in the edge's own direction. If the walk enters at the end
                // vertex, the shape is reversed so consecutive pieces join end to start.
                if (lastVertex == currentEdge.GetEndVertex() as Vertex)
                {
                    nextVertex = currentEdge.GetStartVertex() as Vertex;
                    shape.Reverse();
                }
                else if (lastVertex == currentEdge.GetStartVertex() as Vertex)
                {
                    nextVertex = currentEdge.GetEndVertex() as Vertex;
                }
                else
                {
                    // In theory should never happen, since `Sketch.IsClosed`, `SketchContour.IsClosed` or `GetSketchContours` should catch for this case.
                    throw new InformationMessageException("Disjoined sketchs are not supported");
                }
            }

            currentEdge = null;
            // Looks for a non recognised edge that is connected to the last vertex
            if (nextVertex != null)
            {
                foreach (Edge edge in nextVertex.GetEdges() as object[])
                {
                    // Every edge at the next vertex that has not been walked yet overwrites the
                    // candidate, so the last unvisited one in the vertex's list wins. In a closed
                    // contour each vertex joins two edges, so only one remains.
                    if (!recognisedEdges.Contains(edge))
                    {
                        currentEdge = edge;
                    }
                }
            }

            lastVertex = nextVertex;

            // Edges that convert to null are skipped but still walked through, so the chain
            // continues past them.
            if (shape != null)
            {
                shapes.Add(shape);
            }
        }

        // The pieces are joined in walk order, so each piece must start where the previous one
        // ended.
        return ShapeUtils.JoinShapes(shapes);
    }

    /// <summary>
    /// Transform an edge belonging to a sw contour into a geometric shape
    /// </summary>
    private static GeometricShape GetSketchShape(SketchContour contour, Edge edge)
    {
        GeometricShape shape = null;
        var curve = edge.GetCurve() as Curve;
        var curveParams = edge.GetCurveParams3();

        var uType = (swCurveTypes_e)curveParams.CurveType;
        switch (uType)
        {
            case swCurveTypes_e.LINE_TYPE:
                shape = GetLineShape(curve, curveParams);
                break;
            case swCurveTypes_e.CIRCLE_TYPE:
                // Some sketch entities, like filled ellipses, still have a CurveType
                // CIRCLE_TYPE because the contour is still made up of EllipseTypes (thanks solidworks), so this
                // check is required. Should we detect this before, though?
                if (IsClosed(edge))
                {
                    shape = GetCircleShape(curve);
                }
                else
                {
                    shape = GetArcShape(curve, curveParams);
                }

                break;
            case swCurveTypes_e.ELLIPSE_TYPE:
                if (IsClosed(edge))
                {
                    shape = GetEllipseShape(curve, curveParams);
                }
                else
                {
                    shape = GetEllipticalArcShape(curve, curveParams);
                }

                break;
            case swCurveTypes_e.BCURVE_TYPE:
                // Parabolas are stored as B-curves, so they are tested first. Every other B-curve
                // becomes a spline, closed or open.
                if (IsParabola(edge))
                {
                    shape = GetParabolaShape(curve, curveParams);
                }
                else
                {
                    shape = GetBSplineShape(curve, curveParams, IsClosed(edge));
                }

                break;
            default:
                // Any other curve type stops the whole conversion, rather than dropping the edge.
                throw new InformationMessageException($"Sketch segments of type '{uType}' are not supported.");
        }
        // When the sense flag is false, the curve's parameter direction runs against the edge, so
        // the shape is flipped to follow the edge from start to end.
        if (shape != null && !curveParams.Sense)
        {
            shape.Reverse();
        }
        return shape;
    }

    private static PolylineShape GetLineShape(Curve curve, CurveParamData curveParams)
    {
        var points = new[]
        {
            GetBoardPoint(curveParams.StartPoint as double[]),
            GetBoardPoint(curveParams.EndPoint as double[]),
        };

        return new PolylineShape { Points = points };
    }

    private static CircleShape GetCircleShape(Curve curve)
    {
        var circleParams = curve.CircleParams as double[];
        var center = GetBoardPoint(circleParams[0], circleParams[1]);
        // Despite the variable name this holds the radius in board units, and it is doubled below.
        var diameter = MetersToCoords(circleParams[6]);

        return new CircleShape
        {
            Center = center,
            Diameter = diameter * 2,
        };
    }

    private static ArcShape GetArcShape(Curve curve, CurveParamData curveParams)
    {
        // Data of CircleParams field corrsponds with [0 - X position of the center,
        //  1 - Y position of the center, 2 - Z position of the center,
        //  3 - x Normal vector component, 4 - y Normal vector component, 5 - z Normal vector component,
        //  6 - Radius]
        // Radius the same for 0-th and 1-th point
        // https://help.solidworks.com/2019/english/api/sldworksapiprogguide/Examples/ReceivingSketchCircles.htm?id=9136ff73d576453a80f12247d8c3bfd0#Pg0
        var circleParams = curve.CircleParams as double[];
        var centerX = circleParams[0];
        var centerY = circleParams[1];
        var radius = circleParams[6];
        var normalVector = circleParams[5] > 0;

        var startPoint = curveParams.StartPoint as double[];
        var startX = startPoint[0];
        var startY = startPoint[1];
        var endPoint = curveParams.EndPoint as double[];
        var endX = endPoint[0];
        var endY = endPoint[1];

        // This is an exclusive-or of the sense flag and the sign of the normal's z component. A
        // negative normal z flips the arc's turning direction, and a false sense flips it again.
        // For example, with sense true and normal z of -1, the arc is treated as reversed.
        var reversed = curveParams.Sense && !normalVector || !curveParams.Sense && normalVector;

        // The main difference between Board and Sketch arc definition:
        // - for a Board arc the angle between the points is below 180 degree.
        // - for a Sketch arc the angle is 180 degree and above.
        var isLargeArc = ArcUtils.GetIsLargeArc(startX, startY, endX, endY, centerX, centerY, reversed);

        var doubleArc = new DoubleArc(startX, startY, endX, endY, radius, isLargeArc, reversed);
        return doubleArc.ToArcShape(MetersToCoords);
    }

    private static EllipseShape GetEllipseShape(Curve curve, CurveParamData curveParams)
    {
        var ellipseParams = curve.GetEllipseParams() as double[];
        var centerX = ellipseParams[0];
        var centerY = ellipseParams[1];
        var semiaxisA = ellipseParams[3];
        var semiaxisAdirX = ellipseParams[4];
        var semiaxisAdirY = ellipseParams[5];
        var semiaxisB = ellipseParams[7];
        var semiaxisBdirX = ellipseParams[8];
        var semiaxisBdirY = ellipseParams[9];
        // Vector normalization with magnitude = semiaxis length
        var semiaxisAkoef = semiaxisA / Math.Sqrt(semiaxisAdirX * semiaxisAdirX + semiaxisAdirY * semiaxisAdirY);
        var majorAxisX = centerX + semiaxisAkoef * semiaxisAdirX;
        var majorAxisY = centerY + semiaxisAkoef * semiaxisAdirY;
        // Vector normalization with magnitude = semiaxis length
        var semiaxisBkoef = semiaxisB / Math.Sqrt(semiaxisBdirX * semiaxisBdirX + semiaxisBdirY * semiaxisBdirY);
        var minorAxisX = centerX + semiaxisBkoef * semiaxisBdirX;
        var minorAxisY = centerY + semiaxisBkoef * semiaxisBdirY;

        var center = GetBoardPoint(centerX, centerY);
        var majorAxis = GetBoardPoint(majorAxisX, majorAxisY);
        var minorAxis = GetBoardPoint(minorAxisX, minorAxisY);

        return new EllipseShape { Center = center, MajorAxisPoint = majorAxis, MinorAxisPoint = minorAxis };
    }

    private static EllipticalArcShape GetEllipticalArcShape(Curve curve, CurveParamData curveParams)
    {
        var ellipse = GetEllipseShape(curve, curveParams);

        // Counterclockwise (direction from start to end) - clockwise is nothing else as counterclockwise reversed
        // Determine the start point and from there compare the z direction, maybe there is a better way to do this, but atm fine
        var counterclockwise = true;
        // The call asks for one derivative at parameter 0. Items 3 and 4 of the result are the x
        // and y of the first derivative, which gives the tangent direction.
        var startEvaluation = curve.Evaluate2(0, 1) as double[];
        var point1X = curveParams.StartPoint as double[];
        {
            if (startEvaluation != null)
            {
                var ellipseParams = curve.GetEllipseParams() as double[];
                var centerX = ellipseParams[0];
                var centerY = ellipseParams[1];
                var pt1diffX = startEvaluation[0] - centerX;
                var pt1diffY = startEvaluation[1] - centerY;
                var dirX = startEvaluation[3];
                var dirY = startEvaluation[4];
                // The 2D cross product of (point at parameter 0 minus centre) with the tangent there is
                // positive when the curve turns anticlockwise around the centre. For example, a
                // start offset of (1, 0) with a tangent of (0, 1) gives a cross of 1, so the arc
                // is anticlockwise. If evaluation returns null, the arc keeps the anticlockwise
                // default.
                var cross = pt1diffX * dirY - pt1diffY * dirX;
                counterclockwise = 0 < cross; // should be fine
            }
        }

        return new EllipticalArcShape
        {
            Center = ellipse.Center,
            Clockwise = !counterclockwise,
            MajorAxisPoint = ellipse.MajorAxisPoint,
            MinorAxisPoint = ellipse.MinorAxisPoint,
            StartPoint = GetBoardPoint(point1X),
            EndPoint = GetBoardPoint(curveParams.EndPoint as double[]),
        };
    }

    // The Intermediate Geometry Specification (IGS) is important here https://www.loc.gov/preservation/digital/formats/fdd/fdd000123.shtml
    // and a workaround solution is used there: https://forum.solidworks.com/thread/122237
    private static ParabolaShape GetParabolaShape(Curve curve, CurveParamData curveParams)
    {
        if (!curve.IsBcurve())
        {
            throw new InformationMessageException("Can't resolve parabola: unsupported source type");
        }

        var points = curve.GetPCurveParams2();
        // Only the first two segments' data are read. Items 0, 1, 3 and 4 come from the first
        // segment, and items 6 and 7 come from the second.
        if (!points.GetSegments(out var segments))
        {
            throw new InformationMessageException("Can't resolve parabola: no segments");
        }

        // Segment data
        var segmentData = segments as double[];
        // Decimal is used for the closed-form solve. It needs converted inputs and the Det and
        // Sqrt helpers from SwMathUtil.
        var split1X = Convert.ToDecimal(segmentData[0]);
        var split1Y = Convert.ToDecimal(segmentData[1]);
        var split1Dx = Convert.ToDecimal(segmentData[3]);
        var split1Dy = Convert.ToDecimal(segmentData[4]);

        var split2X = Convert.ToDecimal(segmentData[6]);
        var split2Y = Convert.ToDecimal(segmentData[7]);

        // That bit was coded using Wolfram Alpha and can be improved further. It just calculates the formula output
        // of the formula to get the polynomial:
        // f[x_] := a*x^2 + b*x + c
        // Solve[{f[max] == max, f2[max1] == max1, f2[max2] == max2, f[max] == f2[max1], D[f[x], x] == D[f2[x], x], f2[max1]==split2X[[1]], f2[max2]==split2X[[2]] }, {a,b,c, max1, max2,max}]
        // f - full curve definition
        // f2 - polynomial for the last segment

        var d = decimal.One / (split2X * split2X + split2Y * split2Y);

        var t1 = SwMathUtil.Det(split2X, split1Dx, split2Y, split1Dy);
        var t2 = SwMathUtil.Det(split2X, split1X, split2Y, split1Y);
        var t3 = SwMathUtil.Det(split1Dx, split1X, split1Dy, split1Y);

        var c1 = d * (new decimal(2) * split2Y * t2 - split1Dy * t1);
        var c2 = d * (split1Dx * t1 - new decimal(2) * split2X * t2);
        var c3 = d * (t2 * t2 - t1 * t3);

        var factor = SwMathUtil.Sqrt(d);

        var factorX = split2X * factor;
        var factorY = split2Y * factor;
        var k1 = -(c1 * c1 + c2 * c2 - new decimal(4) * c3) / (new decimal(4) * (c1 * factorX + c2 * factorY));
        var factorD1 = -c1 / new decimal(2) - k1 * factorX;
        var factorD2 = -c2 / new decimal(2) - k1 * factorY;

        var factorDc = ((factorX * factorD1) + (factorY * factorD2) + k1) / new decimal(2);
        var focusX = factorD1 - factorX * factorDc;
        var focusY = factorD2 - factorY * factorDc;

        var focus = GetBoardPoint(factorD1, factorD2);
        var apex = GetBoardPoint(focusX, focusY);
        var start = GetBoardPoint(curveParams.StartPoint as double[]);
        var end = GetBoardPoint(curveParams.EndPoint as double[]);

        return new ParabolaShape { Focus = focus, Apex = apex, StartPoint = start, EndPoint = end };
    }
}
