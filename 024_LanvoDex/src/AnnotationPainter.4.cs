/*
 * Turns annotation nodes into drawing elements inside a ShapeGroup2. RenderAnnotation turns an
 * image resource into an ImageElement placed in a vertically flipped group. RenderTemplate and
 * RenderOverlay build PdfPath2 shapes, the overlay from coordinate lists read by ParseCoordinates.
 * BuildTransform replays the operations that ParseOperations reads from a transform string onto a
 * Drawing2D Matrix. The render methods swallow every exception, and each adds to the group only as
 * its last step, so a node that fails to parse leaves the group unchanged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Collects position, size and image bytes from the node's entries. If any bytes were loaded,
    /// it sizes the image to its decoded pixel dimensions, fits it into the clamped width and
    /// height through CreateAlignedTransform, and then offsets it by x and y.
    /// </summary>
    internal void RenderAnnotation(ActionDictionary node, ShapeGroup2 group, SizeF boxSize)
    {
        try
        {
            // All four values default to zero, so a missing size entry leaves w or h at 0 before
            // clamping.
            float x = 0f, y = 0f, w = 0f, h = 0f;
            // An empty array marks "no image"; the check below then skips all drawing.
            byte[] content = new byte[0];
            foreach (DictionaryEntry entry in node.Entries)
            {
                string key = entry.Key.ToString();
                if (key == null)
                {
                    continue;
                }
                if (key == "")
                {
                    x = ConvertToPoints(node.Entries[""].ToString(), "", node);
                }
                else if (key == "")
                {
                    y = ConvertToPoints(node.Entries[""].ToString(), "", node);
                }
                else if (key == "")
                {
                    w = ConvertToPoints(node.Entries[""].ToString(), "", node);
                }
                else if (key == "")
                {
                    h = ConvertToPoints(node.Entries[""].ToString(), "", node);
                }
                else if (key == "")
                {
                    // The resource is fetched by the entry's text through context.LoadResource; a
                    // missing resource throws and is absorbed by the outer catch.
                    content = context.LoadResource(this, new NamedTextElement(node.Entries[""].ToString())).GetBytes();
                }
            }
            if (content.Length > 0)
            {
                ShapeGroup2 imageGroup = new ShapeGroup2();
                // The matrix (1, 0, 0, -1, 0, height) maps y to height − y. With a box height of
                // 100, a point at y = 20 lands at 80, so content laid out with y downward appears
                // upright.
                imageGroup.SetTransform(new TransformMatrix3(1f, 0f, 0f, -1f, 0f, boxSize.Height));
                float imageWidth = 0f;
                float imageHeight = 0f;
                // The image's native pixel size becomes the source rectangle that the alignment
                // transform maps.
                ReadImageSize(content, ref imageWidth, ref imageHeight);
                SizeF targetSize = new SizeF(imageWidth, imageHeight);
                // The vector describes the image rectangle as [0, 0, width, height], which
                // CreateAlignedTransform receives together with the target w and h.
                float[] vector = new float[4];
                vector[2] = imageWidth;
                vector[3] = imageHeight;
                // The target area never exceeds the box. A width of 300 in a box 200 wide becomes
                // 200.
                w = Math.Min(w, boxSize.Width);
                h = Math.Min(h, boxSize.Height);
                string alignment = "";
                if (node.Entries.Contains(""))
                {
                    // A non-string value makes this cast throw, which drops the whole annotation
                    // through the catch.
                    alignment = (string)node.Entries[""];
                }
                TransformMatrix3 transformData = CreateAlignedTransform(vector, w, h, alignment);
                RectangleF rt = new RectangleF(0f, 0f, targetSize.Width, targetSize.Height);
                // The image's own rectangle is mapped through the alignment transform, so rt
                // carries both the scaled size and the alignment offset inside w × h.
                rt = transformData.TransformRect(rt);
                imageGroup.Add(new ImageElement(new PointF(x + rt.X, y + rt.Y), rt.Size, content));
                group.Add(imageGroup);
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Decodes the bytes with GDI+ only to read the pixel width and height, then disposes the
    /// bitmap. Undecodable data throws to the caller.
    /// </summary>
    private static void ReadImageSize(byte[] content, ref float x, ref float y)
    {
        using (Bitmap img = new Bitmap(new MemoryStream(content)))
        {
            x = img.Width;
            y = img.Height;
        }
    }

    /// <summary>
    /// Builds one path from BuildBoundedPaths, optionally sets its style and appends content, then
    /// runs ApplyStyle before the path is added. ApplyStyle also receives the group.
    /// </summary>
    internal void RenderTemplate(ActionDictionary node, ShapeGroup2 group, SizeF boxSize)
    {
        try
        {
            PdfPath2 path = new PdfPath2();
            path.Add(BuildBoundedPaths(node, boxSize));
            if (node.Entries.ContainsKey("") || node.Entries.ContainsKey(""))
            {
                path.SetStyle(ParseStyle(boxSize, node));
            }
            if (node.Entries.ContainsKey(""))
            {
                AppendPathContent(node, path, boxSize);
            }
            ApplyStyle(path, node, boxSize, group);
            group.Add(path);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Splits the coordinate text and converts the pieces in alternating x, y order through
    /// ConvertToPoints. When isFlipped is set, each y value also goes through Difference with the
    /// box height. With isClosed, two extra slots repeat the first pair to close the shape. For
    /// example, "10 20 30 40" closed yields six values ending with copies of the first two.
    /// </summary>
    private float[] ParseCoordinates(SizeF boxSize, ActionDictionary node, bool isClosed, bool isFlipped)
    {
        // This empty array is always replaced by one of the two allocations below.
        float[] componetValue = new float[0];
        string[] components = Convert.ToString(node.Entries[""]).Split(new string[] { "", "" }, StringSplitOptions.RemoveEmptyEntries);
        // A closed shape needs two more slots than there are pieces. With no pieces, the result is
        // still two values copied from slot 0.
        if (isClosed)
        {
            componetValue = new float[components.Length + 2];
        }
        else
        {
            componetValue = new float[components.Length];
        }
        int index = 0;
        // The flag toggles per piece, so an odd count leaves the last x without a y.
        bool isVertical = false;
        for (int i = 0; i < components.Length; i++)
        {
            string component = components[i];
            if (!isVertical)
            {
                componetValue[index] = ConvertToPoints(component.Trim(), "", node);
                isVertical = true;
            }
            else
            {
                if (isFlipped)
                {
                    componetValue[index] = Difference(ConvertToPoints(component.Trim(), "", node), boxSize.Height);
                }
                else
                {
                    componetValue[index] = ConvertToPoints(component.Trim(), "", node);
                }
                isVertical = false;
            }
            index++;
        }
        if (isClosed)
        {
            componetValue[index] = componetValue[0];
            componetValue[index + 1] = componetValue[1];
        }
        return componetValue;
    }

    private PdfPath2 BuildAppearance(ActionDictionary node, SizeF boxSize, bool isClosed)
    {
        // Overlay coordinates are always flipped, unlike the flag left open to other callers.
        float[] points = ParseCoordinates(boxSize, node, isClosed, true);
        PdfPath2 path = new PdfPath2();
        PathFigure2 figure = new PathFigure2();
        // All points go into a single PointPath in one figure, so the shape is drawn as one
        // continuous figure.
        PointPath pointPath = new PointPath(points);
        figure.Add(pointPath);
        path.Add(figure);
        if (node.Entries.ContainsKey(""))
        {
            AppendPathContent(node, path, boxSize);
        }
        return path;
    }

    /// <summary>
    /// Same flow as RenderTemplate, except that the geometry comes from the node's own coordinate
    /// list and isClosed controls whether the first point is repeated.
    /// </summary>
    internal void RenderOverlay(ActionDictionary node, ShapeGroup2 group, SizeF boxSize, bool isClosed)
    {
        try
        {
            PdfPath2 path = BuildAppearance(node, boxSize, isClosed);
            if (node.Entries.ContainsKey("") || node.Entries.ContainsKey(""))
            {
                path.SetStyle(ParseStyle(boxSize, node));
            }
            ApplyStyle(path, node, boxSize, group);
            group.Add(path);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Splits the source into parameter pieces. For each piece, it scans backwards from the piece's
    /// first occurrence in the source to the nearest space, comma or ')', and treats the text in
    /// between as the command name. Entries are stored under consecutive integer keys starting at
    /// 0, which BuildTransform reads in order.
    /// </summary>
    internal Hashtable ParseOperations(string sourceData, SizeF boxSize)
    {
        Hashtable table = new Hashtable();
        string[] commands = sourceData.Split(new string[] { ":", "", "", "", "", "" }
            , StringSplitOptions.RemoveEmptyEntries);
        int n = 0;
        int start = 0;
        for (int k = 0; k < commands.Length; k++)
        {
            string command = commands[k];
            if (command.Trim().Length == 0)
            {
                continue;
            }
            // IndexOf finds the first occurrence, so the command name is taken from text before
            // that position.
            int end = sourceData.IndexOf(command);
            for (int index = end; index >= 0; index--)
            {
                start = index;
                if (sourceData[index] == ' ' || sourceData[index] == ',' || sourceData[index] == ')')
                {
                    break;
                }
            }
            string commandName = sourceData.Substring(start, end - start).Trim().Replace("(", "").Replace(")", "");
            string paramaters = command.Replace("(", "").Replace(")", "").Trim();
            // Plain commands read their numbers as invariant-culture decimals; the others go
            // through ConvertToPoints with unit handling.
            bool isPlain = commandName != "" && commandName != "";
            string[] parameterArray = paramaters.Split(new string[] { ",", "" }
                , StringSplitOptions.RemoveEmptyEntries);
            if (parameterArray.Length > 2)
            {
                // The three-parameter form expands into three entries: the point, the angle, and
                // the negated point. For example, "45,10,20" gives [10, 20] in points, then [45],
                // then [−10, −20]. The n += 2 here plus the n++ at the loop's end advance the key
                // by three.
                if (parameterArray.Length == 3 && commandName == "")
                {
                    table.Add(n, new CoordinateEntry(
                        "",
                        new float[] { ConvertToPoints(parameterArray[1], "", null), ConvertToPoints(parameterArray[2], "", null) }));
                    table.Add(n + 1, new CoordinateEntry(
                        "",
                        new float[] { (float)Convert.ToDecimal(parameterArray[0], CultureInfo.InvariantCulture) }));
                    table.Add(n + 2, new CoordinateEntry(
                        "",
                        new float[] { ConvertToPoints(parameterArray[1], "", null) * -1f, ConvertToPoints(parameterArray[2], "", null) * -1f }));
                    n += 2;
                }
                else if (commandName == "")
                {
                    // Parameters 4 and 5 form a point entry, and parameters 0 and 3 form a second
                    // entry. The extra n++ here accounts for that second key.
                    table.Add(n, new CoordinateEntry(
                        "",
                        new float[] { ConvertToPoints(parameterArray[4], "", null), ConvertToPoints(parameterArray[5], "", null) }));
                    table.Add(n + 1, new CoordinateEntry(
                        "",
                        new float[] { (float)Convert.ToDecimal(parameterArray[0], CultureInfo.InvariantCulture), (float)Convert.ToDecimal(parameterArray[3], CultureInfo.InvariantCulture) }));
                    n++;
                }
            }
            else
            {
                float first;
                if (isPlain)
                {
                    first = (float)Convert.ToDecimal(parameterArray[0], CultureInfo.InvariantCulture);
                }
                else
                {
                    first = ConvertToPoints(parameterArray[0], "", null);
                }
                float second = 0f;
                // With a single parameter, the second value repeats the first, so "2" yields [2,
                // 2].
                if (parameterArray.Length <= 1)
                {
                    second = first;
                }
                else if (isPlain)
                {
                    second = (float)Convert.ToDecimal(parameterArray[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    second = ConvertToPoints(parameterArray[1], "", null);
                }
                table.Add(n, new CoordinateEntry(commandName, new float[] { first, second }));
            }
            n++;
        }

        return table;
    }

    /// <summary>
    /// Replays parsed entries by key from 0 to Count − 1. Matrix's default prepend order means each
    /// step applies to points before the earlier ones. Any exception during parsing or replay
    /// yields an identity matrix instead of a partial one.
    /// </summary>
    internal Matrix BuildTransform(string sourceData, SizeF boxSize)
    {
        Matrix result = null;
        try
        {
            string command = null;
            float[] commandValues = null;
            Matrix matrix = new Matrix();
            Hashtable commandTable = ParseOperations(sourceData, boxSize);
            for (int i = 0; i < commandTable.Count; ++i)
            {
                CoordinateEntry values = (CoordinateEntry)commandTable[i];
                command = values.Name;
                commandValues = values.Values;
                if (command == null)
                {
                    continue;
                }
                if (command == "")
                {
                    if (commandValues.Length <= 2)
                    {
                        // Rotation happens between a shift up by the box height and a shift back,
                        // and the angle is negated to suit the flipped y axis.
                        matrix.Translate(0f, boxSize.Height);
                        matrix.Rotate(commandValues[0] * -1f);
                        matrix.Translate(0f, -boxSize.Height);
                    }
                }
                else if (command == "")
                {
                    matrix.Translate(0f, boxSize.Height);
                    // The y offset is negated for the flipped axis. With values [10, 5] and any
                    // height, the net shift is (10, −5), because the outer height shifts cancel.
                    matrix.Translate(commandValues[0], commandValues[1] * -1f);
                    matrix.Translate(0f, -boxSize.Height);
                }
                else if (command == "")
                {
                    matrix.Translate(0f, boxSize.Height);
                    matrix.Scale(commandValues[0], commandValues[1]);
                    matrix.Translate(0f, -boxSize.Height);
                }
                else if (command == "")
                {
                    matrix.Shear(commandValues[0], commandValues[1]);
                }
                else if (command == "")
                {
                    // Angles in degrees are turned into shear factors via tan(deg·π/180). For
                    // example, 45° gives a factor of 1.
                    matrix.Shear((float)Math.Tan(commandValues[0] / 180f * Math.PI),
                            (float)Math.Tan(commandValues[1] / 180f * Math.PI));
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
}
