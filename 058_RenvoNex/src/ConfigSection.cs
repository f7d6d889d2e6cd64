/*
 * Loads configuration text into a tree of sections. Parse runs the text through SourceReader,
 * TokenReader and ConfigBuilder, and the constructor's BuildChildren turns each "template" node
 * into a child section. Each child's own constructor repeats the scan on that node's options. Find
 * then resolves a name through the section's children and, failing that, up the parent chain.
 */
using System;
using System.Collections;
using System.IO;

internal class ConfigSection {
    private string name;

    private NodeList items;

    private ConfigSection parent;

    private Hashtable children;

    public ConfigSection(string name, NodeList items) {
        this.name = name;
        this.items = items;
        this.parent = null;
        this.BuildChildren();
    }

    public ConfigSection(string name, NodeList items, ConfigSection parent) {
        this.name = name;
        this.items = items;
        this.parent = parent;
        this.BuildChildren();
    }

    public static ConfigSection LoadFile(string name, string path) {
        using (StreamReader streamReader = new StreamReader(path)) {
            string text = streamReader.ReadToEnd();
            return ConfigSection.Parse(name, text);
        }
    }

    public static ConfigSection Parse(string name, string text) {
        SourceReader sourceReader = new SourceReader(text);
        TokenReader tokenReader = new TokenReader(sourceReader);
        NodeList nodes = tokenReader.ilz();
        ConfigBuilder builder = new ConfigBuilder(nodes);
        nodes = builder.zk();
        return new ConfigSection(name, nodes);
    }

    public static ConfigSection ParseStrict(string name, string text, bool strict) {
        // Null or whitespace-only text yields null rather than an empty section.
        if (text == null) {
            return null;
        }

        if (text.Trim().Length == 0) {
            return null;
        }

        SourceReader sourceReader = new SourceReader(text);
        TokenReader tokenReader = new TokenReader(sourceReader);
        NodeList nodes = tokenReader.ilz();

        // In strict mode, text that tokenizes to a single TagNode is rejected before building.
        if (strict && nodes.Count == 1 && nodes[0] is TagNode) {
            return null;
        }

        ConfigBuilder builder = new ConfigBuilder(nodes);
        nodes = builder.zk();
        return new ConfigSection(name, nodes);
    }

    private void BuildChildren() {
        // Names are matched without regard to case, so "Base" and "base" refer to the same child.
        this.children = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        NodeList.NodeEnumerator enumerator = this.items.GetNodeEnumerator();
        try {
            while (enumerator.MoveNext()) {
                ConfigNode node = enumerator.CurrentNode;
                if (!(node is NamedNode)) {
                    continue;
                }

                NamedNode named = (NamedNode)node;
                // The keyword comparison also ignores case, so TEMPLATE and Template both count.
                if (string.Compare(named.Keyword, "template", true) != 0) {
                    continue;
                }

                CollectionItem nameItem = named.FindByName("name");
                string childName;
                if (nameItem is ValueNode) {
                    childName = ((ValueNode)nameItem).ogx();
                } else {
                    // A template with no value-node "name" item is keyed "?", so several unnamed
                    // ones share that key.
                    childName = "?";
                }

                ConfigSection section = new ConfigSection(childName, named.Options, this);
                // Indexer assignment rather than Add means a later template with the same name
                // replaces the earlier one instead of throwing.
                this.children[childName] = section;
            }
        } finally {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
    }

    public NodeList Items {
        get {
            return this.items;
        }
    }

    public string Name {
        get {
            return this.name;
        }
    }

    public bool HasParent {
        get {
            return this.parent != null;
        }
    }

    public ConfigSection Parent {
        get {
            return this.parent;
        }
    }

    /// <summary>
    /// Own children shadow an ancestor's child of the same name; the section's own name is never
    /// matched, only its children's.
    /// </summary>
    public virtual ConfigSection Find(string name) {
        if (this.children.Contains(name)) {
            return (ConfigSection)this.children[name];
        }

        if (this.parent != null) {
            return this.parent.Find(name);
        }

        return null;
    }

    public Hashtable Children {
        get {
            return this.children;
        }
    }
}
