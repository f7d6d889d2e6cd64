/*
 * Sets the parser's static defaults and declares the types that carry path data. These are a raw
 * command string with its numbers, a typed segment with attribute tables, and the set of command
 * kinds.
 */
using System.Collections;

internal partial class PathDataParser
{

    static PathDataParser()
    {
        // Runs once, before the type is first used.
        int key = 9;
        DefaultFontSize2 = 10f;
        BaseUri = LanvoDex.Actions.PdfNamedAction.b("", key);
        DefaultScale = 0.8f;
    }

    private class CommandSegment
    {

        internal string Command = "";

        internal float[] Values = new float[0];

        public CommandSegment(string command, float[] values)
        {
            this.Command = command;
            this.Values = values;
        }

    }

    internal class PathSegment
    {

        internal PathCommand Command = PathCommand.None;

        internal Hashtable Attributes = new Hashtable();

        internal Hashtable Extras = new Hashtable();

        /// <summary>
        /// Keeps the passed table itself, so changes made through either reference show in both.
        /// Extras stays a fresh table.
        /// </summary>
        public PathSegment(PathCommand command, Hashtable attributes)
        {
            this.Command = command;
            this.Attributes = attributes;
        }

        public PathSegment()
        {
        }

    }

    /// <summary>
    /// Each command has an absolute and a relative form, except ClosePath, which has one. None
    /// comes last, with the value 19.
    /// </summary>
    internal enum PathCommand
    {

        MoveToAbsolute,

        MoveToRelative,

        ClosePath,

        LineToAbsolute,

        LineToRelative,

        HorizontalLineToAbsolute,

        HorizontalLineToRelative,

        VerticalLineToAbsolute,

        VerticalLineToRelative,

        CurveToAbsolute,

        CurveToRelative,

        SmoothCurveToAbsolute,

        SmoothCurveToRelative,

        QuadraticCurveToAbsolute,

        QuadraticCurveToRelative,

        SmoothQuadraticCurveToAbsolute,

        SmoothQuadraticCurveToRelative,

        ElipticalArcAbsolute,

        ElipticalArcRelative,

        None
    }

}
