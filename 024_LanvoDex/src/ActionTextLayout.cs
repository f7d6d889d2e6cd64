/*
 * Walks a tree of ActionDictionary nodes, where each node carries a tag in hom, an attribute
 * Hashtable in hoh, text in hon and child nodes in hol. ProcessActionTree gathers the child text
 * of matching nodes and hands it to the formatter. BuildPageContent parses a matching node's text,
 * or a file the resource loader returns for it, into currentDocument. ApplyActionTransforms fills
 * each node's attributes from shared group tables, splits declaration text into name/value pairs
 * and passes approved names to MergeEntries, then repeats for every child. Child order follows
 * Hashtable enumeration, which is not insertion order in general.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
internal partial class ActionTextLayout
{
    /// <summary>
    /// The nine alignment keywords and "none" are spelled as in the SVG preserveAspectRatio
    /// attribute.
    /// </summary>
    private const string AspectMaxYMax = "xMaxYMax";
    private const string AspectMaxYMid = "xMaxYMid";
    private const string AspectMaxYMin = "xMaxYMin";
    private const string AspectMidYMax = "xMidYMax";
    private const string AspectMidYMid = "xMidYMid";
    private const string AspectMidYMin = "xMidYMin";
    private const string AspectMinYMax = "xMinYMax";
    private const string AspectMinYMid = "xMinYMid";
    private const string AspectMinYMin = "xMinYMin";
    private const string AspectNone = "none";
    private const float FontScaleFactor = 1.3f;
    private const string DefaultFontName = "Times-Roman";
    private const float Tolerance = 0.01f;
    private const float LineHeightFactor = 1.55f;
    internal static float BaseScale;
    private static string DefaultName;
    private System.Collections.Hashtable NodesByKey;
    private System.Collections.Hashtable PageInfoByName;
    private System.Collections.Hashtable AliasMap;
    private System.Collections.Hashtable NodesByAlias;
    private System.Collections.Hashtable colorTable;
    private RenderOptions formatter;
    private int nextIndex;
    private float lastX;
    private float lastY;
    private DocumentWriter currentDocument;
    private System.Collections.Hashtable attributeMap;
    /// <summary>
    /// Filled by ApplyActionTransforms: each key is an attribute value with its first character
    /// dropped, and each value is the same hoh table of the node that declared it, not a copy.
    /// </summary>
    private Dictionary<string, System.Collections.Hashtable>
        groupTables;
    private float defaultWidth;
    private float defaultHeight;
    private ResourceLoader resourceLoader;
    private ArrayList argumentCommands;
    private ArrayList pathCommandChars;
    private ArrayList imageItems;
    private ArrayList flagValues;
    private System.Collections.Hashtable argumentValues;
    private System.Collections.Hashtable defsTable;
    private string[] keywordList;
    private float accumulatedIndent;
    private static float DefaultOpacity;
    private System.Text.RegularExpressions.Regex patternRegex;
    private float baseHeight;
    private string currentId;
    private ArrayList ignoredNames;
    private System.Collections.Hashtable annotationTable;
    private ArrayList clipItems;
    private ArrayList heightPercentNames;
    private ArrayList diagonalPercentNames;

    /// <summary>
    /// Recursion does not stop at a matching node, so a match nested inside another match also
    /// sends its own text to the formatter.
    /// </summary>
    private void ProcessActionTree(ActionDictionary node, bool flag)
    {
        if (node.hom == LanvoDex.Actions.PdfNamedAction.b("", 1))
        {
            string text = "";
            // Only the hon of direct children is joined, and in Hashtable order, so the joined
            // text can differ from the order the children were added.
            foreach (System.Collections.DictionaryEntry entry in node.hol)
            {
                text += ((ActionDictionary)entry.Value).hon;
            }
            formatter.tss(text);
        }
        // Uses a direct cast, so any child value that is not an ActionDictionary throws
        // InvalidCastException.
        foreach (System.Collections.DictionaryEntry entry in node.hol)
        {
            ProcessActionTree((ActionDictionary)entry.Value, flag);
        }
    }

    /// <summary>
    /// Sets currentDocument as a side effect and returns nothing; when several nodes match, each
    /// later match in traversal order replaces the earlier result.
    /// </summary>
    private void BuildPageContent(ActionDictionary node)
    {
        if (node.hom == LanvoDex.Actions.PdfNamedAction.b("", 3))
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (System.Collections.DictionaryEntry entry in node.hol)
            {
                builder.Append(((ActionDictionary)entry.Value).hon);
            }
            TextInput input = new TextInput(builder.ToString());
            ContentReader reader = new ContentReader(resourceLoader);
            // Returning here skips this node's children, but the parent's loop goes on to later
            // siblings, which can match again.
            currentDocument = reader.rap(input);
            return;
        }
        if (node.hom == LanvoDex.Actions.PdfNamedAction.b("", 3))
        {
            // The file is requested only when every listed attribute exists and the string-typed
            // ones equal their expected values; otherwise the node's subtree is left unvisited.
            if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3))
                && (string)node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 3)] == LanvoDex.Actions.PdfNamedAction.b("", 3)
                && node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3))
                && (string)node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 3)] == LanvoDex.Actions.PdfNamedAction.b("", 3)
                && node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                EmbeddedFile file = resourceLoader.__n5feceb66ffc86f38d952786c(this,
                    new FontRequest((string)node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 3)]));
                // ASCII decoding turns every byte above 127 into '?', so only 7-bit content
                // survives unchanged.
                string content = System.Text.Encoding.ASCII.GetString(file.tsl());
                TextInput input = new TextInput(content);
                ContentReader reader = new ContentReader(resourceLoader);
                currentDocument = reader.rap(input);
            }
            return;
        }
        foreach (System.Collections.DictionaryEntry entry in node.hol)
        {
            // The 'as' cast skips child values of other types instead of throwing.
            ActionDictionary child = entry.Value as ActionDictionary;
            if (child != null)
            {
                BuildPageContent(child);
            }
        }
    }

    private void ApplyActionTransforms(ActionDictionary node, SizeF size, bool flag)
    {
        // An early return here leaves this node and its whole subtree untransformed.
        if (node.hom == LanvoDex.Actions.PdfNamedAction.b("", 5))
        {
            return;
        }
        string name = "";
        string value = "";
        // Tags for which group registration and the two string conversions below apply.
        ArrayList elementNames = new ArrayList(new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5),
            LanvoDex.Actions.PdfNamedAction.b("", 5)
        });
        if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            string groupKey = node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString();
            if (elementNames.Contains(node.hom)
                && groupKey.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 5)))
            {
                // Drops the first character, so the table is stored under the remaining characters
                // of the attribute value.
                groupKey = groupKey.Remove(0, 1);
                groupTables[groupKey] = node.hoh;
            }
        }
        if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            string groupName = node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString();
            if (groupTables.ContainsKey(groupName))
            {
                System.Collections.Hashtable group = groupTables[groupName];
                // Copies only keys the node lacks, so the node's own attributes win over the
                // group's.
                foreach (System.Collections.DictionaryEntry entry in group)
                {
                    if (!node.hoh.ContainsKey(entry.Key))
                    {
                        node.hoh[entry.Key] = entry.Value;
                    }
                }
            }
        }
        if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))
            && elementNames.Contains(node.hom))
        {
            node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 5)] =
                node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString();
        }
        if (node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))
            && elementNames.Contains(node.hom))
        {
            node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 5)] =
                node.hoh[LanvoDex.Actions.PdfNamedAction.b("", 5)].ToString();
        }
        // The default attribute is added only when none of the three keys is present.
        if (node.hom == LanvoDex.Actions.PdfNamedAction.b("", 5)
            && !node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))
            && !node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5))
            && !node.hoh.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            node.hoh.Add(LanvoDex.Actions.PdfNamedAction.b("", 5),
                LanvoDex.Actions.PdfNamedAction.b("", 5));
        }
        // Each entry is either declaration text to split, or a single attribute tested by name as
        // it stands.
        foreach (System.Collections.DictionaryEntry entry in node.hoh)
        {
            name = entry.Key.ToString();
            value = entry.Value.ToString();
            if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5)
                || entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5))
            {
                // One key supplies declaration text directly; the other is first rewritten by
                // formatter.tst.
                string styleText = "";
                if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5))
                {
                    styleText = entry.Value.ToString();
                }
                else if (entry.Key.ToString() == LanvoDex.Actions.PdfNamedAction.b("", 5))
                {
                    styleText = formatter.tst(entry.Value.ToString());
                }
                string[] declarations = styleText.Split(new string[]
                {
                    LanvoDex.Actions.PdfNamedAction.b("", 5)
                }, StringSplitOptions.RemoveEmptyEntries);
                // Empty pieces are removed by both splits, so separators at the ends or doubled
                // separators produce no empty declarations.
                for (int index = 0; index < declarations.Length; index++)
                {
                    string[] parts = declarations[index].Split(new string[]
                    {
                        LanvoDex.Actions.PdfNamedAction.b("", 5)
                    }, StringSplitOptions.RemoveEmptyEntries);
                    // A declaration with more than two parts uses only the first two; for example
                    // ["a", "b", "c"] gives name "a" and value "b".
                    if (parts.Length < 2)
                    {
                        continue;
                    }
                    name = parts[0].Trim();
                    value = parts[1].Trim();
                    // The name is wrapped between two fixed strings before the FileHelper.yle
                    // check against DefaultName, so a declaration reaches MergeEntries only when
                    // that check passes.
                    if (FileHelper.yle(DefaultName, LanvoDex.Actions.PdfNamedAction.b("", 5)
                        + name + LanvoDex.Actions.PdfNamedAction.b("", 5), true))
                    {
                        MergeEntries(node, name, value, size, flag);
                    }
                }
            }
            else if (FileHelper.yle(DefaultName, LanvoDex.Actions.PdfNamedAction.b("", 5)
                + entry.Key.ToString() + LanvoDex.Actions.PdfNamedAction.b("", 5), true))
            {
                // Here name and value are the raw entry key and value set at the top of the loop.
                MergeEntries(node, name, value, size, flag);
            }
        }
        // Children are handled after the parent's groups are registered, so descendants can
        // inherit from groups declared on an ancestor.
        foreach (System.Collections.DictionaryEntry entry in node.hol)
        {
            ApplyActionTransforms((ActionDictionary)entry.Value, size, flag);
        }
    }
}
