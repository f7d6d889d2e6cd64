/*
 * Loads an XFA form's XML from a PDF content stream, or from an array of packet streams joined
 * into one buffer, into a single XmlDocument and writes DOM edits back to those PDF objects. The
 * constructor hooks the NodeChanged, NodeInserted and NodeRemoved events to OnDocumentChanged. For
 * a stream source, each change rewrites the whole document. For an array source, the changed node
 * is mapped to its named packet ancestor and only that packet is rewritten. SuspendUpdates defers
 * these writes into documentChanged and pendingPackets until ResumeUpdates commits them. Values
 * are read and written through dot paths below the form1 element, with [n] choosing the nth
 * same-named child. Field objects come from a walk over the template that picks a class from each
 * field's ui child.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using LanvoDex.Widget;
using LanvoDex.Exceptions;

internal class XfaDataBinder
{
    /// <summary>
    /// The dereferenced source object. For an array, packet names sit at entries 2, 4, … and each
    /// packet's stream sits at the next odd entry, which is where PacketNames and WritePacket look.
    /// </summary>
    private IFlagHolder source;
    /// <summary>
    /// Passed unchanged to every field object AddField creates.
    /// </summary>
    private LanvoDex.Widget.XFAForm form;
    private XmlDocument xmlDocument;
    private XmlNamespaceManager namespaceManager;
    /// <summary>
    /// While true, OnDocumentChanged records changes instead of writing them.
    /// </summary>
    private bool updatesSuspended;
    /// <summary>
    /// Filled on first use by PacketNames and reused afterwards, so it reflects the array as first
    /// read.
    /// </summary>
    private string[] packetNames;
    /// <summary>
    /// Maps a packet index to that packet's root node while updates are suspended; a later change
    /// in the same packet replaces the entry, so each packet is written once on commit.
    /// </summary>
    private Hashtable pendingPackets = new Hashtable();
    /// <summary>
    /// Set by a change that arrives while suspended; with pendingPackets it tells CommitChanges
    /// whether anything must be written.
    /// </summary>
    private bool documentChanged;
    public const char Backslash = '\\';

    /// <summary>
    /// Dereferences node first, so an indirect reference is accepted. External resolution is
    /// switched off on every reader and document. Any source other than a stream or an array raises
    /// PdfException.
    /// </summary>
    public XfaDataBinder(IFlagHolder node, XFAForm xfaForm)
    {
        form = xfaForm;
        node = CrossReferenceTable3.Dereference(node);
        source = node;
        xmlDocument = new XmlDocument();
        xmlDocument.XmlResolver = null;
        Hashtable namespaces = new Hashtable();
        if (node is PdfStreamContent)
        {
            (node as PdfStreamContent).rdp();
            XmlTextReader reader = new XmlTextReader((node as PdfStreamContent).GetContentStream());
            reader.XmlResolver = null;
            xmlDocument.Load(reader);
        }
        else if (node is PdfArray)
        {
            MemoryStream content = new MemoryStream();
            PdfArray packets = node as PdfArray;
            IEnumerator enumerator = packets.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IFlagHolder entry = ((IFlagHolder)enumerator.Current);
                    if (CrossReferenceTable3.Dereference(entry) is PdfStreamContent)
                    {
                        IFlagHolder stream = CrossReferenceTable3.Dereference(entry);
                        (stream as PdfStreamContent).rdp();
                        byte[] bytes = (stream as PdfStreamContent).GetContentBytes();
                        // Cuts trailing bytes below 32 before the packet is appended, so a packet
                        // ending in "</template>\r\n" joins the next one without the CR and LF.
                        int length = GetTrimmedLength(bytes);
                        content.Write((stream as PdfStreamContent).GetContentBytes(), 0, length);
                        MemoryStream packetStream = new MemoryStream((stream as PdfStreamContent).GetContentBytes(), 0, length);
                        // A packet that fails to parse on its own still stays in the combined
                        // buffer; the empty catch only leaves it out of the namespace map.
                        try
                        {
                            XmlDocument packetDocument = new XmlDocument();
                            packetDocument.XmlResolver = null;
                            packetDocument.Load(packetStream);
                            XmlAttribute namespaceAttribute = packetDocument.FirstChild.Attributes["xmlns"];
                            if (namespaceAttribute != null)
                            {
                                string namespaceUri = namespaceAttribute.Value;
                                namespaceUri = namespaceUri.Replace("http://", "");
                                if (namespaceUri != "")
                                {
                                    string[] parts = namespaceUri.Split('/');
                                    if (parts.Length > 0)
                                    {
                                        namespaces[parts[0]] = namespaceAttribute.Value;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (packetStream != null)
                                ((IDisposable)packetStream).Dispose();
                        }
                    }
                }
            }
            finally
            {
                var disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // The writes left the position at the end, so the reader must start from byte 0. The
            // joined packets must form one well-formed document or Load throws and construction
            // fails.
            content.Seek(0, SeekOrigin.Begin);
            XmlTextReader contentReader = new XmlTextReader(content);
            contentReader.XmlResolver = null;
            xmlDocument.Load(contentReader);
        }
        else
        {
            throw new PdfException("Node must be stream or array");
        }
        // "xfa" is added twice in the same scope; XmlNamespaceManager keeps the later mapping, so
        // the packet URI or the xdp URI wins over the template URI.
        namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        namespaceManager.AddNamespace("xfa", "http://www.xfa.org/schema/xfa-template/2.8/");
        namespaceManager.AddNamespace("xdp", "http://ns.adobe.com/xdp/");
        if (namespaces.ContainsKey("xfa"))
        {
            namespaceManager.AddNamespace("xfa", (string)namespaces["xfa"]);
        }
        else
        {
            namespaceManager.AddNamespace("xfa", "http://ns.adobe.com/xdp/");
        }
        // The config, datasets and form prefixes are registered only when no "template" key was
        // found.
        if (namespaces.ContainsKey("template"))
        {
            namespaceManager.AddNamespace("template", (string)namespaces["template"]);
        }
        else
        {
            namespaceManager.AddNamespace("template", "http://www.xfa.org/schema/xfa-template/2.8/");
            namespaceManager.AddNamespace("config", "http://www.xfa.org/schema/xci/2.8/");
            namespaceManager.AddNamespace("datasets", "http://www.xfa.org/schema/xfa-data/1.0/");
            namespaceManager.AddNamespace("form", "http://www.xfa.org/schema/xfa-form/2.8/");
        }
        // The datasets packet's namespace is registered under the prefix "data".
        if (namespaces.ContainsKey("datasets"))
        {
            namespaceManager.AddNamespace("data", (string)namespaces["datasets"]);
        }
        else
        {
            namespaceManager.AddNamespace("data", "http://www.xfa.org/schema/xfa-data/1.0/");
        }
        // Edits made by outside code through Document() raise these events too, so they are
        // written back the same way.
        xmlDocument.NodeChanged += new System.Xml.XmlNodeChangedEventHandler(OnDocumentChanged);
        xmlDocument.NodeInserted += new System.Xml.XmlNodeChangedEventHandler(OnDocumentChanged);
        xmlDocument.NodeRemoved += new System.Xml.XmlNodeChangedEventHandler(OnDocumentChanged);
    }
    /// <summary>
    /// Reads the number between the first '[' and the first ']': "row[3]" gives 3. With no
    /// brackets, or with text such as "row[x]", it gives 0 because TryParse sets index to 0 on
    /// failure.
    /// </summary>
    private static int ParseIndex(string segment)
    {
        var index = 0;
        if (segment.IndexOf('[') == -1 || segment.IndexOf(']') == -1)
            return index;
        int start = segment.IndexOf('[') + 1;
        int.TryParse(segment.Substring(start, segment.IndexOf(']') - start), out index);
        return index;
    }
    /// <summary>
    /// Cuts at the first '[': "row[3]" gives "row". A name without '[' is returned unchanged.
    /// </summary>
    private static string StripIndex(string segment)
    {
        string name = null;
        if (segment.IndexOf('[') == -1)
            name = segment;
        else
            name = segment.Remove(segment.IndexOf('['));
        return name;
    }
    /// <summary>
    /// Counts children whose LocalName equals the stripped name and returns the one at the
    /// zero-based position, so "row[1]" is the second row child. Prefixes are ignored. The result
    /// is null when there are fewer matches.
    /// </summary>
    private static XmlNode FindChild(XmlNode parent, string segment)
    {
        int index = ParseIndex(segment);
        string name = StripIndex(segment);
        int matches = 0, i = 0;
        XmlNode result = null;
        for (i = 0; i < parent.ChildNodes.Count; i++)
        {
            if (parent.ChildNodes[i].LocalName == name)
            {
                if (matches++ == index)
                {
                    result = parent.ChildNodes[i];
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Starts at the first "form1" child of the xdp root and returns null if either is missing.
    /// With skipMissing false, any unmatched segment gives null. With skipMissing true, an
    /// unmatched middle segment is skipped and the search continues from the same node, so for
    /// "a.b.c" with no b, c is sought directly under a. An unmatched last segment still gives null.
    /// </summary>
    private XmlNode FindNode(string path, bool skipMissing)
    {
        if (DataRoot() == null)
            return null;
        if (DataRoot()["form1"] == null)
            return null;

        XmlNode current = DataRoot()["form1"];
        string[] segments = SplitPath(path);
        int i;
        for (i = 0; i < segments.Length; i++)
        {
            string segment = segments[i];
            XmlNode child = FindChild(current, segment);
            if (child == null)
            {
                if (!skipMissing)
                    return null;
                if (i == segments.Length - 1)
                    current = child;
                continue;
            }
            current = child;
        }
        return current;
    }
    /// <summary>
    /// Walks up the parents and prepends "/name" for each element whose qualified Name is subform,
    /// field or exclGroup, so prefixed elements such as "xfa:field" add nothing. It stops at the
    /// document or at an element whose local name is template. Unnamed nodes appear as "#subform"
    /// and the like, and '[' is escaped. The text builds up in the caller's builder, so field "f"
    /// in subform "s" gives "/s/f" only if the builder started empty.
    /// </summary>
    private string BuildPath(XmlNode node, StringBuilder path)
    {
        if (node.ParentNode == null)
            return path.ToString();
        if (node.LocalName == "template")
            return path.ToString();
        if (node.Name == "subform" || node.Name == "field" || node.Name == "exclGroup")
        {
            string name;
            if (node.Attributes["name"] != null)
                name = node.Attributes["name"].Value;
            else
                name = "#" + node.LocalName;
            name = name.Replace("[", "\\[");
            if (node.LocalName == "subform")
                path.Insert(0, string.Format("/{0}", name));
            else
                path.Insert(0, string.Format("/{0}", name));
        }
        BuildPath(node.ParentNode, path);
        return path.ToString();
    }
    /// <summary>
    /// Splits on '.' and turns "\." into a literal dot: "a\.b.c" gives ["a.b", "c"]. Empty parts
    /// between dots are kept, so "a..b" gives three parts and ".a" gives ["", "a"]. A trailing dot
    /// adds no empty last part, and other backslashes are kept.
    /// </summary>
    internal static string[] SplitPath(string path)
    {
        var parts = new ArrayList();
        string current = "";
        int i = 0;
        while (i < path.Length)
        {
            if (path[i] == '\\' && i + 1 < path.Length && path[i + 1] == '.')
            {
                current += ".";
                i += 2;
                continue;
            }
            if (path[i] != '.')
            {
                current = current + path[i];
            }
            else
            {
                parts.Add(current);
                current = "";
            }
            i++;
        }
        if (current != "")
            parts.Add(current);
        var result = new string[parts.Count];
        for (var j = 0; j < result.Length; j++)
        {
            result[j] = (string)parts[j];
        }
        return result;
    }
    /// <summary>
    /// Drops every backslash, so "x\y" becomes "xy".
    /// </summary>
    private string RemoveBackslashes(string text)
    {
        string result = "";
        string chars = text;
        for (int i = 0; i < chars.Length; i++)
        {
            char c = chars[i];
            if (c == '\\')
                continue;
            result += c;
        }
        return result;
    }
    /// <summary>
    /// NodeInserted is detached while elements are created, so the inserts do not each trigger a
    /// write-back; NodeChanged and NodeRemoved stay attached. The new elements reach the PDF only
    /// when a later change raises an event.
    /// </summary>
    private XmlNode CreateNode(string path)
    {
        xmlDocument.NodeInserted -= new System.Xml.XmlNodeChangedEventHandler(OnDocumentChanged);
        XmlElement rootElement = null;
        if (DataRoot() != null)
            rootElement = DataRoot()["form1"];
        XmlNode current = rootElement, child = null;
        // With no form1 element, an xfa:subform holding an xfa:field is added under the document
        // element, and the walk continues from that field. For an array source, akoh is called at
        // position akog() - 2, first with a PdfString and then with a new PdfStreamContent.
        if (current == null)
        {
            XmlElement subform = xmlDocument.CreateElement("xfa", "subform", "http://www.xfa.org/schema/xfa-template/2.8/");
            XmlElement field = xmlDocument.CreateElement("xfa", "field", "http://www.xfa.org/schema/xfa-template/2.8/");
            subform.AppendChild(field);
            xmlDocument.DocumentElement.AppendChild(subform);
            if (source is PdfArray)
            {
                (source as PdfArray).akoh((source as PdfArray).akog() - 2,
                    new PdfString("/xdp:xdp/xfa:datasets/xfa:data/xfa:"));
                (source as PdfArray).akoh((source as PdfArray).akog() - 2, new PdfStreamContent());
            }
            current = field;
        }
        bool matching = true;
        string[] segments = SplitPath(path);
        int i = 0;
        for (i = 0; i < segments.Length; i++)
        {
            string segment = segments[i];
            // Segments starting with '#', such as the names CollectFields gives unnamed nodes, are
            // passed over rather than created.
            if (segment.StartsWith("#"))
                continue;
            // Existing nodes are followed only until the first miss; after that, matching stays
            // false and every remaining segment is created fresh.
            if (matching)
                child = FindChild(current, segment);
            if (matching && child != null)
            {
                current = child;
                continue;
            }

            // Appends enough same-named elements for the requested index to exist. For "row[2]"
            // with one row present, missing = 2 - 1 = 1 and the loop runs for 1 and 0, appending
            // two elements so the third row is at index 2. current then moves to the last child.
            // The count comes from an XPath SelectNodes on the name, so the name must be a valid
            // XPath step.
            int missing = ParseIndex(segment);
            string name = StripIndex(segment);
            name = RemoveBackslashes(name);

            int existing = current.SelectNodes(name).Count;
            missing = missing - existing;
            while (missing-- >= 0)
            {
                XmlNode created = current.OwnerDocument.CreateElement(name);
                current.AppendChild(created);
            }
            current = current.LastChild;
            matching = false;
        }
        xmlDocument.NodeInserted += new System.Xml.XmlNodeChangedEventHandler(OnDocumentChanged);
        return current;
    }
    /// <summary>
    /// Returns the length up to and including the last byte of 32 or above, dropping trailing CR,
    /// LF, NUL and other control bytes. An empty array, or one made only of such bytes, gives 0.
    /// </summary>
    private int GetTrimmedLength(byte[] bytes)
    {
        int i;
        for (i = bytes.Length - 1; i >= 0; i--)
        {
            if (bytes[i] >= 32)
                break;
        }
        return i + 1;
    }
    internal bool UpdatesSuspended()
    {
        return updatesSuspended;
    }
    /// <summary>
    /// Walks from node to the root, moving from an attribute to its owner element, and compares
    /// each ancestor's Name, or the part after its prefix, with every packet name. The walk does
    /// not stop at a match, so the outermost match wins; "xfa:datasets" matches "datasets". node is
    /// replaced by that ancestor, or by null, and its index or -1 is returned.
    /// </summary>
    private int FindPacketIndex(ref XmlNode node, string[] names)
    {
        int i = 0;
        int found = -1;
        XmlNode foundNode = null;
        while (node != null)
        {
            for (i = 0; i < names.Length; i++)
            {
                if (node.Name == names[i])
                {
                    found = i;
                    foundNode = node;
                }
                else if (node.Name.IndexOf(':') != -1)
                {
                    if (node.Name.Remove(0, node.Name.IndexOf(':') + 1) == names[i])
                    {
                        found = i;
                        foundNode = node;
                    }
                }
            }
            if (node is XmlAttribute)
                node = ((XmlAttribute)node).OwnerElement;
            else
                node = node.ParentNode;
        }
        node = foundNode;
        return found;
    }
    /// <summary>
    /// Reads entries 2, 4, … up to but not including akog() - 2, each as a PdfString through lhv().
    /// Name k comes from entry 2 + 2k, and WritePacket pairs it with the stream at entry 3 + 2k.
    /// This works only for an array source.
    /// </summary>
    private string[] PacketNames()
    {
        if (packetNames == null)
        {
            packetNames = new string[((source as PdfArray).akog() - 4) / 2];
            int i;
            for (i = 2; i < (source as PdfArray).akog() - 2; i += 2)
            {
                packetNames[(i - 2) / 2] = ((source as PdfArray)[i] as PdfString).lhv();
            }
        }
        return packetNames;
    }
    /// <summary>
    /// Serialises the whole document and replaces the bytes of the source stream; used only when
    /// the source is a stream.
    /// </summary>
    private void SaveDocument()
    {
        var stream = new MemoryStream();
        xmlDocument.Save(stream);
        byte[] bytes = stream.ToArray();
        (CrossReferenceTable3.Dereference(source) as PdfStreamContent).SetContentBytes(bytes);
    }
    /// <summary>
    /// Packet k goes to entry (k + 1) * 2 + 1, so packet 0 goes to entry 3 and packet 2 to entry 7.
    /// Only the packet's own outer XML is written, as UTF-8, not the whole document.
    /// </summary>
    private void WritePacket(int index, XmlNode packet)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(packet.OuterXml);
        (CrossReferenceTable3.Dereference(((PdfArray)source)[(index + 1) * 2 + 1]) as PdfStreamContent).SetContentBytes(bytes);
    }
    /// <summary>
    /// Writes each queued packet once, using the node last recorded for it, then clears the queue
    /// and the flag.
    /// </summary>
    private void FlushPendingPackets()
    {
        if (pendingPackets.Keys.Count == 0)
            return;
        foreach (int index in pendingPackets.Keys)
        {
            XmlNode packet = (XmlNode)pendingPackets[index];
            WritePacket(index, packet);
        }
        ResetChanges();
    }

    private bool HasChanges()
    {
        return (documentChanged || pendingPackets.Keys.Count > 0);
    }
    private void ResetChanges()
    {
        documentChanged = false;
        pendingPackets.Clear();
    }
    /// <summary>
    /// A batch of edits placed between SuspendUpdates and ResumeUpdates writes each changed packet,
    /// or the whole document, once at the end instead of on every DOM event.
    /// </summary>
    internal void SuspendUpdates()
    {
        updatesSuspended = true;
    }
    internal void ResumeUpdates()
    {
        // The flag is cleared before committing, so events raised after resuming are written at
        // once again.
        updatesSuspended = false;
        CommitChanges();
    }
    /// <summary>
    /// Does nothing when no change was recorded. Otherwise it chooses packet writes or a
    /// whole-document write by source type, as OnDocumentChanged does.
    /// </summary>
    private void CommitChanges()
    {
        if (HasChanges() == false)
            return;
        if (source is PdfArray)
            FlushPendingPackets();
        else
            SaveDocument();
        ResetChanges();
    }
    /// <summary>
    /// For a stream source, each change rewrites the whole document, or only sets the flag while
    /// suspended. For an array source, the changed node is mapped to its packet and then written or
    /// queued. Changes outside every named packet are ignored.
    /// </summary>
    private void OnDocumentChanged(object sender, XmlNodeChangedEventArgs e)
    {
        if (!(source is PdfArray))
        {
            if (!UpdatesSuspended())
                SaveDocument();
            else
                documentChanged = true;
            return;
        }
        XmlNode changedNode = e.Node;
        int packetIndex = FindPacketIndex(ref changedNode, PacketNames());
        if (packetIndex != -1)
        {
            if (!UpdatesSuspended())
                WritePacket(packetIndex, changedNode);
            else
            {
                pendingPackets[packetIndex] = changedNode;
                documentChanged = true;
            }
        }
    }
    /// <summary>
    /// Returns the first xdp:xdp element anywhere in the document, or null; DataRoot runs the same
    /// query.
    /// </summary>
    public XmlNode PrimaryNode()
    {
        return xmlDocument.SelectSingleNode("//xdp:xdp", namespaceManager);
    }
    /// <summary>
    /// Tries the template element under the xfa prefix, then under xdp, then with no namespace
    /// anywhere, then as a direct child of the document. Returns the first found, or null.
    /// </summary>
    public XmlNode SecondaryNode()
    {
        XmlNode node = xmlDocument.SelectSingleNode("//xfa:template", namespaceManager);
        if (node == null)
            node = xmlDocument.SelectSingleNode("//xdp:template", namespaceManager);
        if (node == null)
            node = xmlDocument.SelectSingleNode("//template", namespaceManager);
        if (node == null)
            node = xmlDocument.SelectSingleNode("template", namespaceManager);
        return node;
    }
    /// <summary>
    /// Collects xdp:xdp elements, falling back to xfa:xdp and then to xfa:config when none are
    /// found. Each becomes a BuildPath string, and only the first occurrence of each path is kept,
    /// in order. The result is an empty array when nothing matched.
    /// </summary>
    public string[] StoredValues()
    {
        XmlNodeList nodes = xmlDocument.SelectNodes("//xdp:xdp", namespaceManager);
        if (nodes.Count == 0)
            nodes = xmlDocument.SelectNodes("//xfa:xdp", namespaceManager);
        if (nodes.Count == 0)
            nodes = xmlDocument.SelectNodes("//xfa:config", namespaceManager);

        var paths = new ArrayList();
        var seen = new Hashtable();
        var builder = new StringBuilder();

        if (nodes.Count <= 0)
            return (string[])paths.ToArray(typeof(string));

        IEnumerator enumerator = nodes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XmlNode node = (XmlNode)enumerator.Current;
                // The shared builder is cleared after every node in both branches, so one path
                // never carries over into the next.
                string path = BuildPath(node, builder);
                if (seen.Contains(path))
                    builder.Remove(0, builder.Length);
                else
                {
                    paths.Add(path);
                    seen.Add(path, true);
                    builder.Remove(0, builder.Length);
                }
            }

        }
        finally
        {
            var disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }

        }
        return (string[])paths.ToArray(typeof(string));
    }
    /// <summary>
    /// Compares the qualified Name, so "items" does not match "xfa:items". A null parent gives
    /// null.
    /// </summary>
    private XmlNode FindChildByName(XmlNode parent, string name)
    {
        XmlNode result = null;
        if (parent == null)
            return null;
        IEnumerator enumerator = parent.ChildNodes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XmlNode child = (XmlNode)enumerator.Current;
                if (child.Name == name)
                {
                    result = child;
                    break;
                }
            }
        }
        finally
        {
            var disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        return result;
    }
    /// <summary>
    /// Same matching as FindChildByName, but it returns every match; a null parent gives an empty
    /// list.
    /// </summary>
    private List<XmlNode> FindChildrenByName(XmlNode parent, string name)
    {
        var result = new List<XmlNode>();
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
                        result.Add(child);
                    }
                }
            }
            finally
            {
                var disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Takes the InnerText of every child node of the first items child, not only of elements. The
    /// list is empty when there is no items child.
    /// </summary>
    private List<string> GetItemValues(XmlNode fieldNode)
    {
        var values = new List<string>();
        XmlNode itemsNode = FindChildByName(fieldNode, "items");
        if (itemsNode != null)
        {
            IEnumerator enumerator = itemsNode.ChildNodes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode item = (XmlNode)enumerator.Current;
                    values.Add(item.InnerText);

                }
            }
            finally
            {
                var disposable = enumerator as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        return values;
    }
    /// <summary>
    /// Chooses the field class by the name of the first child of the field's ui element and adds
    /// exactly one field per call. A field without ui becomes a "textEdit" text field, and unknown
    /// names become a plain XfaField.
    /// </summary>
    private void AddField(string path, XmlNode fieldNode, List<XfaField> fields)
    {
        XmlNode ui = FindChildByName(fieldNode, "ui");
        if (ui == null)
        {
            fields.Add(new XfaTextField(form, path, "textEdit"));
            return;
        }
        string uiType = ui.FirstChild.Name;
        switch (uiType)
        {
            case "button":
                fields.Add(new XfaButtonField(form, path, uiType));
                break;
            case "textEdit":
                XfaTextField textField = new XfaTextField(form, path, uiType);
                fields.Add(textField);
                // The text of the field's value child, if present, is handed to the new text field
                // through atiu.
                XmlNode valueNode = FindChildByName(fieldNode, "value");
                if (valueNode != null)
                    textField.atiu(valueNode.InnerText);
                break;
            case "datetimeEdit":
                string pattern = "";
                // The picture is read from under the ui element, not the field; the pattern stays
                // empty when it is absent.
                XmlNode patternNode = FindChildByName(ui, "picture");
                if (patternNode != null)
                    pattern = patternNode.InnerText;
                fields.Add(new XfaDateTimeField(form, path, uiType, pattern));
                break;
            case "choiceList":
                // items holds the texts of the first items child only, while itemsXml joins the
                // outer XML of every items child and goes to the field through atji.
                List<string> items = GetItemValues(fieldNode);
                List<XmlNode> itemNodes = FindChildrenByName(fieldNode, "items");
                string itemsXml = "";
                foreach (XmlNode itemNode in itemNodes)
                {
                    itemsXml += itemNode.OuterXml;
                }
                bool editable = false;
                // The field is editable only when ui has open="userControl", compared ignoring
                // case under the current culture.
                XmlAttribute openAttribute = ui.Attributes["open"];
                if (openAttribute != null)
                    if (openAttribute.Value.Equals("userControl", System.StringComparison.CurrentCultureIgnoreCase))
                        editable = true;
                var choiceField = new XfaChoiceListField(form, path, uiType, items, editable);
                choiceField.atji(itemsXml);
                fields.Add(choiceField);
                break;
            case "checkButton":
                var states = GetItemValues(fieldNode);
                fields.Add(new XfaCheckButtonField(form, path, uiType, states));
                break;
            case "signature":
                fields.Add(new XfaSignatureField(form, path, uiType));
                break;
            case "numericEdit":
                // The number kind starts as float. Bracketed text in the value decides integer:
                // "[9999]" has no dot and gives integer, "[9.99]" stays float, and "[]" is too
                // short and stays float. The name of the first child of ui's hPosition element
                // then overrides this. Only "integer" and "double" pick those classes; any other
                // name gives float.
                string numberType = "float";
                XmlNode formatNode = FindChildByName(fieldNode, "value");
                if (formatNode != null)
                {
                    string picture = formatNode.InnerText;
                    int start = picture.IndexOf("[");
                    int end = picture.IndexOf("]");
                    if (start >= 0 && end >= 0 && end - start > 1)
                    {
                        string digits = picture.Substring(start + 1, end - start - 1);
                        if (digits.IndexOf(".") < 0)
                            numberType = "integer";
                    }
                }
                XmlNode typeNode = FindChildByName(ui, "hPosition");
                if (typeNode != null && typeNode.FirstChild != null)
                    numberType = typeNode.FirstChild.Name;
                if (numberType == "integer")
                {
                    fields.Add(new XfaIntField(form, path, uiType));
                }
                else if (numberType == "double")
                {
                    fields.Add(new XfaDoubleField(form, path, uiType));
                }
                else
                {
                    fields.Add(new XfaFloatField(form, path, uiType));
                }
                break;
            case "barcode":
                var barcodeField = new XfaBarcodeField(form, path, uiType);
                fields.Add(barcodeField);
                XmlNode barcodeUi = FindChildByName(fieldNode, "ui");
                if (barcodeUi == null)
                    break;
                XmlNode barcodeNode = FindChildByName(barcodeUi, "barcode");
                if (barcodeNode == null)
                    break;
                // int.Parse throws on a non-numeric length. startChar and endChar keep only the
                // first character and throw on an empty value.
                XmlAttribute lengthAttribute = barcodeNode.Attributes["length"];
                if (lengthAttribute != null)
                    barcodeField.Length = (int.Parse(barcodeNode.Attributes["length"].Value));
                XmlAttribute startCharAttribute = barcodeNode.Attributes["startChar"];
                if (startCharAttribute != null)
                    barcodeField.StartChar = (barcodeNode.Attributes["startChar"].Value[0]);
                XmlAttribute endCharAttribute = barcodeNode.Attributes["endChar"];
                if (endCharAttribute != null)
                    barcodeField.EndChar = (barcodeNode.Attributes["endChar"].Value[0]);
                break;
            case "imageEdit":
                fields.Add(new XfaImageField(form, path, uiType));
                break;
            default:
                fields.Add(new XfaField(form, path, uiType));
                break;
        }
    }
    /// <summary>
    /// Walks the template depth first. Unprefixed subform, field and exclGroup elements are named
    /// by their name attribute or by "#" plus the local name, with dots escaped as "\.". Each gets
    /// a per-name index within its scope, and paths are joined with '/'. Two unnamed fields in
    /// subform "s" give "s[0]/#field[0]" and "s[0]/#field[1]". A field ends the recursion, while
    /// subforms and exclGroups open a fresh counter scope. Any other node is passed through with
    /// its parent's path and counters, so wrapped elements still number alongside their siblings.
    /// </summary>
    private void CollectFields(string parentPath, XmlNode node, ArrayList names, List<XfaField> fields, Hashtable counters)
    {
        if (node.Name == "subform" || node.Name == "field" || node.Name == "exclGroup")
        {
            string name;
            if (node.Attributes["name"] != null)
                name = node.Attributes["name"].Value;
            else
                name = "#" + node.LocalName;
            name = name.Replace(".", "\\.");
            int index = 0;
            if (counters.ContainsKey(name))
                index = (int)counters[name];
            counters[name] = index + 1;
            name = name + "[" + index + "]";
            string path = name;
            if (parentPath != null && parentPath != "")
                path = parentPath + "/" + path;
            if (node.Name == "field")
            {
                names.Add(path);
                AddField(path, node, fields);
                return;
            }
            Hashtable childCounters = new Hashtable();
            IEnumerator children = node.GetEnumerator();
            try
            {
                while (children.MoveNext())
                {
                    XmlNode child = (XmlNode)children.Current;
                    CollectFields(path, child, names, fields, childCounters);
                }
            }
            finally
            {
                var disposable = children as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return;
        }

        IEnumerator enumerator = node.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XmlNode child = (XmlNode)enumerator.Current;
                CollectFields(parentPath, child, names, fields, counters);
            }
        }
        finally
        {
            var disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
    /// <summary>
    /// Each call runs the full template walk and keeps only the paths. Fields runs the same walk
    /// and keeps the objects, so the two lists line up position by position.
    /// </summary>
    public string[] FieldNames()
    {
        var names = new ArrayList();
        var fields = new List<XfaField>();
        XmlNode template = SecondaryNode();
        CollectFields(null, template, names, fields, new Hashtable());
        return (string[])names.ToArray(typeof(string));
    }
    public List<XfaField> Fields()
    {
        var names = new ArrayList();
        var fields = new List<XfaField>();
        CollectFields(null, SecondaryNode(), names, fields, new Hashtable());
        return fields;
    }
    public XmlNode DataRoot()
    {
        XmlNode node = xmlDocument.SelectSingleNode("//xdp:xdp", namespaceManager);
        return node;
    }
    public XmlDocument Document()
    {
        return xmlDocument;
    }
    /// <summary>
    /// True for null or the empty string.
    /// </summary>
    private bool IsEmpty(string text)
    {
        switch (text)
        {
            case "":
                return true;
        }
        return text == null;
    }
    /// <summary>
    /// The getter resolves leniently and returns InnerXml, so a node with child elements yields
    /// their markup; a path that is not found gives null. The setter resolves strictly and creates
    /// the path when it is missing.
    /// </summary>
    public string this[string path]
    {
        get
        {
            XmlNode node = FindNode(path, true);
            if (node == null)
                return null;
            return node.InnerXml;
        }
        set
        {
            XmlNode node = FindNode(path, false);
            if (node == null)
                node = this.CreateNode(path);

            // A childless node gets its text through InnerText. Otherwise the last XmlText child
            // receives the value. If there is none, one is appended only for a non-empty value, so
            // an empty value leaves a node holding only elements unchanged. These edits raise DOM
            // events, which write the change back through OnDocumentChanged.
            if (node.ChildNodes.Count == 0)
            {
                node.InnerText = value;
                return;
            }

            XmlText text = null;
            IEnumerator children = node.ChildNodes.GetEnumerator();
            try
            {
                while (children.MoveNext())
                {
                    XmlNode child = ((XmlNode)children.Current);
                    if (child is XmlText)
                        text = (XmlText)child;
                }
            }
            finally
            {
                var disposable = children as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            if (text == null && !this.IsEmpty(value))
            {
                text = node.OwnerDocument.CreateTextNode("");
                node.AppendChild(text);
            }
            if (text != null)
                text.Value = (value);
        }
    }
    /// <summary>
    /// Uses the same lenient lookup as the indexer getter but returns the node itself.
    /// </summary>
    internal XmlNode SelectNode(string path)
    {
        return FindNode(path, true);
    }
    /// <summary>
    /// Follows the same splitting rules as SplitPath, built with a StringBuilder.
    /// </summary>
    private string[] SplitEscapedPath(string path)
    {
        var parts = new ArrayList();
        var current = new StringBuilder();
        for (int i = 0; i < path.Length; i++)
        {
            if (path[i] == '\\' && i + 1 < path.Length && path[i + 1] == '.')
            {
                current.Append('.');
                i++;
                continue;
            }
            if (path[i] == '.')
            {
                parts.Add(current.ToString());
                current = new StringBuilder();
                continue;
            }
            current.Append(path[i]);
        }
        if (current.Length != 0)
            parts.Add(current.ToString());
        return (String[])parts.ToArray(typeof(String));
    }
    /// <summary>
    /// Does a strict lookup, then creates the path; no value is set here, so the created elements
    /// are not written back until a later change raises an event.
    /// </summary>
    internal XmlNode GetOrCreateNode(string path)
    {
        XmlNode node = FindNode(path, false);
        if (node == null)
            node = this.CreateNode(path);
        return node;
    }
}
