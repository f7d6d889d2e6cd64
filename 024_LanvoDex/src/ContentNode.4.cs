/*
 * Holds one node of a tree of named entries with a property table, a table of link defaults and a
 * table of children, and can fold the link defaults into the properties or deep-copy the node.
 * Constructors keep the caller's property table itself and then seed Links with one entry.
 * MergeLinks reads style declarations through ParseStyles and writes into that same table, so the
 * caller sees any keys it adds.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;
using mshtml;
using System.Drawing.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;

using LanvoDex.General.Paper.Svg.Rendering;

internal class ContentNode
{
    public ContentNode Parent;
    public int Depth;
    public Hashtable Properties = new Hashtable();
    public Hashtable Links = new Hashtable();
    public Hashtable Resources = new Hashtable();
    internal Hashtable Tags = new Hashtable();
    public Hashtable Children = new Hashtable();
    public string Name = "";
    public string Label = "";
    internal ArrayList Segments = new ArrayList();
    internal ArrayList Paths = new ArrayList();
    internal ArrayList Brushes = new ArrayList();
    internal ArrayList Fonts = new ArrayList();
    internal ArrayList Images = new ArrayList();
    internal ArrayList Shapes = new ArrayList();
    public int Index = -1;
    internal ArrayList Commands = new ArrayList();
    internal ArrayList Texts = new ArrayList();
    internal ArrayList Gradients = new ArrayList();
    internal ArrayList Masks = new ArrayList();
    internal ArrayList Clips = new ArrayList();
    internal ArrayList Groups = new ArrayList();
    internal Hashtable Cache = new Hashtable();
    private SvgClipRule clipRule;
    private GraphicsPath clipPath;
    public ContentNode(string name, Hashtable properties, ContentNode parent)
    {
        Name = name;
        Parent = parent;
        // The caller's table is kept by reference, not copied; MergeLinks adds to it later, and a
        // null table makes MergeLinks and ParseStyles throw.
        Properties = properties;
        Initialize();
    }
    public ContentNode(string name, Hashtable properties, ContentNode parent, int depth)
    {
        Name = name;
        Parent = parent;
        Properties = properties;
        // Only this constructor sets Depth; the others leave it at 0.
        Depth = depth;
        Initialize();
    }
    public ContentNode()
    {
        Initialize();
    }
    private void Initialize()
    {
        // Every constructor runs this, so Links always starts with the SvgConstants.Hog key mapped
        // to itself; Clone checks ContainsKey because its fresh copy already holds this entry.
        Links.Add(SvgConstants.Hog, SvgConstants.Hog);
    }
    /// <summary>
    /// Treats each Links entry as a default: it is added to Properties unless Properties already
    /// has the key, or Properties has SvgConstants.End and the style declarations name the key. For
    /// example, with only the seeded Hog link and no Hog property, Hog is added; a second call adds
    /// nothing because the key is then present.
    /// </summary>
    public void MergeLinks()
    {
        bool found;
        Hashtable styles = ParseStyles(this);
        if (Properties.ContainsKey(SvgConstants.End) || styles.ContainsKey(SvgConstants.End))
        {
            if (!Properties.ContainsKey(SvgConstants.End) && !styles.ContainsKey(SvgConstants.End))
            {
                Properties.Add(SvgConstants.End, SvgConstants.End);
            }
        }
        foreach (DictionaryEntry entry in Links)
        {
            found = false;
            if (Properties.ContainsKey(entry.Key))
            {
                found = true;
            }
            else if (Properties.ContainsKey(SvgConstants.End) && styles.ContainsKey(entry.Key))
            {
                found = true;
            }
            if (!found)
            {
                Properties.Add(entry.Key, entry.Value);
            }
        }
    }
    /// <summary>
    /// Turns the SvgConstants.Styles property into a name-to-value table by splitting on
    /// SvgConstants.SemiColon, then each declaration on SvgConstants.Colon, dropping empty parts
    /// and trimming. A one-part declaration is skipped, a three-part one keeps only its first two
    /// parts, and with no Styles property the table is empty.
    /// </summary>
    private static Hashtable ParseStyles(ContentNode node)
    {
        Hashtable styles = new Hashtable();
        if (!node.Properties.ContainsKey(SvgConstants.Styles))
        {
            return styles;
        }
        string[] declarations = node.Properties[SvgConstants.Styles].ToString().Split(new string[1] { SvgConstants.SemiColon }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < declarations.Length; i++)
        {
            string[] pair = declarations[i].Split(new string[1] { SvgConstants.Colon }, StringSplitOptions.RemoveEmptyEntries);
            if (pair.Length < 2)
            {
                continue;
            }
            // Hashtable.Add throws ArgumentException if the same trimmed name appears in two
            // declarations.
            styles.Add(pair[0].Trim(), pair[1].Trim());
        }
        return styles;
    }
    public virtual bool HasChildren()
    {
        return Children.Count > 0;
    }
    public virtual ContentNode GetParent()
    {
        return Parent;
    }
    public virtual SvgClipRule GetClipRule()
    {
        return clipRule;
    }
    public virtual GraphicsPath GetClipPath()
    {
        return clipPath;
    }
    /// <summary>
    /// Builds a new node and copies the four key tables entry by entry, so the tables are new but
    /// their values are shared with this node. Parent is the same reference, so the copy sits under
    /// this node's parent; the lists, Index, Cache and clip fields are not carried over.
    /// </summary>
    public virtual object Clone()
    {
        ContentNode copy = new ContentNode();
        foreach (DictionaryEntry entry in Properties)
        {
            if (!copy.Properties.ContainsKey(entry.Key))
            {
                copy.Properties.Add(entry.Key, entry.Value);
            }
        }
        foreach (DictionaryEntry entry in Links)
        {
            if (!copy.Links.ContainsKey(entry.Key))
            {
                copy.Links.Add(entry.Key, entry.Value);
            }
        }
        foreach (DictionaryEntry entry in Resources)
        {
            if (!copy.Resources.ContainsKey(entry.Key))
            {
                copy.Resources.Add(entry.Key, entry.Value);
            }
        }
        foreach (DictionaryEntry entry in Tags)
        {
            if (!copy.Tags.ContainsKey(entry.Key))
            {
                copy.Tags.Add(entry.Key, entry.Value);
            }
        }
        copy.Name = Name;
        copy.Label = Label;
        copy.Parent = Parent;
        copy.Depth = Depth;
        foreach (DictionaryEntry entry in Children)
        {
            // Each child is cloned recursively and rekeyed 0, 1, 2 in Hashtable enumeration order;
            // each cloned child's Parent still refers to this original node, since Clone copies
            // Parent as is.
            copy.Children.Add(copy.Children.Count, ((ContentNode)entry.Value).Clone());
        }
        return copy;
    }
}
