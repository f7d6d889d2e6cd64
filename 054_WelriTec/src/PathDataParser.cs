/*
 * Turns a path string of letter commands, signed integers, commas and '@'-prefixed references into
 * PathSegment and PathPoint arrays. The constructor runs ParsePath, a per-character state machine
 * that collects text in m_builder. EndRefAndRestart closes each command and records how many times
 * the previous one repeats. ProcessStringValue turns each value into a Coordinate in the flat
 * points list. That list is then paired into points.
 */
using System.Collections;
using System.Text;
using WelriTec.Fields;

internal class PathDataParser
{
    private readonly PathSegment[] m_vmlPathSegments;
    /// <summary>
    /// Built from consecutive Coordinate pairs in points, taken as x then y.
    /// </summary>
    private readonly PathPoint[] m_vml3DSegments;
    /// <summary>
    /// Number of values read since the current command started; even counts are x, odd counts are
    /// y.
    /// </summary>
    private int m_refCount;
    private bool m_isNonCoordinatePath;
    /// <summary>
    /// Last x and y values from a coordinate command, added to values that follow a non-coordinate
    /// command.
    /// </summary>
    private int m_curXOffset;
    private int m_curYOffset;
    private readonly StringBuilder m_builder = new StringBuilder();
    private readonly ArrayList pieces = new ArrayList();
    private readonly ArrayList points = new ArrayList();

    internal PathDataParser(string path)
    {
        ParsePath(path);

        m_vmlPathSegments = new PathSegment[pieces.Count];
        int pi = 0;
        for ( int i = 0; i < pieces.Count; ++i, ++pi )
        {
            m_vmlPathSegments[ i ] = (PathSegment)pieces[ pi ];
        }

        // Integer division drops an unpaired last value: five values give two points.
        m_vml3DSegments = new PathPoint[points.Count / 2];
        for ( int i = 0; i < m_vml3DSegments.Length; ++i )
        {
            m_vml3DSegments[ i ] = new PathPoint(( (Coordinate)points[ 2 * i ] ), ( (Coordinate)points[ 2 * i + 1 ] ));
        }
    }

    /// <summary>
    /// Characters other than digits, '-', letters, ',' and '@' are skipped and keep the current
    /// state.
    /// </summary>
    private void ParsePath(string path)
    {
        PathParserState curState = PathParserState.Command;
        int stringPos = 0;
        for ( ; stringPos < path.Length; ++stringPos )
        {
            char c = path[ stringPos ];

            if ( char.IsDigit(c) || '-' == c )
            {
                switch ( curState )
                {
                    case PathParserState.Restart:
                        curState = PathParserState.Number;
                        break;

                    // A number right after command letters closes that command first.
                    case PathParserState.Command:
                        EndRefAndRestart();
                        curState = PathParserState.Number;
                        break;
                }

                m_builder.Append(c);
            }
            else if ( char.IsLower(c) || char.IsUpper(c) )
            {
                switch ( curState )
                {
                    case PathParserState.Command:
                        // Letters keep adding to one command until the text read so far is a known
                        // path type. Only then does a new letter start the next command.
                        if ( IsPathType(m_builder.ToString()) )
                        {
                            EndRefAndRestart();
                        }
                        break;

                    default:
                        ProcessStringValue();
                        break;
                }

                curState = PathParserState.Command;
                m_builder.Append(c);
            }
            else if ( ',' == c )
            {
                // A comma straight after a command closes it, so ProcessStringValue records an
                // empty value as a default Coordinate.
                if ( PathParserState.Command == curState )
                {
                    EndRefAndRestart();
                }

                ProcessStringValue();
                curState = PathParserState.Restart;
            }
            else if ( '@' == c )
            {
                switch ( curState )
                {
                    case PathParserState.Command:
                        EndRefAndRestart();
                        break;

                    // Back-to-back values such as "@1@2" or "5@2" are split at the '@'.
                    case PathParserState.Ref:
                    case PathParserState.Number:
                        ProcessStringValue();
                        break;
                }

                curState = PathParserState.Ref;
                m_builder.Append(c);
            }
        }

        CompleteState(curState);
    }

    /// <summary>
    /// Flushes any pending value, then appends 'e'. This lets the final EndRefAndRestart give the
    /// last real command its repeat count and add one more segment from "e".
    /// </summary>
    private void CompleteState(PathParserState state)
    {
        switch ( state )
        {
            case PathParserState.Ref:
            case PathParserState.Number:
                ProcessStringValue();
                m_builder.Append('e');
                break;
        }

        EndRefAndRestart();
    }

