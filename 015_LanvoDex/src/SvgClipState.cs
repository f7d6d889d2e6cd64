/*
 * Represents an SVG element node whose clipping data is a GraphicsPath and an SvgClipRule, both
 * exposed through read-only overrides. Either constructor gives the node a fresh, empty
 * GraphicsPath and runs InitializeAttributes, which assigns new ArrayList instances of strings to
 * six inherited lists and adds two entries to the inherited Resources. The parameterized
 * constructor also sets the name, parent node and style table before that setup, while the
 * parameterless one does not set them here.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Svg.Rendering;
using LanvoDex.Actions;

internal class SvgClipState : SvgElementNode
{
    private SvgClipRule clipRule;
    private GraphicsPath path;

    /// <summary>
    /// Builds six string lists from PdfNamedAction.b, each element obtained with key 12: Gradients
    /// gets 5 entries, Patterns 3, Transforms 3, Dashes 4, Filters 10 and Markers 59. Each list is
    /// a new ArrayList copied from its array, so every instance owns its lists and later additions
    /// on one node do not reach another.
    /// </summary>
    private void InitializeAttributes()
    {
        int key = 12;
        Gradients = new ArrayList(new string[] {
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key)});
        Patterns = new ArrayList(new string[] {
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key)});
        Transforms = new ArrayList(new string[] {
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key)});
        Dashes = new ArrayList(new string[] {
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key)});
        Filters = new ArrayList(new string[] {
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key)});
        Markers = new ArrayList(new string[] {
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key),
                    PdfNamedAction.b("", key)});
        // Both entries start at value 0, and because each constructor calls InitializeAttributes
        // exactly once, these adds happen once per instance.
        Resources.Add(PdfNamedAction.b("", key), 0);
        Resources.Add(PdfNamedAction.b("", key), 0);
    }

    public SvgClipState()
    {
        // The attribute lists are built before the path here; the order does not matter, because
        // InitializeAttributes does not touch the path field.
        InitializeAttributes();
        path = new GraphicsPath();
    }

    public SvgClipState(string name, Hashtable styles, SvgElementNode parent)
    {
        Name = name;
        ParentNode = parent;
        // The style table is handed to the inherited Styles property as given, with no copy made
        // in this constructor.
        Styles = styles;
        path = new GraphicsPath();
        InitializeAttributes();
    }

    public override SvgClipRule ClipRule
    {
        get
        {
            return clipRule;
        }
    }

    public override GraphicsPath Path
    {
        get
        {
            // Returns the same GraphicsPath instance on every call, so figures a caller adds to it
            // change this node's clip path for every later reader.
            return path;
        }
    }
}
