/*
 * Reads and updates a tree of ActionDictionary nodes, where each node's children come from hol,
 * its own tag from hom, and its values from the keyed hoh, with all tags and keys drawn from
 * spr3286.xzn. One path copies a single name/value pair into every child of a node under
 * tag-dependent rules. Another sorts a root's children into alias and key lookup tables. A third
 * descends by tag to a resource reference, loads and parses that embedded text, then walks the
 * parsed tree to fill an ActionEntry that is stored in PageInfoByName only when its pge is set.
 */
using System.Collections;
using System.IO;
using System.Text;
using System.Drawing;
using System;
using System.Collections.Generic;



internal partial class ActionTextLayout
{
    #region Private methods

    /// <summary>
    /// Applies name and value to every child of parent. Three exclusive cases decide how, and two
    /// later independent checks mirror certain names into a second key, so one child can be written
    /// twice in a single pass.
    /// </summary>
    private static void MergeEntries(ActionDictionary parent, string name, string value, SizeF size, bool overwrite)
    {
        // Separator placed between a new value and the one already stored under the xzn(9988) key.
        string key = spr3286.xzn(16019);
        ActionDictionary node = null;
        IEnumerator enumerator = parent.hol.GetEnumerator();
        while (enumerator.MoveNext())
        {
            node = (ActionDictionary)((DictionaryEntry)enumerator.Current).Value;
            if (name == spr3286.xzn(9988))
            {
                // For the xzn(9988) name the new value is prepended rather than replacing the old
                // one: with "b" stored and value "a", the child ends with "a", the separator, then
                // "b". A child lacking the key just gets value.
                if (node.hoh.ContainsKey(spr3286.xzn(9988)))
                {
                    string text = node.hoh[spr3286.xzn(9988)].ToString();
                    node.hoh[name] = value + key + text;
                }
                else
                {
                    node.hoh[name] = value;
                }
            }
            else if (name == spr3286.xzn(14794) || name == spr3286.xzn(15999))
            {
                // These two names are added only when the parent's hom is one of four tags, and
                // they never replace an existing entry, whatever overwrite says.
                if (parent.hom == spr3286.xzn(10566) || parent.hom == spr3286.xzn(19060) || parent.hom == spr3286.xzn(10627) || parent.hom == spr3286.xzn(12063))
                {
                    if (!node.hoh.ContainsKey(name))
                    {
                        node.hoh.Add(name, value);
                    }
                }
            }
            else if (name != spr3286.xzn(20043))
            {
                // Any other name except xzn(20043) is added when absent, and an existing entry is
                // replaced only when overwrite is true.
                if (node.hoh.ContainsKey(name))
                {
                    if (overwrite)
                    {
                        node.hoh.Remove(name);
                        node.hoh.Add(name, value);
                    }
                }
                else
                {
                    node.hoh.Add(name, value);
                }
            }
            // Runs for every child after the cases above and ignores overwrite, so the xzn(10627)
            // entry always tracks the latest xzn(10566) value. The same holds for xzn(19060) and
            // xzn(12063) below.
            if (name == spr3286.xzn(10566))
            {
                node.hoh[spr3286.xzn(10627)] = value;
            }
            if (name == spr3286.xzn(19060))
            {
                node.hoh[spr3286.xzn(12063)] = value;
            }
        }
    }

