/*
 * Loads the XML held in a form's XFA entry, which is either one stream or an array whose streams
 * are joined into one document, and keeps those PDF objects in step with later edits to that XML.
 * Paths are dot-separated names with optional [n] indexes and backslash-escaped dots.
 * GetNodeByPath, CreateNode and SetValue resolve them under the xfa:data child of DataRoot, while
 * CollectFields and BuildPath build them from the template's subform, field and draw elements.
 * XmlDocument change events reach OnNodeChanged, which writes at once or, between Suspend and
 * Resume, queues the write for Flush.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using LanvoDex.Exceptions;
using LanvoDex.Widget;

internal class XfaDocument
{

    /// <summary>
    /// Marks a literal dot inside a path segment, so "a\.b" is read as one name rather than two
    /// segments.
    /// </summary>
    public const char EscapeChar = '\\';

    /// <summary>
    /// Either a PdfStream holding the whole XML or a PdfArray whose even entries from 2 hold packet
    /// names and whose following odd entries hold the matching packet streams; every write-back
    /// branches on which of the two it is.
    /// </summary>
    private PdfObject xfaObject;
    /// <summary>
    /// Handed to every XfaField built by AddField.
    /// </summary>
    private XFAForm form;
    private XmlDocument xmlDocument;
    private XmlNamespaceManager namespaceManager;
    private bool suspended = false;
    /// <summary>
    /// Cached by GetPacketNames on first use and not rebuilt afterwards.
    /// </summary>
    private string[] packetNames = null;
    /// <summary>
    /// Maps a packet index to the most recently changed packet node; a later change to the same
    /// packet overwrites the earlier entry, so Flush writes each packet once.
    /// </summary>
    private Hashtable pendingPackets = new Hashtable();
    /// <summary>
    /// Set by OnNodeChanged while suspended, so HasPendingChanges reports work even when no packet
    /// entry was recorded.
    /// </summary>
    private bool documentChanged = false;

    /// <summary>
    /// Reads the zero-based index from a segment such as "item[2]", giving 2; no brackets or a
    /// non-numeric index such as "item[x]" gives 0, because TryParse leaves ret at 0.
    /// </summary>
    private static int GetIndex(string name)
    {
        int ret = 0;
        int curIndex = name.IndexOf('[') + 1;
        if (name.IndexOf('[') != -1 && name.IndexOf(']') != -1)
        {
            int.TryParse(name.Substring(curIndex, name.IndexOf(']') - curIndex), out ret);
        }
        return ret;
    }

    /// <summary>
    /// Strips the bracketed index, so "item[2]" becomes "item"; a name without '[' is returned
    /// unchanged.
    /// </summary>
    private static string GetBaseName(string name)
    {
        string str;
        str = name;
        if (name.IndexOf('[') != -1)
        {
            str = name.Remove(name.IndexOf('['));
        }
        return str;
    }

    /// <summary>
    /// Counts children whose LocalName equals the base name and returns the match whose zero-based
    /// position equals the index, so "item[1]" returns the second "item" child; null when there are
    /// fewer matches.
    /// </summary>
    private static XmlNode FindChild(XmlNode parent, string name)
    {
        var index = GetIndex(name);
        string text = GetBaseName(name);
        var count = 0;
        int i = 0;
        XmlNode nde = null;
        for (i = 0; i < parent.ChildNodes.Count; i++)
        {
            if (parent.ChildNodes[i].LocalName == text)
            {
                if (count++ == index)
                {
                    nde = parent.ChildNodes[i];
                    break;
                }
            }
        }
        return nde;
    }

    /// <summary>
    /// Resolves a path from the xfa:data child of DataRoot. With skipMissing false the first
    /// missing segment returns null. With skipMissing true a missing segment is skipped and the
    /// search goes on from the same node, so in "a.b.c" with no "b" it looks for "c" under "a". The
    /// last segment is still assigned even when null, so a missing leaf gives null in both modes.
    /// </summary>
    private XmlNode GetNodeByPath(string path, bool skipMissing)
    {
        XmlNode node = null;
        if (DataRoot() != null)
        {
            if (DataRoot()["xfa:data"] == null)
            {
                return null;
            }
            node = DataRoot()["xfa:data"];
            var array = SplitPath(path);
            var number = 0;
            for (number = 0; number < array.Length; number++)
            {
                string name = array[number];
                XmlNode subNode = FindChild(node, name);
                if (!skipMissing && subNode == null)
                {
                    return null;
                }
                if (subNode != null || number == array.Length - 1)
                {
                    node = subNode;
                }
            }
            return node;
        }
        return null;
    }

    /// <summary>
    /// Walks up through the parents and prepends the name of each field, draw or subform ancestor,
    /// using "#" plus the local name for unnamed ones and escaping dots. Only a field gets no
    /// trailing dot, so subforms "form1" and "page" around field "name" give "form1.page.name".
    /// Unlike CollectFields it adds no [n] indexes.
    /// </summary>
    private string BuildPath(XmlNode node, StringBuilder builder)
    {
        if (node.ParentNode == null || node.LocalName == "xfa:datasets")
        {
            return builder.ToString();
        }
        if (node.Name == "field" || node.Name == "draw" || node.Name == "subform")
        {
            string text;
            if (node.Attributes["name"] != null)
            {
                text = node.Attributes["name"].Value;
            }
            else
            {
                text = "#" + node.LocalName;
            }
            text = text.Replace(".", EscapeChar + ".");
            if (node.LocalName != "field")
            {
                builder.Insert(0, string.Format("{0}.", (object)text));
            }
            else
            {
                builder.Insert(0, string.Format("{0}", (object)text));
            }
        }
        // The recursion stops at a node with no parent; the builder is shared, so this returned
        // string is discarded and the final return reads the same builder.
        this.BuildPath(node.ParentNode, builder);
        return builder.ToString();
    }

    /// <summary>
    /// Splits on unescaped dots. An escaped pair "\." is replaced by a single backslash and the dot
    /// is dropped, so "a\.b.c" gives "a\b" and "c". A trailing dot adds no empty segment, but a
    /// leading or doubled dot does add one.
    /// </summary>
    internal static string[] SplitPath(string path)
    {
        ArrayList list = new ArrayList();
        int i = 0;
        string str = "";
        while (i < path.Length)
        {
            if (path[i] == '\\' && (i + 1) < path.Length && path[i + 1] == '.')
            {
                str = str + "\\";
                i += 2;
                continue;
            }
            if (path[i] == '.')
            {
                list.Add(str);
                str = "";
            }
            else
            {
                str = str + path[i];
            }
            i++;
        }
        if (str != "")
        {
            list.Add(str);
        }
        string[] strArray = new string[list.Count];
        for (int j = 0; j < list.Count; j++)
        {
            strArray[j] = (string)list[j];
        }
        return strArray;
    }

    /// <summary>
    /// Drops every backslash and keeps all other characters in order.
    /// </summary>
    private string RemoveEscapes(string name)
    {
        string str = "";
        char ch = ' ';
        for (int i = 0; i < name.Length; i++)
        {
            ch = name[i];
            if (ch != '\\')
            {
                str = str + ch;
            }
        }
        return str;
    }

    /// <summary>
    /// Returns the node for a path, creating any missing elements under xfa:data and creating
    /// datasets/data first if they are absent.
    /// </summary>
    private XmlNode CreateNode(string path)
    {
        XmlNode node = null;
        XmlNode found = null;
        bool searching = true;
        // Insertion events are detached while elements are added one by one, so each AppendChild
        // does not cause its own write-back; they are attached again before returning.
        xmlDocument.NodeInserted -= new XmlNodeChangedEventHandler(OnNodeChanged);
        if (DataRoot() != null)
        {
            node = DataRoot()["xfa:data"];
        }
        if (node == null)
        {
            XmlNode datasets = xmlDocument.CreateElement("xfa", "datasets", "http://www.xfa.org/schema/xfa-data/1.0/");
            XmlNode data = xmlDocument.CreateElement("xfa", "data", "http://www.xfa.org/schema/xfa-data/1.0/");
            datasets.AppendChild(data);
            xmlDocument.DocumentElement.AppendChild(datasets);
            // For an array source, two new entries are added through kro at position krq() - 2,
            // and they are added before the last two entries.
            if (xfaObject is PdfArray)
            {
                PdfArray packets = (PdfArray)xfaObject;
                packets.kro(packets.krq() - 2, new PdfString("dns"));
                packets.kro(packets.krq() - 2, new PdfStream());
            }
            node = data;
        }
        string[] parts = SplitPath(path);
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            // Segments beginning with "#" stand for unnamed containers and are neither searched
            // for nor created.
            if (part.StartsWith("#"))
            {
                continue;
            }
            // Existing children are followed only until the first miss. After that, searching
            // stays false and every later segment is created under the new node.
            if (searching)
            {
                found = FindChild(node, part);
                if (found != null)
                {
                    node = found;
                    continue;
                }
            }
            // Appends enough elements for the requested index to exist. For "item[2]" with one
            // existing "item" child, count is 2 - 1 = 1, the loop runs for 1 and 0, and two
            // elements are added, so the last is index 2 and LastChild selects it.
            int count = GetIndex(part);
            string name = GetBaseName(part);
            // The element is created with every backslash removed from the base name.
            name = RemoveEscapes(name);
            int existing = node.SelectNodes(name).Count;
            count -= existing;
            while (count-- >= 0)
            {
                XmlNode newChild = node.OwnerDocument.CreateElement(name);
                node.AppendChild(newChild);
            }
            node = node.LastChild;
            searching = false;
        }
        xmlDocument.NodeInserted += new XmlNodeChangedEventHandler(OnNodeChanged);
        return node;
    }

    /// <summary>
    /// Returns the length without trailing bytes below 32, so the bytes 60, 62, 10, 13 give 2; an
    /// all-control array gives 0.
    /// </summary>
    private int GetTrimmedLength(byte[] data)
    {
        int index = data.Length;
        for (int i = data.Length - 1; i >= 0 && data[i] < 32; i--, index--)
            ;
        return index;
    }

    /// <summary>
    /// Resolves the XFA object through PdfObjectResolver.bww and loads it into xmlDocument. Any
    /// other object type than a stream or array throws PdfException. External entity resolution is
    /// turned off on every reader and document used here.
    /// </summary>
    public XfaDocument(PdfObject xfa, XFAForm xfaForm)
    {
        this.form = xfaForm;
        xfa = PdfObjectResolver.bww(xfa);
        xfaObject = xfa;
        xmlDocument = new XmlDocument();
        Hashtable namespaces = new Hashtable();
        if (xfaObject is PdfStream)
        {
            ((PdfStream)xfaObject).bts();
            XmlTextReader reader = new XmlTextReader(((PdfStream)xfaObject).btm());
            reader.XmlResolver = null;
            xmlDocument.Load(reader);
        }
        else if (xfaObject is PdfArray)
        {
            // Each packet stream, cut by GetTrimmedLength, is appended to packetStream so the
            // packets are loaded as one document after the loop.
            MemoryStream packetStream = new MemoryStream();
            PdfArray packets = (PdfArray)xfaObject;
            IEnumerator enumerator = packets.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    PdfObject item = (PdfObject)enumerator.Current;
                    PdfObject source = PdfObjectResolver.bww(item);
                    if ((source is PdfStream))
                    {
                        int length;
                        ((PdfStream)source).bts();
                        Byte[] byteArray = ((PdfStream)source).bto();
                        length = GetTrimmedLength(byteArray);
                        packetStream.Write(((PdfStream)source).bto(), 0, length);
                        byteArray = ((PdfStream)source).bto();
                        // Each packet is also parsed alone to read the xmlns attribute of its
                        // first node. The text before the first '/' becomes the key in namespaces,
                        // and the full attribute value is stored against it.
                        MemoryStream packetData = new MemoryStream(byteArray, 0, length);
                        try
                        {
                            XmlDocument document = new XmlDocument();
                            document.XmlResolver = null;
                            document.Load(packetData);
                            string str = document.FirstChild.Attributes["xmlns"].Value;
                            str = str.Replace("xmlns", "");
                            if (str != "")
                            {
                                string[] textArray = str.Split(new char[] { '/' });
                                if (textArray.Length > 0)
                                {
                                    namespaces[textArray[0]] = document.FirstChild.Attributes["xmlns"].Value;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (packetData != null)
                            {
                                packetData.Dispose();
                            }
                        }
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
            packetStream.Seek(0L, SeekOrigin.Begin);
            XmlTextReader packetReader = new XmlTextReader((Stream)packetStream);
            packetReader.XmlResolver = null;
            xmlDocument.Load(packetReader);
        }
        else
        {
            throw new PdfException("Invalid xfa member of acroform dictionary.");
        }
        // The prefixes used in every XPath query of this class are registered here. "xdp", "xfa"
        // and "xdc" take the URI collected from the packets when one was stored under that key,
        // and otherwise fall back to fixed URIs.
        namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        namespaceManager.AddNamespace("xhtml", "http://www.w3.org/1999/xhtml");
        namespaceManager.AddNamespace("xfadata", "http://www.xfa.org/schema/xfa-data/1.0/");
        if (namespaces.ContainsKey("xdp"))
        {
            namespaceManager.AddNamespace("xdp", (string)namespaces["xdp"]);
        }
        else
        {
            namespaceManager.AddNamespace("xdp", "http://ns.adobe.com/xdp/");
        }
        if (namespaces.ContainsKey("xfa"))
        {
            namespaceManager.AddNamespace("xfa", (string)namespaces["xfa"]);
        }
        else
        {
            // The extra "template", "data" and "form" prefixes are registered only when no "xfa"
            // URI was collected.
            namespaceManager.AddNamespace("xfa", "http://www.xfa.org/schema/xfa-template/2.5/");
            namespaceManager.AddNamespace("template", "http://www.xfa.org/schema/xfa-template/2.5/");
            namespaceManager.AddNamespace("data", "http://www.xfa.org/schema/xfa-data/1.0/");
            namespaceManager.AddNamespace("form", "http://www.xfa.org/schema/xfa-form/2.8/");
        }
        if (namespaces.ContainsKey("xdc"))
        {
            namespaceManager.AddNamespace("xdc", (string)namespaces["xdc"]);
        }
        else
        {
            namespaceManager.AddNamespace("xdc", "http://ns.adobe.com/xdp/");
        }
        // From here on every change, insertion or removal in the document is routed to
        // OnNodeChanged; CreateNode detaches only the insertion handler.
        xmlDocument.NodeChanged += new XmlNodeChangedEventHandler(OnNodeChanged);
        xmlDocument.NodeInserted += new XmlNodeChangedEventHandler(OnNodeChanged);
        xmlDocument.NodeRemoved += new XmlNodeChangedEventHandler(OnNodeChanged);
    }

    internal bool IsSuspended()
    {
        return suspended;
    }

    /// <summary>
    /// Walks from the node through its ancestors, passing from an attribute to its owner element,
    /// and compares each name with the packet names, with or without a prefix. Because the walk
    /// goes upward and later matches overwrite earlier ones, the outermost matching ancestor wins.
    /// On return node holds that ancestor, or null with -1 when nothing matched.
    /// </summary>
    private int FindPacketIndex(ref XmlNode node, string[] names)
    {
        int index = -1;
        XmlNode found = null;
        while (node != null)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (node.Name == names[i])
                {
                    index = i;
                    found = node;
                }
                else if (node.Name.IndexOf(':') != -1 && node.Name.Remove(0, node.Name.IndexOf(':') + 1) == names[i])
                {
                    index = i;
                    found = node;
                }
            }
            if (node is XmlAttribute)
            {
                node = ((XmlAttribute)node).OwnerElement;
            }
            else
            {
                node = node.ParentNode;
            }
        }
        node = found;
        return index;
    }

    /// <summary>
    /// Reads the packet names from the even entries starting at 2 and stops before the last two
    /// entries. If krq() returns 10, the array has (10 - 4) / 2 = 3 slots, filled from entries 2, 4
    /// and 6 at positions 0, 1 and 2.
    /// </summary>
    private string[] GetPacketNames()
    {
        if (packetNames == null)
        {
            packetNames = new string[(((PdfArray)xfaObject).krq() - 4) / 2];
            for (int i = 2; i < (((PdfArray)xfaObject).krq() - 2); i += 2)
            {
                packetNames[(i - 2) / 2] = ((PdfString)(((PdfArray)xfaObject).krp(i))).abwf();
            }
        }
        return packetNames;
    }

    /// <summary>
    /// Serializes the whole document and passes the bytes to btp on the resolved stream; used only
    /// when the source is a single stream.
    /// </summary>
    private void SaveDocument()
    {
        using (MemoryStream ms = new MemoryStream())
        {
            xmlDocument.Save(ms);
            byte[] bytes = ms.ToArray();

            ((PdfStream)PdfObjectResolver.bww(xfaObject)).btp(bytes);
        }
    }

    /// <summary>
    /// The stream for packet index i sits just after its name at entry 2(i + 1), so index 0 writes
    /// entry 3 and index 2 writes entry 7.
    /// </summary>
    private void WritePacket(int index, XmlNode packet)
    {
        ((PdfStream)PdfObjectResolver.bww(((PdfArray)xfaObject).krp((index + 1) * 2 + 1))).btp(Encoding.UTF8.GetBytes(packet.OuterXml));
    }

    /// <summary>
    /// Writes every queued packet, in the Hashtable's key order, and then empties the queue.
    /// </summary>
    private void WritePendingPackets()
    {
        if (pendingPackets.Keys.Count != 0)
        {
            IEnumerator enumerator = pendingPackets.Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    int key = (int)enumerator.Current;
                    XmlNode subNode = (XmlNode)pendingPackets[key];
                    WritePacket(key, subNode);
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
            ClearPending();
        }
    }

    private bool HasPendingChanges()
    {
        if (!documentChanged)
        {
            return (pendingPackets.Keys.Count > 0);
        }
        return true;
    }

    private void ClearPending()
    {
        documentChanged = false;
        pendingPackets.Clear();
    }

    /// <summary>
    /// While suspended, OnNodeChanged only records changes; nothing is written until Resume.
    /// </summary>
    internal void Suspend()
    {
        suspended = true;
    }

    /// <summary>
    /// Clears the flag before flushing, so events raised while Flush writes are handled as normal.
    /// </summary>
    internal void Resume()
    {
        suspended = false;
        this.Flush();
    }

    /// <summary>
    /// Does nothing when no change was recorded. Otherwise it writes the queued packets for an
    /// array source, or the whole document for a stream source, and resets the change state.
    /// </summary>
    private void Flush()
    {
        if (this.HasPendingChanges())
        {
            if (xfaObject is PdfArray)
                this.WritePendingPackets();
            else
                this.SaveDocument();
            ClearPending();
        }
    }

    /// <summary>
    /// For an array source, the changed node is mapped to its enclosing packet; a node outside
    /// every named packet is ignored. That packet is rewritten at once, or queued by index while
    /// suspended. For a stream source the whole document is saved, or only marked changed.
    /// </summary>
    private void OnNodeChanged(object sender, XmlNodeChangedEventArgs e)
    {
        if (xfaObject is PdfArray)
        {
            XmlNode node = e.Node;
            int index = this.FindPacketIndex(ref node, this.GetPacketNames());
            if (index == -1)
            {
                return;
            }
            if (!this.IsSuspended())
            {
                this.WritePacket(index, node);
                return;
            }
            pendingPackets[index] = node;
            documentChanged = true;
            return;
        }
        if (!this.IsSuspended())
        {
            this.SaveDocument();
            return;
        }
        documentChanged = true;
    }

    /// <summary>
    /// Returns the datasets element directly under the root xdp element, or null.
    /// </summary>
    public XmlNode PrimaryNode()
    {
        return xmlDocument.SelectSingleNode("xdp:xdp/xfadata:datasets", namespaceManager);
    }

    /// <summary>
    /// Tries looser queries in turn: the template subform under the root, any template subform, any
    /// subform in the xfa namespace, then any subform with no namespace prefix. It returns the
    /// first hit or null.
    /// </summary>
    public XmlNode FindFormNode()
    {
        XmlNode node = xmlDocument.SelectSingleNode("xdp:xdp/xfa:template/xfa:subform", namespaceManager);
        if (node == null)
        {
            node = xmlDocument.SelectSingleNode("//xfa:template/xfa:subform", namespaceManager);
        }
        if (node == null)
        {
            node = xmlDocument.SelectSingleNode("//xfa:subform", namespaceManager);
        }
        if (node == null)
        {
            node = xmlDocument.SelectSingleNode("//subform", namespaceManager);
        }
        return node;
    }

    /// <summary>
    /// Chooses the first of three field queries that returns anything, then builds each field's
    /// dotted path with BuildPath. Duplicates are dropped while the first-seen order is kept, and
    /// the result is an empty array when no field is found.
    /// </summary>
    public string[] FieldPaths()
    {
        XmlNodeList list = xmlDocument.SelectNodes("//xfa:field", namespaceManager);
        if (list.Count == 0)
        {
            list = xmlDocument.SelectNodes("//field", namespaceManager);
        }
        if (list.Count == 0)
        {
            list = xmlDocument.SelectNodes("//xfadata:field", namespaceManager);
        }
        if (list.Count > 0)
        {
            ArrayList paths = new ArrayList();
            Hashtable seen = new Hashtable();
            StringBuilder nameBuilder = new StringBuilder();
            foreach (XmlNode node in list)
            {
                // The builder is reused, so it is emptied before each path is built.
                nameBuilder.Remove(0, nameBuilder.Length);
                string name = BuildPath(node, nameBuilder);
                if (!seen.Contains(name))
                {
                    paths.Add(name);
                    seen.Add(name, true);
                }
            }
            return (string[])paths.ToArray(typeof(string));
        }
        return new string[0];
    }

    /// <summary>
    /// Compares the qualified Name, so a prefixed element does not match an unprefixed name;
    /// returns the first match or null, and null for a null parent.
    /// </summary>
    private XmlNode FindChildByName(XmlNode parent, string name)
    {
        XmlNode node = null;
        if (parent != null)
        {
            IEnumerator enumerator = parent.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode child = (XmlNode)enumerator.Current;
                    if (child.Name == name)
                    {
                        node = child;
                        break;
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
        }
        return node;
    }

    /// <summary>
    /// Same comparison as FindChildByName, but collects every match in document order; a null
    /// parent gives an empty list.
    /// </summary>
    private List<XmlNode> FindChildrenByName(XmlNode parent, string name)
    {
        List<XmlNode> list = new List<XmlNode>();
        if (parent != null)
        {
            IEnumerator enumerator = parent.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode node = (XmlNode)enumerator.Current;
                    if (node.Name == name)
                    {
                        list.Add(node);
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
        }
        return list;
    }

    /// <summary>
    /// Takes only the first "items" child and collects the InnerText of each of its child nodes; no
    /// items child gives an empty list.
    /// </summary>
    private List<string> GetItems(XmlNode fieldNode)
    {
        List<string> list = new List<string>();
        XmlNode node = FindChildByName(fieldNode, "items");
        if (node != null)
        {
            IEnumerator enumerator = node.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode item = (XmlNode)enumerator.Current;
                    list.Add(item.InnerText);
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
        return list;
    }

    /// <summary>
    /// Picks the field class from the name of the first child of the field's "value" element. With
    /// no "value" child, a text field typed "TextField" is added. Each case adds exactly one field
    /// and returns.
    /// </summary>
    private void AddField(string name, XmlNode fieldNode, List<XfaField> fields)
    {
        XmlNode uiNode = FindChildByName(fieldNode, "value");
        if (uiNode == null)
        {
            fields.Add(new XfaTextField(form, name, "TextField"));
            return;
        }
        string uiType = uiNode.FirstChild.Name;
        switch (uiType)
        {
            case "sourceText":
                fields.Add(new XfaButtonField(form, name, uiType));
                return;
            case "text":
                {
                    XfaTextField textField = new XfaTextField(form, name, uiType);
                    fields.Add(textField);
                    // The text passed to alxs is read from a child element named "field", not from
                    // the value element.
                    XmlNode valueNode = FindChildByName(fieldNode, "field");
                    if (valueNode != null)
                    {
                        textField.alxs(valueNode.InnerText);
                    }
                    return;
                }
            case "date":
                {
                    string pattern = "";
                    XmlNode patternNode = FindChildByName(uiNode, "picture");
                    if (patternNode != null)
                    {
                        pattern = patternNode.InnerText;
                    }
                    fields.Add(new XfaDateTimeField(form, name, uiType, pattern));
                    return;
                }
            case "dropdown":
                {
                    // The item strings come from the first "items" child only, while the XML
                    // passed to alyi joins every "items" child.
                    List<string> items = GetItems(fieldNode);
                    List<XmlNode> itemNodes = FindChildrenByName(fieldNode, "items");
                    string itemsXml = "";
                    foreach (XmlNode itemNode in itemNodes)
                    {
                        itemsXml += itemNode.OuterXml;
                    }
                    bool multiSelect = false;
                    XmlAttribute openAttribute = uiNode.Attributes["open"];
                    // Multi-select is set only when the open attribute equals "multiSelect" under
                    // a case-insensitive comparison.
                    if (openAttribute != null && openAttribute.Value.Equals("multiSelect", StringComparison.CurrentCultureIgnoreCase))
                    {
                        multiSelect = true;
                    }
                    XfaChoiceListField choiceField = new XfaChoiceListField(form, name, uiType, items, multiSelect);
                    choiceField.alyi(itemsXml);
                    fields.Add(choiceField);
                    return;
                }
            case "boolean":
                {
                    List<string> items = GetItems(fieldNode);
                    fields.Add(new XfaCheckButtonField(form, name, uiType, items));
                    return;
                }
            case "signature":
                fields.Add(new XfaSignatureField(form, name, uiType));
                return;
            case "numeric":
                {
                    // A picture clause decides between integer and float: "num{zzz9}" has no dot
                    // inside the braces and gives "integer", while "num{zz9.99}" stays "float". A
                    // numeric child with its own first child under the value element then
                    // overrides this with that child's name.
                    string valueType = "float";
                    string format = "";
                    XmlNode formatNode = FindChildByName(fieldNode, "format");
                    if (formatNode != null)
                    {
                        format = formatNode.InnerText;
                        int start = format.IndexOf("{");
                        int end = format.IndexOf("}");
                        if (start >= 0 && end >= 0 && end - start > 1)
                        {
                            string digits = format.Substring(start + 1, end - start - 1);
                            if (digits.IndexOf(".") < 0)
                            {
                                valueType = "integer";
                            }
                        }
                    }
                    XmlNode typeNode = FindChildByName(uiNode, "numeric");
                    if (typeNode != null && typeNode.FirstChild != null)
                    {
                        valueType = typeNode.FirstChild.Name;
                    }
                    // "integer" and "decimal" get their own field classes, and every other name
                    // falls back to the float field.
                    switch (valueType)
                    {
                        case "integer":
                            fields.Add(new XfaIntField(form, name, uiType));
                            break;
                        case "decimal":
                            fields.Add(new XfaDoubleField(form, name, uiType));
                            break;
                        default:
                            fields.Add(new XfaFloatField(form, name, uiType));
                            break;
                    }
                    return;
                }
            case "barcode":
                {
                    XfaBarcodeField barcodeField = new XfaBarcodeField(form, name, uiType);
                    fields.Add(barcodeField);
                    XmlNode barcodeUi = FindChildByName(fieldNode, "value");
                    if (barcodeUi == null)
                    {
                        return;
                    }
                    // Barcode settings are optional. dataLength goes through int.Parse, which
                    // throws on non-integer text, and each char setting takes the attribute's
                    // first character.
                    XmlNode settings = FindChildByName(barcodeUi, "barcode");
                    if (settings == null)
                    {
                        return;
                    }
                    if (settings.Attributes["dataLength"] != null)
                    {
                        barcodeField.Length = int.Parse(settings.Attributes["dataLength"].Value);
                    }
                    if (settings.Attributes["startChar"] != null)
                    {
                        barcodeField.StartChar = settings.Attributes["startChar"].Value[0];
                    }
                    if (settings.Attributes["endChar"] != null)
                    {
                        barcodeField.EndChar = settings.Attributes["endChar"].Value[0];
                    }
                    return;
                }
            case "image":
                fields.Add(new XfaImageField(form, name, uiType));
                return;
            default:
                fields.Add(new XfaField(form, name, uiType));
                return;
        }
    }

    /// <summary>
    /// Walks the template depth-first. Elements other than subform, field and draw are transparent:
    /// their children are visited with the same parent path and the same counters, so siblings
    /// split across such wrappers share one numbering.
    /// </summary>
    private void CollectFields(string parentPath, XmlNode node, ArrayList names, List<XfaField> fields, Hashtable counters)
    {
        if (node.Name != "subform" && node.Name != "field" && node.Name != "draw")
        {
            foreach (XmlNode child in node)
            {
                this.CollectFields(parentPath, child, names, fields, counters);
            }
            return;
        }
        string key;
        int num;
        if (node.Attributes["name"] != null)
        {
            key = node.Attributes["name"].Value;
        }
        else
        {
            key = "#" + node.LocalName;
        }
        // Each name gets its own counter per level. Two fields "x" in subform "form1" become
        // "form1[0].x[0]" and "form1[0].x[1]", and an unnamed subform becomes "#subform[0]".
        key = key.Replace(".", EscapeChar + ".");
        num = 0;
        if (counters.ContainsKey(key))
        {
            num = (int)counters[key];
        }
        counters[key] = num + 1;
        key = key + "[" + num + "]";
        string path = key;
        if (parentPath != null && parentPath != "")
        {
            path = parentPath + "." + path;
        }
        // Fields end the descent; only field elements are added to names and fields, while subform
        // and draw elements add a path level.
        if (node.Name == "field")
        {
            names.Add(path);
            this.AddField(path, node, fields);
            return;
        }
        // A new counter table is used for each container, so numbering restarts inside it.
        Hashtable childCounters = new Hashtable();
        foreach (XmlNode child in node)
        {
            this.CollectFields(path, child, names, fields, childCounters);
        }
    }

    /// <summary>
    /// Runs the full traversal and keeps only the paths, dropping the field objects that were
    /// built.
    /// </summary>
    public string[] GetFieldNames()
    {
        ArrayList list = new ArrayList();
        List<XfaField> fields = new List<XfaField>();
        CollectFields(null, FindFormNode(), list, fields, new Hashtable());
        return (string[])list.ToArray(typeof(string));
    }

    /// <summary>
    /// Runs the same traversal as GetFieldNames and keeps only the field objects.
    /// </summary>
    public List<XfaField> GetFields()
    {
        ArrayList list = new ArrayList();
        List<XfaField> fields = new List<XfaField>();
        CollectFields(null, FindFormNode(), list, fields, new Hashtable());
        return fields;
    }

    /// <summary>
    /// Selects the node that GetNodeByPath and CreateNode use as the parent of xfa:data; returns
    /// null when it is absent.
    /// </summary>
    public XmlNode DataRoot()
    {
        return xmlDocument.SelectSingleNode("p2:dnp2", namespaceManager);
    }

    public XmlDocument Document()
    {
        return xmlDocument;
    }

    /// <summary>
    /// True for null or an empty string; a null value skips the switch case and is caught by the
    /// comparison after it.
    /// </summary>
    private bool IsNullOrEmptyValue(string value)
    {
        switch (value)
        {
            case "":
                {
                    return true;
                }
        }
        return (value == null);
    }

    /// <summary>
    /// Resolves in skipMissing mode and returns the node's inner markup, or null when the path does
    /// not resolve.
    /// </summary>
    public string GetXml(string path)
    {
        XmlNode node = GetNodeByPath(path, true);
        if (node != null)
        {
            return node.InnerXml;
        }

        return null;
    }

    /// <summary>
    /// Resolves the path strictly and creates it when missing. A node with no children gets its
    /// InnerText set. Otherwise the last text child receives the value and element children are
    /// kept. A text node is appended only for a non-empty value, so an empty value on a node
    /// without text leaves it unchanged. Each of these edits raises the change events that write
    /// back.
    /// </summary>
    public void SetValue(string path, string value)
    {
        XmlNode node = GetNodeByPath(path, false);
        if (node == null)
        {
            node = this.CreateNode(path);
        }
        if (node.ChildNodes.Count == 0)
        {
            node.InnerText = value;
            return;
        }
        XmlText textNode = null;
        IEnumerator enumerator = node.ChildNodes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XmlNode child = (XmlNode)enumerator.Current;
                if (child is XmlText)
                {
                    textNode = child as XmlText;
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
        if (textNode == null && !IsNullOrEmptyValue(value))
        {
            textNode = node.OwnerDocument.CreateTextNode("");
            node.AppendChild(textNode);
        }
        if (textNode != null)
        {
            textNode.Value = value;
        }
    }

    /// <summary>
    /// Lookup only, in skipMissing mode; it never creates nodes.
    /// </summary>
    internal XmlNode GetNode(string path)
    {
        return GetNodeByPath(path, true);
    }

    /// <summary>
    /// Unlike SplitPath, an escaped "\." becomes a literal dot inside the segment, so "a\.b.c"
    /// gives "a.b" and "c"; a trailing dot adds no empty segment.
    /// </summary>
    private string[] SplitEscapedPath(string path)
    {
        ArrayList list = new ArrayList();
        StringBuilder builder = new StringBuilder();
        int num = 0;

        while (num < path.Length)
        {
            if (path[num] == '\\' && num + 1 < path.Length && path[num + 1] == '.')
            {
                builder.Append('.');
                num++;
            }
            else if (path[num] == '.')
            {
                list.Add(builder.ToString());
                builder = new StringBuilder();
            }
            else
            {
                builder.Append(path[num]);
            }
            num++;
        }
        if (builder.Length > 0)
            list.Add(builder.ToString());

        return (string[])list.ToArray(typeof(string));
    }

    /// <summary>
    /// Strict lookup, then creation through CreateNode when any segment is missing, so a node is
    /// returned whenever CreateNode succeeds.
    /// </summary>
    internal XmlNode FindNode(string path)
    {
        XmlNode node = GetNodeByPath(path, false);
        if (node == null)
        {
            node = CreateNode(path);
        }
        return node;
    }
}
