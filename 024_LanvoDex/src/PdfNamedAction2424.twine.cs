/*
 * Walks trees of PdfDictionary3 nodes, using ird as the child collection, iqz as the value map and
 * ire as the node name. MergeEntry pushes one key/value into every child of a parent. IndexNodes
 * sorts a root's children into fontNameIndex, nodeCache and NamedElements. LoadDestinations finds
 * a reference in an element, fetches the resource through fontFactory, parses its text with
 * ActionParser.agwq, and hands the result to ReadDestinationInfo, which fills a GlyphPathCache and
 * registers it in destinationsByName. FindChildNode is the shared lookup under all the nested
 * searches.
 */
using System.Collections;
using System;
using System.IO;
using System.Text;
internal partial class ActionDictionaryReader
{
    /// <summary>
    /// Works only on the direct children of parent, in ird order. Depending on the key, the value
    /// is prepended to an existing one, added only when absent, or, with overwrite, used to replace
    /// an existing one.
    /// </summary>
    private static void MergeEntry(PdfDictionary3 parent, string key, string value, System.Drawing.SizeF size, bool overwrite)
    {
        foreach (DictionaryEntry entry in parent.ird)
        {
            PdfDictionary3 child = (PdfDictionary3)entry.Value;
            if (key == "")
            {
                if (child.iqz.ContainsKey(""))
                {
                    string existing = child.iqz[""].ToString();
                    // The new value goes in front of the existing one, so repeated merges build up
                    // with the latest value first.
                    child.iqz[key] = (value + "" + existing);
                }
                else
                {
                    child.iqz[key] = value;
                }
            }
            else if (key == "" || key == "")
            {
                // In this branch the parent's ire must match one of the listed names, and an
                // existing value is never replaced.
                if (parent.ire == "" || parent.ire == "" || parent.ire == "" || parent.ire == "")
                {
                    if (!child.iqz.ContainsKey(key))
                    {
                        child.iqz.Add(key, value);
                    }
                }
            }
            else if (key != "")
            {
                if (!child.iqz.ContainsKey(key))
                {
                    child.iqz.Add(key, value);
                }
                else if (overwrite)
                {
                    // With overwrite, removing and re-adding leaves the latest value under the
                    // key; without it, the first value added wins.
                    child.iqz.Remove(key);
                    child.iqz.Add(key, value);
                }
            }
            // These two checks run after the branch chain, whichever branch handled the key, and
            // write the value under fixed keys of each child.
            if (key == "")
            {
                child.iqz[""] = value;
            }
            if (key == "")
            {
                child.iqz[""] = value;
            }
        }
    }