    /// <summary>
    /// Fills AliasMap, NodesByAlias and NodesByKey from root's direct children. Each child matches
    /// at most one branch, tested in order.
    /// </summary>
    private void BuildLookupTables(ActionDictionary root)
    {
        // Any exception ends the scan without raising an error, and the tables keep whatever was
        // added before it.
        try
        {
            IEnumerator enumerator = root.hol.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                ActionDictionary node = (ActionDictionary)dictionaryEntry.Value;
                if (node.hom == spr3286.xzn(10566))
                {
                    ImportEntries(node);
                }
                else if (node.hoh.ContainsKey(spr3286.xzn(9988)) && node.hom == spr3286.xzn(19060))
                {
                    // Only grandchildren tagged xzn(15999) contribute. Each maps this node's
                    // xzn(9988) value to the grandchild's xzn(14794) value, and the first mapping
                    // for a key wins.
                    IEnumerator enumerator2 = node.hol.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        DictionaryEntry dictionaryEntry2 = (DictionaryEntry)enumerator2.Current;
                        ActionDictionary child = (ActionDictionary)dictionaryEntry2.Value;
                        if (child.hom == spr3286.xzn(15999))
                        {
                            string alias = child.hoh[spr3286.xzn(14794)].ToString();
                            if (alias.StartsWith(spr3286.xzn(20043)))
                            {
                                // When the alias starts with the xzn(20043) string, exactly one
                                // leading character is dropped.
                                alias = alias.Remove(0, 1);
                            }
                            if (child.hoh.ContainsKey(spr3286.xzn(14794)) && !AliasMap.ContainsKey(node.hoh[spr3286.xzn(9988)].ToString()))
                            {
                                AliasMap.Add(node.hoh[spr3286.xzn(9988)].ToString(), alias);
                            }
                        }
                    }
                }
                else if (node.hoh.ContainsKey(spr3286.xzn(14794)))
                {
                    // The node itself is stored, keyed by its xzn(14794) value, and its hom
                    // decides which of the two tables receives it.
                    if (node.hom == spr3286.xzn(9988))
                    {
                        NodesByAlias.Add(node.hoh[spr3286.xzn(14794)].ToString(), dictionaryEntry.Value);
                    }
                    else
                    {
                        NodesByKey.Add(node.hoh[spr3286.xzn(14794)].ToString(), dictionaryEntry.Value);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Seeds an ActionEntry from root, then finds a resource reference two levels down by taking
    /// the first child tagged xzn(9988) and then its first such child. The entry is registered only
    /// inside CollectPageInfo, so when no reference is found nothing is stored.
    /// </summary>
    private void LoadPageContent(ActionDictionary root)
    {
        ActionEntry entry = new ActionEntry();
        if (root.hom == spr3286.xzn(9988))
        {
            if (root.hoh.ContainsKey(spr3286.xzn(10566)))
            {
                entry.pge = root.hoh[spr3286.xzn(10566)].ToString();
            }
            if (root.hoh.ContainsKey(spr3286.xzn(19060)))
            {
                entry.pgf = root.hoh[spr3286.xzn(19060)].ToString();
            }
        }
        string text = string.Empty;
        ActionDictionary container = FindNodeByName(root, spr3286.xzn(9988));
        if (container != null)
        {
            ActionDictionary source = FindNodeByName(container, spr3286.xzn(9988));
            if (source != null && source.hoh.ContainsKey(spr3286.xzn(14794)))
            {
                text = source.hoh[spr3286.xzn(14794)].ToString();
            }
        }
        if (!string.IsNullOrEmpty(text))
        {
            // Drops everything from the last '#' onward: "page.txt#top" gives "#top" here and
            // leaves "page.txt" as the resource key.
            string text3 = text.Substring(text.LastIndexOf('#'));
            text = text.Substring(0, text.Length - text3.Length);
            EmbeddedFile embeddedFile = resourceLoader.xvd(new ResourceKey(text));
            Encoding encoding = embeddedFile.tsp();
            // Falls back to Encoding.Default when the file reports no encoding.
            if (encoding == null)
            {
                encoding = Encoding.Default;
            }
            MemoryStream input = new MemoryStream(embeddedFile.tsl());
            // The nested try/finally blocks dispose the reader first and then the stream, like two
            // using statements.
            try
            {
                StreamReader streamReader = new StreamReader(input, encoding);
                try
                {
                    string content = streamReader.ReadToEnd();
                    LayoutConstants parsed = ContentParser.adaz(content);
                    // Values found in the parsed tree overwrite the pge and pgf set from root
                    // above.
                    CollectPageInfo(parsed.kjj, entry);
                }
                finally
                {
                    ((IDisposable)streamReader).Dispose();
                }
            }
            finally
            {
                ((IDisposable)input).Dispose();
            }
        }
    }

    /// <summary>
    /// Returns the first child in hol's enumeration order whose hom equals name, or null when none
    /// does, including when hol is empty.
    /// </summary>
    private ActionDictionary FindNodeByName(ActionDictionary parent, string name)
    {
        IEnumerator enumerator = parent.hol.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
            ActionDictionary child = (ActionDictionary)dictionaryEntry.Value;
            if (child.hom == name)
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Descends three levels by the xzn(9988) tag, always taking the first matching child. If any
    /// level is missing it returns before entry is registered.
    /// </summary>
    private void CollectPageInfo(ActionDictionary root, ActionEntry entry)
    {
        ActionDictionary container = null;
        ActionDictionary first = FindNodeByName(root, spr3286.xzn(9988));
        if (first != null)
        {
            ActionDictionary second = FindNodeByName(first, spr3286.xzn(9988));
            if (second != null)
            {
                container = FindNodeByName(second, spr3286.xzn(9988));
            }
        }
        if (container == null)
        {
            return;
        }
        IEnumerator enumerator = container.hol.GetEnumerator();
        while (enumerator.MoveNext())
        {
            DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
            ActionDictionary node = (ActionDictionary)dictionaryEntry.Value;
            // Each such node overwrites pge and pgf, so the last one in enumeration order wins.
            if (node.hom == spr3286.xzn(9988))
            {
                if (node.hoh.ContainsKey(spr3286.xzn(10566)))
                {
                    entry.pge = node.hoh[spr3286.xzn(10566)].ToString();
                }
                if (node.hoh.ContainsKey(spr3286.xzn(19060)))
                {
                    entry.pgf = node.hoh[spr3286.xzn(19060)].ToString();
                }
            }
            if (node.hom == spr3286.xzn(10627) || node.hom == spr3286.xzn(12063))
            {
                string name = string.Empty;
                string value = string.Empty;
                if (node.hoh.ContainsKey(spr3286.xzn(15999)))
                {
                    name = node.hoh[spr3286.xzn(15999)].ToString();
                }
                if (node.hoh.ContainsKey(spr3286.xzn(19060)))
                {
                    value = node.hoh[spr3286.xzn(19060)].ToString();
                }
                // For xzn(12063) nodes the key is fixed to xzn(14794), so only the first such node
                // adds to pfz and the xzn(15999) value read above is discarded.
                if (node.hom == spr3286.xzn(12063))
                {
                    name = spr3286.xzn(14794);
                }
                // Empty names are skipped, and the first value stored for a name is kept.
                if (!string.IsNullOrEmpty(name) && !entry.pfz.ContainsKey(name))
                {
                    entry.pfz.Add(name, value);
                }
            }
        }
        // An entry without pge is dropped; otherwise it is stored under that name.
        if (!string.IsNullOrEmpty(entry.pge))
        {
            PageInfoByName.Add(entry.pge, entry);
        }
    }
    #endregion

}
