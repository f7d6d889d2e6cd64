/*
 * Keeps an XML DOM built from a PDF form object and writes edits to that DOM back into the
 * object's streams. The constructor loads the DOM either from one stream or by joining every
 * stream in an array of name/stream pairs, then hooks the document's change events to
 * OnNodeChanged. Dot-separated paths with optional [n] indexes and backslash-escaped dots are
 * split by SplitPath and resolved by FindNode, and CreateNode builds any missing elements; the
 * indexer and GetOrCreateNode use both. Template elements are walked by CollectFields to produce
 * indexed field paths and typed field objects. Between BeginUpdate and EndUpdate, edits are only
 * recorded and are written once when EndUpdate runs.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Widget;
using LanvoDex.Actions;
using LanvoDex.Exceptions;

/// <summary>
/// Each edit to the loaded DOM raises an event that either writes the affected XML back to the PDF
/// object right away or records it until the current update batch ends.
/// </summary>
internal class XfaDataBinder
{
    /// <summary>
    /// True between BeginUpdate and EndUpdate; while set, OnNodeChanged only records changes
    /// instead of writing them.
    /// </summary>
    internal bool IsUpdating { get { return updating; } }

    public const char EscapeChar = '\\';

    /// <summary>
    /// Either a single stream holding the whole XML text or an array of alternating name strings
    /// and packet streams; every save method casts it to one of these shapes.
    /// </summary>
    private IEnabledState formObject; // PDF form object stored in document.
    private LanvoDex.Widget.XFAForm xfaForm; // The XFA form that uses this dom.
    private XmlDocument xmlDocument; // XML dom.
    /// <summary>
    /// Built in the constructor; every XPath query made by DataNode, TemplateNode, NodePaths and
    /// ConfigNode goes through it.
    /// </summary>
    private XmlNamespaceManager namespaceManager;
    private bool updating;
    /// <summary>
    /// Cached on first use of PacketNames and never rebuilt afterwards.
    /// </summary>
    private string[] packetNames;
    /// <summary>
    /// Maps a packet index to the topmost packet element that changed during an update batch; a
    /// repeated change to the same packet replaces its entry.
    /// </summary>
    private Hashtable changedPackets; // Used for updating form dictionary objects.
    private bool changed; // Used for updating form dictionary objects.
    private static Dictionary<string, int> uiTypes;

    /// <summary>
    /// Reads the number between the first '[' and the first ']', so "field[2]" gives 2; a name with
    /// no brackets or with a non-numeric index gives 0.
    /// </summary>
    private static int GetIndex(string name)
    {
        int num = 0;
        if (name.IndexOf('[') != -1 && name.IndexOf(']') != -1)
        {
            int index = name.IndexOf('[') + 1;
            int.TryParse(name.Substring(index, name.IndexOf(']') - index), out num);
        }
        return num;
    }

    /// <summary>
    /// Cuts the name at the first '[', so "field[2]" becomes "field"; a name without brackets is
    /// returned unchanged.
    /// </summary>
    private static string StripIndex(string name)
    {
        if (name.IndexOf('[') != -1)
            return name.Remove(name.IndexOf('['));
        return name;
    }

    /// <summary>
    /// Returns the child whose local name matches the segment at the given occurrence, or null. For
    /// "item[1]" with children a, item, b, item, the counter reaches zero on the second "item", and
    /// that node is returned.
    /// </summary>
    private static XmlNode FindChild(XmlNode parent, string name)
    {
        int i, index;
        string str;
        i = GetIndex(name);
        str = StripIndex(name);
        index = 0;
        XmlNode xml;
        for (xml = null; index < parent.ChildNodes.Count; index++)
        {
            // The decrement only runs when the name matches, because && short-circuits, so only
            // same-named siblings are counted.
            if (parent.ChildNodes[index].LocalName == str && i-- == 0)
            {
                xml = parent.ChildNodes[index];
                break;
            }
        }
        return xml;
    }

    /// <summary>
    /// Walks the path segments down from a child of ConfigNode and returns null when ConfigNode or
    /// that child is absent.
    /// </summary>
    private XmlNode FindNode(string path, bool skipMissing)
    {
        if (ConfigNode == null)
            return null;
        if (ConfigNode[PdfNamedAction.b("", 8)] == null)
            return null;

        XmlNode xml = ConfigNode[PdfNamedAction.b("", 8)];
        string[] strArray = SplitPath(path);
        XmlNode child;
        for (int i = 0; i < strArray.Length; i++)
        {
            child = FindChild(xml, strArray[i]);
            if (child == null)
            {
                // In strict mode, any missing segment ends the lookup with null.
                if (!skipMissing)
                    return null;
                // In lenient mode, a missing middle segment is skipped and the walk stays on the
                // current node, so the next segment is searched one level higher than written; a
                // missing last segment still gives null.
                if (i != strArray.Length - 1)
                    continue;
            }
            xml = child;
        }
        return xml;
    }

    /// <summary>
    /// Builds the path by recursing up to the root and inserting each qualifying ancestor's segment
    /// at the front, so the result reads from root to leaf; the caller must pass an empty builder.
    /// </summary>
    private string BuildPath(XmlNode node, StringBuilder path)
    {
        string str;
        // Recursion stops at the root (no parent) or at the first ancestor with the stop local
        // name, so segments above that node are left out.
        if (node.ParentNode == null || node.LocalName == PdfNamedAction.b("", 1))
            return path.ToString();

        if (node.Name == PdfNamedAction.b("", 1) || node.Name == PdfNamedAction.b("", 1) || node.Name == PdfNamedAction.b("", 1))
        {
            // The segment comes from the node's naming attribute when it has one; otherwise a
            // fixed prefix is joined to the node's local name.
            if (node.Attributes[PdfNamedAction.b("", 1)] != null)
            {
                str = node.Attributes[PdfNamedAction.b("", 1)].Value;
            }
            else
            {
                str = PdfNamedAction.b("", 1) + node.LocalName;
            }
            // Backslash-escapes each occurrence of the separator inside the segment so that
            // SplitPath will not split on it later.
            str = str.Replace(PdfNamedAction.b("", 1), '\\' + PdfNamedAction.b("", 1));
            if (node.LocalName != PdfNamedAction.b("", 1))
                path.Insert(0, String.Format(PdfNamedAction.b("", 1), str));
            else
                path.Insert(0, String.Format(PdfNamedAction.b("", 1), str));
        }
        BuildPath(node.ParentNode, path);
        return path.ToString();
    }

    /// <summary>
    /// Splits on '.', except that a backslash directly before a dot adds a replacement string to
    /// the current segment instead of splitting. "a.b[1].c" gives a, b[1], c; "a..b" gives a, an
    /// empty segment, b; a trailing dot adds no empty segment.
    /// </summary>
    internal static string[] SplitPath(string path)
    {
        ArrayList arrayList = new ArrayList();
        int i = 0;
        string str = "";
        for (i = 0; i < path.Length; i++)
        {
            if (path[i] == '\\' && i + 1 < path.Length && path[i + 1] == '.')
            {
                str = str + PdfNamedAction.b("", 7);
                i++;
                continue;
            }
            if (path[i] == '.')
            {
                arrayList.Add(str);
                str = "";
            }
            else
            {
                str = str + path[i];
            }
        }
        // Adds the last segment unless it is empty, so an empty path gives an empty array.
        if (str != "")
            arrayList.Add(str);
        string[] strArray = new string[arrayList.Count];
        for (int j = 0; j < arrayList.Count; j++)
        {
            strArray[j] = (string)arrayList[j];
        }
        return strArray;
    }

    /// <summary>
    /// Drops every backslash character, including doubled ones, and keeps all other characters in
    /// order.
    /// </summary>
    private string RemoveEscapes(string name)
    {
        string str = "";
        string source = name;
        int i = 0;
        while (i < source.Length)
        {
            char chr = source[i];
            if (chr == '\\')
            {
                i++;
            }
            else
            {
                str = str + chr;
                i++;
            }
        }
        return str;
    }

    /// <summary>
    /// Builds any missing elements along the path under a child of ConfigNode and returns the
    /// deepest one. The insert handler is detached for the whole build, so the several appends do
    /// not each trigger a save.
    /// </summary>
    private XmlNode CreateNode(string path)
    {
        xmlDocument.NodeInserted -= new XmlNodeChangedEventHandler(OnNodeChanged);
        XmlNode xml = ConfigNode != null ? ConfigNode[PdfNamedAction.b("", 4)] : null;
        XmlNode found = null;
        // When that child is missing, a pair of nested elements is created under the document root
        // to hold the data.
        if (xml == null)
        {
            XmlNode dataSets = xmlDocument.CreateElement(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
            XmlNode data = xmlDocument.CreateElement(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4), PdfNamedAction.b("", 4));
            dataSets.AppendChild(data);
            xmlDocument.DocumentElement.AppendChild(dataSets);
            // For a packet array, a new name and an empty stream are inserted before the last two
            // items, so the final pair stays at the end of the array.
            if (formObject is PdfArray2)
            {
                PdfArray2 array = formObject as PdfArray2;
                array.Insert(array.ItemCount - 2, new PdfString(PdfNamedAction.b("", 4)));
                array.Insert(array.ItemCount - 2, new PdfStream());
            }
            xml = data;
        }
        string[] strArray = SplitPath(path);
        bool flag = true;
        for (int i = 0; i < strArray.Length; i++)
        {
            string str = strArray[i];
            // Segments that start with this prefix are skipped and do not add a level.
            if (str.StartsWith(PdfNamedAction.b("", 4)))
                continue;
            // Existing children are searched only while every earlier segment was found; after one
            // element has been created, its children cannot already exist, so the search is
            // skipped.
            if (flag)
            {
                found = FindChild(xml, str);
                if (found != null)
                {
                    xml = found;
                    continue;
                }
            }
            int num = GetIndex(str);
            string name = StripIndex(str);
            name = RemoveEscapes(name);
            // Counts the current same-named children so that only the missing occurrences are
            // appended.
            int count = xml.SelectNodes(name).Count;
            num -= count;
            // Appends (index - existing + 1) elements. For "item[2]" with one "item" already
            // present: 2 - 1 = 1, so the loop runs for 1 and 0, appends two elements, and leaves
            // three, the last of which is index 2.
            while (num-- >= 0)
            {
                XmlElement element = xml.OwnerDocument.CreateElement(name);
                xml.AppendChild(element);
            }
            // The newest appended element is the requested occurrence and becomes the parent for
            // the next segment.
            xml = xml.LastChild;
            flag = false;
        }
        // Reattaching the handler here means later inserts are reported again.
        xmlDocument.NodeInserted += new XmlNodeChangedEventHandler(OnNodeChanged);
        return xml;
    }

    /// <summary>
    /// Returns the length with all trailing bytes below 32 (control characters such as CR and LF)
    /// removed. For a buffer ending "&gt;\r\n" with length 50 the result is 48; a buffer made only
    /// of such bytes gives 0.
    /// </summary>
    private int GetContentLength(byte[] bytes)
    {
        int num, i;
        for (num = bytes.Length, i = bytes.Length - 1; i >= 0 && bytes[i] < 32; num--)
        {
            i--;
        }
        return num;
    }

    public XfaDataBinder(IEnabledState pdfObject, LanvoDex.Widget.XFAForm form)
    {
        changedPackets = new Hashtable();
        this.xfaForm = form;
        // Indirect references are resolved first so that the type checks below see the real stream
        // or array.
        pdfObject = PdfFileWriter.ResolveObject(pdfObject);
        this.formObject = pdfObject;
        this.xmlDocument = new XmlDocument();
        Hashtable hashtable = new Hashtable();
        if (pdfObject is PdfStream)
        {
            PdfStream stream = pdfObject as PdfStream;
            stream.WriteReferencedObjects();
            XmlTextReader xmlTextReader = new XmlTextReader(stream.Buffer);
            // A null resolver stops external resources from being fetched while the XML is read.
            xmlTextReader.XmlResolver = null;
            xmlDocument.Load(xmlTextReader);
        }
        else if (pdfObject is PdfArray2)
        {
            // The trimmed packet texts are joined in array order into one buffer, and that buffer
            // must parse as a single well-formed document.
            MemoryStream memoryStream = new MemoryStream();
            PdfArray2 array = (pdfObject as PdfArray2);
            IEnumerator enumerator = array.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    IEnabledState o = (IEnabledState)enumerator.Current;
                    // Items that do not resolve to streams, such as the name strings, are skipped.
                    if (!(PdfFileWriter.ResolveObject(o) is PdfStream))
                        continue;

                    IEnabledState p = PdfFileWriter.ResolveObject(o);
                    ((PdfStream)p).WriteReferencedObjects();
                    byte[] bytes = ((PdfStream)p).Bytes;
                    int xmlContentBytesLength = GetContentLength(bytes);
                    memoryStream.Write(((PdfStream)p).Bytes, 0, xmlContentBytesLength);

                    // Each packet is also parsed on its own only to read one attribute from its
                    // first node; this uses a separate view over the same trimmed bytes.
                    MemoryStream packetStream = new MemoryStream(((PdfStream)p).Bytes, 0, xmlContentBytesLength);
                    try
                    {
                        try
                        {
                            XmlDocument packetDocument = new XmlDocument();
                            packetDocument.XmlResolver = null;
                            packetDocument.Load(packetStream);
                            XmlAttribute xmlAttribute = packetDocument.FirstChild.Attributes[PdfNamedAction.b("", 9)];
                            if (xmlAttribute != null)
                            {
                                string str = xmlAttribute.Value;
                                // After a fixed substring is removed, the part before the first
                                // '/' becomes the key, and the full original attribute value is
                                // stored as the namespace URI for that key.
                                str = str.Replace(PdfNamedAction.b("", 9), "");
                                if (str != "")
                                {
                                    string[] values = str.Split('/');
                                    if (values.Length > 0)
                                    {
                                        hashtable[values[0]] = xmlAttribute.Value;
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    finally
                    {
                        packetStream.Dispose();
                    }
                }
            }
            finally
            {
                IDisposable enumeratorToDispose = enumerator as IDisposable;
                if (enumeratorToDispose != null)
                    enumeratorToDispose.Dispose();
            }

            // Rewinds the buffer, because the writes above left its position at the end.
            memoryStream.Seek(0, SeekOrigin.Begin);
            XmlTextReader packetsReader = new XmlTextReader(memoryStream);
            packetsReader.XmlResolver = null;
            xmlDocument.Load(packetsReader);
        }
        else
            throw new PdfException(PdfNamedAction.b("", 9));

        // Registers the prefixes used by the XPath queries. URIs found in the packets replace the
        // built-in defaults for the keys checked below.
        namespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
        namespaceManager.AddNamespace(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        namespaceManager.AddNamespace(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));

        if (hashtable.ContainsKey(PdfNamedAction.b("", 9)))
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), (string)hashtable[PdfNamedAction.b("", 9)]);
        else
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));

        if (hashtable.ContainsKey(PdfNamedAction.b("", 9)))
        {
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), (string)hashtable[PdfNamedAction.b("", 9)]);
        }
        else
        {
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }

        if (!hashtable.ContainsKey(PdfNamedAction.b("", 9)))
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        else
            namespaceManager.AddNamespace(PdfNamedAction.b("", 9), (string)hashtable[PdfNamedAction.b("", 9)]);

        // From here on, every change, insert and removal in the DOM is passed to OnNodeChanged.
        xmlDocument.NodeChanged += new XmlNodeChangedEventHandler(OnNodeChanged);
        xmlDocument.NodeInserted += new XmlNodeChangedEventHandler(OnNodeChanged);
        xmlDocument.NodeRemoved += new XmlNodeChangedEventHandler(OnNodeChanged);
    }

    /// <summary>
    /// Walks from the node up to the root and returns the position in names of the outermost
    /// ancestor whose name matches, with or without a namespace prefix. The node is replaced by
    /// that ancestor, or by null with a result of -1 when nothing matches.
    /// </summary>
    private int FindPacketIndex(ref XmlNode node, string[] names)
    {
        int length = -1;
        XmlNode xml = null;

        while (node != null)
        {
            int i = 0;
            while (i < names.Length)
            {
                if (node.Name == names[i])
                {
                    // Ancestors are visited from the bottom up, so a later match higher in the
                    // tree overwrites an earlier one.
                    length = i;
                    xml = node;
                }
                else if (node.Name.IndexOf(':') != -1)
                {
                    if (node.Name.Remove(0, node.Name.IndexOf(':') + 1) == names[i])
                    {
                        length = i;
                        xml = node;
                    }
                }

                i++;
            }

            // Attributes are reached through their owning element, because an attribute has no
            // ParentNode.
            if (node is XmlAttribute)
                node = (node as XmlAttribute).OwnerElement;
            else
                node = node.ParentNode;
        }

        node = xml;
        return length;
    }

    private string[] PacketNames
    {
        get
        {
            // Skips the first and last name/stream pairs: with 10 items, (10 - 4) / 2 = 3 names
            // are read from items 2, 4 and 6. This getter only works when formObject is an array.
            if (packetNames == null)
            {
                packetNames = new string[(((PdfArray2)formObject).ItemCount - 4) / 2];

                for (int i = 2; i < ((PdfArray2)formObject).ItemCount - 2; i += 2)
                {
                    packetNames[(i - 2) / 2] = ((PdfString)((PdfArray2)formObject).GetItem(i)).GetText();
                }
            }

            return packetNames;
        }
    }

    private void SaveDocument() // Save the form data to the document stream.
    {
        // Serializes the whole DOM and replaces the bytes of the single form stream.
        MemoryStream memoryStream = new MemoryStream();
        xmlDocument.Save(memoryStream);
        byte[] bytes = memoryStream.ToArray();

        ((PdfStream)PdfFileWriter.ResolveObject(formObject)).Bytes = bytes;
    }

    /// <summary>
    /// Packet index i maps to array item (i + 1) * 2 + 1, the stream after the i-th name read by
    /// PacketNames; for example, index 0 maps to item 3. The element's outer XML is written as
    /// UTF-8.
    /// </summary>
    private void SavePacket(int index, XmlNode node) // Save an individual packet to its stream.
    {
        ((PdfStream)PdfFileWriter.ResolveObject(((PdfArray2)formObject).GetItem((index + 1) * 2 + 1))).Bytes = Encoding.UTF8.GetBytes(node.OuterXml);
    }

    private void SavePackets() // Save the changed packets to the document streams.
    {
        // Writes each recorded packet once, then clears the record.
        if (changedPackets.Keys.Count != 0)
        {
            IEnumerator enumerator = changedPackets.Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    int key = (int)enumerator.Current;
                    XmlNode value = (XmlNode)changedPackets[key];
                    SavePacket(key, value);
                }
            }
            finally
            {
                IDisposable idisposable = enumerator as IDisposable;
                if (idisposable != null)
                {
                    idisposable.Dispose();
                }
            }
            ClearChanges();
        }
    }

    private bool HasChanges { get { return changed || changedPackets.Keys.Count > 0; } }

    private void ClearChanges()
    {
        changed = false;
        changedPackets.Clear();
    }

    /// <summary>
    /// There is no nesting count, so the first EndUpdate ends the batch even if BeginUpdate was
    /// called more than once.
    /// </summary>
    internal void BeginUpdate() { updating = true; }

    /// <summary>
    /// Clears the flag before saving, so a change raised during Save is written directly instead of
    /// being recorded.
    /// </summary>
    internal void EndUpdate()
    {
        updating = false;
        Save();
    }

    /// <summary>
    /// Does nothing when no change has been recorded. An array form writes only the packets that
    /// changed; a single stream is rewritten in full.
    /// </summary>
    private void Save() // Save the form data to the document stream.
    {
        if (!this.HasChanges)
            return;
        if (formObject is PdfArray2)
        {
            SavePackets();
        }
        else
        {
            SaveDocument();
        }
        ClearChanges();
    }

    private void OnNodeChanged(object sender, XmlNodeChangedEventArgs e) // Update changed form field in document stream.
    {
        // For a packet array, only the packet that contains the changed node is written. Changes
        // outside every named packet are ignored.
        if (formObject is PdfArray2)
        {
            // Get changed node.
            XmlNode xml = e.Node;

            int i = FindPacketIndex(ref xml, this.PacketNames);
            if (i == -1)
                return;

            if (IsUpdating)
            {
                changedPackets[i] = xml;
                changed = true;
                return;
            }
            SavePacket(i, xml);
            return;
        }

        // A single-stream form has no packets, so it only sets a flag and rewrites the whole
        // document.
        if (IsUpdating)
        {
            changed = true;
            return;
        }
        this.SaveDocument();
    }

    public XmlNode DataNode
    {
        get { return xmlDocument.SelectSingleNode(PdfNamedAction.b("", 15), namespaceManager); }
    }

    public XmlNode TemplateNode
    {
        get
        {
            XmlNode xml;

            // Tries four queries in turn and returns the first node found, or null if none match.
            xml = xmlDocument.SelectSingleNode(PdfNamedAction.b("", 13), namespaceManager);
            if (xml == null)
            {
                xml = xmlDocument.SelectSingleNode(PdfNamedAction.b("", 13), namespaceManager);
                if (xml == null)
                {
                    xml = xmlDocument.SelectSingleNode(PdfNamedAction.b("", 13), namespaceManager);
                    if (xml == null)
                    {
                        xml = xmlDocument.SelectSingleNode(PdfNamedAction.b("", 13), namespaceManager);
                    }
                }
            }

            return xml;
        }
    }

    /// <summary>
    /// Collects the path of every node returned by the first of three queries that finds anything,
    /// and drops duplicate paths while keeping the first-seen order.
    /// </summary>
    public string[] NodePaths
    {
        get
        {
            ArrayList arrayList;
            Hashtable hashtable;
            StringBuilder stringBuilder;
            string str;

            XmlNodeList xmlNodeLists = xmlDocument.SelectNodes(PdfNamedAction.b("", 19), namespaceManager);
            if (xmlNodeLists.Count == 0)
            {
                xmlNodeLists = xmlDocument.SelectNodes(PdfNamedAction.b("", 19), namespaceManager);
                if (xmlNodeLists.Count == 0)
                {
                    xmlNodeLists = xmlDocument.SelectNodes(PdfNamedAction.b("", 19), namespaceManager);
                }
            }

            arrayList = new ArrayList();
            hashtable = new Hashtable();
            stringBuilder = new StringBuilder();

            if (xmlNodeLists.Count > 0)
            {
                IEnumerator enu = xmlNodeLists.GetEnumerator();
                try
                {
                    while (enu.MoveNext())
                    {
                        XmlNode item = (XmlNode)enu.Current;
                        str = BuildPath(item, stringBuilder);
                        if (!hashtable.Contains(str))
                        {
                            arrayList.Add(str);
                            hashtable.Add(str, true);
                        }
                        // Clears the shared builder so that the next path starts empty.
                        stringBuilder.Remove(0, stringBuilder.Length);
                    }
                }
                finally
                {
                    IDisposable d = enu as IDisposable;
                    if (d != null)
                        d.Dispose();
                }
            }

            return (string[])arrayList.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Compares the qualified Name, prefix included, unlike FindChild, which uses LocalName. A null
    /// parent or no match gives null.
    /// </summary>
    private XmlNode FindChildByName(XmlNode parent, string name)
    {
        XmlNode xml = null;

        if (parent != null)
        {
            IEnumerator enu = parent.ChildNodes.GetEnumerator();
            try
            {
                while (enu.MoveNext())
                {
                    XmlNode child = (XmlNode)enu.Current;
                    if (child.Name != name)
                        continue;
                    xml = child;
                    break;
                }
            }
            finally
            {
                IDisposable d = enu as IDisposable;
                if (d != null)
                    d.Dispose();
            }
        }

        return xml;
    }

    private List<XmlNode> FindChildrenByName(XmlNode parent, string name)
    {
        List<XmlNode> list = new List<XmlNode>();

        if (parent != null)
        {
            IEnumerator enu = parent.ChildNodes.GetEnumerator();
            try
            {
                while (enu.MoveNext())
                {
                    XmlNode item = (XmlNode)enu.Current;
                    if (item.Name != name)
                        continue;
                    list.Add(item);
                }
            }
            finally
            {
                IDisposable d = enu as IDisposable;
                if (d != null)
                    d.Dispose();
            }
        }

        return list;
    }

    /// <summary>
    /// Returns the inner text of every child of the node's first matching child, in document order,
    /// or an empty list when that child is absent.
    /// </summary>
    private List<string> GetItemTexts(XmlNode node)
    {
        List<string> list = new List<string>();
        XmlNode xml = FindChildByName(node, PdfNamedAction.b("", 19));
        if (xml != null)
        {
            IEnumerator enu = xml.ChildNodes.GetEnumerator();
            try
            {
                while (enu.MoveNext())
                {
                    XmlNode item = (XmlNode)enu.Current;
                    list.Add(item.InnerText);
                }
            }
            finally
            {
                IDisposable d = enu as IDisposable;
                if (d != null)
                    d.Dispose();
            }
        }
        return list;
    }

    /// <summary>
    /// Built on first use, and maps nine fixed names to the case numbers used in AddField. Add
    /// throws if two names are the same.
    /// </summary>
    private static Dictionary<string, int> UiTypes
    {
        get
        {
            if (uiTypes == null)
            {
                Dictionary<string, int> types = new Dictionary<string, int>(9);
                types.Add(PdfNamedAction.b("", 7), 0);
                types.Add(PdfNamedAction.b("", 7), 1);
                types.Add(PdfNamedAction.b("", 7), 2);
                types.Add(PdfNamedAction.b("", 7), 3);
                types.Add(PdfNamedAction.b("", 7), 4);
                types.Add(PdfNamedAction.b("", 7), 5);
                types.Add(PdfNamedAction.b("", 7), 6);
                types.Add(PdfNamedAction.b("", 7), 7);
                types.Add(PdfNamedAction.b("", 7), 8);
                uiTypes = types;
            }
            return uiTypes;
        }
    }

    /// <summary>
    /// Chooses the field class from the name of the first child of the node's ui child; the ui
    /// child must have at least one child. A node with no ui child becomes a text field, and an
    /// unknown name becomes a plain XfaField.
    /// </summary>
    private void AddField(string name, XmlNode node, List<LanvoDex.Widget.XfaField> fields)
    {
        XmlNode ui = FindChildByName(node, PdfNamedAction.b("", 7));
        if (ui == null)
        {
            fields.Add(new XfaTextField(xfaForm, name, PdfNamedAction.b("", 7)));
            return;
        }

        string type = ui.FirstChild.Name;
        int typeIndex;
        if (!UiTypes.TryGetValue(type, out typeIndex))
        {
            fields.Add(new XfaField(xfaForm, name, type));
            return;
        }

        switch (typeIndex)
        {
            case 0:
                fields.Add(new XfaButtonField(xfaForm, name, type));
                return;
            case 1:
                {
                    XfaTextField textField = new XfaTextField(xfaForm, name, type);
                    fields.Add(textField);
                    // A default value in the template, when present, is copied into the text
                    // field.
                    XmlNode valueNode = FindChildByName(node, PdfNamedAction.b("", 7));
                    if (valueNode != null)
                    {
                        textField.SetTemplateValue(valueNode.InnerText);
                    }
                    return;
                }
            case 2:
                {
                    string format = "";
                    XmlNode formatNode = FindChildByName(ui, PdfNamedAction.b("", 7));
                    if (formatNode != null)
                    {
                        format = formatNode.InnerText;
                    }
                    fields.Add(new XfaDateTimeField(xfaForm, name, type, format));
                    return;
                }
            case 3:
                {
                    List<string> itemsList = GetItemTexts(node);
                    // The outer XML of every matching event child is joined and passed to the list
                    // field.
                    List<XmlNode> eventNodes = FindChildrenByName(node, PdfNamedAction.b("", 7));
                    string eventXml = "";
                    foreach (XmlNode eventNode in eventNodes)
                    {
                        eventXml += eventNode.OuterXml;
                    }
                    bool flag = false;
                    XmlAttribute attribute = ui.Attributes[PdfNamedAction.b("", 7)];
                    // The list flag is set only when this attribute matches the fixed value,
                    // ignoring case.
                    if (attribute != null && attribute.Value.Equals(PdfNamedAction.b("", 7), StringComparison.CurrentCultureIgnoreCase))
                    {
                        flag = true;
                    }
                    XfaChoiceListField choiceListField = new XfaChoiceListField(xfaForm, name, type, itemsList, flag);
                    choiceListField.SetEvents(eventXml);
                    fields.Add(choiceListField);
                    return;
                }
            case 4:
                {
                    List<string> items = GetItemTexts(node);
                    XfaCheckButtonField button = new XfaCheckButtonField(xfaForm, name, type, items);
                    fields.Add(button);
                    return;
                }
            case 5:
                fields.Add(new XfaSignatureField(xfaForm, name, type));
                return;
            case 6:
                {
                    string valueType = PdfNamedAction.b("", 7);
                    string picture = "";
                    // Starts from a default value type and switches it when the picture text has
                    // both markers with at least one character between them and that inner text
                    // lacks a given substring.
                    XmlNode pictureNode = FindChildByName(node, PdfNamedAction.b("", 7));
                    if (pictureNode != null)
                    {
                        picture = pictureNode.InnerText;
                        int startIndex = picture.IndexOf(PdfNamedAction.b("", 7));
                        int endIndex = picture.IndexOf(PdfNamedAction.b("", 7));
                        if (startIndex >= 0 && endIndex >= 0 && endIndex - startIndex > 1)
                        {
                            string inner = picture.Substring(startIndex + 1, endIndex - startIndex - 1);
                            if (inner.IndexOf(PdfNamedAction.b("", 7)) < 0)
                            {
                                valueType = PdfNamedAction.b("", 7);
                            }
                        }
                    }
                    // An explicit value-type child under ui takes priority over the type guessed
                    // from the picture text.
                    XmlNode valueTypeNode = FindChildByName(ui, PdfNamedAction.b("", 7));
                    if (valueTypeNode != null && valueTypeNode.FirstChild != null)
                    {
                        valueType = valueTypeNode.FirstChild.Name;
                    }
                    if (valueType == PdfNamedAction.b("", 7))
                        fields.Add(new XfaIntField(xfaForm, name, type));
                    else if (valueType == PdfNamedAction.b("", 7))
                        fields.Add(new XfaDoubleField(xfaForm, name, type));
                    else
                        fields.Add(new XfaFloatField(xfaForm, name, type));
                    return;
                }
            case 7:
                {
                    XfaBarcodeField barcodeField = new XfaBarcodeField(xfaForm, name, type);
                    fields.Add(barcodeField);
                    XmlNode barcodeNode = FindChildByName(node, PdfNamedAction.b("", 7));
                    if (barcodeNode == null)
                        return;
                    XmlNode settingsNode = FindChildByName(barcodeNode, PdfNamedAction.b("", 7));
                    if (settingsNode == null)
                        return;
                    if (settingsNode.Attributes[PdfNamedAction.b("", 7)] != null)
                    {
                        // int.Parse throws when this attribute is not an integer.
                        barcodeField.Length = int.Parse(settingsNode.Attributes[PdfNamedAction.b("", 7)].Value);
                    }
                    if (settingsNode.Attributes[PdfNamedAction.b("", 7)] != null)
                    {
                        // Only the first character of each attribute value is kept.
                        barcodeField.StartChar = (settingsNode.Attributes[PdfNamedAction.b("", 7)].Value)[0];
                    }
                    if (settingsNode.Attributes[PdfNamedAction.b("", 7)] != null)
                    {
                        barcodeField.EndChar = (settingsNode.Attributes[PdfNamedAction.b("", 7)].Value)[0];
                    }
                    return;
                }
            case 8:
                fields.Add(new XfaImageField(xfaForm, name, type));
                return;
            default:
                fields.Add(new XfaField(xfaForm, name, type));
                return;
        }
    }

    /// <summary>
    /// Container and leaf nodes get a segment of the form name, opening mark, occurrence number,
    /// closing mark, counted per parent scope. Two sibling fields both named "a" therefore get
    /// occurrence numbers 0 and 1. Other nodes add no segment and pass their parent's path and
    /// counter table through.
    /// </summary>
    private void CollectFields(string parentPath, XmlNode node, ArrayList paths, List<LanvoDex.Widget.XfaField> fields, Hashtable counts) // Depth first enumeration of all named (unique) paths in the xml dom.
    {
        if (node.Name == PdfNamedAction.b("", 7) || node.Name == PdfNamedAction.b("", 7) || node.Name == PdfNamedAction.b("", 7))
        {
            string str;
            if (node.Attributes[PdfNamedAction.b("", 7)] != null)
            {
                str = node.Attributes[PdfNamedAction.b("", 7)].Value;
            }
            else
            {
                str = PdfNamedAction.b("", 7) + node.LocalName;
            }
            str = str.Replace(PdfNamedAction.b("", 7), '\\' + PdfNamedAction.b("", 7));
            int num = 0;
            if (counts.ContainsKey(str))
            {
                num = (int)counts[str];
            }
            // Reads the occurrence count so far as this node's index, then increments the count
            // for the next sibling with the same name.
            counts[str] = num + 1;
            str = str + PdfNamedAction.b("", 7) + num + PdfNamedAction.b("", 7);
            string path = str;
            if (parentPath != null && parentPath != "")
            {
                path = parentPath + PdfNamedAction.b("", 7) + path;
            }

            // A leaf records its path and field and stops, so its children are not searched.
            if (node.Name == PdfNamedAction.b("", 7))
            {
                paths.Add(path);
                AddField(path, node, fields);
                return;
            }

            // Each container starts a fresh counter table, so numbering restarts inside it.
            Hashtable childCounts = new Hashtable();
            IEnumerator enumerator = node.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    XmlNode item = (XmlNode)enumerator.Current;
                    CollectFields(path, item, paths, fields, childCounts);
                }
            }
            finally
            {
                IDisposable d = enumerator as IDisposable;
                if (d != null)
                    d.Dispose();
            }
            return;
        }

        IEnumerator enumerator1 = node.GetEnumerator();
        try
        {
            while (enumerator1.MoveNext())
            {
                XmlNode child = (XmlNode)enumerator1.Current;
                // The same counter table is passed through transparent nodes, so fields under them
                // are numbered together with their parent's other children.
                CollectFields(parentPath, child, paths, fields, counts);
            }
        }
        finally
        {
            IDisposable d = enumerator1 as IDisposable;
            if (d != null)
                d.Dispose();
        }
    }

    // Gets the list of full paths of the fields within the template.
    public string[] FieldNames
    {
        get
        {
            // Runs the full template walk on every access; TemplateNode must not be null.
            ArrayList path = new ArrayList();
            List<LanvoDex.Widget.XfaField> list = new List<LanvoDex.Widget.XfaField>();
            CollectFields(null, TemplateNode, path, list, new Hashtable());
            return (string[])path.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Each access creates new field objects in the same order as FieldNames.
    /// </summary>
    public List<LanvoDex.Widget.XfaField> Fields
    {
        get
        {
            ArrayList path = new ArrayList();
            List<LanvoDex.Widget.XfaField> list = new List<LanvoDex.Widget.XfaField>();
            CollectFields(null, TemplateNode, path, list, new Hashtable());
            return list;
        }
    }

    public XmlNode ConfigNode
    {
        get { return xmlDocument.SelectSingleNode(PdfNamedAction.b("", 16), namespaceManager); }
    }

    public XmlDocument Document
    {
        get
        {
            XmlDocument document = xmlDocument;
            return document;
        }
    }

    private bool IsEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    public string this[string path]
    {
        get
        {
            // The lenient lookup can skip missing middle segments; a missing last segment gives
            // null.
            XmlNode xml = FindNode(path, true);
            if (xml == null)
            {
                return null;
            }
            return xml.InnerXml;
        }
        set
        {
            XmlText text = null;
            // The strict lookup fails on any missing segment, and the path is then built in full
            // by CreateNode.
            XmlNode xml = this.FindNode(path, false);

            if (xml == null)
            {
                xml = this.CreateNode(path);
            }
            // An element with no children takes the value as its text directly.
            if (xml.ChildNodes.Count == 0)
            {
                xml.InnerText = value;
                return;
            }

            IEnumerator enu = xml.ChildNodes.GetEnumerator();
            try
            {
                // The loop does not stop on the first text child, so the last text child among the
                // children is updated.
                while (enu.MoveNext())
                {
                    XmlNode child = (XmlNode)enu.Current;
                    if (child is XmlText)
                    {
                        text = child as XmlText;
                    }
                }
            }
            finally
            {
                IDisposable d = enu as IDisposable;
                if (d != null)
                    d.Dispose();
            }

            // An element with only non-text children gets a new text node appended, unless the
            // value is null or empty; in that case nothing is changed.
            if (text == null && !IsEmpty(value))
            {
                text = xml.OwnerDocument.CreateTextNode("");
                xml.AppendChild(text);
            }
            if (text != null)
            {
                text.Value = value;
            }
        }
    }

    /// <summary>
    /// Uses the lenient lookup and returns null when the last segment is missing.
    /// </summary>
    internal XmlNode GetNode(string path) // Resolves field name to node.
    {
        return FindNode(path, true);
    }

    /// <summary>
    /// Tries the strict lookup first and builds the missing elements only when it fails, so an
    /// existing node is never duplicated.
    /// </summary>
    internal XmlNode GetOrCreateNode(string path) // Resolves field name to node.
    {
        XmlNode node = this.FindNode(path, false);
        if (node != null)
            return node;
        return this.CreateNode(path);
    }
}