    private void IndexNodes(PdfDictionary3 root)
    {
        // The try wraps the whole loop, so an exception from any cast, lookup or Add ends indexing
        // silently and keeps the entries indexed so far.
        try
        {
            foreach (DictionaryEntry entry in root.ird)
            {
                PdfDictionary3 node = (PdfDictionary3)entry.Value;
                if (node.ire == "")
                {
                    LoadEntries(node);
                }
                else if (node.iqz.ContainsKey("") && node.ire == "")
                {
                    foreach (DictionaryEntry childEntry in node.ird)
                    {
                        PdfDictionary3 child = (PdfDictionary3)childEntry.Value;
                        if (child.ire != "")
                        {
                            continue;
                        }
                        string fontName = child.iqz[""].ToString();
                        // When the name starts with the fixed prefix, only its first character is
                        // dropped.
                        if (fontName.StartsWith(""))
                        {
                            fontName = fontName.Remove(0, 1);
                        }
                        // The index is keyed by the parent node's value, so only the first
                        // qualifying child for each key is recorded.
                        if (child.iqz.ContainsKey("") && !fontNameIndex.ContainsKey(node.iqz[""].ToString()))
                        {
                            fontNameIndex.Add(node.iqz[""].ToString(), fontName);
                        }
                    }
                }
                else if (node.iqz.ContainsKey(""))
                {
                    if (node.ire == "")
                    {
                        // The node's ire decides whether it is cached in nodeCache or in
                        // NamedElements, under the same iqz value.
                        nodeCache.Add(node.iqz[""].ToString(), entry.Value);
                    }
                    else
                    {
                        NamedElements.Add(node.iqz[""].ToString(), entry.Value);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    private void LoadDestinations(PdfDictionary3 element)
    {
        // Values set here from the element itself can later be overwritten by matching nodes in
        // the parsed resource.
        GlyphPathCache destination = new GlyphPathCache();
        if (element.ire == "")
        {
            if (element.iqz.ContainsKey(""))
            {
                destination.FontFamily = element.iqz[""].ToString();
            }
            if (element.iqz.ContainsKey(""))
            {
                destination.FontName = element.iqz[""].ToString();
            }
        }
        string reference = string.Empty;
        PdfDictionary3 source = FindChildNode(element, "");
        if (source != null)
        {
            PdfDictionary3 uriNode = FindChildNode(source, "");
            if (uriNode != null && uriNode.iqz.ContainsKey(""))
            {
                reference = uriNode.iqz[""].ToString();
            }
        }
        // Without a reference two levels down, nothing is fetched or registered.
        if (string.IsNullOrEmpty(reference))
        {
            return;
        }
        // Everything from the last '#' is cut, so "a.xml#p1" becomes "a.xml" before the resource
        // lookup.
        int fragmentStart = reference.LastIndexOf('#');
        if (fragmentStart >= 0)
        {
            reference = reference.Substring(0, fragmentStart);
        }
        EncodedResource resource = fontFactory.__n5feceb66ffc86f38d952786c(this, new ResourceKey(reference));
        Encoding encoding = resource.whm();
        if (encoding == null)
        {
            // Encoding.Default is used when the resource reports no encoding.
            encoding = Encoding.Default;
        }
        MemoryStream stream = new MemoryStream(resource.whh());
        try
        {
            StreamReader reader = new StreamReader(stream, encoding);
            string content = reader.ReadToEnd();
            PageDefaults parsed = ActionParser.agwq(content);
            ReadDestinationInfo(parsed.lon, destination);
        }
        finally
        {
            // The finally disposes the stream even when reading or parsing throws.
            if (stream != null)
            {
                ((IDisposable)stream).Dispose();
            }
        }
    }

    private PdfDictionary3 FindChildNode(PdfDictionary3 parent, string name)
    {
        // Returns the first child whose ire equals name, or null when none does. Callers chain
        // calls and check for null at each level.
        foreach (DictionaryEntry entry in parent.ird)
        {
            PdfDictionary3 child = (PdfDictionary3)entry.Value;
            if (child.ire == name)
            {
                return child;
            }
        }
        return null;
    }

    private void ReadDestinationInfo(PdfDictionary3 root, GlyphPathCache destination)
    {
        PdfDictionary3 container = null;
        PdfDictionary3 outer = FindChildNode(root, "");
        if (outer != null)
        {
            PdfDictionary3 inner = FindChildNode(outer, "");
            if (inner != null)
            {
                container = FindChildNode(inner, "");
            }
        }
        // If any of the three levels is missing, the method returns before registering, so
        // destinationsByName gets no entry.
        if (container == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in container.ird)
        {
            PdfDictionary3 node = (PdfDictionary3)entry.Value;
            if (node.ire == "")
            {
                if (node.iqz.ContainsKey(""))
                {
                    destination.FontFamily = node.iqz[""].ToString();
                }
                if (node.iqz.ContainsKey(""))
                {
                    destination.FontName = node.iqz[""].ToString();
                }
            }
            // Nodes of any other kind are skipped once the family and name check has run.
            if (node.ire != "" && node.ire != "")
            {
                continue;
            }
            string key = "";
            string advance = "";
            if (node.iqz.ContainsKey(""))
            {
                key = node.iqz[""].ToString();
            }
            if (node.iqz.ContainsKey(""))
            {
                advance = node.iqz[""].ToString();
            }
            // For this node kind, the key is forced to a fixed value and whatever was read is
            // discarded.
            if (node.ire == "")
            {
                key = "";
            }
            // Empty keys are ignored, and on duplicates the first advance is kept.
            if (!string.IsNullOrEmpty(key) && !destination.Advances.ContainsKey(key))
            {
                destination.Advances.Add(key, advance);
            }
        }
        // The destination is registered only when a FontFamily was found, either on the element or
        // in the container.
        if (!string.IsNullOrEmpty(destination.FontFamily))
        {
            destinationsByName.Add(destination.FontFamily, destination);
        }
    }
}
