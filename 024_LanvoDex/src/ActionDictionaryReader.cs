/*
 * Turns markup into a sized canvas, and gathers per-font advance tables from parsed node trees.
 * GetBounds parses the markup and runs the root through preprocessing, size computation, node
 * indexing and style sizing, in that order. It then uses measured content bounds for any dimension
 * left at zero and flips the vertical axis before placing the layout node on the canvas.
 * LoadEntries reads one node's direct children into a GlyphPathCache and registers it in the
 * shared destinationsByName table under its font family. Both constructors build the same tables
 * and lists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using LanvoDex.Actions;


internal partial class ActionDictionaryReader
{
    /// <summary>
    /// Only the direct children of node are read, not deeper descendants. Tag and attribute names
    /// come from the string lookup, so one child can enter more than one branch below, and a later
    /// matching attribute overwrites an earlier value.
    /// </summary>
    private void LoadEntries(PdfDictionary3 node)
    {
        // A new cache is made for each call, and it is kept only if a font family was found.
        GlyphPathCache cache = new GlyphPathCache();
        foreach (PdfDictionary3 value in node.Children.Values)
        {
            // For a font-level child, the family and name are copied only when present, so the
            // cache keeps its prior values otherwise.
            if (value.TagName == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                if (value.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                {
                    cache.FontFamily = value.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 6)].ToString();
                }
                if (value.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                {
                    cache.FontName = value.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 6)].ToString();
                }
            }
            if (value.TagName == LanvoDex.Actions.PdfNamedAction.b("", 6) || value.TagName == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                // Key and advance start empty rather than null, so a missing attribute leaves an
                // empty string that the key check below can reject.
                string key = "";
                string advance = "";
                if (value.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                {
                    key = value.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 6)].ToString();
                }
                if (value.Attributes.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 6)))
                {
                    advance = value.Attributes[LanvoDex.Actions.PdfNamedAction.b("", 6)].ToString();
                }
                // For this tag, any key read from the attributes is replaced by a fixed key from
                // the lookup.
                if (value.TagName == LanvoDex.Actions.PdfNamedAction.b("", 6))
                {
                    key = LanvoDex.Actions.PdfNamedAction.b("", 6);
                }
                // Empty keys are skipped, and the first advance seen for a key wins, so later
                // duplicates within the node are dropped instead of making Add throw.
                if (!string.IsNullOrEmpty(key) && !cache.Advances.ContainsKey(key))
                {
                    cache.Advances.Add(key, advance);
                }
            }
        }
        if (!string.IsNullOrEmpty(cache.FontFamily))
        {
            // Hashtable.Add throws ArgumentException if a cache for the same family is already
            // registered, for example when the same font node is loaded twice.
            destinationsByName.Add(cache.FontFamily, cache);
        }
    }

    public ActionDictionaryReader()
    {
        NamedElements = new Hashtable();
        destinationsByName = new Hashtable();
        fontNameIndex = new Hashtable();
        nodeCache = new Hashtable();
        NodesByTitle = new Hashtable();
        resourceCache = new ResourceCache();
        fontCache = new Hashtable();
        tablesByName = new Dictionary<string, Hashtable>();
        fontFactory = new ImageLoader();
        arcCommandTypes = new ArrayList(new int[9] { 10, 18, 6, 4, 1, 14, 12, 16, 8 });
        // Holds the twenty SVG path command letters, each as an uppercase absolute and lowercase
        // relative pair.
        commandLetters = new ArrayList(new char[20]
        {
            'M', 'm', 'Z', 'z', 'L', 'l', 'H', 'h', 'V', 'v',
            'C', 'c', 'S', 's', 'Q', 'q', 'T', 't', 'A', 'a'
        });
        reflectiveCurveCommands = new ArrayList(new int[8] { 9, 10, 11, 12, 13, 14, 15, 16 });
        flagValues = new ArrayList(new int[2] { 0, 1 });
        coordinateValues = new Hashtable();
        segmentLookup = new Hashtable();
        defaultNames = new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 4) };
        // The pattern ignores case, and with Multiline, ^ and $ match at each line break rather
        // than only at the ends of the input.
        entryPattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 4), RegexOptions.IgnoreCase | RegexOptions.Multiline);
        defaultTolerance = 10f;
        defaultFontName = LanvoDex.Actions.PdfNamedAction.b("", 4);
        ignoredKeys = new ArrayList(new string[5] { LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4) });
        keywordIndex = new Hashtable();
        percentWidthBoxes = new ArrayList(new string[2] { LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4) });
        percentHeightBoxes = new ArrayList(new string[2] { LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4) });
        percentDiagonalBoxes = new ArrayList(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 4) });
    }

    /// <summary>
    /// Performs the same setup as the parameterless constructor, except that the caller supplies
    /// the font factory in place of a new ImageLoader and the string lookups pass a different
    /// index.
    /// </summary>
    public ActionDictionaryReader(FontResourceFactory factory)
    {
        fontFactory = factory;
        NamedElements = new Hashtable();
        destinationsByName = new Hashtable();
        fontNameIndex = new Hashtable();
        nodeCache = new Hashtable();
        NodesByTitle = new Hashtable();
        resourceCache = new ResourceCache();
        fontCache = new Hashtable();
        tablesByName = new Dictionary<string, Hashtable>();
        arcCommandTypes = new ArrayList(new int[9] { 10, 18, 6, 4, 1, 14, 12, 16, 8 });
        commandLetters = new ArrayList(new char[20]
        {
            'M', 'm', 'Z', 'z', 'L', 'l', 'H', 'h', 'V', 'v',
            'C', 'c', 'S', 's', 'Q', 'q', 'T', 't', 'A', 'a'
        });
        reflectiveCurveCommands = new ArrayList(new int[8] { 9, 10, 11, 12, 13, 14, 15, 16 });
        flagValues = new ArrayList(new int[2] { 0, 1 });
        coordinateValues = new Hashtable();
        segmentLookup = new Hashtable();
        defaultNames = new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 19) };
        entryPattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 19), RegexOptions.IgnoreCase | RegexOptions.Multiline);
        defaultTolerance = 10f;
        defaultFontName = LanvoDex.Actions.PdfNamedAction.b("", 19);
        ignoredKeys = new ArrayList(new string[5] { LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Actions.PdfNamedAction.b("", 19) });
        keywordIndex = new Hashtable();
        percentWidthBoxes = new ArrayList(new string[2] { LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Actions.PdfNamedAction.b("", 19) });
        percentHeightBoxes = new ArrayList(new string[2] { LanvoDex.Actions.PdfNamedAction.b("", 19), LanvoDex.Actions.PdfNamedAction.b("", 19) });
        percentDiagonalBoxes = new ArrayList(new string[1] { LanvoDex.Actions.PdfNamedAction.b("", 19) });
    }

    internal Canvas4 GetBounds(string markup)
    {
        PageDefaults page = ActionParser.Parse(markup);
        PreprocessTree(page.Root, false);
        LayoutNode node = new LayoutNode();
        // Starts at 0 by 0, where zero means the dimension is not given yet, and ApplyStyleSize
        // may fill it through the ref parameter.
        SizeF size = new SizeF(0f, 0f);
        ComputeSizes(page.Root, size, false);
        IndexNodes(page.Root);
        ApplyStyleSize(page.Root, node, ref size);
        // The fallback works per axis. If styling gave width 0 and height 50 and the content
        // bounds end at Right 120, the canvas becomes 120 by 50. Using Right and Bottom rather
        // than Width and Height keeps content that is offset from the origin inside the canvas.
        if (size.Width == 0f || size.Height == 0f)
        {
            RectangleF bounds = new BoundsCalculator2().Calculate(node);
            if (size.Width == 0f)
            {
                size.Width = bounds.Right;
            }
            if (size.Height == 0f)
            {
                size.Height = bounds.Bottom;
            }
        }
        Canvas4 result = new Canvas4(size.Width, size.Height);
        // Ensures the node has a transform, so the flip below has a matrix to multiply into.
        if (TransformMatrix.AreEqual(node.Primary(), null))
        {
            node.Marker(new TransformMatrix());
        }
        // Prepends a vertical flip with translation, so a point at y maps to size.Height minus y.
        // With height 100, y 10 lands at 90, which reverses the vertical axis within the canvas
        // height.
        node.Primary().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, size.Height), MatrixOrder.Prepend);
        result.AddElement(node);
        return result;
    }
}
