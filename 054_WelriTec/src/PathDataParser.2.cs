using System;
using System.Collections;
using System.Text;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

/// <summary>
/// Represents the internal VML path parser
/// </summary>
internal class PathDataParser
{
    #region Fields

    /// <summary>
    /// Paths
    /// </summary>
    private readonly PathSegment[] linePaths;
    /// <summary>
    /// Coordinate pairs
    /// </summary>
    private readonly PointValue[] commands;
    /// <summary>
    /// Coordinate numbers quantity
    /// </summary>
    private int coordinateNumbersQuantity;
    /// <summary>
    /// If coordinates of the current command are relative or not
    /// </summary>
    private bool isRelativeCommand;
    /// <summary>
    /// Last point x coordinate 
    /// </summary>
    private int lastPoint_X;
    /// <summary>
    /// Last point y coordinate
    /// </summary>
    private int lastPoint_Y;

    /// <summary>
    /// Path source string
    /// </summary>
    StringBuilder buff = new StringBuilder();
    /// <summary>
    /// Paths
    /// </summary>
    private readonly ArrayList paths = new ArrayList();
    /// <summary>
    /// Coordinates
    /// </summary>
    private readonly ArrayList coords = new ArrayList();
    #endregion

    #region Constructors

    /// <summary>
    /// VML source parser
    /// </summary>
    /// <param name="source">VML pth value</param>
    internal PathDataParser(string source)
    {
        Parse(source);

        // add paths to array
        linePaths = new PathSegment[paths.Count];
        for (int i = 0; i < paths.Count; i++)
            linePaths[i] = (PathSegment)paths[i];

        // add coordinate pairs to array
        commands = new PointValue[coords.Count / 2];
        for (int i = 0; i < coords.Count / 2; i++)
            commands[i] = new PointValue((CoordinateValue)coords[2 * i], (CoordinateValue)coords[2 * i + 1]);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Parses VML path source string
    /// </summary>
    /// <param name="d">VML path</param>
    private void Parse(string d)
    {
        PathParserState state = PathParserState.Command;

        for (int i = 0; i < d.Length; i++)
        {
            char c = d[i];
            if (char.IsDigit(c) || c == '-')
            {
                switch (state)
                {
                    case PathParserState.Restart:
                        state = PathParserState.Number;
                        break;
                    case PathParserState.Command:
                        FinishCommand();
                        state = PathParserState.Number;
                        break;
                }
                buff.Append(c);
            }
            else if (char.IsLower(c) || char.IsUpper(c))
            {
                switch (state)
                {
                    case PathParserState.Restart:
                    case PathParserState.Ref:
                    case PathParserState.Number:
                        FinishNumber();
                        break;
                    case PathParserState.Command:
                        if (IsKnownPathType(buff.ToString().ToLower()))
                            FinishCommand();
                        break;
                }
                state = PathParserState.Command;
                buff.Append(c);
            }
            else if (c == ',')
            {
                if (state == PathParserState.Command)
                    FinishCommand();
                FinishNumber();
                state = PathParserState.Restart;
            }
            else if (c == '@')
            {
                switch (state)
                {
                    case PathParserState.Command:
                        FinishCommand();
                        break;
                    case PathParserState.Ref:
                    case PathParserState.Number:
                        FinishNumber();
                        break;
                }
                state = PathParserState.Ref;
                buff.Append(c);
            }
        }
        FinishCommandOrNumber(state);
    }

    /// <summary>
    /// Finishes Command or number
    /// </summary>
    /// <param name="d">PathParserState</param>
    private void FinishCommandOrNumber(PathParserState d)
    {
        switch (d)
        {
            case PathParserState.Ref:
            case PathParserState.Number:
                FinishNumber();
                buff.Append('e');
                FinishCommand();
                break;
            default:
                FinishCommand();
                break;
        }
    }

    /// <summary>
    /// Finishes command
    /// </summary>
    private void FinishCommand()
    {
        if (paths.Count > 0)
        {
            PathSegment path = (PathSegment)paths[paths.Count - 1];
            paths[paths.Count - 1] = new PathSegment(path.snh(), GetCoordinatesCount(path, coordinateNumbersQuantity / 2));
        }
        string value = buff.ToString().ToLower();
        buff.Length = 0;
        PathSegment item = new PathSegment(GetType(value), 0);
        paths.Add(item);
        isRelativeCommand = IsRelative(value);
        coordinateNumbersQuantity = 0;
    }

    /// <summary>
    /// Finishes number and adds it to the coordinates
    /// </summary>
    private void FinishNumber()
    {
        string value = buff.ToString();
        buff.Length = 0;
        CoordinateValue coordinate = ParseValue(value);
        bool isSecondCoordinate = StringHelper.gnl(coordinateNumbersQuantity);
        if (isRelativeCommand)
        {
            if (isSecondCoordinate)
                coordinate = new CoordinateValue(coordinate.lvn() + lastPoint_Y);
            else
                coordinate = new CoordinateValue(coordinate.lvn() + lastPoint_X);
        }
        else
        {
            if (isSecondCoordinate)
                lastPoint_Y = coordinate.lvn();
            else
                lastPoint_X = coordinate.lvn();
        }
        coords.Add(coordinate);
        coordinateNumbersQuantity++;
    }

    /// <summary>
    /// Gets path coordinates count.
    /// </summary>
    /// <param name="path">Path class</param>
    /// <param name="count">Path count</param>
    /// <returns>Return coordinate count</returns>
    private static int GetCoordinatesCount(PathSegment path, int count)
    {
        if (path.snh() == PathType.Close)
        {
            return 1;
        }
        int coordinateCount = path.snl();
        if (coordinateCount > 0)
        {
            return count / coordinateCount;
        }
        return 0;
    }

    /// <summary>
    /// Defines if the command uses relative coordinates.
    /// </summary>
    /// <param name="d">PathType expression</param>
    /// <returns>True if coordinates are relative</returns>
    private static bool IsRelative(string d)
    {
        return d == "" || d == "" || d == "";
    }

    /// <summary>
    /// Gets PathType by string flag.
    /// </summary>
    /// <param name="d">String path type</param>
    /// <returns>Path type</returns>
    private static PathType GetType(string d)
    {
        if (d != null)
        {
            if (d == "l")
            {
                return PathType.LineTo;
            }
            if (d == "c")
            {
                return PathType.CurveTo;
            }
            if (d == "m")
            {
                return PathType.MoveTo;
            }
        }
        return ValueConverter.kgm(d);
    }

    /// <summary>
    /// Defines if the flag is a known path type
    /// </summary>
    /// <param name="d">Path flag</param>
    /// <returns>True if the path type is known</returns>
    private static bool IsKnownPathType(string d)
    {
        return GetType(d) != PathType.Unknown;
    }

    /// <summary>
    /// Creates new coordinate value
    /// </summary>
    /// <param name="source">Source string</param>
    /// <returns>New coordinate value</returns>
    internal static CoordinateValue ParseValue(string source)
    {
        if (!StringHelper.gnq(source))
        {
            return new CoordinateValue();
        }
        bool isReference = false;
        if (source.StartsWith(""))
        {
            isReference = true;
            source = source.TrimStart('@');
        }
        return new CoordinateValue(NumberParser.waq(source), isReference);
    }

    /// <summary>
    /// Gets the path segments
    /// </summary>
    internal PathSegment[] Segments
    {
        get
        {
            return this.linePaths;
        }
    }

    /// <summary>
    /// Gets the coordinate pairs
    /// </summary>
    internal PointValue[] Curves
    {
        get
        {
            return this.commands;
        }
    }

    #endregion

    #region Nested Types

    /// <summary>
    /// Represents the PathParserState
    /// </summary>
    private enum PathParserState
    {
        /// <summary>
        /// Restart
        /// </summary>
        Restart,
        /// <summary>
        /// Command
        /// </summary>
        Command,
        /// <summary>
        /// Ref state
        /// </summary>
        Ref,
        /// <summary>
        /// Number
        /// </summary>
        Number
    }

    #endregion
}
