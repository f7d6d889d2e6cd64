/*
 * Builds drawable shapes from a node's attributes and builds GDI+ matrices from transform strings.
 * AddPageContent and AddScaledPageContent each make a ShapePath, may replace its Transform, apply
 * text and graphics styling, and append it to the ContentStream. ParseTransformList breaks a
 * transform string into numbered PathSegment entries. BuildTransformMatrix then replays those
 * entries in key order onto a single Matrix. ParsePathCommand maps command names to PathCommand
 * values through a static table that is filled on first use and shared by every instance.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

/// <summary>
/// Summary description for PdfAnnotationHelper.</summary>
internal partial class PdfAnnotationHelper
{
    /// <summary>
    /// Filled once by ParsePathCommand on its first non-null call and reused by every later call
    /// and every instance.
    /// </summary>
    private static Dictionary<string, PathCommand> pathCommands;

    /// <summary>
    /// One parsed transform step: an operation name and its numeric arguments, stored under an int
    /// key by ParseTransformList and read back in key order by BuildTransformMatrix.
    /// </summary>
    struct PathSegment
    {
        public string Name;

        public float[] Values;

        public PathSegment(string name, float[] values)
        {
            this.Name = name;
            this.Values = values;
        }
    }

    /// <summary>
    /// Decodes the bytes with Bitmap only to read the pixel dimensions, then disposes the bitmap.
    /// Data that cannot be decoded as an image makes the constructor throw, and nothing here
    /// catches it.
    /// </summary>
    private static void GetImageSize(byte[] data, ref float width, ref float height)
    {
        using (Bitmap bitmap = new Bitmap(new MemoryStream(data)))
        {
            width = bitmap.Width;
            height = bitmap.Height;
        }
    }

    /// <summary>
    /// Order matters: geometry first, then Transform, then text style, then graphics style, and
    /// only then Add. If any step throws, the shape is never added and the failure is not reported.
    /// </summary>
    internal void AddPageContent(PdfDictionary node, ContentStream content, SizeF size)
    {
        try
        {
            ShapePath shape = new ShapePath();
            shape.Add(this.BuildScaledPathGeometry(node, size));
            // When neither key is present, the shape keeps the Transform it was constructed with.
            if (node.Items.ContainsKey(PdfNamedAction.b("", 2)) || node.Items.ContainsKey(PdfNamedAction.b("", 2)))
            {
                shape.Transform = this.BuildTextRun(size, node);
            }
            if (node.Items.ContainsKey(PdfNamedAction.b("", 2)))
            {
                this.ApplyTextStyle(node, shape, size);
            }
            this.ApplyGraphicsStyle(shape, node, size, content);
            content.Add(shape);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Reads one attribute as a flat coordinate list, alternating X and Y. Even slots take the
    /// resolved value as is; with flipY, odd slots are passed through SpanBetween with the page
    /// height. With close, two extra slots repeat the first pair; for example, "10,20 30,40" yields
    /// six values ending with a copy of the first X and flipped Y.
    /// </summary>
    private float[] ParseFloatArray(SizeF size, PdfDictionary node, bool close, bool flipY)
    {
        string[] parts = Convert.ToString(node.Items[PdfNamedAction.b("", 0)]).Split(new string[] { PdfNamedAction.b("", 0), PdfNamedAction.b("", 0) }, StringSplitOptions.RemoveEmptyEntries);
        float[] values;
        if (close)
        {
            values = new float[parts.Length + 2];
        }
        else
        {
            values = new float[parts.Length];
        }
        // index advances for every part, so values keeps the input order and isY toggles
        // regardless of what each part holds.
        int index = 0;
        bool isY = false;
        foreach (string part in parts)
        {
            if (!isY)
            {
                values[index] = this.ResolveLengthValue(part.Trim(), "", node);
                isY = true;
            }
            else
            {
                if (flipY)
                {
                    values[index] = this.SpanBetween(this.ResolveLengthValue(part.Trim(), "", node), size.Height);
                }
                else
                {
                    values[index] = this.ResolveLengthValue(part.Trim(), "", node);
                }
                isY = false;
            }
            index++;
        }
        // An empty list with close yields just two slots, and both stay 0 because they are copied
        // onto themselves.
        if (close)
        {
            values[index] = values[0];
            values[index + 1] = values[1];
        }
        return values;
    }

    /// <summary>
    /// Always flips Y against the page height, then wraps the whole list in one PointList inside a
    /// single figure. Text style is applied here only when the checked key exists.
    /// </summary>
    private ShapePath BuildPathContent(PdfDictionary node, SizeF size, bool close)
    {
        float[] values = this.ParseFloatArray(size, node, close, true);
        ShapePath shape = new ShapePath();
        PathFigure2 figure = new PathFigure2();
        PointList points = new PointList(values);
        figure.Add(points);
        shape.Add(figure);
        if (node.Items.ContainsKey(PdfNamedAction.b("", 18)))
        {
            this.ApplyTextStyle(node, shape, size);
        }
        return shape;
    }

    /// <summary>
    /// Same flow as AddPageContent, but the geometry comes from a coordinate list. close decides
    /// whether the figure ends back on its first point; exceptions are swallowed, so a malformed
    /// list simply leaves the shape out.
    /// </summary>
    internal void AddScaledPageContent(PdfDictionary node, ContentStream content, SizeF size, bool close)
    {
        try
        {
            ShapePath shape = this.BuildPathContent(node, size, close);
            if (node.Items.ContainsKey(PdfNamedAction.b("", 7)) || node.Items.ContainsKey(PdfNamedAction.b("", 7)))
            {
                shape.Transform = this.BuildTextRun(size, node);
            }
            this.ApplyGraphicsStyle(shape, node, size, content);
            content.Add(shape);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Splits the string into argument tokens. For each token it finds the token's first occurrence
    /// in the original string and scans backwards to the preceding space, comma or ')' to recover
    /// the operation name. Segments are keyed by a running index starting at 0.
    /// </summary>
    internal Hashtable ParseTransformList(string transform, SizeF size)
    {
        Hashtable segments = new Hashtable();
        string[] tokens = transform.Split(new string[] { PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3), PdfNamedAction.b("", 3) }, StringSplitOptions.RemoveEmptyEntries);
        int index = 0;
        int start = 0;
        foreach (string token in tokens)
        {
            if (token.Trim().Length == 0)
            {
                continue;
            }
            int end = transform.IndexOf(token);
            int position = end;
            // start ends on the delimiter, or at 0 if none is found. The substring from there to
            // the token is trimmed and stripped to produce name.
            while (position >= 0)
            {
                start = position;
                char current = transform[position];
                if (current == ' ' || current == ',' || current == ')')
                {
                    break;
                }
                position--;
            }
            string name = transform.Substring(start, end - start).Trim().Replace(PdfNamedAction.b("", 3), "").Replace(PdfNamedAction.b("", 3), "");
            string arguments = token.Replace(PdfNamedAction.b("", 3), "").Replace(PdfNamedAction.b("", 3), "").Trim();
            // plainNumber picks invariant-culture Convert.ToDecimal for the arguments. The two
            // excluded names go through ResolveLengthValue instead.
            bool plainNumber = name != PdfNamedAction.b("", 3) && name != PdfNamedAction.b("", 3);
            string[] values = arguments.Split(new string[] { PdfNamedAction.b("", 3), PdfNamedAction.b("", 3) }, StringSplitOptions.RemoveEmptyEntries);
            // Three arguments under the matching name expand into three consecutive segments: the
            // pair (a1, a2), then the single value a0, then (-a1, -a2). This makes the middle step
            // act about that point. For example, "30 10 20" gives [10,20], [30], [-10,-20].
            if (values.Length > 2)
            {
                if (values.Length == 3)
                {
                    if (name == PdfNamedAction.b("", 3))
                    {
                        segments.Add(index, new PathSegment(PdfNamedAction.b("", 3), new float[] { this.ResolveLengthValue(values[1], "", null), this.ResolveLengthValue(values[2], "", null) }));
                        segments.Add(index + 1, new PathSegment(PdfNamedAction.b("", 3), new float[] { (float)Convert.ToDecimal(values[0], CultureInfo.InvariantCulture) }));
                        segments.Add(index + 2, new PathSegment(PdfNamedAction.b("", 3), new float[] { this.ResolveLengthValue(values[1], "", null) * -1f, this.ResolveLengthValue(values[2], "", null) * -1f }));
                        // Together with the index++ at the end of the loop, this moves past all
                        // three keys just used.
                        index += 2;
                    }
                }
                else if (name == PdfNamedAction.b("", 3))
                {
                    // With more arguments, the first segment takes values 4 and 5 and the second
                    // takes values 0 and 3. Values 1 and 2 are not read.
                    segments.Add(index, new PathSegment(PdfNamedAction.b("", 3), new float[] { this.ResolveLengthValue(values[4], "", null), this.ResolveLengthValue(values[5], "", null) }));
                    segments.Add(index + 1, new PathSegment(PdfNamedAction.b("", 3), new float[] { (float)Convert.ToDecimal(values[0], CultureInfo.InvariantCulture), (float)Convert.ToDecimal(values[3], CultureInfo.InvariantCulture) }));
                    index++;
                }
            }
            else
            {
                // One or two arguments give a single X,Y segment. A lone value is reused for Y, so
                // "2" becomes [2,2]. An empty argument list makes values[0] throw, and
                // BuildTransformMatrix catches that.
                float x;
                if (plainNumber)
                {
                    x = (float)Convert.ToDecimal(values[0], CultureInfo.InvariantCulture);
                }
                else
                {
                    x = this.ResolveLengthValue(values[0], "", null);
                }
                float y = 0f;
                if (values.Length <= 1)
                {
                    y = x;
                }
                else if (plainNumber)
                {
                    y = (float)Convert.ToDecimal(values[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    y = this.ResolveLengthValue(values[1], "", null);
                }
                segments.Add(index, new PathSegment(name, new float[] { x, y }));
            }
            index++;
        }
        return segments;
    }

    /// <summary>
    /// Replays the parsed segments in key order from 0 to Count-1 onto one Matrix. Any exception
    /// while parsing or replaying returns a fresh identity Matrix rather than a partly built one.
    /// </summary>
    internal Matrix BuildTransformMatrix(string transform, SizeF size)
    {
        Matrix result;
        try
        {
            Matrix matrix = new Matrix();
            Hashtable segments = ParseTransformList(transform, size);
            for (int i = 0; i < segments.Count; i++)
            {
                PathSegment segment = (PathSegment)segments[i];
                string name = segment.Name;
                float[] values = segment.Values;
                if (name == null)
                {
                    continue;
                }
                if (name == PdfNamedAction.b("", 2))
                {
                    // The step is sandwiched between translations by the page height, so it pivots
                    // about (0, size.Height) instead of the origin. The angle is negated, so 90
                    // becomes Rotate(-90).
                    if (values.Length <= 2)
                    {
                        matrix.Translate(0f, size.Height);
                        matrix.Rotate(values[0] * -1f);
                        matrix.Translate(0f, -size.Height);
                    }
                }
                else if (name == PdfNamedAction.b("", 2))
                {
                    // The three translations add up to a net offset of (v0, -v1). Y is negated to
                    // match the flipped page axis.
                    matrix.Translate(0f, size.Height);
                    matrix.Translate(values[0], values[1] * -1f);
                    matrix.Translate(0f, -size.Height);
                }
                else if (name == PdfNamedAction.b("", 2))
                {
                    // Scaling happens about (0, size.Height), which stays fixed. With factors
                    // (2,2), a point one unit above that corner ends up two units above it.
                    matrix.Translate(0f, size.Height);
                    matrix.Scale(values[0], values[1]);
                    matrix.Translate(0f, -size.Height);
                }
                else if (name == PdfNamedAction.b("", 2))
                {
                    // The shear factors are used as given. The next branch instead treats its
                    // values as degrees and converts them with tan, so 45 gives a factor of about
                    // 1.
                    matrix.Shear(values[0], values[1]);
                }
                else if (name == PdfNamedAction.b("", 2))
                {
                    matrix.Shear((float)Math.Tan(values[0] / 180f * Math.PI), (float)Math.Tan(values[1] / 180f * Math.PI));
                }
            }
            result = matrix;
        }
        catch (Exception)
        {
            result = new Matrix();
        }
        return result;
    }

    /// <summary>
    /// Rebuilds the coordinate list as consecutive line segments in a GraphicsPath, applies the
    /// matrix, and copies PathPoints back into an array the same length as the input. With fewer
    /// than four values, no line is added.
    /// </summary>
    internal float[] TransformPoints(Matrix matrix, float[] points)
    {
        using (GraphicsPath path = new GraphicsPath())
        {
            for (int i = 0; i < points.Length - 3; i += 2)
            {
                path.AddLine(points[i], points[i + 1], points[i + 2], points[i + 3]);
            }
            path.Transform(matrix);
            float[] result = new float[points.Length];
            int index = 0;
            foreach (PointF point in path.PathPoints)
            {
                result[index] = point.X;
                result[index + 1] = point.Y;
                index += 2;
            }
            return result;
        }
    }

    /// <summary>
    /// A null name or any name not in the table yields PathCommand.None. The table is built only
    /// the first time a non-null name arrives.
    /// </summary>
    private PathCommand ParsePathCommand(string name)
    {
        if (name == null)
        {
            return PathCommand.None;
        }
        if (pathCommands == null)
        {
            Dictionary<string, PathCommand> commands = new Dictionary<string, PathCommand>(20);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.MoveToAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.MoveToRelative);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.ClosePath);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.ClosePath);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.LineToAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.LineToRelative);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.HorizontalLineToAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.HorizontalLineToRelative);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.VerticalLineToAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.VerticalLineToRelative);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.CurveToAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.CurveToRelative);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.SmoothCurveToAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.SmoothCurveToRelative);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.QuadraticCurveToAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.QuadraticCurveToRelative);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.SmoothQuadraticCurveToAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.SmoothQuadraticCurveToRelative);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.ElipticalArcAbsolute);
            commands.Add(PdfNamedAction.b("", 18), PathCommand.ElipticalArcRelative);
            pathCommands = commands;
        }
        PathCommand command;
        // The lookup uses the dictionary's default ordinal, case-sensitive string comparison.
        if (pathCommands.TryGetValue(name, out command))
        {
            return command;
        }
        return PathCommand.None;
    }
}
