/*
 * Turns dictionary attributes into layout nodes and parses transform text into drawing matrices.
 * RenderImage, RenderPath and RenderElements each read a dictionary's attributes, build a node (an
 * image under a page-height marker matrix, or a ChartPath), optionally give it bounds, extra
 * elements and style, and append it to the given parent. Any exception inside them is swallowed,
 * so a failing dictionary adds nothing to the parent. ParseCommands splits transform text into
 * CommandEntry records keyed 0, 1, 2 and so on. ParseTransform replays those records in key order
 * onto a System.Drawing Matrix and falls back to identity on any error.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using LanvoDex.Actions;

internal partial class ActionDictionaryReader
{
    /// <summary>
    /// Adds an image node built from the dictionary's entries to the parent node.
    /// </summary>
    internal void RenderImage(PdfDictionary3 dictionary, LayoutNode parent, SizeF pageSize)
    {
        // Any exception raised while reading attributes, decoding the bitmap or building nodes is
        // caught and discarded, leaving parent without an image.
        try
        {
            float x = 0f;
            float y = 0f;
            float width = 0f;
            float height = 0f;
            // The empty default means a dictionary with no image-data attribute ends at the length
            // check below without adding anything.
            byte[] imageData = new byte[0];

            // Each attribute is visited once; a position or size attribute that is absent stays 0.
            foreach (DictionaryEntry entry in dictionary.Attributes)
            {
                string key = entry.Key.ToString();
                if (key == PdfNamedAction.b("", 9))
                {
                    x = ParseLength(dictionary.Attributes[PdfNamedAction.b("", 9)].ToString(), PdfNamedAction.b("", 9), dictionary);
                }
                else if (key == PdfNamedAction.b("", 9))
                {
                    y = ParseLength(dictionary.Attributes[PdfNamedAction.b("", 9)].ToString(), PdfNamedAction.b("", 9), dictionary);
                }
                else if (key == PdfNamedAction.b("", 9))
                {
                    width = ParseLength(dictionary.Attributes[PdfNamedAction.b("", 9)].ToString(), PdfNamedAction.b("", 9), dictionary);
                }
                else if (key == PdfNamedAction.b("", 9))
                {
                    height = ParseLength(dictionary.Attributes[PdfNamedAction.b("", 9)].ToString(), PdfNamedAction.b("", 9), dictionary);
                }
                else if (key == PdfNamedAction.b("", 9))
                {
                    // The image bytes come from fontFactory's resource lookup, keyed by the
                    // attribute's text wrapped in a ResourceKey.
                    imageData = fontFactory.GetResource(this, new ResourceKey(dictionary.Attributes[PdfNamedAction.b("", 9)].ToString())).GetData();
                }
            }

            if (imageData.Length <= 0)
            {
                return;
            }

            LayoutNode imageNode = new LayoutNode();
            // Read as an affine matrix in a, b, c, d, e, f order, these values map y to pageHeight
            // - y. For example, with a height of 800, y = 100 lands at 700.
            imageNode.Marker(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageSize.Height));

            float imageWidth = 0f;
            float imageHeight = 0f;
            // The bytes are decoded as a Bitmap; data it cannot read throws, and the catch above
            // drops the image.
            GetImageSize(imageData, ref imageWidth, ref imageHeight);
            SizeF imageSize = new SizeF(imageWidth, imageHeight);

            // The source box is (0, 0, pixel width, pixel height) and is handed to
            // CreateRotationMatrix with the target size.
            float[] bounds = new float[4];
            bounds[2] = imageWidth;
            bounds[3] = imageHeight;

            // The target size is clamped to the page, so a width or height attribute that is
            // missing gives 0 on that axis.
            float targetWidth = Math.Min(width, pageSize.Width);
            float targetHeight = Math.Min(height, pageSize.Height);

            string alignMode = PdfNamedAction.b("", 9);
            if (dictionary.Attributes.Contains(PdfNamedAction.b("", 9)))
            {
                // The cast throws if the attribute holds a non-string value, which the catch turns
                // into no image.
                alignMode = (string)dictionary.Attributes[PdfNamedAction.b("", 9)];
            }

            TransformMatrix matrix = CreateRotationMatrix(bounds, targetWidth, targetHeight, alignMode);
            RectangleF rect = new RectangleF(0f, 0f, imageSize.Width, imageSize.Height);
            // The pixel rectangle is mapped through the matrix. Its offset is added to the x and y
            // attributes, and its mapped size becomes the drawn size.
            rect = matrix.TransformRect(rect);

            // The image element is placed inside imageNode so the marker matrix set above applies
            // to it before it joins parent.
            imageNode.AddChild(new ImageElement2(new PointF(x + rect.X, y + rect.Y), rect.Size, imageData));
            parent.AddChild(imageNode);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Reads the pixel size of an encoded image.
    /// </summary>
    private static void GetImageSize(byte[] data, ref float width, ref float height)
    {
        // The Bitmap is disposed as soon as its pixel dimensions are copied out; only the sizes
        // leave this method.
        using (Bitmap bitmap = new Bitmap(new MemoryStream(data)))
        {
            width = bitmap.Width;
            height = bitmap.Height;
        }
    }

    /// <summary>
    /// Adds a path built from the dictionary's segment data to the parent node.
    /// </summary>
    internal void RenderPath(PdfDictionary3 dictionary, LayoutNode parent, SizeF pageSize)
    {
        // As in RenderImage, any failure is swallowed and parent gets no path.
        try
        {
            ChartPath path = new ChartPath();
            // The segment geometry is always the path's first child, ahead of any element appended
            // below.
            path.AddChild(BuildSegmentGeometry(dictionary, pageSize));

            // Bounds are set when either of the two attributes is present, and are built from the
            // page size and the dictionary.
            if (dictionary.Attributes.ContainsKey(PdfNamedAction.b("", 13))
                || dictionary.Attributes.ContainsKey(PdfNamedAction.b("", 13)))
            {
                path.SetBounds(BuildBox(pageSize, dictionary));
            }

            if (dictionary.Attributes.ContainsKey(PdfNamedAction.b("", 13)))
            {
                AppendElement(dictionary, path, pageSize);
            }

            // Style is applied before the path joins parent, and parent itself is passed in, so
            // styling can take it into account.
            ApplyStyle(path, dictionary, pageSize, parent);
            parent.AddChild(path);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Parses the dictionary's coordinate list into numbers, flipping the vertical values when asked
    /// and repeating the first point at the end for closed shapes.
    /// </summary>
    private float[] ParseNumbers(SizeF pageSize, PdfDictionary3 dictionary, bool closed, bool flipVertical)
    {
        float[] values = new float[0];
        // Empty pieces are dropped, so doubled separators do not create zero values. A missing
        // attribute converts to an empty string, which gives no parts.
        string[] parts = Convert.ToString(dictionary.Attributes[PdfNamedAction.b("", 19)]).Split(
            new string[] { PdfNamedAction.b("", 19), PdfNamedAction.b("", 19) },
            StringSplitOptions.RemoveEmptyEntries);

        if (closed)
        {
            // The two extra slots hold the copy of the first x, y pair that closes the shape.
            values = new float[parts.Length + 2];
        }
        else
        {
            values = new float[parts.Length];
        }

        int index = 0;
        // Values alternate x, y, x, y, so parts at odd positions are the vertical ones; only those
        // pass through GetDifference with the page height when flipping.
        bool isVertical = false;
        foreach (string part in parts)
        {
            if (isVertical)
            {
                if (flipVertical)
                {
                    values[index] = GetDifference(ParseLength(part.Trim(), "", dictionary), pageSize.Height);
                }
                else
                {
                    values[index] = ParseLength(part.Trim(), "", dictionary);
                }
                isVertical = false;
            }
            else
            {
                values[index] = ParseLength(part.Trim(), "", dictionary);
                isVertical = true;
            }
            index++;
        }

        if (closed)
        {
            // For example, closed "10 20 30 40" becomes [10, y1, 30, y2, 10, y1], where y1 and y2
            // are the possibly flipped second and fourth values.
            values[index] = values[0];
            values[index + 1] = values[1];
        }
        return values;
    }

    /// <summary>
    /// Builds a path group holding one figure made from the dictionary's coordinate list.
    /// </summary>
    private ChartPath BuildElementGroup(PdfDictionary3 dictionary, SizeF pageSize, bool closed)
    {
        // Vertical values are always flipped against the page height here, and the whole list
        // becomes one PathElement in one figure.
        float[] points = ParseNumbers(pageSize, dictionary, closed, true);
        ChartPath path = new ChartPath();
        PathFigure2 figure = new PathFigure2();
        PathElement element = new PathElement(points);
        figure.AddChild(element);
        path.AddChild(figure);

        if (dictionary.Attributes.ContainsKey(PdfNamedAction.b("", 3)))
        {
            AppendElement(dictionary, path, pageSize);
        }
        return path;
    }

    /// <summary>
    /// Adds a shape built from the dictionary's coordinate list to the parent node.
    /// </summary>
    internal void RenderElements(PdfDictionary3 dictionary, LayoutNode parent, SizeF pageSize, bool closed)
    {
        try
        {
            // The closed flag is passed through to ParseNumbers, which decides whether the first
            // point is repeated.
            ChartPath path = BuildElementGroup(dictionary, pageSize, closed);

            if (dictionary.Attributes.ContainsKey(PdfNamedAction.b("", 16))
                || dictionary.Attributes.ContainsKey(PdfNamedAction.b("", 16)))
            {
                path.SetBounds(BuildBox(pageSize, dictionary));
            }

            ApplyStyle(path, dictionary, pageSize, parent);
            parent.AddChild(path);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Splits a transform text into its commands, keyed by their order.
    /// </summary>
    internal Hashtable ParseCommands(string text, SizeF pageSize)
    {
        // ParseTransform reads keys 0 to Count - 1 in order, so keys must stay consecutive for
        // every command to be replayed.
        Hashtable commands = new Hashtable();
        // Splitting on the six separators leaves the argument text of each command; the command
        // names are recovered from the original text below.
        string[] parts = text.Split(new string[]
        {
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16),
            PdfNamedAction.b("", 16), PdfNamedAction.b("", 16), PdfNamedAction.b("", 16)
        }, StringSplitOptions.RemoveEmptyEntries);

        int index = 0;
        int nameStart = 0;
        for (int partIndex = 0; partIndex < parts.Length; partIndex++)
        {
            string part = parts[partIndex];
            if (part.Trim().Length == 0)
            {
                continue;
            }

            // IndexOf finds where this argument text starts in the original string, which is where
            // the backward scan for its name begins.
            int argumentsStart = text.IndexOf(part);
            int position = argumentsStart;
            // The scan walks left until a space, comma or ')' or the start of the text. The
            // substring then covers the name plus at most one separator character, which Trim and
            // the Replace calls remove.
            while (position >= 0)
            {
                nameStart = position;
                if (text[position] == ' ' || text[position] == ',' || text[position] == ')')
                {
                    break;
                }
                position--;
            }

            string name = text.Substring(nameStart, argumentsStart - nameStart).Trim()
                .Replace(PdfNamedAction.b("", 16), "")
                .Replace(PdfNamedAction.b("", 16), "");
            string arguments = part
                .Replace(PdfNamedAction.b("", 16), "")
                .Replace(PdfNamedAction.b("", 16), "")
                .Trim();

            // For two command names, values go through ParseLength; for all others, they are read
            // as invariant-culture decimals.
            bool plainNumbers = name != PdfNamedAction.b("", 16) && name != PdfNamedAction.b("", 16);
            string[] numbers = arguments.Split(
                new string[] { PdfNamedAction.b("", 16), PdfNamedAction.b("", 16) },
                StringSplitOptions.RemoveEmptyEntries);

            if (numbers.Length > 2)
            {
                // A three-number form of this command becomes three entries: the center from
                // numbers 1 and 2, the angle from number 0, then the negated center. For example,
                // "30 10 20" gives (10, 20), (30), (-10, -20).
                if (numbers.Length == 3 && name == PdfNamedAction.b("", 16))
                {
                    float centerX = ParseLength(numbers[1], "", null);
                    float centerY = ParseLength(numbers[2], "", null);
                    commands.Add(index, new CommandEntry(PdfNamedAction.b("", 16), new float[] { centerX, centerY }));
                    commands.Add(index + 1, new CommandEntry(PdfNamedAction.b("", 16), new float[]
                    {
                        (float)Convert.ToDecimal(numbers[0], CultureInfo.InvariantCulture)
                    }));
                    commands.Add(index + 2, new CommandEntry(PdfNamedAction.b("", 16), new float[]
                    {
                        ParseLength(numbers[1], "", null) * -1f,
                        ParseLength(numbers[2], "", null) * -1f
                    }));
                    // Three entries were added, so index moves by two here and by one more at the
                    // loop end.
                    index += 2;
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    // The six-number form yields two entries, one from numbers 4 and 5 and one
                    // from numbers 0 and 3; numbers 1 and 2 are not read.
                    commands.Add(index, new CommandEntry(PdfNamedAction.b("", 16), new float[]
                    {
                        ParseLength(numbers[4], "", null),
                        ParseLength(numbers[5], "", null)
                    }));
                    commands.Add(index + 1, new CommandEntry(PdfNamedAction.b("", 16), new float[]
                    {
                        (float)Convert.ToDecimal(numbers[0], CultureInfo.InvariantCulture),
                        (float)Convert.ToDecimal(numbers[3], CultureInfo.InvariantCulture)
                    }));
                    index++;
                }
            }
            else
            {
                // With one number, the value is reused as the second, so "2" gives (2, 2). An
                // empty argument list throws here, and ParseTransform turns that into identity.
                float first = plainNumbers
                    ? (float)Convert.ToDecimal(numbers[0], CultureInfo.InvariantCulture)
                    : ParseLength(numbers[0], "", null);
                float second = 0f;
                if (numbers.Length <= 1)
                {
                    second = first;
                }
                else
                {
                    second = plainNumbers
                        ? (float)Convert.ToDecimal(numbers[1], CultureInfo.InvariantCulture)
                        : ParseLength(numbers[1], "", null);
                }
                commands.Add(index, new CommandEntry(name, new float[] { first, second }));
            }
            index++;
        }
        return commands;
    }

    /// <summary>
    /// Converts a transform text into a drawing matrix; an unreadable text gives the identity matrix.
    /// </summary>
    internal Matrix ParseTransform(string text, SizeF pageSize)
    {
        Matrix result;
        try
        {
            Matrix matrix = new Matrix();
            Hashtable commands = ParseCommands(text, pageSize);
            // Commands are applied in key order, each appended to the transform built so far.
            for (int index = 0; index < commands.Count; index++)
            {
                CommandEntry command = (CommandEntry)commands[index];
                string name = command.Name;
                float[] values = command.Values;
                if (name == null)
                {
                    continue;
                }

                if (name == PdfNamedAction.b("", 6))
                {
                    // Only entries with one or two values are applied. The angle is negated, and
                    // the page-height shifts on either side make the rotation pivot around (0,
                    // page height).
                    if (values.Length <= 2)
                    {
                        matrix.Translate(0f, pageSize.Height);
                        matrix.Rotate(values[0] * -1f);
                        matrix.Translate(0f, -pageSize.Height);
                    }
                }
                else if (name == PdfNamedAction.b("", 6))
                {
                    matrix.Translate(0f, pageSize.Height);
                    // The vertical offset is negated to match the rotation's reversed vertical
                    // direction.
                    matrix.Translate(values[0], values[1] * -1f);
                    matrix.Translate(0f, -pageSize.Height);
                }
                else if (name == PdfNamedAction.b("", 6))
                {
                    matrix.Translate(0f, pageSize.Height);
                    // Scaling uses the same page-height shifts, so it also pivots around (0, page
                    // height) rather than the origin.
                    matrix.Scale(values[0], values[1]);
                    matrix.Translate(0f, -pageSize.Height);
                }
                else if (name == PdfNamedAction.b("", 6))
                {
                    matrix.Shear(values[0], values[1]);
                }
                else if (name == PdfNamedAction.b("", 6))
                {
                    // Degrees are converted to radians and their tangents become shear factors;
                    // for example, 45 degrees gives a factor of 1.
                    matrix.Shear((float)Math.Tan(values[0] / 180f * Math.PI), (float)Math.Tan(values[1] / 180f * Math.PI));
                }
            }
            result = matrix;
        }
        catch (Exception)
        {
            // A parse failure or a bad index in any command discards all commands applied so far
            // and returns identity.
            result = new Matrix();
        }
        return result;
    }
}
