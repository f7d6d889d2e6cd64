/*
 * Loads a form's XML description from a PDF object, either one stream or an array of name/stream
 * entries whose packets are joined, into one XmlDocument, and keeps the PDF in step with later
 * edits. Node events write the whole document back to the stream, or only the packet that holds
 * the changed node; while suspended, changes are recorded and written on Resume. Dotted paths with
 * backslash-escaped dots and bracketed indexes are resolved against the data subtree by
 * LocateNode, and CreateNode builds the elements that are missing. Field paths and typed field
 * objects come from a recursive walk of the layout subtree.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections;
using LanvoDex.Exceptions;
using LanvoDex.Widget;
using System.IO;
using System.Collections.Generic;
using LanvoDex.Actions;

/// <summary>
/// Each instance is bound to one PDF object and one parsed document, and later writes go back into
/// that same object.
/// </summary>
internal class XfaFormBinder
{
    /// <summary>
    /// A backslash before a dot keeps the dot inside one path segment; BuildPath and CollectFields
    /// insert it, while SplitPath and RemoveEscapes consume it.
    /// </summary>
    public const char EscapeChar = '\\';

    /// <summary>
    /// The resolved source object; whether it is a stream or an array picks the write-back route in
    /// Flush and OnDocumentChanged.
    /// </summary>
    private PdfObject2 xfaObject;
    private XFAForm form;
    private XmlDocument document;
    private XmlNamespaceManager namespaceManager;
    /// <summary>
    /// While true, OnDocumentChanged only records changes and Flush writes nothing until Resume
    /// clears it.
    /// </summary>
    private bool suspended;
    /// <summary>
    /// Filled on first use by PacketNames and never rebuilt.
    /// </summary>
    private string[] packetNames;
    /// <summary>
    /// Maps a packet index to that packet's root node. A repeated change to the same packet
    /// overwrites its entry, so each packet is written once per flush.
    /// </summary>
    private Hashtable changedPackets;
    private bool documentChanged;

    public XfaFormBinder(PdfObject2 xfa, XFAForm form)
    {
        changedPackets = new Hashtable();
        this.form = form;
        // The reference is resolved before the type tests below, so an indirect object is judged
        // by what it points to.
        xfa = ObjectResolver2.aicp(xfa);
        xfaObject = xfa;
        document = new XmlDocument();
        Hashtable namespaces = new Hashtable();

        if (xfa is PdfStream)
        {
            (xfa as PdfStream).thp();
            XmlTextReader reader = new XmlTextReader((xfa as PdfStream).thj());
            // With no resolver, external DTDs and entities are not fetched while loading.
            reader.XmlResolver = null;
            document.Load(reader);
        }
        else if (xfa is PdfArray)
        {
            // Every stream entry's bytes are appended here so the whole array parses as one
            // document; entries that are not streams are skipped.
            MemoryStream buffer = new MemoryStream();
            PdfArray array = xfa as PdfArray;
            foreach (PdfObject2 item in array)
            {
                PdfStream stream = ObjectResolver2.aicp(item) as PdfStream;
                if (stream == null)
                {
                    continue;
                }
                stream.thp();
                byte[] data = stream.thl();
                // Trailing control bytes are cut before the bytes are copied and before the packet
                // is parsed on its own.
                int length = GetTrimmedLength(data);
                buffer.Write(data, 0, length);
                using (MemoryStream packetStream = new MemoryStream(data, 0, length))
                {
                    // Each packet is parsed separately only to read one namespace attribute from
                    // its first node. A packet that fails to parse alone is ignored here but stays
                    // part of the joined buffer.
                    try
                    {
                        XmlDocument packet = new XmlDocument();
                        packet.XmlResolver = null;
                        packet.Load(packetStream);
                        XmlAttribute attribute = packet.FirstChild.Attributes[PdfNamedAction.b("", 10)];
                        if (attribute != null)
                        {
                            string uri = attribute.Value;
                            uri = uri.Replace(PdfNamedAction.b("", 10), "");
                            if (uri != "")
                            {
                                // The key is the text before the first slash once a fixed prefix
                                // is removed, and the stored value is the full original attribute.
                                // For example, a remainder of "a/b" gives key "a".
                                string[] parts = uri.Split(new char[] { '/' });
                                if (parts.Length > 0)
                                {
                                    namespaces[parts[0]] = attribute.Value;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            buffer.Seek(0L, SeekOrigin.Begin);
            XmlTextReader reader = new XmlTextReader(buffer);
            reader.XmlResolver = null;
            document.Load(reader);
        }
        else
        {
            // Any object that is neither a stream nor an array is rejected.
            throw new PdfException(PdfNamedAction.b("", 10));
        }

        // Prefixes are registered for the XPath queries below. Where a packet declared a namespace
        // for a key, that declared URI is used; otherwise a fixed default is used, so queries
        // match what the document actually declares.
        namespaceManager = new XmlNamespaceManager(document.NameTable);
        namespaceManager.AddNamespace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        namespaceManager.AddNamespace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        if (namespaces.ContainsKey(PdfNamedAction.b("", 10)))
        {
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), (string)namespaces[PdfNamedAction.b("", 10)]);
        }
        else
        {
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        }
        if (namespaces.ContainsKey(PdfNamedAction.b("", 10)))
        {
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), (string)namespaces[PdfNamedAction.b("", 10)]);
        }
        else
        {
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        }
        if (namespaces.ContainsKey(PdfNamedAction.b("", 10)))
        {
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), (string)namespaces[PdfNamedAction.b("", 10)]);
        }
        else
        {
            namespaceManager.AddNamespace(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        }

        // Handlers are attached only after Load, so parsing does not trigger write-back.
        document.NodeChanged += new XmlNodeChangedEventHandler(OnDocumentChanged);
        document.NodeInserted += new XmlNodeChangedEventHandler(OnDocumentChanged);
        document.NodeRemoved += new XmlNodeChangedEventHandler(OnDocumentChanged);
    }

    internal bool IsSuspended
    {
        get { return suspended; }
    }

    public XmlNode RootNode
    {
        // This query and the later XPath lookups all rely on the prefixes registered in the
        // constructor.
        get { return document.SelectSingleNode(PdfNamedAction.b("", 10), namespaceManager); }
    }

    public XmlNode PageSetNode
    {
        get
        {
            // Up to four queries are tried in order and the first non-null result wins; the result
            // can still be null.
            XmlNode node = document.SelectSingleNode(PdfNamedAction.b("", 11), namespaceManager);
            if (node == null)
            {
                node = document.SelectSingleNode(PdfNamedAction.b("", 11), namespaceManager);
            }
            if (node == null)
            {
                node = document.SelectSingleNode(PdfNamedAction.b("", 11), namespaceManager);
            }
            if (node == null)
            {
                node = document.SelectSingleNode(PdfNamedAction.b("", 11), namespaceManager);
            }
            return node;
        }
    }

    public string[] DistinctFieldValues
    {
        get
        {
            // The same fallback is used, stopping at the first query that matches any nodes. Paths
            // are then deduplicated, keeping first-seen order. The shared builder is cleared after
            // each node because BuildPath only prepends to it.
            XmlNodeList nodes = document.SelectNodes(PdfNamedAction.b("", 12), namespaceManager);
            if (nodes.Count == 0)
            {
                nodes = document.SelectNodes(PdfNamedAction.b("", 12), namespaceManager);
            }
            if (nodes.Count == 0)
            {
                nodes = document.SelectNodes(PdfNamedAction.b("", 12), namespaceManager);
            }
            ArrayList paths = new ArrayList();
            Hashtable seen = new Hashtable();
            StringBuilder builder = new StringBuilder();
            if (nodes.Count > 0)
            {
                foreach (XmlNode node in nodes)
                {
                    string path = BuildPath(node, builder);
                    if (!seen.Contains(path))
                    {
                        paths.Add(path);
                        seen.Add(path, true);
                    }
                    builder.Remove(0, builder.Length);
                }
            }
            return (string[])paths.ToArray(typeof(string));
        }
    }

    public string[] FieldNames
    {
        get
        {
            ArrayList names = new ArrayList();
            List<XfaField> fields = new List<XfaField>();
            // Each call walks the layout subtree again with fresh counters; FieldNames keeps only
            // the path list and Fields keeps only the field objects.
            CollectFields(null, PageSetNode, names, fields, new Hashtable());
            return (string[])names.ToArray(typeof(string));
        }
    }

    public List<XfaField> Fields
    {
        get
        {
            ArrayList names = new ArrayList();
            List<XfaField> fields = new List<XfaField>();
            CollectFields(null, PageSetNode, names, fields, new Hashtable());
            return fields;
        }
    }

    public XmlNode DataRootNode
    {
        get { return document.SelectSingleNode(PdfNamedAction.b("", 6), namespaceManager); }
    }

    public XmlDocument Document
    {
        get { return document; }
    }

    /// <summary>
    /// The getter looks up with skipMissing true and returns the node's inner XML, or null if
    /// nothing is found. The setter looks up strictly and creates the path if it is missing. It
    /// then sets the text of an empty node directly. Otherwise it updates the last text child and
    /// adds one only for a non-empty value, so child elements are kept.
    /// </summary>
    public string this[string path]
    {
        get
        {
            XmlNode node = LocateNode(path, true);
            if (node == null)
            {
                return null;
            }
            return node.InnerXml;
        }
        set
        {
            XmlNode node = LocateNode(path, false);
            if (node == null)
            {
                node = CreateNode(path);
            }
            if (node.ChildNodes.Count == 0)
            {
                node.InnerText = value;
                return;
            }
            XmlText text = null;
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlText)
                {
                    text = child as XmlText;
                }
            }
            if (text == null && !string.IsNullOrEmpty(value))
            {
                text = node.OwnerDocument.CreateTextNode("");
                node.AppendChild(text);
            }
            if (text != null)
            {
                text.Value = value;
            }
        }
    }

    private string[] PacketNames
    {
        get
        {
            if (packetNames == null)
            {
                PdfArray array = xfaObject as PdfArray;
                // The first two and last two array entries are excluded and names sit at even
                // indexes. For example, a count of 10 gives (10-4)/2 = 3 names, read from entries
                // 2, 4 and 6.
                packetNames = new string[(array.GetCount() - 4) / 2];
                for (int i = 2; i < array.GetCount() - 2; i += 2)
                {
                    packetNames[(i - 2) / 2] = (array.GetAt(i) as PdfString).GetValue();
                }
            }
            return packetNames;
        }
    }

    private bool HasChanges
    {
        get
        {
            if (documentChanged)
            {
                return true;
            }
            return changedPackets.Keys.Count > 0;
        }
    }

    /// <summary>
    /// Splits a path on unescaped dots. An escaped dot is replaced with a fixed lookup string, and
    /// a backslash not followed by a dot stays as an ordinary character. "a.b.c" gives a, b, c.
    /// "a..b" keeps an empty middle segment, ".a" gives "" and "a", and "a." gives only "a" because
    /// a trailing empty segment is dropped.
    /// </summary>
    internal static string[] SplitPath(string path)
    {
        ArrayList parts = new ArrayList();
        int i = 0;
        string current = "";
        while (i < path.Length)
        {
            if (path[i] == EscapeChar && i + 1 < path.Length && path[i + 1] == '.')
            {
                current += PdfNamedAction.b("", 4);
                i += 2;
                continue;
            }
            if (path[i] == '.')
            {
                parts.Add(current);
                current = "";
            }
            else
            {
                current = current + path[i];
            }
            i++;
        }
        if (current != "")
        {
            parts.Add(current);
        }
        string[] result = new string[parts.Count];
        for (int j = 0; j < parts.Count; j++)
        {
            result[j] = (string)parts[j];
        }
        return result;
    }

    internal void Suspend()
    {
        suspended = true;
    }

    /// <summary>
    /// The flag is cleared before Flush, so pending changes are written and later events write
    /// straight through.
    /// </summary>
    internal void Resume()
    {
        suspended = false;
        Flush();
    }

    /// <summary>
    /// GetNode never creates anything and uses the lenient lookup, while FindNode uses the strict
    /// lookup and builds the path when it fails.
    /// </summary>
    internal XmlNode GetNode(string path)
    {
        return LocateNode(path, true);
    }

    internal XmlNode FindNode(string path)
    {
        XmlNode node = LocateNode(path, false);
        if (node == null)
        {
            node = CreateNode(path);
        }
        return node;
    }

    /// <summary>
    /// "x[2]" gives 2. A name without both brackets gives 0, and non-numeric text between them also
    /// gives 0 because TryParse leaves the index at 0.
    /// </summary>
    private static int ParseIndex(string name)
    {
        int index = 0;
        if (name.IndexOf('[') != -1 && name.IndexOf(']') != -1)
        {
            int start = name.IndexOf('[') + 1;
            int.TryParse(name.Substring(start, name.IndexOf(']') - start), out index);
        }
        return index;
    }

    /// <summary>
    /// "x[2]" gives "x"; a name without '[' is returned unchanged.
    /// </summary>
    private static string StripIndex(string name)
    {
        string result = name;
        if (name.IndexOf('[') != -1)
        {
            result = name.Remove(name.IndexOf('['));
        }
        return result;
    }

    /// <summary>
    /// Matches on LocalName, ignoring any prefix. The counter only advances on a name match because
    /// of the short-circuit, so "x[1]" returns the second child named x and null if there are
    /// fewer.
    /// </summary>
    private static XmlNode FindChild(XmlNode parent, string name)
    {
        int index = ParseIndex(name);
        string localName = StripIndex(name);
        int count = 0;
        XmlNode result = null;
        for (int i = 0; i < parent.ChildNodes.Count; i++)
        {
            if (parent.ChildNodes[i].LocalName == localName && count++ == index)
            {
                result = parent.ChildNodes[i];
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// The walk starts at a child of the data root that is picked by a fixed name, and returns null
    /// if either is absent. In strict mode any missing segment returns null. In lenient mode a
    /// missing middle segment is skipped and the next one is sought under the same node; for
    /// example, if b is missing in "a.b.c", c is sought under a. A missing last segment yields
    /// null.
    /// </summary>
    private XmlNode LocateNode(string path, bool skipMissing)
    {
        if (DataRootNode == null || DataRootNode[PdfNamedAction.b("", 1)] == null)
        {
            return null;
        }
        XmlNode current = DataRootNode[PdfNamedAction.b("", 1)];
        string[] parts = SplitPath(path);
        for (int i = 0; i < parts.Length; i++)
        {
            XmlNode child = FindChild(current, parts[i]);
            if (child == null)
            {
                if (!skipMissing)
                {
                    return null;
                }
                if (i != parts.Length - 1)
                {
                    continue;
                }
            }
            current = child;
        }
        return current;
    }

    /// <summary>
    /// Walks upward by recursion, prepending a formatted segment for each node whose name matches
    /// one of the listed kinds. The segment uses the node's name attribute or a prefixed local
    /// name, and occurrences of a lookup string are escaped. The walk stops at the root or at a
    /// node with a particular local name, and the whole builder is returned, so callers must clear
    /// it between uses.
    /// </summary>
    private string BuildPath(XmlNode node, StringBuilder path)
    {
        if (node.ParentNode != null && node.LocalName != PdfNamedAction.b("", 3))
        {
            if (node.Name == PdfNamedAction.b("", 3) || node.Name == PdfNamedAction.b("", 3) || node.Name == PdfNamedAction.b("", 3))
            {
                string name = node.Attributes[PdfNamedAction.b("", 3)] != null
                    ? node.Attributes[PdfNamedAction.b("", 3)].Value
                    : PdfNamedAction.b("", 3) + node.LocalName;
                name = name.Replace(PdfNamedAction.b("", 3), string.Concat(EscapeChar, PdfNamedAction.b("", 3)));
                if (node.LocalName != PdfNamedAction.b("", 3))
                {
                    path.Insert(0, string.Format(PdfNamedAction.b("", 3), name));
                }
                else
                {
                    path.Insert(0, string.Format(PdfNamedAction.b("", 3), name));
                }
            }
            BuildPath(node.ParentNode, path);
        }
        return path.ToString();
    }

    /// <summary>
    /// Drops every backslash, so "a\.b" becomes "a.b"; CreateNode needs this before using a segment
    /// as an element name.
    /// </summary>
    private string RemoveEscapes(string value)
    {
        string result = "";
        foreach (char ch in value)
        {
            if (ch != EscapeChar)
            {
                result = result + ch;
            }
        }
        return result;
    }

    /// <summary>
    /// NodeInserted is detached while elements are built, so each insertion does not trigger a
    /// write-back; it is attached again before returning. NodeChanged stays attached throughout.
    /// </summary>
    private XmlNode CreateNode(string path)
    {
        document.NodeInserted -= new XmlNodeChangedEventHandler(OnDocumentChanged);
        XmlNode current = DataRootNode != null ? DataRootNode[PdfNamedAction.b("", 2)] : null;
        XmlNode found = null;
        if (current == null)
        {
            XmlNode dataSets = document.CreateElement(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
            XmlNode data = document.CreateElement(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
            dataSets.AppendChild(data);
            document.DocumentElement.AppendChild(dataSets);
            // For an array source, a name string and an empty stream are inserted before the last
            // two entries, so the alternating name/stream layout that PacketNames and SavePacket
            // index into is kept.
            if (xfaObject is PdfArray)
            {
                PdfArray array = xfaObject as PdfArray;
                array.__n5feceb66ffc86f38d952786c(array.GetCount() - 2, new PdfString(PdfNamedAction.b("", 2)));
                array.__n5feceb66ffc86f38d952786c(array.GetCount() - 2, new PdfStream());
            }
            current = data;
        }
        // Existing children are followed until the first missing segment. From then on every later
        // segment is created without searching, because nothing can exist under a node that was
        // just made.
        bool searching = true;
        foreach (string part in SplitPath(path))
        {
            // Segments that begin with a fixed lookup prefix are skipped entirely.
            if (part.StartsWith(PdfNamedAction.b("", 2)))
            {
                continue;
            }
            if (searching)
            {
                found = FindChild(current, part);
                if (found != null)
                {
                    current = found;
                    continue;
                }
            }
            // Enough siblings are appended to reach the requested index. For "x[2]" with one
            // existing x, missing is 2-1 = 1 and the loop runs for 1 and 0, appending two
            // elements; LastChild is then x[2].
            int missing = ParseIndex(part);
            string name = StripIndex(part);
            name = RemoveEscapes(name);
            int existing = current.SelectNodes(name).Count;
            missing -= existing;
            while (missing-- >= 0)
            {
                XmlNode element = current.OwnerDocument.CreateElement(name);
                current.AppendChild(element);
            }
            current = current.LastChild;
            searching = false;
        }
        document.NodeInserted += new XmlNodeChangedEventHandler(OnDocumentChanged);
        return current;
    }

    /// <summary>
    /// Counts back over trailing bytes below 32. Ten bytes ending in CR LF give 8, and data made
    /// only of control bytes gives 0.
    /// </summary>
    private int GetTrimmedLength(byte[] data)
    {
        int length = data.Length;
        for (int i = data.Length - 1; i >= 0 && data[i] < 32; i--)
        {
            length--;
        }
        return length;
    }

    /// <summary>
    /// Walks from the node up through its ancestors, stepping from an attribute to its owner
    /// element, and compares each name, with or without its prefix, against the packet names. The
    /// walk runs to the root, so the outermost match wins. On return, node holds that ancestor, or
    /// null together with index -1 when none matched.
    /// </summary>
    private int FindPacketIndex(ref XmlNode node, string[] names)
    {
        int index = -1;
        XmlNode packet = null;
        while (node != null)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (node.Name == names[i]
                    || (node.Name.IndexOf(':') != -1 && node.Name.Remove(0, node.Name.IndexOf(':') + 1) == names[i]))
                {
                    index = i;
                    packet = node;
                }
            }
            if (node is XmlAttribute)
            {
                node = (node as XmlAttribute).OwnerElement;
            }
            else
            {
                node = node.ParentNode;
            }
        }
        node = packet;
        return index;
    }

    /// <summary>
    /// Serializes the whole document and hands the bytes to the source stream; this route is used
    /// only when the source is a single stream.
    /// </summary>
    private void SaveDocument()
    {
        MemoryStream stream = new MemoryStream();
        document.Save(stream);
        byte[] data = stream.ToArray();
        (ObjectResolver2.aicp(xfaObject) as PdfStream).thm(data);
    }

    /// <summary>
    /// Packet i's stream sits at entry (i+1)*2+1, just after its name at entry (i+1)*2; packet 0
    /// maps to entry 3, after its name at entry 2.
    /// </summary>
    private void SavePacket(int index, XmlNode packet)
    {
        (ObjectResolver2.aicp((xfaObject as PdfArray).GetAt((index + 1) * 2 + 1)) as PdfStream).thm(Encoding.UTF8.GetBytes(packet.OuterXml));
    }

    /// <summary>
    /// Writes each recorded packet once, then clears both the packet map and the document flag.
    /// </summary>
    private void SaveChangedPackets()
    {
        if (changedPackets.Keys.Count == 0)
        {
            return;
        }
        foreach (int index in changedPackets.Keys)
        {
            XmlNode packet = (XmlNode)changedPackets[index];
            SavePacket(index, packet);
        }
        ClearChanges();
    }

    private void ClearChanges()
    {
        documentChanged = false;
        changedPackets.Clear();
    }

    /// <summary>
    /// Does nothing when there are no changes, and then picks per-packet or whole-document saving
    /// by the source type.
    /// </summary>
    private void Flush()
    {
        if (!HasChanges)
        {
            return;
        }
        if (xfaObject is PdfArray)
        {
            SaveChangedPackets();
        }
        else
        {
            SaveDocument();
        }
        ClearChanges();
    }

    /// <summary>
    /// For an array source, the changed node is traced to its owning packet, and changes outside
    /// every named packet are ignored. When not suspended, that packet alone is written at once;
    /// otherwise it is recorded for Flush. For a stream source, the whole document is rewritten or
    /// marked as changed.
    /// </summary>
    private void OnDocumentChanged(object sender, XmlNodeChangedEventArgs e)
    {
        if (xfaObject is PdfArray)
        {
            XmlNode packet = e.Node;
            int index = FindPacketIndex(ref packet, PacketNames);
            if (index == -1)
            {
                return;
            }
            if (!IsSuspended)
            {
                SavePacket(index, packet);
                return;
            }
            changedPackets[index] = packet;
            documentChanged = true;
            return;
        }
        if (!IsSuspended)
        {
            SaveDocument();
            return;
        }
        documentChanged = true;
    }

    /// <summary>
    /// Compares the qualified Name, prefix included, unlike FindChild's LocalName, and returns the
    /// first match. A null parent gives null.
    /// </summary>
    private XmlNode FindChildByName(XmlNode parent, string name)
    {
        XmlNode result = null;
        if (parent == null)
        {
            return result;
        }
        foreach (XmlNode child in parent.ChildNodes)
        {
            if (child.Name == name)
            {
                result = child;
                break;
            }
        }
        return result;
    }

    private List<XmlNode> FindChildrenByName(XmlNode parent, string name)
    {
        List<XmlNode> result = new List<XmlNode>();
        if (parent == null)
        {
            return result;
        }
        foreach (XmlNode child in parent.ChildNodes)
        {
            if (child.Name == name)
            {
                result.Add(child);
            }
        }
        return result;
    }

    /// <summary>
    /// Only the first matching child is read, and each of its children contributes its inner text
    /// in document order.
    /// </summary>
    private List<string> GetItemTexts(XmlNode field)
    {
        List<string> texts = new List<string>();
        XmlNode items = FindChildByName(field, PdfNamedAction.b("", 14));
        if (items != null)
        {
            foreach (XmlNode item in items.ChildNodes)
            {
                texts.Add(item.InnerText);
            }
        }
        return texts;
    }

    /// <summary>
    /// Picks a field class from the name of the first child of the node's ui element. A field
    /// without a ui element becomes a text field.
    /// </summary>
    private void AddField(string name, XmlNode fieldNode, List<XfaField> fields)
    {
        XmlNode ui = FindChildByName(fieldNode, PdfNamedAction.b("", 1));
        if (ui == null)
        {
            fields.Add(new XfaTextField(form, name, PdfNamedAction.b("", 1)));
            return;
        }
        string uiType = ui.FirstChild.Name;
        if (uiType == null)
        {
            fields.Add(new XfaField(form, name, uiType));
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            fields.Add(new XfaButtonField(form, name, uiType));
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            XfaTextField textField = new XfaTextField(form, name, uiType);
            fields.Add(textField);
            XmlNode value = FindChildByName(fieldNode, PdfNamedAction.b("", 1));
            if (value != null)
            {
                textField.cki(value.InnerText);
            }
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            string pattern = "";
            XmlNode picture = FindChildByName(ui, PdfNamedAction.b("", 1));
            if (picture != null)
            {
                pattern = picture.InnerText;
            }
            fields.Add(new XfaDateTimeField(form, name, uiType, pattern));
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            // The item texts come only from the first matching child, while itemsXml joins the
            // outer XML of every matching child in order.
            List<string> items = GetItemTexts(fieldNode);
            List<XmlNode> itemNodes = FindChildrenByName(fieldNode, PdfNamedAction.b("", 1));
            string itemsXml = "";
            foreach (XmlNode itemNode in itemNodes)
            {
                itemsXml += itemNode.OuterXml;
            }
            bool multiSelect = false;
            XmlAttribute open = ui.Attributes[PdfNamedAction.b("", 1)];
            // Multi-select is set only when the attribute equals a fixed value, ignoring case
            // under the current culture.
            if (open != null && open.Value.Equals(PdfNamedAction.b("", 1), StringComparison.CurrentCultureIgnoreCase))
            {
                multiSelect = true;
            }
            XfaChoiceListField choiceList = new XfaChoiceListField(form, name, uiType, items, multiSelect);
            choiceList.cle(itemsXml);
            fields.Add(choiceList);
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            List<string> items = GetItemTexts(fieldNode);
            fields.Add(new XfaCheckButtonField(form, name, uiType, items));
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            fields.Add(new XfaSignatureField(form, name, uiType));
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            // A default value type can be replaced by inspecting the text between two markers in
            // the format pattern. A value element under ui then overrides both, so ui wins when it
            // is present.
            string valueType = PdfNamedAction.b("", 1);
            string pattern = "";
            XmlNode format = FindChildByName(fieldNode, PdfNamedAction.b("", 1));
            if (format != null)
            {
                pattern = format.InnerText;
                int start = pattern.IndexOf(PdfNamedAction.b("", 1));
                int end = pattern.IndexOf(PdfNamedAction.b("", 1));
                if (start >= 0 && end >= 0 && end - start > 1)
                {
                    string inner = pattern.Substring(start + 1, end - start - 1);
                    if (inner.IndexOf(PdfNamedAction.b("", 1)) < 0)
                    {
                        valueType = PdfNamedAction.b("", 1);
                    }
                }
            }
            XmlNode value = FindChildByName(ui, PdfNamedAction.b("", 1));
            if (value != null && value.FirstChild != null)
            {
                valueType = value.FirstChild.Name;
            }
            if (valueType == PdfNamedAction.b("", 1))
            {
                fields.Add(new XfaIntField(form, name, uiType));
            }
            else if (valueType == PdfNamedAction.b("", 1))
            {
                fields.Add(new XfaDoubleField(form, name, uiType));
            }
            else
            {
                fields.Add(new XfaFloatField(form, name, uiType));
            }
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            XfaBarcodeField barcode = new XfaBarcodeField(form, name, uiType);
            fields.Add(barcode);
            XmlNode barcodeUi = FindChildByName(fieldNode, PdfNamedAction.b("", 1));
            if (barcodeUi == null)
            {
                return;
            }
            XmlNode settings = FindChildByName(barcodeUi, PdfNamedAction.b("", 1));
            if (settings == null)
            {
                return;
            }
            if (settings.Attributes[PdfNamedAction.b("", 1)] != null)
            {
                // int.Parse throws if the attribute is not a whole number, and the two character
                // settings take only the first character of their values.
                barcode.Length = int.Parse(settings.Attributes[PdfNamedAction.b("", 1)].Value);
            }
            if (settings.Attributes[PdfNamedAction.b("", 1)] != null)
            {
                barcode.StartChar = settings.Attributes[PdfNamedAction.b("", 1)].Value[0];
            }
            if (settings.Attributes[PdfNamedAction.b("", 1)] != null)
            {
                barcode.EndChar = settings.Attributes[PdfNamedAction.b("", 1)].Value[0];
            }
        }
        else if (uiType == PdfNamedAction.b("", 1))
        {
            fields.Add(new XfaImageField(form, name, uiType));
        }
        else
        {
            fields.Add(new XfaField(form, name, uiType));
        }
    }

    /// <summary>
    /// Nodes that are not named containers or fields are passed through with the same counters, so
    /// their descendants share numbering with their siblings. Each name gets an occurrence index
    /// from the counters; for example, the third sibling named x gets index 2. That index is
    /// appended to the name, and the result is joined to the parent path.
    /// </summary>
    private void CollectFields(string parentPath, XmlNode node, ArrayList names, List<XfaField> fields, Hashtable counters)
    {
        if (!(node.Name == PdfNamedAction.b("", 9) || node.Name == PdfNamedAction.b("", 9) || node.Name == PdfNamedAction.b("", 9)))
        {
            foreach (XmlNode child in node)
            {
                CollectFields(parentPath, child, names, fields, counters);
            }
            return;
        }

        string name = node.Attributes[PdfNamedAction.b("", 9)] != null
            ? node.Attributes[PdfNamedAction.b("", 9)].Value
            : string.Concat(PdfNamedAction.b("", 9), node.LocalName);
        name = name.Replace(PdfNamedAction.b("", 9), string.Concat(EscapeChar, PdfNamedAction.b("", 9)));
        int index = 0;
        if (counters.ContainsKey(name))
        {
            index = (int)counters[name];
        }
        counters[name] = index + 1;
        name = string.Concat(name, PdfNamedAction.b("", 9), index, PdfNamedAction.b("", 9));
        string path = name;
        if (parentPath != null && parentPath != "")
        {
            path = string.Concat(parentPath, PdfNamedAction.b("", 9), path);
        }

        // A field is recorded and built, and the walk does not descend into it.
        if (node.Name == PdfNamedAction.b("", 9))
        {
            names.Add(path);
            AddField(path, node, fields);
            return;
        }

        // A fresh counter table per container restarts sibling numbering inside each subform.
        Hashtable childCounters = new Hashtable();
        foreach (XmlNode child in node)
        {
            CollectFields(path, child, names, fields, childCounters);
        }
    }
}
