/*
 * Converts one shape element into a ShapeObject. Its attributes are collected into a fresh
 * AttributeSet, then its coordinates and the node found for the coordinate size are applied, and
 * the shape is added to the owner. The path attribute goes through two stages that share the
 * _points list. ParsePath splits the text into command characters and number tokens. Parse then
 * walks those tokens, resolves relative, horizontal, vertical and smooth-curve forms to absolute
 * points, and stores the points and segment list as attributes.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class ShapeConverter2
{
    private AttributeSet _attributes;
    private readonly StringBuilder _pathCommand;
    private readonly ArrayList _points;

    internal ShapeConverter2()
    {
        _pathCommand = new StringBuilder();
        _points = new ArrayList();
    }

    internal void AddShapeToDocument(XmlConverterContext context, DocumentObject owner, CharacterFormat group)
    {
        // Resets a shared static scale factor to 1 before any lengths for this shape are parsed.
        UnitHelper.ScaleFactor = 1d;
        String name = context.NodeReader.Name;

        ShapeObject shape = new ShapeObject(context.Document);
        if (group != null)
            group.ApplyBase(shape.CharacterFormat);

        // A fresh set per call keeps attributes of an earlier shape from carrying over; key 4155
        // is given NonPrimitive before any attribute is read.
        _attributes = new AttributeSet();
        _attributes.SetAttr(4155, ShapeType.NonPrimitive);

        ProcessStandardItems(context);

        ShapePropertyWriter.ReadCoordinates(context, shape.ShapePr);
        ProcessGroupRepair(context, name, shape);

        // Applied only after attributes, path and group registration are done, so ShapePr receives
        // everything gathered above at once.
        _attributes.ApplyTo(shape.ShapePr);

        Bounds bounds = (Bounds)context.NodeMap.FindNode(context.NodePath, StringTable.CoordSize, context.CurrentScope, true);
        ShapePropertyWriter.ApplyBounds(shape, bounds);

        owner.AddChildObject(shape);
    }

    /// <summary>
    /// Registers the shape with the context only when the reader is still on an element with the
    /// shape's own name and the context reports no shape already defined for the collected
    /// attributes.
    /// </summary>
    private void ProcessGroupRepair(XmlConverterContext context, String name, ShapeObject shape)
    {
        if (!context.NodeReader.MatchesElement(name))
            return;
        if (context.IsShapeDefined(_attributes))
            return;
        XmlConverterContext.RegisterShape(context, shape);
    }

    private void ProcessStandardItems(XmlConverterContext context)
    {
        context.SetStyleName(null);

        AttributeReader reader = context.NodeReader;
        String typeName = "";
        // Shape, fill and stroke handlers get each attribute first, in that order; only attributes
        // none of them claims reach the switch below.
        while (reader.MoveToNextAttribute())
        {
            if (context.ProcessShapeAttribute(context.NodeReader, _attributes))
                continue;

            if (XmlConverterContext.ProcessFillAttribute(context, _attributes))
                continue;

            if (XmlConverterContext.ProcessStrokeAttribute(context, _attributes))
                continue;

            String attribute = reader.Name;
            if (attribute == null)
                continue;

            switch (attribute)
            {
                case "path":
                    ParsePath(reader.Value);
                    Parse();
                    break;
                case "adj":
                    XmlConverterContext.ProcessAdjustValues(context, reader.Value, false, false, _attributes);
                    break;
                case "type":
                    typeName = reader.Value;
                    break;
            }// end switch
        }// end while

        // The type is applied once after the loop, so it takes effect wherever the type attribute
        // stood among the others.
        XmlConverterContext.ApplyShapeType(_attributes, typeName);
    }

    private static CoordinateValue ParseCoordinate(string str)
    {
        // ParseLengthToSingle signals a failed parse with int.MinValue; that case yields a default
        // CoordinateValue instead of a value.
        int value = UnitHelper.ParseLengthToSingle(DateFormatter.Normalize(str));
        if (value != int.MinValue)
        {
            return new CoordinateValue(value, false);
        }

        return new CoordinateValue();
    }

    /// <summary>
    /// Tokenizes into _points: a path command character is stored as a char, runs of digits,
    /// letters and minus signs become strings, and any other character only ends the current run. A
    /// minus also starts a new run, so if 'l' is a command, "l10-20" gives 'l', "10" and "-20".
    /// </summary>
    private void ParsePath(string value)
    {
        for (int i = 0; i < value.Length; i++)
        {
            char character = value[i];
            PathType code = DocEnumMapper.ParsePathCommand(character);

            if (code != PathType.Unknown)
            {
                WritePathCommand();
                _points.Add(character);
                continue;
            }

            if (Char.IsDigit(character)
                || character == '-'
                || Char.IsLetter(character))
            {
                if (character == '-')
                    WritePathCommand();
                _pathCommand.Append(character);
                continue;
            }

            WritePathCommand();
        }
        WritePathCommand();
    }

    private void WritePathCommand()
    {
        // Appends the pending run only if it is non-empty, so repeated separators add no empty
        // tokens.
        if (_pathCommand.Length > 0) _points.Add(_pathCommand.ToString());
        _pathCommand.Length = 0;
    }

    /// <summary>
    /// Walks the tokens from ParsePath while tracking the current point, the last cubic control
    /// point and the last quadratic control point, which relative and smooth commands depend on.
    /// </summary>
    private void Parse()
    {
        ArrayList points = new ArrayList();
        ArrayList segments = new ArrayList();
        PathType lastCommand = PathType.Unknown;
        int index = 0;
        PathSegment2 segment = new PathSegment2();
        AdjustmentItem currentPoint = new AdjustmentItem();
        char pathWord = 'M';
        AdjustmentItem controlPoint = new AdjustmentItem();
        AdjustmentItem quadControlPoint = new AdjustmentItem();

        while (index < _points.Count)
        {
            if (IsPathCommand(_points[index]))
            {
                pathWord = (char)_points[index];
                lastCommand = DocEnumMapper.ParsePathCommand(pathWord);
                // Arc commands start no segment, and their numbers are skipped below; a command
                // that takes no points is added at once, since no coordinate group will add it.
                if (lastCommand != PathType.ArcTo)
                {
                    segment = new PathSegment2(lastCommand, 1);
                    if (segment.PointCount == 0)
                        segments.Add(segment);
                }
                index++;
                continue;
            }

            // Numbers before any command or after an arc command are passed over.
            if (lastCommand == PathType.Unknown || lastCommand == PathType.ArcTo)
            {
                index++;
                continue;
            }

            // The current segment is added again for each group of PointCount points, so
            // coordinates repeated after one command give one entry per group.
            segments.Add(segment);
            int pointCount = segment.PointCount;
            for (int i = 0; i < pointCount; i++)
            {
                AdjustmentItem point = new AdjustmentItem();
                char command = Char.ToUpper(pathWord);

                // The first control point of a smooth curve mirrors the previous control point
                // through the current point.
                if (command == 'S' && i == 0)
                {
                    point = ComputeThirdControlPoint(currentPoint, controlPoint);
                }
                else if (command == 'T' && i == 0)
                {
                    point = ComputeThirdControlPoint(currentPoint, quadControlPoint);
                }
                else
                {
                    // V reads only a Y and keeps the current X; H reads only an X and keeps the
                    // current Y. A lowercase command makes each read coordinate relative by adding
                    // the current point's value.
                    if (command == 'V')
                    {
                        point = new AdjustmentItem(currentPoint.X, point.Y);
                    }
                    else
                    {
                        point = new AdjustmentItem(ParseCoordinate((string)_points[index++]), point.Y);
                        if (Char.IsLower(pathWord))
                            point = new AdjustmentItem(point.X.Value + currentPoint.X.Value, point.Y.Value);
                    }

                    if (command == 'H')
                    {
                        point = new AdjustmentItem(point.X, currentPoint.Y);
                    }
                    else
                    {
                        point = new AdjustmentItem(point.X, ParseCoordinate((string)_points[index++]));
                        if (Char.IsLower(pathWord))
                            point = new AdjustmentItem(point.X.Value, point.Y.Value + currentPoint.Y.Value);
                    }
                }

                // Only the group's last point becomes the current point, so relative coordinates
                // within a group all refer to where the previous group ended.
                if (i == pointCount - 1)
                    currentPoint = point;

                // After a CurveTo group, controlPoint holds its second point; after any other
                // command it equals the current point, so a following mirrored point lands on the
                // current point itself, since Mirror(a, a) is a.
                if (lastCommand != PathType.CurveTo)
                    controlPoint = currentPoint;
                else if (i == 1)
                    controlPoint = point;

                // Likewise quadControlPoint keeps the first point of a QuadraticBezier group and
                // otherwise follows the current point.
                if (lastCommand != PathType.QuadraticBezier)
                    quadControlPoint = currentPoint;
                else if (i == 0)
                    quadControlPoint = point;

                points.Add(point);
            }
        }// end while

        // segment here is the last one created; a path that does not end with Close gets a NoFill
        // segment inserted at the front.
        if (segment.Type != PathType.Close)
            segments.Insert(0, new PathSegment2(PathType.NoFill, 1));

        AdjustmentItem[] pathPoints = new AdjustmentItem[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            pathPoints[i] = (AdjustmentItem)points[i];
        }
        PathSegment2[] pathInfo = new PathSegment2[segments.Count];
        for (int i = 0; i < segments.Count; i++)
        {
            pathInfo[i] = (PathSegment2)segments[i];
        }
        // The point array is stored under key 325 and the segment array under key 326.
        _attributes.SetAttr(325, pathPoints);
        _attributes.SetAttr(326, pathInfo);
    }

    private static AdjustmentItem ComputeThirdControlPoint( AdjustmentItem firstPoint, AdjustmentItem secondPoint )
    {
        return new AdjustmentItem( new Point( Mirror( firstPoint.X.Value, secondPoint.X.Value ), Mirror( firstPoint.Y.Value, secondPoint.Y.Value ) ) );
    }

    /// <summary>
    /// Reflects b through a: with a current coordinate of 10 and a previous control of 4, the
    /// result is 2*10-4 = 16.
    /// </summary>
    private static int Mirror( int a, int b )
    {
        return 2 * a - b;
    }

    private static bool IsPathCommand( object item )
    {
        // Only boxed chars can be commands; number tokens from ParsePath are strings, so they
        // never match here.
        return item is char && StringTable.PathCommand.IndexOf( (char)item ) != -1;
    }

}
