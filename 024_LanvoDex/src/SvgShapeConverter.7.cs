/*
 * Turns parsed shape nodes into LineShape objects that are added to a layout element, and reads
 * transform text and path command letters. ApplyPageActions and ApplyPageActionsRecursive follow
 * the same steps: they wrap the geometry in a LineShape, resolve a style when the node's iqt table
 * has an "XY" or "BBox" key, append the BBox shape, call ApplyStyle, and then add the result to
 * the element. The second method takes its geometry from the node's "Points" list through
 * ParseCoordinates and BuildContentGroup. Transform text goes through ParseTransformEntries, which
 * builds an integer-keyed table of named operations. BuildTransformMatrix folds that table into a
 * GDI+ Matrix, and TransformPoints applies the matrix to flat coordinate arrays.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal partial class SvgShapeConverter
{
    #region

    /// <summary>
    /// Decodes the bytes with GDI+ and writes the pixel width and height into the ref arguments. If
    /// the data cannot be decoded, the Bitmap constructor throws to the caller and both values stay
    /// as they were.
    /// </summary>
    private static void ReadImageSize(byte[] data, ref float width, ref float height)
    {
        using (Bitmap bitmap = new Bitmap(new MemoryStream(data)))
        {
            width = bitmap.Width;
            height = bitmap.Height;
        }
    }

    /// <summary>
    /// Builds one LineShape from the node's bounded geometry and adds it to element. Any exception
    /// is caught and dropped, so a failure before the final Add3 leaves this node out of the
    /// element without telling the caller.
    /// </summary>
    internal void ApplyPageActions(ConfigNode node, LayoutElement2 element, SizeF size)
    {
        try
        {
            LineShape _tilings_pattern = new LineShape();
            _tilings_pattern.Add3(this.BuildBoundedGeometry(node, size));
            // A style is resolved only when the node's iqt table has an "XY" or a "BBox" key.
            if (node.iqt.ContainsKey("XY") || node.iqt.ContainsKey("BBox"))
            {
                _tilings_pattern.izr(this.ResolveStyle(size, node));
            }
            if (node.iqt.ContainsKey("BBox"))
            {
                this.AppendShape(node, _tilings_pattern, size);
            }
            // ApplyStyle receives the element as well as the shape, and it runs before the shape
            // is added to that element.
            this.ApplyStyle(_tilings_pattern, node, size, element);
            element.Add3(_tilings_pattern);
        }
        catch (Exception e)
        { }
    }

    /// <summary>
    /// Reads the node's "Points" value as a flat list of numbers separated by commas or spaces, and
    /// resolves each one through ResolveLength. Tokens alternate x then y by position, and with
    /// relativeToHeight each y also goes through Span with the page height. With closePath the
    /// array gets two extra slots that repeat the first pair, so "10,20 30,40" gives six values
    /// ending in copies of the first x and y.
    /// </summary>
    private float[] ParseCoordinates(SizeF size, ConfigNode node, bool closePath, bool relativeToHeight)
    {
        int index = 0;

        float[] _points = new float[0];
        string[] _points_string = Convert.ToString(node.iqt["Points"]).Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
        if (closePath) // loop points 
            _points = new float[_points_string.Length + 2];
        else
            _points = new float[_points_string.Length];

        string value = default(string);
        bool isY = false;
        string[] values = _points_string;
        for (int i = 0; i < values.Length; i++)
        {
            value = values[i];
            // isY flips after every token, so even positions are x and odd positions are y,
            // however the pairs were separated in the text.
            if (isY)
            {
                if (relativeToHeight)
                    _points[index] = this.Span(this.ResolveLength(value.Trim(), "", node), size.Height);
                else
                    _points[index] = this.ResolveLength(value.Trim(), "", node);

                isY = false;
            }
            else
            {
                _points[index] = this.ResolveLength(value.Trim(), "", node);
                isY = true;
            }
            index++;
        }

        // Copies the first x and y to the end so the point list ends where it started. With no
        // points at all, both slots stay zero.
        if (closePath) // loop points 
        {
            _points[index] = _points[0];
            _points[index + 1] = _points[1];
        }
        return _points;
    }

    /// <summary>
    /// Wraps the parsed points, with every y passed through Span, as a PointPath inside a PdfPath2
    /// inside a new LineShape. It appends the BBox shape when the node has that key.
    /// </summary>
    private LineShape BuildContentGroup(ConfigNode node, SizeF size, bool closePath)
    {
        float[] _points = this.ParseCoordinates(size, node, closePath, true);

        LineShape _new_tilings_pattern = new LineShape();
        PdfPath2 _new_resource = new PdfPath2();
        PointPath _new_item = new PointPath(_points);
        _new_resource.Add3(_new_item);

        _new_tilings_pattern.Add3(_new_resource);

        if (node.iqt.ContainsKey("BBox"))
        {
            this.AppendShape(node, _new_tilings_pattern, size);
        }

        return _new_tilings_pattern;
    }

    /// <summary>
    /// Point-list counterpart of ApplyPageActions. BuildContentGroup has already appended any BBox
    /// shape, so only the style steps remain here, and exceptions are swallowed in the same way.
    /// </summary>
    internal void ApplyPageActionsRecursive(ConfigNode node, LayoutElement2 element, SizeF size, bool closePath)
    {
        try
        {
            LineShape _tilings_pattern = this.BuildContentGroup(node, size, closePath);

            if (node.iqt.ContainsKey("XY") || node.iqt.ContainsKey("BBox"))
            {
                _tilings_pattern.izr(this.ResolveStyle(size, node));
            }
            this.ApplyStyle(_tilings_pattern, node, size, element);
            element.Add3(_tilings_pattern);
        }
        catch (Exception e)
        { }
    }

    /// <summary>
    /// Parses transform text into a Hashtable keyed 0, 1, 2 and so on, holding one PathSegmentInfo
    /// per operation in text order. A rotate with three values, or a matrix, expands into several
    /// entries.
    /// </summary>
    internal Hashtable ParseTransformEntries(string text, SizeF size)
    {
        Hashtable result = new Hashtable();

        // Splitting on whitespace and ")" leaves each token holding the text up to a closing
        // parenthesis.
        var tokens = text.Split(new string[] { "\n", "\t", "\r", " ", "", ")" }, StringSplitOptions.RemoveEmptyEntries);

        int index = 0;
        int start = 0;

        string token = default(string);
        int tokenStart = default(int);
        int position = default(int);
        string name = default(string);
        string arguments = default(string);
        bool plainNumbers = default(bool);
        string[] values = default(string[]);
        float x = default(float);
        float y = default(float);
        for (int i = 0; i < tokens.Length; i++)
        {
            token = tokens[i];
            if (token.Trim().Length == 0)
                continue;

            // Finds the token at its first occurrence in text, then scans back to the nearest
            // space, comma or ")" at or before that point. The characters between there and the
            // token, with line breaks removed and trimmed, become the operation name.
            tokenStart = text.IndexOf(token);
            for (position = tokenStart; position >= 0; position--)
            {
                start = position;
                if (text[position] == ' ' || text[position] == ',' || text[position] == ')')
                    break;
            }

            name = text.Substring(start, tokenStart - start).Trim().Replace("\n", "").Replace("\r", "");
            arguments = token.Replace("\n", "").Replace("\r", "").Trim();

            // Only the two translate names resolve their arguments as lengths through
            // ResolveLength. Every other operation reads plain invariant-culture decimals.
            plainNumbers = name != "matrix-translate" && name != "matrix-translatex";
            values = arguments.Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);

            if (values.Length > 2)
            {
                // A three-value rotate becomes a translate to the given point, a rotate, and a
                // translate back. For example, "45 10 20" gives translate(10,20), rotate(45),
                // translate(-10,-20) under three consecutive keys; index moves on by two here and
                // once more below.
                if (values.Length == 3 && name == "matrix-rotate")
                {
                    result.Add(index, new PathSegmentInfo("matrix-translate", new float[] { this.ResolveLength(values[1], "", null), this.ResolveLength(values[2], "", null) }));
                    result.Add(index + 1, new PathSegmentInfo("matrix-rotate", new float[] { (float)Convert.ToDecimal(values[0], System.Globalization.CultureInfo.InvariantCulture) }));
                    result.Add(index + 2, new PathSegmentInfo("matrix-translate", new float[] { this.ResolveLength(values[1], "", null) * -1f, this.ResolveLength(values[2], "", null) * -1f }));
                    index += 2;
                }
                else if (name == "matrix")
                {
                    result.Add(index, new PathSegmentInfo("matrix-translate", new float[] { this.ResolveLength(values[4], "", null), this.ResolveLength(values[5], "", null) }));
                    result.Add(index + 1, new PathSegmentInfo("matrix-scale", new float[] { (float)Convert.ToDecimal(values[0], System.Globalization.CultureInfo.InvariantCulture), (float)Convert.ToDecimal(values[3], System.Globalization.CultureInfo.InvariantCulture) }));
                    index++;
                }
            }
            else
            {
                if (plainNumbers)
                    x = (float)Convert.ToDecimal(values[0], System.Globalization.CultureInfo.InvariantCulture);
                else
                    x = this.ResolveLength(values[0], "", null);

                // With a single value, y repeats x, so a scale written as "2" gives (2, 2).
                if (values.Length <= 1)
                    y = x;
                else if (plainNumbers)
                    y = (float)Convert.ToDecimal(values[1], System.Globalization.CultureInfo.InvariantCulture);
                else
                    y = this.ResolveLength(values[1], "", null);

                result.Add(index, new PathSegmentInfo(name, new float[] { x, y }));
            }
            index++;
        }

        return result;
    }

    /// <summary>
    /// Folds the parsed entries into one GDI+ Matrix by reading keys 0 to Count-1 in order. Names
    /// it does not recognise are skipped, and any exception returns an identity matrix instead.
    /// </summary>
    internal Matrix BuildTransformMatrix(string text, SizeF size)
    {
        try
        {
            Matrix _matrix = new Matrix();
            Hashtable p_ht = this.ParseTransformEntries(text, size);

            PathSegmentInfo _data;
            string p_id;
            float[] p_param;
            // These Matrix calls use the default prepend order, so later entries act on points
            // before earlier ones.
            for (int i = 0; i < p_ht.Count; i++)
            {
                _data = (PathSegmentInfo)p_ht[i];
                p_id = _data.Text;
                p_param = _data.Values;
                if (p_id == null)
                {
                    continue;
                }
                // Translate, rotate and scale are each placed between Translate(0, height) and
                // Translate(0, -height), so they work about the point (0, height) with a flipped y
                // axis, and the y offset and the angle are negated. For a translate the wrapping
                // cancels, so (10, 20) moves points by (10, -20). For a scale of 2 with height
                // 800, y = 700 becomes 800 + 2·(700 − 800) = 600.
                if (p_id == "matrix-translate")
                {
                    _matrix.Translate(0, size.Height);
                    _matrix.Translate(p_param[0], p_param[1] * -1);
                    _matrix.Translate(0, -size.Height);
                    continue;
                }

                // Every rotate entry stored by ParseTransformEntries has one or two values, so
                // this length check passes for all of them.
                if (p_id == "matrix-rotate" && p_param.Length <= 2)
                {
                    _matrix.Translate(0, size.Height);
                    _matrix.Rotate(p_param[0] * -1);
                    _matrix.Translate(0, -size.Height);
                    continue;
                }

                if (p_id == "matrix-scale")
                {
                    _matrix.Translate(0, size.Height);
                    _matrix.Scale(p_param[0], p_param[1]);
                    _matrix.Translate(0, -size.Height);
                    continue;
                }

                // skewx converts both values from degrees to shear factors with tan, while skewy
                // passes its values to Shear unchanged. Neither is wrapped with the height
                // translation.
                if (p_id == "matrix-skewx")
                {
                    _matrix.Shear((float)Math.Tan(p_param[0] / 180f * Math.PI), (float)Math.Tan(p_param[1] / 180f * Math.PI));
                    continue;
                }

                if (p_id == "matrix-skewy")
                {
                    _matrix.Shear(p_param[0], p_param[1]);
                    continue;
                }
            }
            return _matrix;
        }
        catch (Exception e)
        {
            return new Matrix();
        }
    }

    /// <summary>
    /// Applies matrix to a flat x,y array by adding a line between each consecutive pair of points
    /// to a GraphicsPath, transforming the path, and copying its points back in order. The result
    /// array has the same length as the input.
    /// </summary>
    internal float[] TransformPoints(Matrix matrix, float[] points)
    {
        float[] result;
        using (GraphicsPath path = new GraphicsPath())
        {
            for (int i = 0; i < points.Length - 3; i += 2)
            {
                path.AddLine(points[i], points[i + 1], points[i + 2], points[i + 3]);
            }
            path.Transform(matrix);
            result = new float[points.Length];
            int index = 0;
            PointF[] pathPoints = path.PathPoints;
            for (int j = 0; j < pathPoints.Length; j++)
            {
                PointF point = pathPoints[j];
                result[index] = point.X;
                result[index + 1] = point.Y;
                index += 2;
            }
        }
        return result;
    }

    /// <summary>
    /// Maps a single SVG path command letter to PathCommand. Lower case gives the relative form,
    /// upper case the absolute form, and both z and Z give ClosePath. Null, padded or
    /// multi-character strings, and any other letter, return None.
    /// </summary>
    private PathCommand ParsePathCommand(string command)
    {
        PathCommand result = PathCommand.None;
        if (command == null)
            return result;
        switch (command)
        {
            case "m":
                result = PathCommand.MoveToRelative;
                break;
            case "M":
                result = PathCommand.MoveToAbsolute;
                break;
            case "c":
                result = PathCommand.CurveToRelative;
                break;
            case "C":
                result = PathCommand.CurveToAbsolute;
                break;
            case "l":
                result = PathCommand.LineToRelative;
                break;
            case "L":
                result = PathCommand.LineToAbsolute;
                break;
            case "z":
            case "Z":
                result = PathCommand.ClosePath;
                break;
            case "v":
                result = PathCommand.VerticalLineToRelative;
                break;
            case "V":
                result = PathCommand.VerticalLineToAbsolute;
                break;
            case "s":
                result = PathCommand.SmoothCurveToRelative;
                break;
            case "S":
                result = PathCommand.SmoothCurveToAbsolute;
                break;
            case "a":
                result = PathCommand.ElipticalArcRelative;
                break;
            case "A":
                result = PathCommand.ElipticalArcAbsolute;
                break;
            case "h":
                result = PathCommand.HorizontalLineToRelative;
                break;
            case "H":
                result = PathCommand.HorizontalLineToAbsolute;
                break;
            case "q":
                result = PathCommand.QuadraticCurveToRelative;
                break;
            case "Q":
                result = PathCommand.QuadraticCurveToAbsolute;
                break;
            case "t":
                result = PathCommand.SmoothQuadraticCurveToRelative;
                break;
            case "T":
                result = PathCommand.SmoothQuadraticCurveToAbsolute;
                break;
            default:
                result = PathCommand.None;
                break;
        }
        return result;

    }

    #endregion
}
