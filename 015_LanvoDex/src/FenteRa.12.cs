/*
 * Builds a tree of SVG element nodes whose attributes sit in hashtables and whose children sit in
 * ChildNodes, keyed by index when a node is cloned. MergeDefaults fills in missing entries in a
 * node's Styles from its Resources, using ParseStyle to read a packed declaration string. Clone
 * copies a node and recursively clones its whole subtree. SvgClipPathNode walks its subtree
 * depth-first, appends every non-null ClipPath into one GraphicsPath, caches that path, and
 * returns a fresh Region built from it on each BuildRegion call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Svg.Rendering;

internal class SvgElementNode
{
    private SvgClipRule clipRule;

    /// <summary>
    /// The constructors that take a styles table replace this table with the caller's own, so
    /// MergeDefaults then writes into that caller-owned table.
    /// </summary>
    public Hashtable Styles = new Hashtable();

    /// <summary>
    /// Every constructor seeds one entry here, and MergeDefaults copies entries from this table
    /// into Styles.
    /// </summary>
    public Hashtable Resources = new Hashtable();

    public Hashtable Metadata = new Hashtable();

    internal Hashtable Extras = new Hashtable();

    /// <summary>
    /// Values must be SvgElementNode, because Clone and AppendClipPath cast every value to that
    /// type.
    /// </summary>
    public Hashtable ChildNodes = new Hashtable();

    public SvgElementNode ParentNode;

    private GraphicsPath clipPath;

    public string Name = "";

    public string Content = "";

    public int Depth;

    internal ArrayList Shapes = new ArrayList();

    internal ArrayList Gradients = new ArrayList();

    internal ArrayList Patterns = new ArrayList();

    internal ArrayList Images = new ArrayList();

    internal ArrayList Texts = new ArrayList();

    internal ArrayList Masks = new ArrayList();

    public int Index = -1;

    internal ArrayList Transforms = new ArrayList();

    internal ArrayList Dashes = new ArrayList();

    internal ArrayList Filters = new ArrayList();

    internal ArrayList Markers = new ArrayList();

    internal ArrayList Symbols = new ArrayList();

    internal ArrayList Clips = new ArrayList();

    /// <summary>
    /// AppendClipPath casts each value here to Matrix and applies it to the node's clip path.
    /// </summary>
    internal Hashtable TransformMap = new Hashtable();

    public SvgElementNode(string name, Hashtable styles, SvgElementNode parent)
    {
        this.Name = name;
        this.ParentNode = parent;
        // A null styles table makes MergeDefaults and ParseStyle throw on their first ContainsKey
        // call.
        this.Styles = styles;
        InitializeDefaults();
    }

    public SvgElementNode(string name, Hashtable styles, SvgElementNode parent, int depth)
    {
        this.Name = name;
        this.ParentNode = parent;
        this.Styles = styles;
        this.Depth = depth;
        InitializeDefaults();
    }

    public SvgElementNode()
    {
        InitializeDefaults();
    }

    private void InitializeDefaults()
    {
        // Both the key and the value come from the same call, so this default entry maps to a copy
        // of its own key string.
        Resources.Add(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
    }

    public void MergeDefaults()
    {
        Hashtable style = ParseStyle(this);
        if (Styles.ContainsKey(PdfNamedAction.b("", 9)) || style.ContainsKey(PdfNamedAction.b("", 9)))
        {
            if (!Styles.ContainsKey(PdfNamedAction.b("", 9)) && !style.ContainsKey(PdfNamedAction.b("", 9)))
            {
                Styles.Add(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
            }
        }
        // An entry is skipped if Styles already has its key, or if Styles has the key-9 entry and
        // the parsed declaration string also defines that key. Otherwise it is added.
        foreach (DictionaryEntry entry in Resources)
        {
            bool found = false;
            if (Styles.ContainsKey(entry.Key))
            {
                found = true;
            }
            else if (Styles.ContainsKey(PdfNamedAction.b("", 9)) && style.ContainsKey(entry.Key))
            {
                found = true;
            }
            if (!found)
            {
                Styles.Add(entry.Key, entry.Value);
            }
        }
    }

    private static Hashtable ParseStyle(SvgElementNode node)
    {
        Hashtable hashtable = new Hashtable();
        // With no packed declaration entry, the result is an empty table, so MergeDefaults only
        // checks Styles directly.
        if (!node.Styles.ContainsKey(PdfNamedAction.b("", 4)))
        {
            return hashtable;
        }
        string[] declarations = node.Styles[PdfNamedAction.b("", 4)].ToString().Split(new string[1] { PdfNamedAction.b("", 4) }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < declarations.Length; i++)
        {
            // A piece that splits into three parts keeps only the first two, and a piece with one
            // part is dropped.
            string[] parts = declarations[i].Split(new string[1] { PdfNamedAction.b("", 4) }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 2)
            {
                // Hashtable.Add throws ArgumentException when the same trimmed name appears twice
                // in the declaration string.
                hashtable.Add(parts[0].Trim(), parts[1].Trim());
            }
        }
        return hashtable;
    }

    public virtual bool HasChildren()
    {
        return ChildNodes.Count > 0;
    }

    public virtual SvgElementNode Parent()
    {
        return ParentNode;
    }

    public virtual SvgClipRule ClipRule()
    {
        return clipRule;
    }

    public virtual GraphicsPath ClipPath()
    {
        return clipPath;
    }

    public virtual object Clone()
    {
        // The new node already holds the constructor's default Resources entry, so each copy loop
        // checks ContainsKey first, because Hashtable.Add would throw on a duplicate key.
        SvgElementNode obj = new SvgElementNode();
        foreach (DictionaryEntry entry in Styles)
        {
            if (!obj.Styles.ContainsKey(entry.Key))
            {
                obj.Styles.Add(entry.Key, entry.Value);
            }
        }
        foreach (DictionaryEntry entry in Resources)
        {
            if (!obj.Resources.ContainsKey(entry.Key))
            {
                obj.Resources.Add(entry.Key, entry.Value);
            }
        }
        foreach (DictionaryEntry entry in Metadata)
        {
            if (!obj.Metadata.ContainsKey(entry.Key))
            {
                obj.Metadata.Add(entry.Key, entry.Value);
            }
        }
        foreach (DictionaryEntry entry in Extras)
        {
            if (!obj.Extras.ContainsKey(entry.Key))
            {
                obj.Extras.Add(entry.Key, entry.Value);
            }
        }
        obj.Name = Name;
        obj.Content = Content;
        // The clone shares the source node's parent. Cloned children likewise keep their own
        // ParentNode, which refers to the source node, not obj.
        obj.ParentNode = ParentNode;
        obj.Depth = Depth;
        foreach (DictionaryEntry entry in ChildNodes)
        {
            // Children are keyed again as 0, 1, 2… in the enumeration order of the source table.
            // They are deep clones, while style and metadata values are shared references.
            obj.ChildNodes.Add(obj.ChildNodes.Count, ((SvgElementNode)entry.Value).Clone());
        }
        return obj;
    }
}

internal class SvgClipPathNode : SvgElementNode
{
    private GraphicsPath regionPath;

    private SvgClipRule clipRule;

    /// <summary>
    /// Set to false after the first BuildRegion, so later calls reuse regionPath.
    /// </summary>
    private bool needsBuild = true;

    /// <summary>
    /// Hides the base private field, so ClipPath() on this node returns a non-null, initially empty
    /// path.
    /// </summary>
    private GraphicsPath clipPath = new GraphicsPath();

    public SvgClipPathNode()
    {
    }

    private void AppendClipPath(SvgElementNode node, GraphicsPath target)
    {
        if (node != null && node.ClipPath() != null)
        {
            // Each visited node with a path overwrites FillMode, so the last such node in the walk
            // decides the fill mode for the whole target.
            target.FillMode = node.ClipRule() == SvgClipRule.Nonzero ? FillMode.Winding : FillMode.Alternate;
            GraphicsPath graphicsPath = node.ClipPath();
            if (node.TransformMap != null)
            {
                foreach (DictionaryEntry entry in node.TransformMap)
                {
                    // GraphicsPath.Transform changes the node's own path object in place before it
                    // is appended.
                    graphicsPath.Transform((Matrix)entry.Value);
                }
            }
            target.AddPath(graphicsPath, false);
        }
        foreach (DictionaryEntry entry in node.ChildNodes)
        {
            AppendClipPath((SvgElementNode)entry.Value, target);
        }
    }

    public Region BuildRegion(SvgElementNode node)
    {
        if (regionPath == null || needsBuild)
        {
            regionPath = new GraphicsPath();
            foreach (DictionaryEntry entry in ChildNodes)
            {
                AppendClipPath((SvgElementNode)entry.Value, regionPath);
            }
            needsBuild = false;
        }
        // Every call returns a new Region over the cached path, and the caller owns and disposes
        // it.
        return new Region(regionPath);
    }

    public override SvgClipRule ClipRule()
    {
        return clipRule;
    }

    public override GraphicsPath ClipPath()
    {
        return clipPath;
    }
}
