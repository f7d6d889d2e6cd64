/*
 * Builds lookup tables and text layouts from a parsed SVG node tree. InsertNode pushes one
 * attribute value down to every direct child of a node, with different overwrite rules depending
 * on the attribute name. RegisterFields sorts a node's children into CollectEntries, aliasTargets,
 * clipPathTable or lookupTable. LoadFieldDocument follows a reference held two levels below a
 * node, loads and parses the referenced resource, and passes the result to ReadFieldProperties,
 * which fills a TextLayout and stores it in entriesByKey under its Title.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal partial class PathDataParser
{
    /// <summary>
    /// Only direct children of node are changed, not deeper descendants. The size parameter is not
    /// read here.
    /// </summary>
    private static void InsertNode(SvgNode node, string name, string value, SizeF size, bool replace)
    {
        foreach (DictionaryEntry entry in node.Children)
        {
            SvgNode child = (SvgNode)entry.Value;
            // For this name the new value is placed in front of any existing value, joined by a
            // fixed separator, so earlier values stay at the end of the string.
            if (name == PdfNamedAction.b("", 0))
            {
                if (child.Attributes.ContainsKey(PdfNamedAction.b("", 0)))
                {
                    string existing = child.Attributes[PdfNamedAction.b("", 0)].ToString();
                    child.Attributes[name] = string.Concat(value, PdfNamedAction.b("", 0), existing);
                }
                else
                {
                    child.Attributes[name] = value;
                }
            }
            else if (name == PdfNamedAction.b("", 0) || name == PdfNamedAction.b("", 0))
            {
                if ((node.Id == PdfNamedAction.b("", 0)
                    || node.Id == PdfNamedAction.b("", 0)
                    || node.Id == PdfNamedAction.b("", 0)
                    || node.Id == PdfNamedAction.b("", 0))
                    && !child.Attributes.ContainsKey(name))
                {
                    child.Attributes.Add(name, value);
                }
            }
            else if (name != PdfNamedAction.b("", 0))
            {
                bool exists = child.Attributes.ContainsKey(name);
                // For every other name, an existing value is kept unless replace is true. In that
                // case the old entry is removed before Add stores the new one.
                if (!exists || replace)
                {
                    if (exists)
                    {
                        child.Attributes.Remove(name);
                    }
                    child.Attributes.Add(name, value);
                }
            }

            // These two checks run after the branch above for every child, so one name also
            // mirrors the value into a second attribute.
            if (name == PdfNamedAction.b("", 0))
            {
                child.Attributes[PdfNamedAction.b("", 0)] = value;
            }
            if (name == PdfNamedAction.b("", 0))
            {
                child.Attributes[PdfNamedAction.b("", 0)] = value;
            }
        }
    }

    /// <summary>
    /// The single try around the loop means any exception ends the walk quietly, and tables keep
    /// whatever was added before the failure.
    /// </summary>
    private void RegisterFields(SvgNode node)
    {
        try
        {
            foreach (DictionaryEntry entry in node.Children)
            {
                SvgNode child = (SvgNode)entry.Value;
                if (child.Id == PdfNamedAction.b("", 14))
                {
                    CollectEntries(child);
                }
                else if (child.Attributes.ContainsKey(PdfNamedAction.b("", 14)) && child.Id == PdfNamedAction.b("", 14))
                {
                    foreach (DictionaryEntry innerEntry in child.Children)
                    {
                        SvgNode item = (SvgNode)innerEntry.Value;
                        if (item.Id != PdfNamedAction.b("", 14))
                        {
                            continue;
                        }
                        string target = item.Attributes[PdfNamedAction.b("", 14)].ToString();
                        // A leading prefix character is cut off, so a target like "#abc" is stored
                        // as "abc".
                        if (target.StartsWith(PdfNamedAction.b("", 14)))
                        {
                            target = target.Remove(0, 1);
                        }
                        if (item.Attributes.ContainsKey(PdfNamedAction.b("", 14))
                            && !aliasTargets.ContainsKey(child.Attributes[PdfNamedAction.b("", 14)].ToString()))
                        {
                            aliasTargets.Add(child.Attributes[PdfNamedAction.b("", 14)].ToString(), target);
                        }
                    }
                }
                else if (child.Attributes.ContainsKey(PdfNamedAction.b("", 14)))
                {
                    // Children that carry the key attribute but no handled id go to lookupTable.
                    // Only one id goes to clipPathTable. Both are keyed by that attribute's value.
                    if (child.Id == PdfNamedAction.b("", 14))
                    {
                        clipPathTable.Add(child.Attributes[PdfNamedAction.b("", 14)].ToString(), entry.Value);
                    }
                    else
                    {
                        lookupTable.Add(child.Attributes[PdfNamedAction.b("", 14)].ToString(), entry.Value);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The layout is discarded if no source reference is found. Title and Description taken here
    /// may later be replaced by values from the loaded document.
    /// </summary>
    private void LoadFieldDocument(SvgNode node)
    {
        TextLayout layout = new TextLayout();
        if (node.Id == PdfNamedAction.b("", 2))
        {
            if (node.Attributes.ContainsKey(PdfNamedAction.b("", 2)))
            {
                layout.Title = node.Attributes[PdfNamedAction.b("", 2)].ToString();
            }
            if (node.Attributes.ContainsKey(PdfNamedAction.b("", 2)))
            {
                layout.Description = node.Attributes[PdfNamedAction.b("", 2)].ToString();
            }
        }

        string source = string.Empty;
        SvgNode container = FindNode(node, PdfNamedAction.b("", 2));
        if (container != null)
        {
            SvgNode link = FindNode(container, PdfNamedAction.b("", 2));
            if (link != null && link.Attributes.ContainsKey(PdfNamedAction.b("", 2)))
            {
                source = link.Attributes[PdfNamedAction.b("", 2)].ToString();
            }
        }
        if (string.IsNullOrEmpty(source))
        {
            return;
        }

        // Only the part after the last '#' is dropped, so "a/b.svg#x" resolves as "a/b.svg".
        int fragmentStart = source.LastIndexOf('#');
        if (fragmentStart >= 0)
        {
            string fragment = source.Substring(fragmentStart);
            source = source.Substring(0, source.Length - fragment.Length);
        }
        EncodedPayload payload = context.ResolveResource(this, new StatusEventArgs(source));
        // When the payload reports no encoding, Encoding.Default is used to decode its bytes.
        Encoding encoding = payload.FallbackEncoding() ?? Encoding.Default;
        using (MemoryStream stream = new MemoryStream(payload.Data()))
        {
            StreamReader reader = new StreamReader(stream, encoding);
            string text = reader.ReadToEnd();
            PageSettings2 document = MarkupParser.ParseXmlTree(text);
            ReadFieldProperties(document.Source, layout);
        }
    }

    /// <summary>
    /// Searches direct children only and returns the first match in enumeration order, or null when
    /// none matches.
    /// </summary>
    private SvgNode FindNode(SvgNode node, string id)
    {
        foreach (DictionaryEntry entry in node.Children)
        {
            SvgNode child = (SvgNode)entry.Value;
            if (child.Id == id)
            {
                return child;
            }
        }
        return null;
    }

    private void ReadFieldProperties(SvgNode node, TextLayout layout)
    {
        SvgNode fields = null;
        // The field list sits three fixed levels down. If any level is missing, the method returns
        // and the layout is not registered.
        SvgNode root = FindNode(node, PdfNamedAction.b("", 13));
        if (root != null)
        {
            SvgNode section = FindNode(root, PdfNamedAction.b("", 13));
            if (section != null)
            {
                fields = FindNode(section, PdfNamedAction.b("", 13));
            }
        }
        if (fields == null)
        {
            return;
        }

        foreach (DictionaryEntry entry in fields.Children)
        {
            SvgNode child = (SvgNode)entry.Value;
            if (child.Id == PdfNamedAction.b("", 13))
            {
                if (child.Attributes.ContainsKey(PdfNamedAction.b("", 13)))
                {
                    layout.Title = child.Attributes[PdfNamedAction.b("", 13)].ToString();
                }
                if (child.Attributes.ContainsKey(PdfNamedAction.b("", 13)))
                {
                    layout.Description = child.Attributes[PdfNamedAction.b("", 13)].ToString();
                }
            }

            // Only children with one of these two ids supply key/text pairs. Other children can
            // still set Title and Description above.
            if (child.Id != PdfNamedAction.b("", 13) && child.Id != PdfNamedAction.b("", 13))
            {
                continue;
            }

            string key = "";
            string text = "";
            if (child.Attributes.ContainsKey(PdfNamedAction.b("", 13)))
            {
                key = child.Attributes[PdfNamedAction.b("", 13)].ToString();
            }
            if (child.Attributes.ContainsKey(PdfNamedAction.b("", 13)))
            {
                text = child.Attributes[PdfNamedAction.b("", 13)].ToString();
            }
            // For this id the key is forced to a fixed name, whatever attribute it had.
            if (child.Id == PdfNamedAction.b("", 13))
            {
                key = PdfNamedAction.b("", 13);
            }
            // An empty key is skipped and the first value for a key wins, so later duplicates are
            // ignored.
            if (!string.IsNullOrEmpty(key) && !layout.Attributes.ContainsKey(key))
            {
                layout.Attributes.Add(key, text);
            }
        }

        // A layout with an empty Title is never stored in entriesByKey.
        if (!string.IsNullOrEmpty(layout.Title))
        {
            entriesByKey.Add(layout.Title, layout);
        }
    }
}
