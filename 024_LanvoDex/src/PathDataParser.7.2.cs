/*
 * Turns content nodes into drawing elements on a content stream: an embedded image fitted into its
 * box, an ink path, and polylines or polygons built from point lists. It also turns a transform
 * list into a System.Drawing.Drawing2D Matrix. Each Draw method reads the node's Properties,
 * builds a GraphicsPath2 or a nested ContentStream2 and appends it to the caller's stream. If
 * anything inside a Draw method throws, the exception is caught and nothing is appended.
 * ParsePoints feeds BuildPolyPath, which feeds DrawAnnotationWithFlag, and ParseTransformList
 * feeds ParseTransform; both chains take a size whose height is used for y handling.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using LanvoDex.Actions;

internal partial class PathDataParser
{
    /// <summary>
    /// Places an embedded image described by the node on the content stream.
    /// </summary>
    internal void DrawImageAnnotation(ContentNode node, ContentStream2 stream, SizeF pageSize)
    {
        int key = 5;
        try
        {
            // Position, size and image bytes default to zero and empty, so a property the node
            // lacks leaves its value at that default.
            float x = 0f;
            float y = 0f;
            float width = 0f;
            float height = 0f;
            byte[] imageData = new byte[0];
            // Walking the entries means only names actually present are parsed; each match reads
            // its value back from Properties and passes it to ParseLength with the name as
            // context.
            IDictionaryEnumerator enumerator = node.Properties.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                    string name = entry.Key.ToString();
                    if (name == null)
                    {
                        continue;
                    }

                    if (name == PdfNamedAction.b("", key))
                    {
                        x = ParseLength(node.Properties[PdfNamedAction.b("", key)].ToString(), PdfNamedAction.b("", key), node);
                    }
                    else if (name == PdfNamedAction.b("", key))
                    {
                        y = ParseLength(node.Properties[PdfNamedAction.b("", key)].ToString(), PdfNamedAction.b("", key), node);
                    }
                    else if (name == PdfNamedAction.b("", key))
                    {
                        width = ParseLength(node.Properties[PdfNamedAction.b("", key)].ToString(), PdfNamedAction.b("", key), node);
                    }
                    else if (name == PdfNamedAction.b("", key))
                    {
                        height = ParseLength(node.Properties[PdfNamedAction.b("", key)].ToString(), PdfNamedAction.b("", key), node);
                    }
                    else if (name == PdfNamedAction.b("", key))
                    {
                        // The image bytes come from the document context's loader, given a
                        // reference built from the property's text.
                        imageData = documentContext.LoadImage(this, new ImageReference(node.Properties[PdfNamedAction.b("", key)].ToString())).GetBytes();
                    }
                }
            }
            finally
            {
                // The enumerator is disposed in finally only when it implements IDisposable, the
                // same cleanup a foreach would do.
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // With no image bytes the method returns before creating the nested stream, so the
            // caller's stream is left untouched.
            if (imageData.Length <= 0)
            {
                return;
            }

            ContentStream2 imageStream = new ContentStream2();
            // The transform built from the page height is set on the nested stream only, so it
            // governs the image element added to it and not the caller's stream.
            imageStream.SetTransform(new Matrix3(1f, 0f, 0f, -1f, 0f, pageSize.Height));
            float imageWidth = 0f;
            float imageHeight = 0f;
            // The decoded pixel size becomes the viewBox (0, 0, w, h) and the rectangle that is
            // later transformed.
            ReadImageSize(imageData, ref imageWidth, ref imageHeight);
            SizeF imageSize = new SizeF(imageWidth, imageHeight);
            float[] viewBox = new float[4];
            viewBox[2] = imageWidth;
            viewBox[3] = imageHeight;
            // The box is clamped to the page: a width of 1000 on a 612-wide page gives 612. A
            // missing width or height stays 0.
            float boxWidth = Math.Min(width, pageSize.Width);
            float boxHeight = Math.Min(height, pageSize.Height);
            // A default aspect ratio is used unless the node supplies one. The cast to string
            // throws for any other value type, and the outer catch then drops the image.
            string aspectRatio = PdfNamedAction.b("", key);
            if (node.Properties.Contains(PdfNamedAction.b("", key)))
            {
                aspectRatio = (string)node.Properties[PdfNamedAction.b("", key)];
            }

            Matrix3 transform = CreateTransform(viewBox, boxWidth, boxHeight, aspectRatio);
            // The image rectangle is mapped through the fitted transform. Its new origin, offset
            // by the node's x and y, and its new size become the drawn placement.
            RectangleF bounds = new RectangleF(0f, 0f, imageSize.Width, imageSize.Height);
            bounds = transform.TransformRectangle(bounds);
            imageStream.Add((ContentElement)new BookmarkElement(new PointF(x + bounds.X, y + bounds.Y), bounds.Size, imageData));
            stream.Add((ContentElement)imageStream);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Reads the pixel size of an encoded image.
    /// </summary>
    private static void ReadImageSize(byte[] data, ref float width, ref float height)
    {
        // Bitmap decodes the bytes through GDI+ and throws ArgumentException for data it cannot
        // read; DrawImageAnnotation's catch absorbs this.
        using (Bitmap bitmap = new Bitmap(new MemoryStream(data)))
        {
            width = bitmap.Width;
            height = bitmap.Height;
        }
    }

    /// <summary>
    /// Draws a path element on the content stream.
    /// </summary>
    internal void DrawInkAnnotation(ContentNode node, ContentStream2 stream, SizeF pageSize)
    {
        int key = 8;
        try
        {
            GraphicsPath2 path = new GraphicsPath2();
            // The path built from the node is wrapped in a GraphicsPath2 so that a style and path
            // entry can be attached before it is drawn.
            path.Add((ContentElement)BuildPath(node, pageSize));
            // A style is resolved only when at least one of the two looked-up properties exists;
            // otherwise the path keeps its default style.
            if (node.Properties.ContainsKey(PdfNamedAction.b("", key)) || node.Properties.ContainsKey(PdfNamedAction.b("", key)))
            {
                path.SetStyle(ResolveStyle(pageSize, node));
            }

            if (node.Properties.ContainsKey(PdfNamedAction.b("", key)))
            {
                ApplyPathEntry(node, (ContentElement)path, pageSize);
            }

            // ApplyStyle runs after the optional style and path entry are set, and before the path
            // is added to the stream.
            ApplyStyle(path, node, pageSize, stream);
            stream.Add((ContentElement)path);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Parses the point list of the node; y values are flipped when requested.
    /// </summary>
    private float[] ParsePoints(SizeF size, ContentNode node, bool close, bool flipY)
    {
        int key = 14;
        float[] points = new float[0];
        // Empty entries are dropped, so repeated separators do not produce extra zero coordinates.
        string[] values = Convert.ToString(node.Properties[PdfNamedAction.b("", key)]).Split(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, StringSplitOptions.RemoveEmptyEntries);
        // Closing reserves two extra slots that repeat the first point. For "10 20 30 40" the
        // closed array is 10,20,30,40,10,20.
        if (close)
        {
            points = new float[values.Length + 2];
        }
        else
        {
            points = new float[values.Length];
        }

        int index = 0;
        bool isY = false;
        // Values alternate x then y by position, so an odd count leaves a final x with no y. Every
        // value is trimmed before ParseLength.
        foreach (string value in values)
        {
            if (!isY)
            {
                points[index] = ParseLength(value.Trim(), "", node);
                isY = true;
            }
            else
            {
                if (flipY)
                {
                    // When flipY is set, each y is passed through Difference together with the
                    // size's height; x values are never changed.
                    points[index] = Difference(ParseLength(value.Trim(), "", node), size.Height);
                }
                else
                {
                    points[index] = ParseLength(value.Trim(), "", node);
                }

                isY = false;
            }

            index++;
        }

        // With no values and close set, the two-slot array just copies its own zeros, giving [0,
        // 0].
        if (close)
        {
            points[index] = points[0];
            points[index + 1] = points[1];
        }

        return points;
    }

    /// <summary>
    /// Builds an outline path from the point list of the node.
    /// </summary>
    private GraphicsPath2 BuildPolyPath(ContentNode node, SizeF size, bool close)
    {
        int key = 15;
        // Points are always parsed with flipY set here. The coordinates are nested inside a
        // CurvePath, which is nested inside the returned path.
        float[] points = ParsePoints(size, node, close, true);
        GraphicsPath2 path = new GraphicsPath2();
        CurvePath curve = new CurvePath();
        CoordinateArray coordinates = new CoordinateArray(points);
        curve.Add((ContentElement)coordinates);
        path.Add((ContentElement)curve);
        if (node.Properties.ContainsKey(PdfNamedAction.b("", key)))
        {
            ApplyPathEntry(node, (ContentElement)path, size);
        }

        return path;
    }

    /// <summary>
    /// Draws a polyline or polygon element on the content stream.
    /// </summary>
    internal void DrawAnnotationWithFlag(ContentNode node, ContentStream2 stream, SizeF size, bool close)
    {
        int key = 6;
        try
        {
            // With close set, the polygon is closed by the repeated first point that ParsePoints
            // appends.
            GraphicsPath2 path = BuildPolyPath(node, size, close);
            if (node.Properties.ContainsKey(PdfNamedAction.b("", key)) || node.Properties.ContainsKey(PdfNamedAction.b("", key)))
            {
                path.SetStyle(ResolveStyle(size, node));
            }

            ApplyStyle(path, node, size, stream);
            stream.Add((ContentElement)path);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Splits a transform list into numbered operations with their values.
    /// </summary>
    internal Hashtable ParseTransformList(string text, SizeF size)
    {
        int key = 19;
        Hashtable result = new Hashtable();
        // Splitting on the six separators leaves argument groups; each operation's name is
        // recovered afterwards from the original text.
        string[] parts = text.Split(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, StringSplitOptions.RemoveEmptyEntries);
        int index = 0;
        int start = 0;
        for (int partIndex = 0; partIndex < parts.Length; partIndex++)
        {
            string part = parts[partIndex];
            if (part.Trim().Length == 0)
            {
                continue;
            }

            // IndexOf finds the first occurrence, so an argument group whose text appears twice
            // resolves to the earlier position.
            int end = text.IndexOf(part);
            // Scanning back from the group stops at the nearest space, comma or ')'. If none is
            // found, start reaches 0 and the name is everything before the group.
            for (int position = end; position >= 0; position--)
            {
                start = position;
                if (text[position] == ' ' || text[position] == ',' || text[position] == ')')
                {
                    break;
                }
            }

            string name = text.Substring(start, end - start).Trim().Replace(PdfNamedAction.b("", key), "").Replace(PdfNamedAction.b("", key), "");
            string arguments = part.Replace(PdfNamedAction.b("", key), "").Replace(PdfNamedAction.b("", key), "").Trim();
            // Two names take their values through ParseLength, so units are allowed; every other
            // name is converted as a plain invariant-culture decimal.
            bool plainNumbers = name != PdfNamedAction.b("", key) && name != PdfNamedAction.b("", key);
            string[] values = arguments.Split(new string[] { PdfNamedAction.b("", key), PdfNamedAction.b("", key) }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length > 2)
            {
                // The three-value form of one name expands into three consecutive entries: the
                // second and third values, then the first value alone, then the second and third
                // negated. With index += 2 and the final index++, the next key is index + 3.
                if (values.Length == 3 && name == PdfNamedAction.b("", key))
                {
                    result.Add(index, new NamedValues(PdfNamedAction.b("", key), new float[] { ParseLength(values[1], "", null), ParseLength(values[2], "", null) }));
                    result.Add(index + 1, new NamedValues(PdfNamedAction.b("", key), new float[] { (float)Convert.ToDecimal(values[0], CultureInfo.InvariantCulture) }));
                    result.Add(index + 2, new NamedValues(PdfNamedAction.b("", key), new float[] { ParseLength(values[1], "", null) * -1f, ParseLength(values[2], "", null) * -1f }));
                    index += 2;
                }
                else if (name == PdfNamedAction.b("", key))
                {
                    result.Add(index, new NamedValues(PdfNamedAction.b("", key), new float[] { ParseLength(values[4], "", null), ParseLength(values[5], "", null) }));
                    result.Add(index + 1, new NamedValues(PdfNamedAction.b("", key), new float[] { (float)Convert.ToDecimal(values[0], CultureInfo.InvariantCulture), (float)Convert.ToDecimal(values[3], CultureInfo.InvariantCulture) }));
                    index++;
                }
            }
            else
            {
                float first;
                if (plainNumbers)
                {
                    // Conversion uses the invariant culture, so "1.5" parses and "1,5" throws; the
                    // exception reaches ParseTransform's catch.
                    first = (float)Convert.ToDecimal(values[0], CultureInfo.InvariantCulture);
                }
                else
                {
                    first = ParseLength(values[0], "", null);
                }

                float second = 0f;
                // A single value is repeated: "2" gives (2, 2).
                if (values.Length <= 1)
                {
                    second = first;
                }
                else if (plainNumbers)
                {
                    second = (float)Convert.ToDecimal(values[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    second = ParseLength(values[1], "", null);
                }

                result.Add(index, new NamedValues(name, new float[] { first, second }));
            }

            index++;
        }

        return result;
    }

    /// <summary>
    /// Builds a drawing matrix from a transform list.
    /// </summary>
    internal Matrix ParseTransform(string text, SizeF size)
    {
        int key = 18;
        Matrix result;
        try
        {
            Matrix matrix = new Matrix();
            Hashtable entries = ParseTransformList(text, size);
            // Entries are read by integer key from 0 up to Count − 1, in the order
            // ParseTransformList numbered them.
            for (int index = 0; index < entries.Count; index++)
            {
                NamedValues entry = (NamedValues)entries[index];
                string name = entry.Name;
                float[] values = entry.Values;
                if (name == null)
                {
                    continue;
                }

                if (name == PdfNamedAction.b("", key))
                {
                    // Entries carrying more than two values are skipped. The Matrix calls prepend
                    // by default, so a point is shifted by −H, rotated by the negated angle, then
                    // shifted back; 30 rotates by −30° about (0, H).
                    if (values.Length <= 2)
                    {
                        matrix.Translate(0f, size.Height);
                        matrix.Rotate(values[0] * -1f);
                        matrix.Translate(0f, -size.Height);
                    }
                }
                else if (name == PdfNamedAction.b("", key))
                {
                    matrix.Translate(0f, size.Height);
                    // The y offset is negated: (10, 20) moves by (10, −20).
                    matrix.Translate(values[0], values[1] * -1f);
                    matrix.Translate(0f, -size.Height);
                }
                else if (name == PdfNamedAction.b("", key))
                {
                    matrix.Translate(0f, size.Height);
                    // Scaling is about (0, H), so with (2, 2) points on y = H keep their y.
                    matrix.Scale(values[0], values[1]);
                    matrix.Translate(0f, -size.Height);
                }
                else if (name == PdfNamedAction.b("", key))
                {
                    matrix.Shear(values[0], values[1]);
                }
                else if (name == PdfNamedAction.b("", key))
                {
                    // Angles are in degrees and converted to shear factors through tan: 45 gives
                    // 1.
                    matrix.Shear((float)Math.Tan(values[0] / 180f * Math.PI), (float)Math.Tan(values[1] / 180f * Math.PI));
                }
            }

            result = matrix;
        }
        catch (Exception)
        {
            // Any failure during parsing or building returns an identity matrix.
            result = new Matrix();
        }

        return result;
    }
}
