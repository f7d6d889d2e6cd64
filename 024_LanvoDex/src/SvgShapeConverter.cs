/*
 * Walks trees of ConfigNode objects recursively, each method visiting a node before its children.
 * CollectActions joins the Text of a matching node's children and writes it to OutputWriter.
 * BuildActionText parses joined child text, or a stream opened from a Contents attribute, through
 * a StyleResolver and keeps the result in CurrentNode. NormalizeActionTree records the attribute
 * tables of flowRegion, flowRect and path nodes in GroupedTables, fills other nodes' missing
 * attributes through a Ref key, then splits style pairs and hands the accepted ones to MergeValue.
 * A Ref only resolves if its target was registered earlier in the same pre-order walk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal partial class SvgShapeConverter
{
    /// <summary>
    /// The nine align keywords and none match the values of SVG's preserveAspectRatio attribute.
    /// </summary>
    private const string AlignXMaxYMax = "xMaxYMax";
    private const string AlignXMaxYMid = "xMaxYMid";
    private const string AlignXMaxYMin = "xMaxYMin";
    private const string AlignXMidYMax = "xMidYMax";
    private const string AlignXMidYMid = "xMidYMid";
    private const string AlignXMidYMin = "xMidYMin";
    private const string AlignXMinYMax = "xMinYMax";
    private const string AlignXMinYMid = "xMinYMid";
    private const string AlignXMinYMin = "xMinYMin";
    private const string AlignNone = "none";
    private const float LineSpacingFactor = 1.3f;
    private const string DefaultFontName = "Times-Roman";
    private const float Tolerance = 0.01f;
    private const float LeadingFactor = 1.55f;
    internal static float DefaultFontSize = 0f;
    /// <summary>
    /// Text that attribute names must match through GeneralUtils.ContainsText before
    /// NormalizeActionTree merges them.
    /// </summary>
    private static string DefaultLabel;
    private Hashtable AttributeTable;
    private Hashtable StyleTable;
    private Hashtable ValueTable;
    private Hashtable LookupTable;
    private Hashtable CacheTable;
    /// <summary>
    /// Receives the text written by CollectActions and expands style values for
    /// NormalizeActionTree.
    /// </summary>
    private OutputSink OutputWriter;
    private int ItemCount;
    private float OffsetX;
    private float OffsetY;
    /// <summary>
    /// Overwritten on each parse in BuildActionText, so after a walk it holds the result from the
    /// last matching node in traversal order.
    /// </summary>
    private ReportBuilder CurrentNode;
    private Hashtable FontDataByName;
    /// <summary>
    /// Maps an id, minus its first character, to the attribute Hashtable of the node that declared
    /// it. The table itself is stored, not a copy, so later changes to that node's attributes show
    /// through any Ref lookup.
    /// </summary>
    private Dictionary<string, Hashtable> GroupedTables;
    private float Scale;
    private float Margin;
    /// <summary>
    /// Handed to every StyleResolver and used to open streams named by a Contents attribute.
    /// </summary>
    private FontResolver4 Resolver;
    private ArrayList ArgumentCommands;
    private ArrayList CommandLetters;
    private ArrayList ActionNames;
    private ArrayList ChildNames;
    private Hashtable Coordinates;
    private Hashtable ReflectionCache;
    private string[] FieldNames;
    private float LineWidth;
    private static float DefaultScale;
    private Regex TokenPattern;
    private float Height;
    private string CurrentPath;
    private ArrayList PendingItems;
    private Hashtable ContextTable;
    private ArrayList ListItems;
    private ArrayList ErrorList;
    private ArrayList WarningList;

    /// <summary>
    /// The flag parameter is only passed down the recursion.
    /// </summary>
    private void CollectActions(ConfigNode node, bool flag)
    {
        if (node.Name == "")
        {
            string text = "";
            // The explicit enumerator and finally block dispose the enumerator the same way a
            // foreach loop would.
            IDictionaryEnumerator textEnumerator = node.Children.GetEnumerator();
            try
            {
                while (textEnumerator.MoveNext())
                {
                    DictionaryEntry current = (DictionaryEntry) textEnumerator.Current;
                    text = text + ((ConfigNode) current.Value).Text;
                }
            }
            finally
            {
                IDisposable textDisposable = textEnumerator as IDisposable;
                if (textDisposable != null)
                {
                    textDisposable.Dispose();
                }
            }
            // Writes once per matching node, after all of its children's text has been joined in
            // enumeration order.
            this.OutputWriter.Write(text);
        }
        // Recursion runs for every node, matched or not, so a matching node's children are also
        // visited and can write their own text.
        IDictionaryEnumerator enumerator = node.Children.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry current = (DictionaryEntry) enumerator.Current;
                this.CollectActions((ConfigNode) current.Value, flag);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    private void BuildActionText(ConfigNode node)
    {
        if (node.Name == "")
        {
            StringBuilder builder = new StringBuilder();
            IDictionaryEnumerator enumerator = node.Children.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DictionaryEntry current = (DictionaryEntry) enumerator.Current;
                    builder.Append(((ConfigNode) current.Value).Text);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            string inputContent = builder.ToString();
            ResolvedFragment inputContentStream = new ResolvedFragment(inputContent);
            StyleResolver contentParser = new StyleResolver(this.Resolver);
            // Each matching node replaces CurrentNode instead of adding to it.
            this.CurrentNode = contentParser.MapNode(inputContentStream);
        }
        else if (node.Name == "")
        {
            if (node.Attributes.ContainsKey("")
                && (string) node.Attributes[""] == ""
                && node.Attributes.ContainsKey("")
                && (string) node.Attributes[""] == ""
                && node.Attributes.ContainsKey(""))
            {
                DocumentSource streamFromContents = this.Resolver.OpenStream(this, new FontSpec((string) node.Attributes["Contents"]));
                // Encoding.ASCII turns any byte above 127 into a question mark, so the parsed text
                // only keeps seven-bit characters.
                string content = Encoding.ASCII.GetString(streamFromContents.GetBytes());
                ResolvedFragment contentStream = new ResolvedFragment(content);
                StyleResolver parser = new StyleResolver(this.Resolver);
                this.CurrentNode = parser.MapNode(contentStream);
            }
        }
        else
        {
            foreach (DictionaryEntry entry in node.Children)
            {
                // The as cast skips child values that are not ConfigNode, where the other methods'
                // direct casts would throw InvalidCastException.
                ConfigNode current = entry.Value as ConfigNode;
                if (current != null)
                {
                    this.BuildActionText(current);
                }
            }
        }
    }

    private void NormalizeActionTree(ConfigNode node, SizeF pageSize, bool flag)
    {
        if (node.Name == "")
        {
            return;
        }
        string name = "";
        string value = "";
        // Only nodes with these three element names register their attributes under an id and get
        // their ParentCoordinateSystem and Xml values turned into strings.
        ArrayList list = new ArrayList(new string[] { "flowRegion", "flowRect", "path" });
        if (node.Attributes.ContainsKey(""))
        {
            string id = node.Attributes[""].ToString();
            if (list.Contains(node.Name) && id.StartsWith(""))
            {
                // Drops the id's first character before using it as the GroupedTables key.
                id = id.Remove(0, 1);
                this.GroupedTables[id] = node.Attributes;
            }
        }
        if (node.Attributes.ContainsKey("Ref"))
        {
            string reference = node.Attributes["Ref"].ToString();
            if (this.GroupedTables.ContainsKey(reference))
            {
                Hashtable hashtable = this.GroupedTables[reference];
                foreach (DictionaryEntry entry in hashtable)
                {
                    // Only keys the node lacks are copied, so the node's own attributes take
                    // precedence over the referenced table.
                    if (!node.Attributes.ContainsKey(entry.Key))
                    {
                        node.Attributes[entry.Key] = entry.Value;
                    }
                }
            }
        }
        if (node.Attributes.ContainsKey("ParentCoordinateSystem") && list.Contains(node.Name))
        {
            node.Attributes["ParentCoordinateSystem"] = node.Attributes["ParentCoordinateSystem"].ToString();
        }
        if (node.Attributes.ContainsKey("Xml") && list.Contains(node.Name))
        {
            node.Attributes["Xml"] = node.Attributes["Xml"].ToString();
        }
        if (node.Name == ""
            && !node.Attributes.ContainsKey("")
            && !node.Attributes.ContainsKey("")
            && !node.Attributes.ContainsKey(""))
        {
            // The attribute is added before enumeration starts, because adding to a Hashtable
            // while it is being enumerated throws InvalidOperationException, and adding it here
            // lets the loop below process it.
            node.Attributes.Add("", "");
        }
        IDictionaryEnumerator enumerator = node.Attributes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry current = (DictionaryEntry) enumerator.Current;
                name = current.Key.ToString();
                value = current.Value.ToString();
                string key = current.Key.ToString();
                if (key == "" || key == "")
                {
                    string source = "";
                    if (key == "")
                    {
                        source = current.Value.ToString();
                    }
                    else if (key == "")
                    {
                        source = this.OutputWriter.ExpandStyle(current.Value.ToString());
                    }
                    // Entries are separated by tabs and each entry holds a comma-separated name
                    // and value; for example "fill,red\tstroke,blue" gives the pairs fill/red and
                    // stroke/blue.
                    string[] entries = source.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < entries.Length; i++)
                    {
                        string entryText = entries[i];
                        string[] pair = entryText.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        // An entry with no comma, such as "width", is skipped. In "a,b,c" only a
                        // and b are used, as name and value.
                        if (pair.Length < 2)
                        {
                            continue;
                        }
                        name = pair[0].Trim();
                        value = pair[1].Trim();
                        // Only pair names accepted by ContainsText against DefaultLabel reach
                        // MergeValue; the others are dropped without notice.
                        if (GeneralUtils.ContainsText(DefaultLabel, "" + name + "", true))
                        {
                            this.MergeValue(node, name, value, pageSize, flag);
                        }
                    }
                }
                else if (GeneralUtils.ContainsText(DefaultLabel, "" + current.Key.ToString() + "", true))
                {
                    // Here name and value still hold the attribute's own key and value from the
                    // top of the loop.
                    this.MergeValue(node, name, value, pageSize, flag);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Children are normalized after their parent, so an id registered on a parent is already
        // in GroupedTables when a descendant's Ref is looked up.
        IDictionaryEnumerator childEnumerator = node.Children.GetEnumerator();
        try
        {
            while (childEnumerator.MoveNext())
            {
                DictionaryEntry child = (DictionaryEntry) childEnumerator.Current;
                this.NormalizeActionTree((ConfigNode) child.Value, pageSize, flag);
            }
        }
        finally
        {
            IDisposable childDisposable = childEnumerator as IDisposable;
            if (childDisposable != null)
            {
                childDisposable.Dispose();
            }
        }
    }
}
