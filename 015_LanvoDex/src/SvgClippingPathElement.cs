/*
 * Models a tree of SVG nodes, each holding hashtables of attributes, properties, defaults and
 * definitions, plus child nodes kept in a hashtable. LoadAttributes fills a node's attribute table
 * from its property table, skipping names already given directly or through the parsed style
 * declarations. Clone copies a node and then its children recursively. SvgClipNode walks its
 * children depth first, transforms each one's clip path and appends it to one GraphicsPath, caches
 * that path, and wraps it in a new Region on each CreateRegion call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Svg.Rendering;

internal class SvgNode
{
    public SvgNode ParentNode;
    public int Level;
    private SvgClipRule clipRule;
    private GraphicsPath clipPath;
    public Hashtable Attributes = new Hashtable();
    public Hashtable Properties = new Hashtable();
    public Hashtable Defaults = new Hashtable();
    internal Hashtable Definitions = new Hashtable();
    public Hashtable Children = new Hashtable();
    public string Id = "";
    public string Name = "";
    internal ArrayList Stops = new ArrayList();
    internal ArrayList Segments = new ArrayList();
    internal ArrayList Gradients = new ArrayList();
    internal ArrayList Patterns = new ArrayList();
    internal ArrayList Shapes = new ArrayList();
    internal ArrayList Texts = new ArrayList();
    public int CurrentIndex = -1;
    internal ArrayList Images = new ArrayList();
    internal ArrayList Links = new ArrayList();
    internal ArrayList Masks = new ArrayList();
    internal ArrayList Fonts = new ArrayList();
    internal ArrayList Symbols = new ArrayList();
    internal ArrayList Markers = new ArrayList();
    internal Hashtable Transforms = new Hashtable();

    public SvgNode(string id, Hashtable attributes, SvgNode parent)
    {
        this.Id = id;
        this.ParentNode = parent;
        // The caller's hashtable is kept by reference, so LoadAttributes later adds entries to
        // that same table; a null table makes LoadAttributes throw.
        this.Attributes = attributes;
        Initialize();
    }

    public SvgNode(string id, Hashtable attributes, SvgNode parent, int level)
    {
        this.Id = id;
        this.ParentNode = parent;
        this.Attributes = attributes;
        // Only this constructor sets Level; the others leave it at zero.
        this.Level = level;
        Initialize();
    }

    public SvgNode()
    {
        Initialize();
    }

    // Initializes the property table with the default SVG property.
    private void Initialize()
    {
        // Hashtable.Add throws on a duplicate key, so Initialize must run once per node; Clone
        // depends on this entry already being present and skips it.
        Properties.Add("", "");
    }

    /// <summary>
    /// Copies the default properties into the attributes unless they are already set.
    /// </summary>
    public void LoadAttributes()
    {
        bool found = false;
        Hashtable styles = ParseStyle(this);

        if (Attributes.ContainsKey("") || styles.ContainsKey(""))
        {
            if (!Attributes.ContainsKey("") && !styles.ContainsKey(""))
                Attributes.Add("", "");
        }

        // For example, a property that is absent from Attributes and not covered by the style gets
        // its default value added, while a property Attributes already holds keeps its existing
        // value.
        foreach (DictionaryEntry entry in Properties)
        {
            found = false;

            if (Attributes.ContainsKey(entry.Key))
                found = true;
            else if (Attributes.ContainsKey("") && styles.ContainsKey(entry.Key))
                found = true;

            if (!found)
                Attributes.Add(entry.Key, entry.Value);
        }
    }

    // Splits the style attribute of the node into its name/value pairs.
    private static Hashtable ParseStyle(SvgNode node)
    {
        Hashtable styles = new Hashtable();

        if (!node.Attributes.ContainsKey(""))
            return styles;

        string[] declarations = node.Attributes[""].ToString().Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < declarations.Length; i++)
        {
            string declaration = declarations[i];
            string[] parts = declaration.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);

            // Pieces after the second are dropped, and a declaration with fewer than two pieces is
            // ignored; two declarations with the same trimmed name make Hashtable.Add throw
            // ArgumentException.
            if (parts.Length >= 2)
                styles.Add(parts[0].Trim(), parts[1].Trim());
        }

        return styles;
    }

    /// <summary>
    /// Checks if it has child nodes.
    /// </summary>
    /// <returns>true if it has child nodes</returns>
    public virtual bool HasChildren()
    {
        return Children.Count > 0;
    }

    /// <summary>
    /// gets the parent node. returns null if at the root
    /// </summary>
    public virtual SvgNode Parent
    {
        get
        {
            return ParentNode;
        }
    }

    public virtual SvgClipRule ClipRule
    {
        get
        {
            return clipRule;
        }
    }

    /// <summary>
    /// Gets the graphics path of the node.
    /// </summary>
    public virtual GraphicsPath ClipPath
    {
        get
        {
            return clipPath;
        }
    }

    public virtual object Clone()
    {
        SvgNode c = new SvgNode();

        // The ContainsKey checks avoid the ArgumentException Hashtable.Add would raise for entries
        // the new node's constructor already created; the value objects themselves are shared with
        // the source node.
        foreach (DictionaryEntry d in Attributes)
        {
            if (!c.Attributes.ContainsKey(d.Key))
                c.Attributes.Add(d.Key, d.Value);
        }

        foreach (DictionaryEntry d in Properties)
        {
            if (!c.Properties.ContainsKey(d.Key))
                c.Properties.Add(d.Key, d.Value);
        }

        foreach (DictionaryEntry d in Defaults)
        {
            if (!c.Defaults.ContainsKey(d.Key))
                c.Defaults.Add(d.Key, d.Value);
        }

        foreach (DictionaryEntry d in Definitions)
        {
            if (!c.Definitions.ContainsKey(d.Key))
                c.Definitions.Add(d.Key, d.Value);
        }

        c.Id = Id;
        c.Name = Name;
        // The clone keeps the source's parent, so cloned children also keep their source
        // children's parent rather than pointing at c.
        c.ParentNode = ParentNode;
        c.Level = Level;

        foreach (DictionaryEntry d in Children)
        {
            // Children are re-keyed 0, 1, 2 and so on in enumeration order, which Hashtable does
            // not specify, so the original keys and their order are not kept.
            c.Children.Add(c.Children.Count, ((SvgNode)d.Value).Clone());
        }

        return c;
    }
}

/// <summary>
/// represents SVG clipping element.
/// </summary>
internal class SvgClipNode : SvgNode
{
    /// <summary>
    /// Cached combination of the children's clip paths; it stays null until the first CreateRegion
    /// call.
    /// </summary>
    private GraphicsPath clippingRegion;
    private SvgClipRule rule;
    private bool needsUpdate = true;
    private GraphicsPath path = new GraphicsPath();

    public SvgClipNode()
    {
    }

    /// <summary>
    /// Adds the transformed path of the node and of all its children onto path.
    /// </summary>
    private void AddNodePath(SvgNode node, GraphicsPath target)
    {
        if (node != null && node.ClipPath != null)
        {
            // Each visited node overwrites the target's fill mode, so the last node in the walk
            // decides it: None gives Winding, and any other rule gives Alternate.
            target.FillMode = node.ClipRule == SvgClipRule.None ? FillMode.Winding : FillMode.Alternate;
            GraphicsPath nodePath = node.ClipPath;

            if (node.Transforms != null)
            {
                foreach (DictionaryEntry transform in node.Transforms)
                {
                    // GraphicsPath.Transform changes the path in place, and nodePath is the same
                    // object ClipPath returns, so the node's own path is altered.
                    nodePath.Transform((Matrix)transform.Value);
                }
            }

            // Passing false keeps the added path as separate figures instead of joining it to the
            // previous figure.
            target.AddPath(nodePath, false);
        }

        // Children are visited even when this node has no clip path, so nested shapes still
        // contribute.
        foreach (SvgNode child in node.Children.Values)
        {
            AddNodePath(child, target);
        }
    }

    /// <summary>
    /// Draws all contained subpaths onto the clipping path.
    /// </summary>
    public Region CreateRegion(SvgNode node)
    {
        // The path is built once and then reused while needsUpdate stays false.
        if (clippingRegion == null || needsUpdate)
        {
            clippingRegion = new GraphicsPath();

            foreach (SvgNode child in Children.Values)
            {
                AddNodePath(child, clippingRegion);
            }

            needsUpdate = false;
        }

        // A new Region is built from the cached path on every call, and the caller owns it.
        return new Region(clippingRegion);
    }

    public override SvgClipRule ClipRule
    {
        get
        {
            return rule;
        }
    }

    public override GraphicsPath ClipPath
    {
        get
        {
            return path;
        }
    }
}
