/*
 * Reads a node tree into a NodeFlattener by following a chain of part references. ReadThemeNode
 * takes a target name from the values the reader steps through on the root element. ReadThemePart
 * loads that part and selects an attribute whose value names a second part, which ReadNodeTree
 * loads, re-reads as XML text and walks. ReadChildren maps each child name to an index and hands
 * the child to one of the ActionBuilder2 readers. Styled and clipped nodes then have default text
 * run properties copied into every section of their style, and a missing name or part anywhere in
 * the chain returns null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemePartReader : ActionBase
{
    /// <summary>
    /// This is created on first use by Builders and kept for the reader's lifetime, so every child
    /// node is read through one ActionBuilder2.
    /// </summary>
    private ActionBuilder2 builders;

    private RunProperties defaultRunProperties;

    public ThemePartReader(ActionContext actionContext)
        : base(actionContext)
    {
    }

    private ActionBuilder2 Builders
    {
        get
        {
            if (builders == null)
            {
                builders = new ActionBuilder2(GetActionContext());
            }
            return builders;
        }
    }

    private RunProperties DefaultRunProperties
    {
        get
        {
            // These defaults are built once per reader. The Latin font label comes from the
            // theme's minor font, with a fixed name as fallback when that is empty, and the fill
            // references the theme's Text1 color. CreateRunProperties returns this instance as is
            // when there is no sheet override, so changing it would affect every later node.
            if (defaultRunProperties == null)
            {
                defaultRunProperties = new RunProperties();
                defaultRunProperties.LatinFont(new LayoutDefaults());
                defaultRunProperties.LatinFont().PrimaryLabel(GetActionContext().Theme().GetFont(ThemeFont.MinorAscii));
                if (!DataUtilities.IsNonEmpty(defaultRunProperties.LatinFont().PrimaryLabel()))
                {
                    defaultRunProperties.LatinFont().PrimaryLabel(PdfNamedAction.DecryptString("", 10));
                }
                defaultRunProperties.Fill((EffectBase)new ReferenceNode(GetActionContext().Theme().GetColor(ThemeColor.Text1)));
            }
            return defaultRunProperties;
        }
    }

    internal NodeFlattener ReadThemeNode(XmlContentReader reader)
    {
        // Returns null unless the reader is on the expected root element.
        if (reader.LocalName() != PdfNamedAction.DecryptString("", 10))
        {
            return null;
        }
        string target = null;
        // Of the names checked, only one branch stores its value as the target; the others read
        // the value and discard it.
        while (reader.MoveToFirstNamespaceDeclaration())
        {
            string name = reader.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == PdfNamedAction.DecryptString("", 10))
            {
                reader.Value();
            }
            else if (name == PdfNamedAction.DecryptString("", 10))
            {
                target = reader.Value();
            }
            else if (name == PdfNamedAction.DecryptString("", 10))
            {
                reader.Value();
            }
            else if (name == PdfNamedAction.DecryptString("", 10))
            {
                reader.Value();
            }
        }
        // If no target was found, target stays null and ReadThemePart returns null.
        return ReadThemePart(target);
    }

    private NodeFlattener ReadThemePart(string partName)
    {
        if (!DataUtilities.IsNonEmpty(partName))
        {
            return null;
        }
        XmlDocument document = LoadPart(partName);
        if (document == null)
        {
            return null;
        }
        string target = null;
        // The selected node is cast to XmlAttribute, so the selection must land on an attribute;
        // its value names the next part to load.
        XmlAttribute attribute = (XmlAttribute)XmlUtilities.SelectSingleNode(document.DocumentElement, PdfNamedAction.DecryptString("", 10), (Hashtable)null);
        if (attribute != null)
        {
            target = attribute.Value;
        }
        // A null target here reaches LoadPart, which returns null for an empty name.
        return ReadNodeTree(target);
    }

    private NodeFlattener ReadNodeTree(string partName)
    {
        XmlDocument document = LoadPart(partName);
        if (document == null)
        {
            return null;
        }
        // The loaded document is serialized back to a string so it can be read with the same
        // forward reader used elsewhere. BeginRead makes it the current Reader.
        XmlContentReader reader = new XmlContentReader(XmlUtilities.ToXmlString(document), (Hashtable)null);
        BeginRead(reader);
        // A part whose root element differs yields null rather than an empty tree.
        if (Reader.LocalName() != PdfNamedAction.DecryptString("", 2))
        {
            return null;
        }
        NodeFlattener tree = new NodeFlattener();
        while (Reader.IsStartElement(PdfNamedAction.DecryptString("", 2)))
        {
            string name = Reader.LocalName();
            if (name != null && name == PdfNamedAction.DecryptString("", 2))
            {
                ReadChildren(tree);
            }
            else
            {
                // Other children at this level are skipped whole.
                SkipElement();
            }
        }
        return tree;
    }

    private void ReadChildren(NodeFlattener tree)
    {
        while (Reader.IsStartElement(PdfNamedAction.DecryptString("", 15)))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
                continue;
            }
            // The map is built once and cached in the shared SymbolTables.ThemeElementMap, so
            // every later call reuses it.
            if (SymbolTables.ThemeElementMap == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(6);
                map.Add(PdfNamedAction.DecryptString("", 15), 0);
                map.Add(PdfNamedAction.DecryptString("", 15), 1);
                map.Add(PdfNamedAction.DecryptString("", 15), 2);
                map.Add(PdfNamedAction.DecryptString("", 15), 3);
                map.Add(PdfNamedAction.DecryptString("", 15), 4);
                map.Add(PdfNamedAction.DecryptString("", 15), 5);
                SymbolTables.ThemeElementMap = map;
            }
            int index;
            if (!SymbolTables.ThemeElementMap.TryGetValue(name, out index))
            {
                SkipUnknownElement();
                continue;
            }
            switch (index)
            {
                // Indexes 0 and 1 both produce clipped nodes, while 4 and 5 are recognised but
                // skipped.
                case 0:
                case 1:
                    tree.AddChild(ReadClippedNode());
                    break;
                case 2:
                    tree.AddChild(ReadStyledNode());
                    break;
                case 3:
                    tree.AddChild(ReadShape());
                    break;
                case 4:
                case 5:
                    SkipElement();
                    break;
                default:
                    SkipUnknownElement();
                    break;
            }
        }
    }

    private XmlDocument LoadPart(string partName)
    {
        if (!DataUtilities.IsNonEmpty(partName))
        {
            return null;
        }
        // A part is marked as loaded only when its document was obtained; a failed load leaves no
        // mark.
        XmlDocument document = GetActionContext().Data().LoadDocument(partName);
        if (document != null)
        {
            GetActionContext().Data().MarkLoaded(partName);
        }
        return document;
    }

    private TreeNode2 ReadShape()
    {
        PaperRenderer node = Builders.StyleWriter().Read(Reader);
        return node;
    }

    private TreeNode2 ReadStyledNode()
    {
        ChartStyleBuilder node = Builders.CreateDestinationAction(Reader);
        // Styled nodes pass no sheet, so they always receive the shared defaults.
        ApplyRunProperties(node.Style(), null);
        return node;
    }

    private TreeNode2 ReadClippedNode()
    {
        ClipRegionRenderer node = Builders.ActionWriter().Read(Reader);
        // Clipped nodes pass their layout, whose tertiary color reference, when present, overrides
        // the default fill.
        ApplyRunProperties(node.GetClip(), node.GetLayout());
        return node;
    }

    private void ApplyRunProperties(LayoutState state, ChartSheet sheet)
    {
        // A node without a clip or style state is left unchanged.
        if (state == null)
        {
            return;
        }
        RunProperties properties = CreateRunProperties(sheet);
        foreach (ChartSection section in state.Style().Sections())
        {
            // The same properties object is copied into each section's text run properties.
            section.Properties().TextRunProperties().CopyFrom(properties);
        }
    }

    private RunProperties CreateRunProperties(ChartSheet sheet)
    {
        // Without a sheet or its tertiary part, the shared defaults are returned directly.
        // Otherwise a copy is made, so the color override leaves the defaults untouched.
        if (sheet == null || sheet.Tertiary() == null)
        {
            return DefaultRunProperties;
        }
        RunProperties properties = new RunProperties();
        properties.CopyFrom(DefaultRunProperties);
        if (sheet.Tertiary().ColorReference() != null)
        {
            properties.Fill((EffectBase)new ReferenceNode(sheet.Tertiary().ColorReference()));
        }
        return properties;
    }
}
