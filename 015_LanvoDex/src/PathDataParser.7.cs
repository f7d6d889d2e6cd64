/*
 * Turns node attributes into path geometry for a chart series, and turns transform strings into
 * GDI+ matrices. The two append methods build a geometry, either from a rectangle path or from a
 * point list read out of the MK attribute. They optionally style it, pass it to ApplyPathToTarget
 * when BG is present, apply the border style, and add it to the series last. ParseSegmentTable
 * splits a transform string into command segments keyed 0, 1, 2, and BuildTransformMatrix folds
 * them in key order into one Matrix. TransformPathPoints then applies such a matrix to a flat x,y
 * array, and LookupPathCommand maps a command letter through a lazily built shared dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class PathDataParser
{
    /// <summary>
    /// Builds a rectangle-based geometry for the node and appends it to A_1; A_2 is the drawing
    /// area size used by every helper step.
    /// </summary>
    internal void AppendTextRun(SvgNode A_0, ChartSeriesElement A_1, System.Drawing.SizeF A_2)
    {
        PathGeometry2 geometry;

        // Any exception from a helper is swallowed, so the node is silently skipped rather than
        // stopping the caller.
        try
        {
            geometry = new PathGeometry2();
            geometry.Add(this.BuildRectPath(A_0, A_2));
            if (A_0.Attributes.ContainsKey("MK") || A_0.Attributes.ContainsKey("BC"))
            {
                // A style is built only when a marker or border colour attribute is present;
                // otherwise the geometry keeps its default style.
                geometry.Style(this.BuildStyleNode(A_2, A_0));
            }

            if (A_0.Attributes.ContainsKey("BG"))
            {
                this.ApplyPathToTarget(A_0, geometry, A_2);
            }

            // The border step receives the series as well as the geometry, and the series Add
            // comes after it, so a geometry that failed part-way is never added.
            this.ApplyBorderStyle(geometry, A_0, A_2, A_1);
            A_1.Add(geometry);
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Reads alternating x,y values from the MK attribute, where each value is wrapped in square
    /// brackets: "[10][20][30][40]" splits into four tokens. When A_2 is true the first point is
    /// repeated at the end to close the shape. When A_3 is true the y values are passed through
    /// GetSpan with the area height.
    /// </summary>
    private float[] ParseCoordinateList(System.Drawing.SizeF A_0, SvgNode A_1, bool A_2, bool A_3)
    {
        float[] array = new float[0];
        string[] array2 = Convert.ToString(A_1.Attributes["MK"]).Split(new string[] { "[", "]" }, StringSplitOptions.RemoveEmptyEntries);

        int num = 0;
        if (A_2)
        {
            // Two extra slots hold the repeated first point, so four tokens give six floats.
            array = new float[array2.Length + 2];
        }
        else
        {
            array = new float[array2.Length];
        }

        // Toggles on every token, so even positions are x values and odd positions are y values.
        bool isY = false;
        string[] array3 = array2;
        for (int i = 0; i < array3.Length; i++)
        {
            string text = array3[i];
            if (!isY)
            {
                array[num] = this.ParseLength(text.Trim(), string.Empty, A_1);
                isY = true;
            }
            else
            {
                if (A_3)
                {
                    // Only y values get the height-dependent GetSpan conversion; x values are
                    // parsed as plain lengths.
                    array[num] = this.GetSpan(this.ParseLength(text.Trim(), string.Empty, A_1), A_0.Height);
                }
                else
                {
                    array[num] = this.ParseLength(text.Trim(), string.Empty, A_1);
                }

                isY = false;
            }

            num++;
        }

        if (A_2)
        {
            // Copies the first x,y pair into the two reserved slots; with tokens 10,20,30,40 the
            // result is 10,20,30,40,10,20.
            array[num] = array[0];
            array[num + 1] = array[1];
        }

        return array;
    }

    /// <summary>
    /// Wraps the parsed point list in a path builder inside a new geometry, always with y values
    /// converted against the area height; A_2 controls whether the shape is closed.
    /// </summary>
    private PathGeometry2 BuildCoordinateBlock(SvgNode A_0, System.Drawing.SizeF A_1, bool A_2)
    {
        float[] p = this.ParseCoordinateList(A_1, A_0, A_2, true);
        PathGeometry2 obj = new PathGeometry2();
        PathBuilder4 obj2 = new PathBuilder4();
        PointListElement pointList = new PointListElement(p);
        obj2.Add(pointList);
        obj.Add(obj2);
        if (A_0.Attributes.ContainsKey("BG"))
        {
            this.ApplyPathToTarget(A_0, obj, A_1);
        }

        return obj;
    }

    /// <summary>
    /// Same flow as AppendTextRun, but the geometry comes from the MK point list instead of a
    /// rectangle, and BG is handled inside BuildCoordinateBlock.
    /// </summary>
    internal void AppendTextRunClipped(SvgNode A_0, ChartSeriesElement A_1, System.Drawing.SizeF A_2, bool A_3)
    {
        PathGeometry2 geometry;
        try
        {
            geometry = this.BuildCoordinateBlock(A_0, A_2, A_3);
            if (A_0.Attributes.ContainsKey("MK") || A_0.Attributes.ContainsKey("BC"))
            {
                geometry.Style(this.BuildStyleNode(A_2, A_0));
            }

            this.ApplyBorderStyle(geometry, A_0, A_2, A_1);
            A_1.Add(geometry);
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// Splits a transform string on its keywords, which leaves only the argument texts. It then
    /// recovers each keyword by locating that text in the original string and scanning backwards.
    /// The result is a table of CommandSegment values keyed by consecutive integers from 0, in the
    /// order they appear.
    /// </summary>
    internal System.Collections.Hashtable ParseSegmentTable(string A_0, System.Drawing.SizeF A_1)
    {
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
        string[] array = A_0.Split(new string[] { "rotate", "translate", "scale", "matrix", "skewX", "skewY" }, StringSplitOptions.RemoveEmptyEntries);
        int num = 0;
        int num2 = 0;
        foreach (string text in array)
        {
            if (text.Trim().Length == 0)
            {
                continue;
            }

            // Scans left from the start of the argument text to the previous space, comma or
            // closing parenthesis, or to index 0. In "translate(10,20) scale(2)" the text "(2)"
            // starts at 22, the scan stops at the space at 16, and the substring trims to "scale".
            int startIndex = A_0.IndexOf(text);
            int num5 = startIndex;
            while (num5 >= 0)
            {
                num2 = num5;
                if (A_0[num5] == ' ' || A_0[num5] == ',' || A_0[num5] == ')')
                {
                    break;
                }

                num5--;
            }

            string startParameter = A_0.Substring(num2, startIndex - num2).Trim().Replace("(", string.Empty)
                .Replace(")", string.Empty);
            string text2 = text.Replace(")", string.Empty).Replace("(", string.Empty).Trim();
            // Translate and matrix arguments go through ParseLength, so they may carry units; the
            // other commands are read as plain invariant-culture decimals.
            bool unitless = startParameter != "translate" && startParameter != "matrix";
            string[] array3 = text2.Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
            if (array3.Length <= 2)
            {
                float first = unitless
                    ? (float)Convert.ToDecimal(array3[0], CultureInfo.InvariantCulture)
                    : this.ParseLength(array3[0], string.Empty, null);
                float second = 0f;
                if (array3.Length <= 1)
                {
                    // A single argument is used for both values, so "scale(2)" becomes {2, 2}.
                    second = first;
                }
                else
                {
                    second = unitless
                        ? (float)Convert.ToDecimal(array3[1], CultureInfo.InvariantCulture)
                        : this.ParseLength(array3[1], string.Empty, null);
                }

                hashtable.Add(num, new CommandSegment(startParameter, new float[] { first, second }));
            }
            else if (array3.Length == 3 && startParameter == "rotate")
            {
                // A three-argument rotate (angle, cx, cy) becomes three keyed segments: a rotate
                // holding the centre, a scale holding the angle, and a rotate holding the negated
                // centre. It therefore uses keys num to num+2.
                hashtable.Add(num, new CommandSegment("rotate", new float[]
                {
                    this.ParseLength(array3[1], string.Empty, null),
                    this.ParseLength(array3[2], string.Empty, null)
                }));
                hashtable.Add(num + 1, new CommandSegment("scale", new float[]
                {
                    (float)Convert.ToDecimal(array3[0], CultureInfo.InvariantCulture)
                }));
                hashtable.Add(num + 2, new CommandSegment("rotate", new float[]
                {
                    this.ParseLength(array3[1], string.Empty, null) * -1f,
                    this.ParseLength(array3[2], string.Empty, null) * -1f
                }));
                num += 2;
            }
            else if (startParameter == "matrix")
            {
                // A six-value matrix keeps only its translation (values 4 and 5) and its diagonal
                // (values 0 and 3), as a translate followed by a scale over two keys.
                hashtable.Add(num, new CommandSegment("translate", new float[]
                {
                    this.ParseLength(array3[4], string.Empty, null),
                    this.ParseLength(array3[5], string.Empty, null)
                }));
                hashtable.Add(num + 1, new CommandSegment("scale", new float[]
                {
                    (float)Convert.ToDecimal(array3[0], CultureInfo.InvariantCulture),
                    (float)Convert.ToDecimal(array3[3], CultureInfo.InvariantCulture)
                }));
                num++;
            }

            num++;
        }

        // Keys are read back by index from 0 to Count-1, so they must stay consecutive for
        // BuildTransformMatrix to find every segment.
        return hashtable;
    }

    /// <summary>
    /// Combines the parsed segments in key order into one Matrix. Each operation is wrapped between
    /// translations by the area height and its negation, with translate y values and rotation
    /// angles negated. Any failure, such as a bad number or a missing key, returns the identity
    /// matrix instead.
    /// </summary>
    internal System.Drawing.Drawing2D.Matrix BuildTransformMatrix(string A_0, System.Drawing.SizeF A_1)
    {
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();

        try
        {
            System.Collections.Hashtable hashtable = this.ParseSegmentTable(A_0, A_1);
            for (int i = 0; i < hashtable.Count; i++)
            {
                string text = (hashtable[i] as CommandSegment).Command;
                float[] values = (hashtable[i] as CommandSegment).Values;
                if (text == "translate")
                {
                    // For translate(10,20) with a height of 100, the three calls net to a move of
                    // (10, -20).
                    matrix.Translate(0f, A_1.Height);
                    matrix.Translate(values[0], values[1] * -1f);
                    matrix.Translate(0f, -A_1.Height);
                }
                else if (text == "scale")
                {
                    matrix.Translate(0f, A_1.Height);
                    matrix.Scale(values[0], values[1]);
                    matrix.Translate(0f, -A_1.Height);
                }
                else if (text == "rotate")
                {
                    // Only segments with at most two values rotate, and the angle is taken from
                    // the first value.
                    if (values.Length <= 2)
                    {
                        matrix.Translate(0f, A_1.Height);
                        matrix.Rotate(values[0] * -1f);
                        matrix.Translate(0f, -A_1.Height);
                    }
                }
                else if (text == "matrix")
                {
                    matrix.Shear(values[0], values[1]);
                }
                else if (text == "skewX")
                {
                    // Converts the degree values to radians and uses their tangents as shear
                    // factors, so 45 degrees gives a factor of about 1.
                    matrix.Shear((float)Math.Tan(values[0] / 180f * 3.1415926535897931), (float)Math.Tan(values[1] / 180f * 3.1415926535897931));
                }
            }
        }
        catch (Exception)
        {
            matrix = new System.Drawing.Drawing2D.Matrix();
        }

        return matrix;
    }

    /// <summary>
    /// Applies a matrix to a flat x,y array by joining consecutive points with lines in a temporary
    /// GraphicsPath. The path is transformed and its points are copied back pairwise into an array
    /// the same length as the input.
    /// </summary>
    internal float[] TransformPathPoints(System.Drawing.Drawing2D.Matrix A_0, float[] A_1)
    {
        float[] result;
        using (System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath())
        {
            // Stops three short of the end so that i+3 is always a valid index; n points produce
            // n-1 line segments.
            for (int i = 0; i < A_1.Length - 3; i += 2)
            {
                graphicsPath.AddLine(A_1[i], A_1[i + 1], A_1[i + 2], A_1[i + 3]);
            }

            graphicsPath.Transform(A_0);
            float[] array = new float[A_1.Length];
            int num = 0;
            PointF[] pathPoints = graphicsPath.PathPoints;
            for (int j = 0; j < pathPoints.Length; j++)
            {
                PointF pointF = pathPoints[j];
                array[num] = pointF.X;
                array[num + 1] = pointF.Y;
                num += 2;
            }
            result = array;
        }

        return result;
    }

    // Maps an SVG path command letter to its PathCommand equivalent.
    private PathDataParser.PathCommand LookupPathCommand(string A_0)
    {
        PathDataParser.PathCommand result = PathDataParser.PathCommand.None;
        if (A_0 != null)
        {
            // The dictionary is built on first use and stored in a shared static field, so later
            // calls only perform the lookup.
            if (SymbolTables.PathCommandMap == null)
            {
                var map = new Dictionary<string, int>(20);
                map.Add("M", 0);
                map.Add("m", 1);
                map.Add("L", 2);
                map.Add("l", 3);
                map.Add("C", 4);
                map.Add("c", 5);
                map.Add("Q", 6);
                map.Add("q", 7);
                map.Add("A", 8);
                map.Add("a", 9);
                map.Add("z", 10);
                map.Add("Z", 11);
                map.Add("H", 12);
                map.Add("h", 13);
                map.Add("T", 14);
                map.Add("t", 15);
                map.Add("S", 16);
                map.Add("s", 17);
                map.Add("V", 18);
                map.Add("v", 19);
                SymbolTables.PathCommandMap = map;
            }

            int num;
            // A null letter, or one not in the table, leaves the result as PathCommand.None.
            if (SymbolTables.PathCommandMap.TryGetValue(A_0, out num))
            {
                switch (num)
                {
                    case 0: result = PathDataParser.PathCommand.MoveToAbsolute; break;
                    case 1: result = PathDataParser.PathCommand.MoveToRelative; break;
                    case 2: result = PathDataParser.PathCommand.ClosePath; break;
                    case 3: result = PathDataParser.PathCommand.ClosePath; break;
                    case 4: result = PathDataParser.PathCommand.LineToAbsolute; break;
                    case 5: result = PathDataParser.PathCommand.LineToRelative; break;
                    case 6: result = PathDataParser.PathCommand.HorizontalLineToAbsolute; break;
                    case 7: result = PathDataParser.PathCommand.HorizontalLineToRelative; break;
                    case 8: result = PathDataParser.PathCommand.VerticalLineToAbsolute; break;
                    case 9: result = PathDataParser.PathCommand.VerticalLineToRelative; break;
                    case 10: result = PathDataParser.PathCommand.CurveToAbsolute; break;
                    case 11: result = PathDataParser.PathCommand.CurveToRelative; break;
                    case 12: result = PathDataParser.PathCommand.SmoothCurveToAbsolute; break;
                    case 13: result = PathDataParser.PathCommand.SmoothCurveToRelative; break;
                    case 14: result = PathDataParser.PathCommand.QuadraticCurveToAbsolute; break;
                    case 15: result = PathDataParser.PathCommand.QuadraticCurveToRelative; break;
                    case 16: result = PathDataParser.PathCommand.SmoothQuadraticCurveToAbsolute; break;
                    case 17: result = PathDataParser.PathCommand.SmoothQuadraticCurveToRelative; break;
                    case 18: result = PathDataParser.PathCommand.ElipticalArcAbsolute; break;
                    case 19: result = PathDataParser.PathCommand.ElipticalArcRelative; break;
                    default: result = PathDataParser.PathCommand.None; break;
                }
            }
        }

        return result;
    }
}