    /// <summary>
    /// Trace "m0,0l10,10": when '1' arrives, "m" has two values, 2/2 = 1 point. It is rebuilt with
    /// CalculateRefCount(m, 1) before "l" is added with count 0.
    /// </summary>
    private void EndRefAndRestart()
    {
        if ( pieces.Count > 0 )
        {
            PathSegment piece = (PathSegment)pieces[ pieces.Count - 1 ];
            pieces[ pieces.Count - 1 ] = new PathSegment(piece.PathType, CalculateRefCount(piece, m_refCount / 2));
        }

        // Lowercasing makes command letters case-insensitive for GetPathType.
        string vmlPieceSegment = m_builder.ToString().ToLower();
        m_builder.Length = 0;

        PathSegment vmlPiece = new PathSegment(GetPathType(vmlPieceSegment), 0);
        pieces.Add(vmlPiece);

        m_isNonCoordinatePath = IsNonCoordinatePath(vmlPieceSegment);

        m_refCount = 0;
    }

    /// <summary>
    /// Close always counts as one. Other types divide points by points per segment, so 3 points at
    /// 3 per segment give 1. A non-positive divisor returns 0 rather than dividing.
    /// </summary>
    private static int CalculateRefCount(PathSegment piece, int allPointsCount)
    {
        switch ( piece.PathType )
        {
            case Shape.PathType.Close:
                return 1;

            default:
                int iterationCount = piece.GetPointsPerSegment();
                if ( 0 >= iterationCount )
                {
                    return 0;
                }
                return allPointsCount / iterationCount;
        }
    }

    private static bool IsNonCoordinatePath(string pathSegment)
    {
        return pathSegment == Spire.CompoundFile.Doc.ClipboardData.b("㱍", 9)
            || pathSegment == Spire.CompoundFile.Doc.ClipboardData.b("㡍", 9)
            || pathSegment == Spire.CompoundFile.Doc.ClipboardData.b("㩍", 9);
    }

    private static bool IsPathType(string c)
    {
        return GetPathType(c) != Shape.PathType.Unknown;
    }

    private static Shape.PathType GetPathType(string c)
    {
        if ( c != null )
        {
            if ( c == Spire.CompoundFile.Doc.ClipboardData.b("❔", 16) ) return Shape.PathType.LineTo;
            if ( c == Spire.CompoundFile.Doc.ClipboardData.b("⍔", 16) ) return Shape.PathType.CurveTo;
            if ( c == Spire.CompoundFile.Doc.ClipboardData.b("⅔", 16) ) return Shape.PathType.MoveTo;
        }

        return ShapeEnumConverter.ParsePathType(c);
    }

    private void ProcessStringValue()
    {
        string strValue = m_builder.ToString();
        m_builder.Length = 0;

        Coordinate newValue = ParseValue(strValue);

        bool isOdd = StringHelper.IsOdd(m_refCount);

        // Non-reference values after a non-coordinate command are offset by the last coordinate
        // values. They do not update those offsets. After "l10,20", the values "5,5" become 15 and
        // 25.
        if ( m_isNonCoordinatePath && !( strValue.Length > 0 && strValue[ 0 ] == '@' ) )
        {
            if ( isOdd )
            {
                newValue = new Coordinate(newValue.GetLevel() + m_curYOffset);
            }
            else
            {
                newValue = new Coordinate(newValue.GetLevel() + m_curXOffset);
            }
        }
        else if ( !m_isNonCoordinatePath )
        {
            if ( isOdd )
            {
                m_curYOffset = newValue.GetLevel();
            }
            else
            {
                m_curXOffset = newValue.GetLevel();
            }
        }

        points.Add(newValue);

        ++m_refCount;
    }

    internal static Coordinate ParseValue(string strValue)
    {
        // Empty input gives a default Coordinate.
        if ( !StringHelper.HasText(strValue) )
        {
            return new Coordinate();
        }

        bool isRef = false;

        if ( strValue.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("ै", 4)) )
        {
            // All leading '@' characters are trimmed before the rest is parsed as an integer.
            isRef = true;
            strValue = strValue.TrimStart('@');
        }

        return new Coordinate(NumberParser.ParseInt(strValue), isRef);
    }

    internal PathSegment[] Segments
    {
        // Returns the internal array itself, so callers share it.
        get { return m_vmlPathSegments; }
    }

    internal PathPoint[] Curves
    {
        get { return m_vml3DSegments; }
    }

    /// <summary>
    /// Restart follows a comma, Command collects letters, Ref follows '@' and Number collects
    /// digits and '-'.
    /// </summary>
    private enum PathParserState
    {
        Restart,
        Command,
        Ref,
        Number,
    }
}
