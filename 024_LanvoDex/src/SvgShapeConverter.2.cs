/*
 * Propagates attribute values to child ConfigNodes, sorts child nodes into lookup tables and loads
 * external font definitions. Each node is read through its iqy value, its iqt attribute table and
 * its iqx child table. LoadDefinition reads a reference from a nested child and strips any
 * trailing '#' fragment. It then fetches the resource through Resolver, decodes its bytes with the
 * source's encoding or Encoding.Default, parses the text with PairLoader and hands the layout root
 * to FillDefinition. FillDefinition descends three levels, fills a GlyphFontMetrics with names and
 * outline pairs, and registers it in aait by font name.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal partial class SvgShapeConverter
{
    /// <summary>
    /// Writes value under key into the iqt of every direct child of parent. The rule depends on
    /// which key is given.
    /// </summary>
    private static void MergeValue(ConfigNode parent, string key, string value, System.Drawing.SizeF size, bool replace)
    {
        foreach (System.Collections.DictionaryEntry entry in parent.iqx)
        {
            ConfigNode child = (ConfigNode) entry.Value;
            // For this key, value is prepended to any existing entry with a separator string
            // between them, giving value + separator + existing. With no existing entry, value is
            // stored alone.
            if (key == PdfNamedAction.b("", 8))
            {
                if (child.iqt.ContainsKey(PdfNamedAction.b("", 8)))
                {
                    string existing = child.iqt[PdfNamedAction.b("", 8)].ToString();
                    child.iqt[key] = value + PdfNamedAction.b("", 8) + existing;
                }
                else
                {
                    child.iqt[key] = value;
                }
            }
            else if ((key == PdfNamedAction.b("", 8)) || (key == PdfNamedAction.b("", 8)))
            {
                // These keys reach a child only when the parent's iqy is one of the listed names,
                // and they never overwrite an entry the child already has.
                if (((parent.iqy == PdfNamedAction.b("", 8)) || (parent.iqy == PdfNamedAction.b("", 8)) || (parent.iqy == PdfNamedAction.b("", 8)) || (parent.iqy == PdfNamedAction.b("", 8))) && !child.iqt.ContainsKey(key))
                {
                    child.iqt.Add(key, value);
                }
            }
            else if (key != PdfNamedAction.b("", 8))
            {
                // Removing first lets Add store the new value even when the child already holds
                // the key, so with replace the last value written wins.
                if (replace)
                {
                    if (child.iqt.ContainsKey(key))
                    {
                        child.iqt.Remove(key);
                    }
                    child.iqt.Add(key, value);
                }
                else if (!child.iqt.ContainsKey(key))
                {
                    child.iqt.Add(key, value);
                }
            }
            // These checks run after the branch above, so for these keys a further entry is set to
            // value whatever replace says.
            if (key == PdfNamedAction.b("", 8))
            {
                child.iqt[PdfNamedAction.b("", 8)] = value;
            }
            if (key == PdfNamedAction.b("", 8))
            {
                child.iqt[PdfNamedAction.b("", 8)] = value;
            }
        }
    }

    /// <summary>
    /// Files each direct child of root into ValueTable, LookupTable or aais, chosen by its iqy and
    /// keyed by one of its attributes. Any exception ends the walk silently, and the tables keep
    /// whatever was added before it.
    /// </summary>
    private void IndexNodes(ConfigNode root)
    {
        try
        {
            foreach (System.Collections.DictionaryEntry entry in root.iqx)
            {
                ConfigNode node = (ConfigNode) entry.Value;
                // Nodes with this iqy go to ProcessNode and are not indexed here.
                if (node.iqy == PdfNamedAction.b("", 0x11))
                {
                    this.ProcessNode(node);
                    continue;
                }
                if (node.iqt.ContainsKey(PdfNamedAction.b("", 0x11)) && (node.iqy == PdfNamedAction.b("", 0x11)))
                {
                    // Each qualifying child of the container yields a string, with one leading
                    // prefix removed if present. That string is stored in ValueTable under the
                    // container's attribute. Once that key exists, later children are skipped, so
                    // the first one wins.
                    foreach (System.Collections.DictionaryEntry entry2 in node.iqx)
                    {
                        ConfigNode child = (ConfigNode) entry2.Value;
                        if (child.iqy != PdfNamedAction.b("", 0x11))
                        {
                            continue;
                        }
                        string str = child.iqt[PdfNamedAction.b("", 0x11)].ToString();
                        if (str.StartsWith(PdfNamedAction.b("", 0x11)))
                        {
                            str = str.Remove(0, 1);
                        }
                        if (child.iqt.ContainsKey(PdfNamedAction.b("", 0x11)) && !this.ValueTable.ContainsKey(node.iqt[PdfNamedAction.b("", 0x11)].ToString()))
                        {
                            this.ValueTable.Add(node.iqt[PdfNamedAction.b("", 0x11)].ToString(), str);
                        }
                    }
                    continue;
                }
                // Nodes lacking the key attribute are skipped. The rest are stored, node itself as
                // the value, in LookupTable or aais depending on iqy.
                if (!node.iqt.ContainsKey(PdfNamedAction.b("", 0x11)))
                {
                    continue;
                }
                if (node.iqy == PdfNamedAction.b("", 0x11))
                {
                    this.LookupTable.Add(node.iqt[PdfNamedAction.b("", 0x11)].ToString(), entry.Value);
                }
                else
                {
                    this.aais.Add(node.iqt[PdfNamedAction.b("", 0x11)].ToString(), entry.Value);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Loads an external definition named by a reference two child levels below node and fills a
    /// GlyphFontMetrics from it. Nothing happens when either level or the reference attribute is
    /// missing.
    /// </summary>
    private void LoadDefinition(ConfigNode node)
    {
        string str = "";
        ConfigNode container = this.FindChildNode(node, PdfNamedAction.b("", 0x10));
        if (container != null)
        {
            ConfigNode reference = this.FindChildNode(container, PdfNamedAction.b("", 0x10));
            if ((reference != null) && reference.iqt.ContainsKey(PdfNamedAction.b("", 0x10)))
            {
                str = reference.iqt[PdfNamedAction.b("", 0x10)].ToString();
            }
        }
        if (!string.IsNullOrEmpty(str))
        {
            // Cuts off everything from the last '#'. For example, "file.svg#f" has the
            // two-character fragment "#f" removed, leaving the first 8 characters, "file.svg".
            if (str.LastIndexOf('#') >= 0)
            {
                string str3 = str.Substring(str.LastIndexOf('#'));
                str = str.Substring(0, str.Length - str3.Length);
            }
            DocumentSource source = this.Resolver.__n5feceb66ffc86f38d952786c(this, new ResourceLocator2(str));
            Encoding encoding = source.whm();
            if (encoding == null)
            {
                encoding = Encoding.Default;
            }
            MemoryStream stream = new MemoryStream(source.whh());
            GlyphFontMetrics metrics = new GlyphFontMetrics();
            // Names taken from node seed the metrics. FillDefinition may overwrite them with
            // values from the loaded document.
            if (node.iqy == PdfNamedAction.b("", 0x10))
            {
                if (node.iqt.ContainsKey(PdfNamedAction.b("", 0x10)))
                {
                    metrics.FontName = node.iqt[PdfNamedAction.b("", 0x10)].ToString();
                }
                if (node.iqt.ContainsKey(PdfNamedAction.b("", 0x10)))
                {
                    metrics.FamilyName = node.iqt[PdfNamedAction.b("", 0x10)].ToString();
                }
            }
            // The finally block disposes the memory stream even when reading or parsing throws.
            // The exception still propagates to the caller.
            try
            {
                StreamReader reader = new StreamReader(stream, encoding);
                string text = reader.ReadToEnd();
                ConfigNode layoutRoot = PairLoader.Parse(text).layout;
                this.FillDefinition(layoutRoot, metrics);
            }
            finally
            {
                if (stream != null)
                {
                    ((IDisposable) stream).Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Returns the first child, in iqx enumeration order, whose iqy equals name, or null when none
    /// matches.
    /// </summary>
    private ConfigNode FindChildNode(ConfigNode parent, string name)
    {
        foreach (System.Collections.DictionaryEntry entry in parent.iqx)
        {
            ConfigNode child = (ConfigNode) entry.Value;
            if (child.iqy == name)
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Descends root through three named levels to a definitions node. From its children it copies
    /// font and family names and outline pairs into metrics.
    /// </summary>
    private void FillDefinition(ConfigNode root, GlyphFontMetrics metrics)
    {
        ConfigNode definitions = null;
        ConfigNode container = null;
        ConfigNode section = this.FindChildNode(root, PdfNamedAction.b("", 0x11));
        if (section != null)
        {
            container = this.FindChildNode(section, PdfNamedAction.b("", 0x11));
            if (container != null)
            {
                definitions = this.FindChildNode(container, PdfNamedAction.b("", 0x11));
            }
        }
        // If any of the three levels is missing, metrics is left unfilled and never registered.
        if (definitions == null)
        {
            return;
        }
        foreach (System.Collections.DictionaryEntry entry in definitions.iqx)
        {
            ConfigNode child = (ConfigNode) entry.Value;
            if (child.iqy == PdfNamedAction.b("", 0x11))
            {
                if (child.iqt.ContainsKey(PdfNamedAction.b("", 0x11)))
                {
                    metrics.FontName = child.iqt[PdfNamedAction.b("", 0x11)].ToString();
                }
                if (child.iqt.ContainsKey(PdfNamedAction.b("", 0x11)))
                {
                    metrics.FamilyName = child.iqt[PdfNamedAction.b("", 0x11)].ToString();
                }
            }
            if ((child.iqy == PdfNamedAction.b("", 0x11)) || (child.iqy == PdfNamedAction.b("", 0x11)))
            {
                string str = "";
                string str2 = "";
                if (child.iqt.ContainsKey(PdfNamedAction.b("", 0x11)))
                {
                    str = child.iqt[PdfNamedAction.b("", 0x11)].ToString();
                }
                if (child.iqt.ContainsKey(PdfNamedAction.b("", 0x11)))
                {
                    str2 = child.iqt[PdfNamedAction.b("", 0x11)].ToString();
                }
                // For this iqy the outline key is replaced by a fixed string, whatever attribute
                // was read.
                if (child.iqy == PdfNamedAction.b("", 0x11))
                {
                    str = PdfNamedAction.b("", 0x11);
                }
                // Empty keys are dropped, and a key already present keeps its first value.
                if (!string.IsNullOrEmpty(str) && !metrics.Outlines.ContainsKey(str))
                {
                    metrics.Outlines.Add(str, str2);
                }
            }
        }
        // Only metrics with a non-empty font name are registered in aait.
        if (!string.IsNullOrEmpty(metrics.FontName))
        {
            this.aait.Add(metrics.FontName, metrics);
        }
    }
}
