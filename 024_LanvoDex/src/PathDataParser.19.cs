/*
 * Defines the types that hold parsed path data. There is an enum of path command kinds, each
 * drawing command having absolute and relative forms, a name paired with a float array, and a
 * segment that ties one command to a hashtable of parameters and a second hashtable of extras.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Find;
using LanvoDex.Exporting.XPS.Schema;
using System.Drawing.Drawing2D;
using System.Collections;

partial class PathDataParser
{
    #region Nested classes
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
        /// <summary>
        /// None is the Command of a segment built with the parameterless constructor.
        /// </summary>
        None
    }
    private class NamedValues
    {
        internal String Name = "";
        internal float[] Values = new float[0];
        public NamedValues(String name, float[] values)
        {
            this.Name = name;
            this.Values = values;
        }
    }
    internal class PathSegment
    {
        internal PathCommand Command = PathCommand.None;
        internal Hashtable Parameters = new Hashtable();
        internal Hashtable Extras = new Hashtable();
        /// <summary>
        /// The parameters table passed in replaces the empty one from the field initializer, while
        /// Extras still starts empty; the table is stored as given, not copied.
        /// </summary>
        public PathSegment(PathCommand command, Hashtable parameters)
        {
            this.Command = command;
            this.Parameters = parameters;
        }               
        public PathSegment()
        {
        }
    }
    #endregion
}
