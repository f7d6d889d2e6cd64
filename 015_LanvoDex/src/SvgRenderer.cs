/*
 * Builds the renderer's lookup tables in its constructors, reads a parsed node's children into a
 * named style entry, and turns a content string into a sized drawing template. MeasureElement
 * drives the main path: it parses the content, applies styles, converts and renders the action
 * tree, then resolves the output size into a content stream. A missing width or height is taken
 * from the stream's measured bounds, and the stream is flipped vertically before it is drawn into
 * the template. LoadEntries adds to StyleTable, which both constructors create empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

internal partial class SvgRenderer
{
    /// <summary>
    /// Collects one ActionEntry2 from the children of node and registers it in StyleTable under its
    /// Name; each child value is cast to PdfDictionary, so any other value type throws
    /// InvalidCastException.
    /// </summary>
    private void LoadEntries(PdfDictionary node)
    {
        ActionEntry2 entry = new ActionEntry2();
        IDictionaryEnumerator enumerator = node.Children.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry item = (DictionaryEntry)enumerator.Current;
                PdfDictionary child = (PdfDictionary)item.Value;
                // A child with this tag supplies the entry's Name and Title. Either attribute may
                // be absent, in which case the field keeps its prior value.
                if (child.TagName == PdfNamedAction.GetString("", 0))
                {
                    if (child.Attributes.ContainsKey(PdfNamedAction.GetString("", 0)))
                    {
                        entry.Name = child.Attributes[PdfNamedAction.GetString("", 0)].ToString();
                    }
                    if (child.Attributes.ContainsKey(PdfNamedAction.GetString("", 0)))
                    {
                        entry.Title = child.Attributes[PdfNamedAction.GetString("", 0)].ToString();
                    }
                }
                // Only children with one of the two accepted tags go on to add an item. All others
                // are skipped here, after they have had their chance to set Name and Title.
                if (child.TagName != PdfNamedAction.GetString("", 0) && child.TagName != PdfNamedAction.GetString("", 0))
                {
                    continue;
                }
                string key = "";
                string value = "";
                if (child.Attributes.ContainsKey(PdfNamedAction.GetString("", 0)))
                {
                    key = child.Attributes[PdfNamedAction.GetString("", 0)].ToString();
                }
                if (child.Attributes.ContainsKey(PdfNamedAction.GetString("", 0)))
                {
                    value = child.Attributes[PdfNamedAction.GetString("", 0)].ToString();
                }
                // For this tag the key read from the attributes is replaced by a fixed key, so an
                // attribute value still comes through but under a set name.
                if (child.TagName == PdfNamedAction.GetString("", 0))
                {
                    key = PdfNamedAction.GetString("", 0);
                }
                // An empty key adds nothing, and when a key repeats, the first value read is kept
                // and later ones are dropped.
                if (string.IsNullOrEmpty(key) || entry.Items.ContainsKey(key))
                {
                    continue;
                }
                entry.Items.Add(key, value);
            }
        }
        finally
        {
            // The finally block disposes the enumerator if it implements IDisposable, matching
            // what foreach would do, even when a cast in the loop throws.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // An entry with no Name is discarded. Hashtable.Add throws ArgumentException if StyleTable
        // already holds the same Name, so loading two nodes with one name fails on the second.
        if (!string.IsNullOrEmpty(entry.Name))
        {
            StyleTable.Add(entry.Name, entry);
        }
    }

    public SvgRenderer()
    {
        elementIndex = new Hashtable();
        StyleTable = new Hashtable();
        LabelKeys = new Hashtable();
        classTable = new Hashtable();
        fontCache = new Hashtable();
        contentWriter = new ContentWriter();
        fontCache2 = new Hashtable();
        namedGroups = new Dictionary<string, Hashtable>();
        context = new DefaultContext();
        ArgumentCommands = new ArrayList(new int[]
        {
            10,
            18,
            6,
            4,
            1,
            14,
            12,
            16,
            8
        });
        // These are the twenty SVG path command letters, each in upper and lower case.
        Separators = new ArrayList(new char[]
        {
            'M',
            'm',
            'Z',
            'z',
            'L',
            'l',
            'H',
            'h',
            'V',
            'v',
            'C',
            'c',
            'S',
            's',
            'Q',
            'q',
            'T',
            't',
            'A',
            'a'
        });
        QuadraticCommands = new ArrayList(new int[]
        {
            9,
            10,
            11,
            12,
            13,
            14,
            15,
            16
        });
        CubicCommands = new ArrayList(new int[]
        {
            0,
            1
        });
        Coordinates = new Hashtable();
        ScratchValues = new Hashtable();
        defaultNames = new string[]
        {
            PdfNamedAction.GetString("", 15)
        };
        tokenPattern = new Regex(PdfNamedAction.GetString("", 15), RegexOptions.IgnoreCase | RegexOptions.Multiline);
        // The font size starts at 10 until later styling changes it.
        fontSize = 10f;
        currentText = PdfNamedAction.GetString("", 15);
        elementNames = new ArrayList(new string[]
        {
            PdfNamedAction.GetString("", 15),
            PdfNamedAction.GetString("", 15),
            PdfNamedAction.GetString("", 15),
            PdfNamedAction.GetString("", 15),
            PdfNamedAction.GetString("", 15)
        });
        convertedLengths = new Hashtable();
        pendingTags = new ArrayList(new string[]
        {
            PdfNamedAction.GetString("", 15),
            PdfNamedAction.GetString("", 15)
        });
        heightRelativeKeys = new ArrayList(new string[]
        {
            PdfNamedAction.GetString("", 15),
            PdfNamedAction.GetString("", 15)
        });
        diagonalRelativeKeys = new ArrayList(new string[]
        {
            PdfNamedAction.GetString("", 15)
        });
    }

    /// <summary>
    /// Builds the same tables as the parameterless constructor, then replaces the DefaultContext it
    /// created with the supplied renderContext.
    /// </summary>
    public SvgRenderer(RenderContext renderContext)
    {
        elementIndex = new Hashtable();
        StyleTable = new Hashtable();
        LabelKeys = new Hashtable();
        classTable = new Hashtable();
        fontCache = new Hashtable();
        contentWriter = new ContentWriter();
        fontCache2 = new Hashtable();
        namedGroups = new Dictionary<string, Hashtable>();
        context = new DefaultContext();
        ArgumentCommands = new ArrayList(new int[]
        {
            10,
            18,
            6,
            4,
            1,
            14,
            12,
            16,
            8
        });
        Separators = new ArrayList(new char[]
        {
            'M',
            'm',
            'Z',
            'z',
            'L',
            'l',
            'H',
            'h',
            'V',
            'v',
            'C',
            'c',
            'S',
            's',
            'Q',
            'q',
            'T',
            't',
            'A',
            'a'
        });
        QuadraticCommands = new ArrayList(new int[]
        {
            9,
            10,
            11,
            12,
            13,
            14,
            15,
            16
        });
        CubicCommands = new ArrayList(new int[]
        {
            0,
            1
        });
        Coordinates = new Hashtable();
        ScratchValues = new Hashtable();
        defaultNames = new string[]
        {
            PdfNamedAction.GetString("", 7)
        };
        tokenPattern = new Regex(PdfNamedAction.GetString("", 7), RegexOptions.IgnoreCase | RegexOptions.Multiline);
        fontSize = 10f;
        currentText = PdfNamedAction.GetString("", 7);
        elementNames = new ArrayList(new string[]
        {
            PdfNamedAction.GetString("", 7),
            PdfNamedAction.GetString("", 7),
            PdfNamedAction.GetString("", 7),
            PdfNamedAction.GetString("", 7),
            PdfNamedAction.GetString("", 7)
        });
        convertedLengths = new Hashtable();
        pendingTags = new ArrayList(new string[]
        {
            PdfNamedAction.GetString("", 7),
            PdfNamedAction.GetString("", 7)
        });
        heightRelativeKeys = new ArrayList(new string[]
        {
            PdfNamedAction.GetString("", 7),
            PdfNamedAction.GetString("", 7)
        });
        diagonalRelativeKeys = new ArrayList(new string[]
        {
            PdfNamedAction.GetString("", 7)
        });
        // This assignment comes last, so it overrides the default context set above.
        context = renderContext;
    }

    /// <summary>
    /// Converts a content string into a DrawingTemplate, using either the size the content resolves
    /// or, failing that, the extent of what was drawn.
    /// </summary>
    internal DrawingTemplate MeasureElement(string content)
    {
        ParsedDocument document = ContentParser.Parse(content);
        ApplyStyle(document.Options, false);
        ContentStream stream = new ContentStream();
        SizeF size = new SizeF(0f, 0f);
        // SizeF is a struct, so this call gets a copy of the zero size. Only ResolveSize, which
        // takes it by ref, can change size.
        ConvertActionTree(document.Options, size, false);
        RenderActionNode(document.Options);
        ResolveSize(document.Options, stream, ref size);
        // Each zero dimension is filled separately from the measured bounds. Right and Bottom give
        // the extent from the origin rather than the content's own width. For example, bounds at x
        // = 20 with width 100 give a template width of 120.
        if (size.Width == 0f || size.Height == 0f)
        {
            BoundsMeasurer measurer = new BoundsMeasurer();
            RectangleF bounds = measurer.Measure((ContentElement)stream);
            if (size.Width == 0f)
            {
                size.Width = bounds.Right;
            }
            if (size.Height == 0f)
            {
                size.Height = bounds.Bottom;
            }
        }
        DrawingTemplate template = new DrawingTemplate(size.Width, size.Height);
        // A stream with no transform gets a new TransformMatrix2 so that the flip below has a
        // matrix to multiply into.
        if (TransformMatrix2.AreEqual(stream.GetTransform(), null))
        {
            stream.SetTransform(new TransformMatrix2());
        }
        // The matrix (1, 0, 0, -1, 0, height) maps y to height minus y, so with a height of 200 a
        // point at y = 50 moves to y = 150. It needs the final size.Height, so it must run after
        // the size is resolved.
        stream.GetTransform().Multiply(new TransformMatrix2(1f, 0f, 0f, -1f, 0f, size.Height), MatrixOrder.Prepend);
        template.Draw((ContentElement)stream);
        return template;
    }
}
