partial class ContentRenderer
{
    /// <summary>
    /// Runs once before the class is first used and sets the static defaults shared by all
    /// rendering.
    /// </summary>
    static ContentRenderer()
    {
        GlobalScale = 10;
        Label = LanvoDex.Actions.PdfNamedAction.b("", 5);
        FontScale = .8f;
    }

    /// <summary>
    /// Pairs a segment name with its numeric arguments. The fields start empty rather than null,
    /// but the constructor stores whatever it is given.
    /// </summary>
    class PathSegment
    {
        internal string Name = "";
        internal float[] Values = new float[0];

        public PathSegment (string name, float[] values)
        {
            Name = name;
            Values = values;
        }
    }
    /// <summary>
    /// Holds one path command with its arguments in a Hashtable. The parameterless constructor
    /// leaves Command as None with empty tables, and neither constructor sets Extras.
    /// </summary>
    internal class PathSegment2
    {
        internal PathCommand Command = PathCommand.None;
        internal System.Collections.Hashtable Parameters = new System.Collections.Hashtable();
        internal System.Collections.Hashtable Extras = new System.Collections.Hashtable();

        public PathSegment2(PathCommand command, System.Collections.Hashtable parameters)
        {
            Command = command;
            Parameters = parameters;
        }
        public PathSegment2() {}
    }
    /// <summary>
    /// Every command except ClosePath and None comes as an absolute form followed by its relative
    /// form. None is the default for a segment that has no command yet.
    /// </summary>
    internal enum PathCommand
    {
        MoveToAbsolute, MoveToRelative, ClosePath, LineToAbsolute, LineToRelative,
        HorizontalLineToAbsolute, HorizontalLineToRelative, VerticalLineToAbsolute,
        VerticalLineToRelative, CurveToAbsolute, CurveToRelative, SmoothCurveToAbsolute,
        SmoothCurveToRelative, QuadraticCurveToAbsolute, QuadraticCurveToRelative,
        SmoothQuadraticCurveToAbsolute, SmoothQuadraticCurveToRelative, ElipticalArcAbsolute, ElipticalArcRelative,
        None
    }
}
