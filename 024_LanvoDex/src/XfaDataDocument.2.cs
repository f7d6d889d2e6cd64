/*
 * Loads an XFA form's XML from a PDF entry and writes edits back to it. The entry is either a
 * single stream or an array of alternating packet names and streams, and the XML is queried
 * through namespace-aware XPath. Data is read and written by escaped dotted paths:
 * SplitEscapedPath breaks a path into segments, FindChild resolves each name[index] step, and
 * CreateNode builds missing elements under the data node. Field discovery walks the template and
 * picks an XfaField subclass from each field's ui element. Change events on the XmlDocument save
 * the whole stream or just the affected packet at once, or record the change until ResumeUpdates
 * flushes it.
 */
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Widget;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

internal class XfaDataDocument
{
    /// <summary>
    /// Escape character that stops a dot in a path from acting as a segment separator.
    /// </summary>
    public const char ESCAPE = '\\';
    /// <summary>
    /// Dereferenced XFA entry: a ContentStream means the XML is saved as one document, and a
    /// PdfArray means it is saved packet by packet.
    /// </summary>
    private IEnabledCheck xfaEntry;
    private XFAForm form;
    private XmlDocument document;
    private XmlNamespaceManager namespaceManager;
    /// <summary>
    /// While true, change events only mark what changed, and saving waits until ResumeUpdates calls
    /// Flush.
    /// </summary>
    private bool updatesSuspended;
    /// <summary>
    /// Cached by PacketNames on first use. It holds the names read from the array entry, in the
    /// array's order.
    /// </summary>
    private string[] packetNames;
    /// <summary>
    /// Maps a packet index (int) to the packet's outermost XmlNode, filled while updates are
    /// suspended. A later change to the same packet overwrites the earlier entry.
    /// </summary>
    private Hashtable changedPackets = new Hashtable();
    /// <summary>
    /// Set for any change recorded while suspended, so HasChanges is true even in single-stream
    /// mode, where changedPackets stays empty.
    /// </summary>
    private bool documentChanged;
    /// <summary>
    /// Shared lazily built lookup from ui child element name to the case number that AddField
    /// switches on.
    /// </summary>
    private static Dictionary<string, int> fieldTypes;

    /// <summary>
    /// Reads the number between the first '[' and the first ']': "row[2]" gives 2. A name with no
    /// brackets gives 0, and so does unparsable text, because TryParse leaves result at 0 when it
    /// fails.
    /// </summary>
    private static int GetIndex(string name)
    {
        string str = name;
        int index = str.IndexOf('[');
        int result = 0;
        if ((index != -1) && (str.IndexOf(']') != -1))
        {
            int start = index + 1;
            int.TryParse(name.Substring(start, name.IndexOf(']') - start), out result);
        }
        return result;
    }

    /// <summary>
    /// Drops everything from the first '[' onward, so "row[2]" becomes "row" and a name without
    /// brackets is returned unchanged.
    /// </summary>
    private static string StripIndex(string name)
    {
        return ((name.IndexOf('[') != -1) ? name.Remove(name.IndexOf('[')) : name);
    }

    /// <summary>
    /// Counts the children whose local name matches and returns the zero-based occurrence given by
    /// the bracket index. For "item[1]" that is the second "item" child. The result is null when
    /// there are fewer matches, and a name without an index returns the first match.
    /// </summary>
    private static XmlNode FindChild(XmlNode parent, string name)
    {
        int num = GetIndex(name);
        string text = StripIndex(name);
        int num2 = 0;
        XmlNode node = null;
        for (int i = 0; i < parent.ChildNodes.Count; i++)
        {
            if (parent.ChildNodes[i].LocalName != text)
            {
                continue;
            }
            if (num2++ == num)
            {
                node = parent.ChildNodes[i];
            }
        }
        return node;
    }

    /// <summary>
    /// Walks the segments of path down from a fixed child of DataNode, and returns null if DataNode
    /// or that child is absent.
    /// </summary>
    private XmlNode FindNode(string path, bool skipMissing)
    {
        XmlNode node;
        if (this.DataNode == null)
        {
            return null;
        }
        if (this.DataNode[PdfNamedAction.b("\a\x0017ศ\x001e", 8)] != null)
        {
            node = this.DataNode[PdfNamedAction.b("\a\x0017ศ\x001e", 8)];
        }
        else
        {
            return null;
        }
        string[] parts = SplitEscapedPath(path);
        // In strict mode any missing segment returns null. With skipMissing, a missing segment
        // before the last is skipped and the search goes on from the same node: for "a.x.b" with
        // no "x", "b" is looked up under "a". A missing last segment sets node to null.
        for (int i = 0; i < parts.Length; i++)
        {
            XmlNode child = FindChild(node, parts[i]);
            if (child == null)
            {
                if (!skipMissing)
                {
                    return null;
                }
                if (i != (parts.Length - 1))
                {
                    continue;
                }
            }
            node = child;
        }
        return node;
    }

    /// <summary>
    /// Builds a dotted path by recursing from node up to the root and inserting a segment at the
    /// front of the builder for each node of the matching names. It stops at a node with one fixed
    /// local name or at a node with no parent. The caller owns the builder and must clear it
    /// between calls.
    /// </summary>
    private string BuildPath(XmlNode node, StringBuilder builder)
    {
        string str;
        if ((node.ParentNode != null) && (node.LocalName != PdfNamedAction.b("\a\x0017ప", 2)))
        {
            if ((node.Name == PdfNamedAction.b("\r\x001dς\x0005", 2)) || (node.Name == PdfNamedAction.b("\a\x0017ศ\x001e", 2)) || (node.Name == PdfNamedAction.b("", 2)))
            {
                // A naming attribute takes priority, and otherwise the segment is a fixed prefix
                // joined to the local name.
                if (node.Attributes[PdfNamedAction.b("\a\x0017ศ\x001e", 2)] != null)
                {
                    str = node.Attributes[PdfNamedAction.b("\a\x0017ศ\x001e", 2)].Value;
                }
                else
                {
                    str = PdfNamedAction.b("", 2) + node.LocalName;
                }
                // Escapes separators inside the segment with a backslash so that SplitEscapedPath
                // keeps the segment whole.
                str = str.Replace(PdfNamedAction.b("\a\x0017ศ\x001e", 2), '\\' + PdfNamedAction.b("\a\x0017ศ\x001e", 2));
                // One of two format patterns is chosen by the node's local name.
                if (node.LocalName != PdfNamedAction.b("\a\x0017ศ\x001e", 2))
                {
                    builder.Insert(0, string.Format(PdfNamedAction.b("ฃ\x0002", 2), str));
                }
                else
                {
                    builder.Insert(0, string.Format(PdfNamedAction.b("ฃ\x0001", 2), str));
                }
            }
            this.BuildPath(node.ParentNode, builder);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Splits on unescaped dots. A backslash followed by a dot does not split, and a fixed string
    /// is appended in place of the pair. Empty segments in the middle or at the start are kept
    /// ("a..b" gives "a", "", "b"), but a trailing empty one is dropped, so "a." gives only "a". A
    /// lone backslash not followed by a dot is copied as is.
    /// </summary>
    internal static string[] SplitEscapedPath(string path)
    {
        ArrayList list = new ArrayList();
        int i = 0;
        string current = "";
        while (i < path.Length)
        {
            if ((path[i] == '\\') && ((i + 1) < path.Length) && (path[i + 1] == '.'))
            {
                current += PdfNamedAction.b("", 2);
                i += 2;
                continue;
            }
            if (path[i] == '.')
            {
                list.Add(current);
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
            list.Add(current);
        }
        string[] result = new string[list.Count];
        for (int j = 0; j < list.Count; j++)
        {
            result[j] = (string) list[j];
        }
        return result;
    }

    /// <summary>
    /// Removes every backslash, not only those before dots, so that "a\.b" becomes "a.b" before it
    /// is used as an element name.
    /// </summary>
    private string RemoveEscapes(string name)
    {
        string str = "";
        for (int i = 0; i < name.Length; i++)
        {
            char ch = name[i];
            if (ch != '\\')
            {
                str = str + ch;
            }
        }
        return str;
    }

    /// <summary>
    /// Creates any missing elements along path, plus the data container itself if it is absent, and
    /// returns the deepest element.
    /// </summary>
    private XmlNode CreateNode(string path)
    {
        // NodeInserted is unhooked while the elements are built so that each insertion does not
        // start a save. It is hooked again before returning, and the caller's later value change
        // then triggers the save.
        this.document.NodeInserted -= new XmlNodeChangedEventHandler(this.OnNodeChanged);
        XmlNode current = (this.DataNode != null) ? this.DataNode[PdfNamedAction.b("", 17)] : null;
        if (current == null)
        {
            XmlNode container = this.document.CreateElement(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
            XmlNode data = this.document.CreateElement(PdfNamedAction.b("", 17), PdfNamedAction.b("", 17), PdfNamedAction.b("", 17));
            container.AppendChild(data);
            this.document.DocumentElement.AppendChild(container);
            // In array mode, a new packet is registered by inserting a name and an empty stream
            // before the last two items. The name goes in first, so the stream lands right after
            // it, matching the layout that PacketNames and SavePacket rely on.
            if (this.xfaEntry is PdfArray)
            {
                PdfArray array = this.xfaEntry as PdfArray;
                array.InsertAt(array.ItemCount - 2, new PdfString(PdfNamedAction.b("", 17)));
                array.InsertAt(array.ItemCount - 2, new ContentStream());
            }
            current = data;
        }
        bool searching = true;
        string[] parts = SplitEscapedPath(path);
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            // Segments that start with a fixed prefix are skipped and add no element.
            if (part.StartsWith(PdfNamedAction.b("", 17)))
            {
                continue;
            }
            // Existing children are reused only until the first missing segment. After that, every
            // later segment is created new without any lookup.
            if (searching)
            {
                XmlNode found = FindChild(current, part);
                if (found != null)
                {
                    current = found;
                    continue;
                }
            }
            // Appends enough elements for the bracket index to exist. For "row[2]" with one
            // existing "row", missing is 2 - 1 = 1, so the loop runs for 1 and 0 and appends two
            // elements, and the last one becomes row[2]. With no index and no existing match,
            // missing is 0 and one element is created.
            int missing = GetIndex(part);
            string name = StripIndex(part);
            name = this.RemoveEscapes(name);
            missing -= current.SelectNodes(name).Count;
            while (missing-- >= 0)
            {
                XmlNode element = current.OwnerDocument.CreateElement(name);
                current.AppendChild(element);
            }
            current = current.LastChild;
            searching = false;
        }
        this.document.NodeInserted += new XmlNodeChangedEventHandler(this.OnNodeChanged);
        return current;
    }

    /// <summary>
    /// Returns the length without trailing bytes below 32, such as CR, LF or NUL. For data ending
    /// in "&gt;\r\n", the length is two less. All-control data gives 0.
    /// </summary>
    private int GetTrimmedLength(byte[] data)
    {
        int length = data.Length;
        for (int i = data.Length - 1; (i >= 0) && (data[i] < 32); i--)
        {
            length--;
        }
        return length;
    }

    /// <summary>
    /// Loads the whole XML from xfa and sets up the namespace prefixes used by the XPath
    /// properties. It throws PdfException for an entry that is neither a stream nor an array.
    /// </summary>
    public XfaDataDocument(IEnabledCheck xfa, XFAForm form)
    {
        this.form = form;
        xfa = PdfCrossTable.Dereference(xfa);
        this.xfaEntry = xfa;
        this.document = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while loading.
        this.document.XmlResolver = null;
        Hashtable hashtable = new Hashtable();
        if (xfa is ContentStream)
        {
            ((ContentStream) xfa).Decompress();
            XmlTextReader reader = new XmlTextReader(((ContentStream) xfa).DataStream);
            reader.XmlResolver = null;
            this.document.Load(reader);
        }
        else
        {
            if (!(xfa is PdfArray))
            {
                throw new PdfException(PdfNamedAction.b("\x0013\x0019ෆ\x001a", 3));
            }
            // In array mode, the trimmed bytes of every stream item are joined into one buffer and
            // loaded as a single document. Non-stream items, such as the packet names, are
            // skipped.
            MemoryStream buffer = new MemoryStream();
            PdfArray array = xfa as PdfArray;
            foreach (IEnabledCheck item in array)
            {
                if (!(PdfCrossTable.Dereference(item) is ContentStream))
                {
                    continue;
                }
                IEnabledCheck primitive = PdfCrossTable.Dereference(item);
                ((ContentStream) primitive).Decompress();
                byte[] data = ((ContentStream) primitive).Data;
                int count = this.GetTrimmedLength(data);
                buffer.Write(((ContentStream) primitive).Data, 0, count);
                // Each packet is also parsed on its own to read one attribute and record it under
                // the first '/'-separated segment of its reduced value. A packet that is not a
                // well-formed document by itself throws on Load and is silently skipped here, but
                // its bytes are still in the joined buffer.
                using (MemoryStream stream = new MemoryStream(((ContentStream) primitive).Data, 0, count))
                {
                    try
                    {
                        XmlDocument packet = new XmlDocument();
                        packet.XmlResolver = null;
                        packet.Load(stream);
                        XmlAttribute attribute = packet.FirstChild.Attributes[PdfNamedAction.b("\a\x0017ศ\x001e", 3)];
                        if (attribute != null)
                        {
                            string str = attribute.Value;
                            str = str.Replace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), "");
                            if (str != "")
                            {
                                string[] strArray = str.Split(new char[] { '/' });
                                if (strArray.Length > 0)
                                {
                                    hashtable[strArray[0]] = attribute.Value;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // The buffer must be rewound before reading, because the writes above left its
            // position at the end.
            buffer.Seek(0L, SeekOrigin.Begin);
            XmlTextReader reader2 = new XmlTextReader(buffer);
            reader2.XmlResolver = null;
            this.document.Load(reader2);
        }
        this.namespaceManager = new XmlNamespaceManager(this.document.NameTable);
        this.namespaceManager.AddNamespace(PdfNamedAction.b("\x0002", 3), PdfNamedAction.b("\a\x0017ศ\r", 3));
        this.namespaceManager.AddNamespace(PdfNamedAction.b("\x0001", 3), PdfNamedAction.b("\r\x001dซ\x000b", 3));
        // Prefix bindings take the namespace values found in the packets when present and fall
        // back to fixed values otherwise.
        if (hashtable.ContainsKey(PdfNamedAction.b("\a\x0017ศ\r", 3)))
        {
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), (string) hashtable[PdfNamedAction.b("\a\x0017ศ\r", 3)]);
        }
        else
        {
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), PdfNamedAction.b("\r\x001dซ\r", 3));
        }
        if (hashtable.ContainsKey(PdfNamedAction.b("\a\x0017ศ\x001e", 3)))
        {
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), (string) hashtable[PdfNamedAction.b("\a\x0017ศ\x001e", 3)]);
        }
        else
        {
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), PdfNamedAction.b("\a\x0017ศ\x001e", 3));
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), PdfNamedAction.b("\r\x001dซ\x000b", 3));
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), PdfNamedAction.b("฀", 3));
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), PdfNamedAction.b("฀", 3));
        }
        if (hashtable.ContainsKey(PdfNamedAction.b("\a\x0017ศ\x001e", 3)))
        {
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), (string) hashtable[PdfNamedAction.b("\a\x0017ศ\x001e", 3)]);
        }
        else
        {
            this.namespaceManager.AddNamespace(PdfNamedAction.b("\a\x0017ศ\x001e", 3), PdfNamedAction.b("\a\x0017ศ\x001e", 3));
        }
        // Change handlers are attached only after loading, so parsing the document does not
        // trigger saves.
        this.document.NodeChanged += new XmlNodeChangedEventHandler(this.OnNodeChanged);
        this.document.NodeInserted += new XmlNodeChangedEventHandler(this.OnNodeChanged);
        this.document.NodeRemoved += new XmlNodeChangedEventHandler(this.OnNodeChanged);
    }

    internal bool UpdatesSuspended
    {
        get
        {
            return this.updatesSuspended;
        }
    }

    /// <summary>
    /// Walks upward from node, through OwnerElement for attributes and through ParentNode
    /// otherwise, and matches each name, or the part after its colon, against names. The outermost
    /// match wins, because later matches overwrite earlier ones. On return, node is that packet
    /// element (or null) and the result is its index (or -1).
    /// </summary>
    private int FindPacketIndex(ref XmlNode node, string[] names)
    {
        int index = -1;
        XmlNode packet = null;
        while (node != null)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if ((node.Name == names[i]) || ((node.Name.IndexOf(':') != -1) && (node.Name.Remove(0, node.Name.IndexOf(':') + 1) == names[i])))
                {
                    index = i;
                    packet = node;
                }
            }
            if (node is XmlAttribute)
            {
                node = ((XmlAttribute) node).OwnerElement;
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
    /// Valid only in array mode. The first two items and the last two items are not counted, and
    /// names are read from even positions. With 10 items, (10 - 4) / 2 = 3 names are taken from
    /// items 2, 4 and 6.
    /// </summary>
    private string[] PacketNames
    {
        get
        {
            if (this.packetNames == null)
            {
                PdfArray array = this.xfaEntry as PdfArray;
                this.packetNames = new string[(array.ItemCount - 4) / 2];
                for (int i = 2; i < (array.ItemCount - 2); i += 2)
                {
                    this.packetNames[(i - 2) / 2] = (array.GetItemAt(i) as PdfString).Value;
                }
            }
            return this.packetNames;
        }
    }

    /// <summary>
    /// Serialises the whole document and replaces the single stream's content with it.
    /// </summary>
    private void SaveDocument()
    {
        MemoryStream stream = new MemoryStream();
        this.document.Save(stream);
        byte[] buffer = stream.ToArray();
        ((ContentStream) PdfCrossTable.Dereference(this.xfaEntry)).Replace(buffer);
    }

    /// <summary>
    /// Packet index i maps to array item (i + 1) * 2 + 1, the stream after that packet's name:
    /// index 0 writes item 3, whose name is item 2. Only the packet's own OuterXml is written, as
    /// UTF-8.
    /// </summary>
    private void SavePacket(int index, XmlNode node)
    {
        ((ContentStream) PdfCrossTable.Dereference((this.xfaEntry as PdfArray).GetItemAt((index + 1) * 2 + 1))).Replace(Encoding.UTF8.GetBytes(node.OuterXml));
    }

    /// <summary>
    /// Writes every recorded packet once, in hashtable order, then clears the change record.
    /// </summary>
    private void SaveChangedPackets()
    {
        if (this.changedPackets.Keys.Count != 0)
        {
            IEnumerator enumerator = this.changedPackets.Keys.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    int key = (int) enumerator.Current;
                    XmlNode node = (XmlNode) this.changedPackets[key];
                    this.SavePacket(key, node);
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
            this.ResetChanges();
        }
    }

    private bool HasChanges
    {
        get
        {
            return (this.documentChanged || (this.changedPackets.Keys.Count > 0));
        }
    }

    private void ResetChanges()
    {
        this.documentChanged = false;
        this.changedPackets.Clear();
    }

    internal void SuspendUpdates()
    {
        this.updatesSuspended = true;
    }

    /// <summary>
    /// Clears the flag before flushing, so that saves during the flush are not deferred again.
    /// </summary>
    internal void ResumeUpdates()
    {
        this.updatesSuspended = false;
        this.Flush();
    }

    /// <summary>
    /// Does nothing when no change was recorded. Otherwise it picks whole-document or per-packet
    /// saving by the entry's type, and then clears the record.
    /// </summary>
    private void Flush()
    {
        if (!this.HasChanges)
        {
            return;
        }
        if (!(this.xfaEntry is PdfArray))
        {
            this.SaveDocument();
        }
        else
        {
            this.SaveChangedPackets();
        }
        this.ResetChanges();
    }

    /// <summary>
    /// Handles node changes, insertions and removals. In single-stream mode it saves the whole
    /// document or marks it changed. In array mode it finds the enclosing packet and saves only
    /// that packet, or records it while suspended. A change outside any named packet is ignored.
    /// </summary>
    private void OnNodeChanged(object sender, XmlNodeChangedEventArgs e)
    {
        XmlNode node;
        int index;
        if (!(this.xfaEntry is PdfArray))
        {
            if (!this.UpdatesSuspended)
            {
                this.SaveDocument();
            }
            else
            {
                this.documentChanged = true;
            }
        }
        else
        {
            node = e.Node;
            index = this.FindPacketIndex(ref node, this.PacketNames);
            if (index != -1)
            {
                if (!this.UpdatesSuspended)
                {
                    this.SavePacket(index, node);
                }
                else
                {
                    this.changedPackets[index] = node;
                    this.documentChanged = true;
                }
            }
        }
    }

    /// <summary>
    /// Root element selected by a fixed XPath query, or null if it does not match.
    /// </summary>
    public XmlNode RootNode
    {
        get
        {
            return this.document.SelectSingleNode(PdfNamedAction.b("ษ̡\x0003", 6), this.namespaceManager);
        }
    }

    /// <summary>
    /// Tries four XPath queries in turn and returns the first node found, or null if none matches.
    /// </summary>
    public XmlNode TemplateNode
    {
        get
        {
            XmlNode item = this.document.SelectSingleNode(PdfNamedAction.b("\x000b", 12), this.namespaceManager);
            if (item == null)
            {
                item = this.document.SelectSingleNode(PdfNamedAction.b("\v", 12), this.namespaceManager);
            }
            if (item == null)
            {
                item = this.document.SelectSingleNode(PdfNamedAction.b("\r", 12), this.namespaceManager);
            }
            if (item == null)
            {
                item = this.document.SelectSingleNode(PdfNamedAction.b("\x000f", 12), this.namespaceManager);
            }
            return item;
        }
    }

    /// <summary>
    /// Returns the BuildPath path of each node matched by the first query that finds any nodes.
    /// Duplicates are removed and first-seen order is kept. The result is an empty array when no
    /// query matches.
    /// </summary>
    public string[] CollectValues
    {
        get
        {
            XmlNodeList list = this.document.SelectNodes(PdfNamedAction.b("\x0011", 13), this.namespaceManager);
            if (list.Count == 0)
            {
                list = this.document.SelectNodes(PdfNamedAction.b("\x0011", 13), this.namespaceManager);
            }
            if (list.Count == 0)
            {
                list = this.document.SelectNodes(PdfNamedAction.b("\x001d", 13), this.namespaceManager);
            }
            ArrayList values = new ArrayList();
            Hashtable hashtable = new Hashtable();
            StringBuilder builder = new StringBuilder();
            if (list.Count > 0)
            {
                foreach (XmlNode node in list)
                {
                    string path = this.BuildPath(node, builder);
                    if (!hashtable.Contains(path))
                    {
                        values.Add(path);
                        hashtable.Add(path, true);
                    }
                    // The builder is shared across nodes, and BuildPath only prepends, so it must
                    // be emptied before the next node.
                    builder.Remove(0, builder.Length);
                }
            }
            return (string[]) values.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Matches the qualified Name, prefix included, and returns the first direct child with it. A
    /// null parent gives null.
    /// </summary>
    private XmlNode FindChildByName(XmlNode parent, string name)
    {
        if (parent != null)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.Name == name)
                {
                    return node;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same matching as FindChildByName but collects every direct child with the name, in document
    /// order. It returns an empty list for a null parent.
    /// </summary>
    private List<XmlNode> FindChildrenByName(XmlNode parent, string name)
    {
        List<XmlNode> list = new List<XmlNode>();
        if (parent != null)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.Name == name)
                {
                    list.Add(node);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Inner text of each child of the node's first matching items element, in order. It returns an
    /// empty list if there is no such element.
    /// </summary>
    private List<string> GetItems(XmlNode node)
    {
        List<string> list = new List<string>();
        XmlNode items = this.FindChildByName(node, PdfNamedAction.b("\x0001", 7));
        if (items != null)
        {
            foreach (XmlNode item in items.ChildNodes)
            {
                list.Add(item.InnerText);
            }
        }
        return list;
    }

    /// <summary>
    /// Nine ui element names map to cases 0 to 8. The map is built once on first access and shared
    /// by all instances.
    /// </summary>
    private static Dictionary<string, int> FieldTypes
    {
        get
        {
            if (fieldTypes == null)
            {
                Dictionary<string, int> types = new Dictionary<string, int>(9);
                types.Add(PdfNamedAction.b("", 15), 0);
                types.Add(PdfNamedAction.b("", 15), 1);
                types.Add(PdfNamedAction.b("", 15), 2);
                types.Add(PdfNamedAction.b("", 15), 3);
                types.Add(PdfNamedAction.b("", 15), 4);
                types.Add(PdfNamedAction.b("", 15), 5);
                types.Add(PdfNamedAction.b("", 15), 6);
                types.Add(PdfNamedAction.b("", 15), 7);
                types.Add(PdfNamedAction.b("", 15), 8);
                fieldTypes = types;
            }
            return fieldTypes;
        }
    }

    /// <summary>
    /// Appends one field object for the template node at path, choosing the subclass by the first
    /// child element of its ui element.
    /// </summary>
    private void AddField(string path, XmlNode node, List<XfaField> fields)
    {
        XmlNode ui = this.FindChildByName(node, PdfNamedAction.b("\x001b", 15));
        // A node without a ui element is treated as a text field with a fixed type name.
        if (ui == null)
        {
            fields.Add(new XfaTextField(this.form, path, PdfNamedAction.b("\r", 15)));
            return;
        }
        string typeName = ui.FirstChild.Name;
        int type;
        // A ui child name that is not in FieldTypes produces a plain XfaField carrying that name.
        if ((typeName == null) || !FieldTypes.TryGetValue(typeName, out type))
        {
            fields.Add(new XfaField(this.form, path, typeName));
            return;
        }
        switch (type)
        {
            case 0:
                fields.Add(new XfaButtonField(this.form, path, typeName));
                return;

            case 1:
            {
                XfaTextField textField = new XfaTextField(this.form, path, typeName);
                fields.Add(textField);
                XmlNode valueNode = this.FindChildByName(node, PdfNamedAction.b("", 15));
                if (valueNode != null)
                {
                    textField.SetDefaultValue(valueNode.InnerText);
                }
                return;
            }
            case 2:
            {
                string format = "";
                XmlNode formatNode = this.FindChildByName(ui, PdfNamedAction.b("", 15));
                if (formatNode != null)
                {
                    format = formatNode.InnerText;
                }
                fields.Add(new XfaDateTimeField(this.form, path, typeName, format));
                return;
            }
            case 3:
            {
                List<string> list = this.GetItems(node);
                // The raw XML of all matching item children is joined and passed on together with
                // the plain item texts.
                List<XmlNode> itemNodes = this.FindChildrenByName(node, PdfNamedAction.b("\x0002", 15));
                string itemsXml = "";
                foreach (XmlNode itemNode in itemNodes)
                {
                    itemsXml += itemNode.OuterXml;
                }
                bool flag = false;
                XmlAttribute attribute = ui.Attributes[PdfNamedAction.b("\x0012", 15)];
                // The flag is set only when a ui attribute equals a fixed value, compared without
                // regard to case.
                if ((attribute != null) && attribute.Value.Equals(PdfNamedAction.b("\x0018", 15), StringComparison.CurrentCultureIgnoreCase))
                {
                    flag = true;
                }
                XfaChoiceListField field = new XfaChoiceListField(this.form, path, typeName, list, flag);
                field.SetItemsXml(itemsXml);
                fields.Add(field);
                return;
            }
            case 4:
            {
                List<string> items = this.GetItems(node);
                fields.Add(new XfaCheckButtonField(this.form, path, typeName, items));
                return;
            }
            case 5:
                fields.Add(new XfaSignatureField(this.form, path, typeName));
                return;

            // The number subtype starts from a default and can change when a picture clause, read
            // from between two markers, lacks a certain character. The first child of a ui
            // element, if present, then overrides both. The subtype picks the int, double or float
            // field, with float as the fallback.
            case 6:
            {
                string numberType = PdfNamedAction.b("", 15);
                string picture = "";
                XmlNode pictureNode = this.FindChildByName(node, PdfNamedAction.b("", 15));
                if (pictureNode != null)
                {
                    picture = pictureNode.InnerText;
                    int start = picture.IndexOf(PdfNamedAction.b("", 15));
                    int end = picture.IndexOf(PdfNamedAction.b("", 15));
                    // A pattern is taken only when both markers are found and at least one
                    // character lies between them.
                    if ((start >= 0) && (end >= 0) && ((end - start) > 1))
                    {
                        string pattern = picture.Substring(start + 1, end - start - 1);
                        if (pattern.IndexOf(PdfNamedAction.b("", 15)) < 0)
                        {
                            numberType = PdfNamedAction.b("", 15);
                        }
                    }
                }
                XmlNode editNode = this.FindChildByName(ui, PdfNamedAction.b("", 15));
                if ((editNode != null) && (editNode.FirstChild != null))
                {
                    numberType = editNode.FirstChild.Name;
                }
                if (numberType == PdfNamedAction.b("", 15))
                {
                    fields.Add(new XfaIntField(this.form, path, typeName));
                }
                else if (numberType == PdfNamedAction.b("", 15))
                {
                    fields.Add(new XfaDoubleField(this.form, path, typeName));
                }
                else
                {
                    fields.Add(new XfaFloatField(this.form, path, typeName));
                }
                return;
            }
            case 7:
            {
                XfaBarcodeField barcode = new XfaBarcodeField(this.form, path, typeName);
                fields.Add(barcode);
                XmlNode barcodeUi = this.FindChildByName(node, PdfNamedAction.b("!", 15));
                if (barcodeUi == null)
                {
                    return;
                }
                XmlNode barcodeNode = this.FindChildByName(barcodeUi, PdfNamedAction.b("", 15));
                if (barcodeNode == null)
                {
                    return;
                }
                // Each optional attribute fills one barcode setting. The length attribute must
                // hold an integer, because int.Parse throws otherwise. For the start and end
                // characters, only the first character of the value is kept.
                if (barcodeNode.Attributes[PdfNamedAction.b("I", 15)] != null)
                {
                    barcode.Length = int.Parse(barcodeNode.Attributes[PdfNamedAction.b("I", 15)].Value);
                }
                if (barcodeNode.Attributes[PdfNamedAction.b("", 15)] != null)
                {
                    barcode.StartChar = barcodeNode.Attributes[PdfNamedAction.b("", 15)].Value[0];
                }
                if (barcodeNode.Attributes[PdfNamedAction.b("", 15)] != null)
                {
                    barcode.EndChar = barcodeNode.Attributes[PdfNamedAction.b("", 15)].Value[0];
                }
                return;
            }
            case 8:
                fields.Add(new XfaImageField(this.form, path, typeName));
                return;

            default:
                fields.Add(new XfaField(this.form, path, typeName));
                return;
        }
    }

    /// <summary>
    /// Walks the template depth-first. Nodes that are not one of three names are passed through, so
    /// their children join the current parent path and counter scope. A matching node gets a
    /// segment made of its escaped name and the number of earlier siblings in the same scope with
    /// that name. A field node ends the walk for that branch and is recorded, while the other two
    /// kinds start a new scope for their children.
    /// </summary>
    private void CollectFields(string parentPath, XmlNode node, ArrayList paths, List<XfaField> fields, Hashtable counters)
    {
        if ((node.Name != PdfNamedAction.b("", 19)) && (node.Name != PdfNamedAction.b("", 19)) && (node.Name != PdfNamedAction.b("", 19)))
        {
            foreach (XmlNode child in node)
            {
                this.CollectFields(parentPath, child, paths, fields, counters);
            }
            return;
        }
        string name;
        if (node.Attributes[PdfNamedAction.b("", 19)] != null)
        {
            name = node.Attributes[PdfNamedAction.b("", 19)].Value;
        }
        else
        {
            name = PdfNamedAction.b("", 19) + node.LocalName;
        }
        name = name.Replace(PdfNamedAction.b("", 19), '\\' + PdfNamedAction.b("", 19));
        // counters holds per-name occurrence counts for the current scope. The first "a" gets 0
        // and the second gets 1, so repeated names stay distinct.
        int index = 0;
        if (counters.ContainsKey(name))
        {
            index = (int) counters[name];
        }
        counters[name] = index + 1;
        name = string.Concat(new object[] { name, PdfNamedAction.b("", 19), index, PdfNamedAction.b("", 19) });
        string path = name;
        // A null or empty parentPath makes the segment a top-level path. Otherwise it is appended
        // to the parent path after a fixed separator.
        if ((parentPath != null) && (parentPath != ""))
        {
            path = string.Concat(parentPath, PdfNamedAction.b("", 19), path);
        }
        if (node.Name == PdfNamedAction.b("", 19))
        {
            paths.Add(path);
            this.AddField(path, node, fields);
            return;
        }
        Hashtable childCounters = new Hashtable();
        foreach (XmlNode child in node)
        {
            this.CollectFields(path, child, paths, fields, childCounters);
        }
    }

    /// <summary>
    /// Rebuilds the field list from the template on every access and returns only the paths, in
    /// template order.
    /// </summary>
    public string[] FieldPaths
    {
        get
        {
            ArrayList paths = new ArrayList();
            List<XfaField> fields = new List<XfaField>();
            this.CollectFields(null, this.TemplateNode, paths, fields, new Hashtable());
            return (string[]) paths.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Rebuilds the field objects on every access, so each call returns new instances.
    /// </summary>
    public List<XfaField> Fields
    {
        get
        {
            ArrayList paths = new ArrayList();
            List<XfaField> fields = new List<XfaField>();
            this.CollectFields(null, this.TemplateNode, paths, fields, new Hashtable());
            return fields;
        }
    }

    public XmlNode DataNode
    {
        get
        {
            return this.document.SelectSingleNode(PdfNamedAction.b("", 0), this.namespaceManager);
        }
    }

    public XmlDocument Document
    {
        get
        {
            return this.document;
        }
    }

    private bool IsNullOrEmpty(string value)
    {
        return string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// The getter tolerates missing intermediate segments and returns the node's InnerXml, markup
    /// included, or null. The setter resolves the path strictly, creates missing nodes, and then
    /// sets the text. A change event from that write saves the data or records it.
    /// </summary>
    public string this[string path]
    {
        get
        {
            XmlNode node = this.FindNode(path, true);
            if (node != null)
            {
                return node.InnerXml;
            }
            return null;
        }
        set
        {
            XmlNode node = this.FindNode(path, false);
            if (node == null)
            {
                node = this.CreateNode(path);
            }
            // An empty element gets the value as its only text.
            if (node.ChildNodes.Count == 0)
            {
                node.InnerText = value;
                return;
            }
            XmlText text = null;
            // With existing children, only the last text child is updated, so child elements
            // remain.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child is XmlText)
                {
                    text = child as XmlText;
                }
            }
            // No text child is added for a null or empty value, so an element with only child
            // elements is left unchanged in that case.
            if ((text == null) && !this.IsNullOrEmpty(value))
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

    /// <summary>
    /// Lenient lookup, as in the indexer getter: missing intermediate segments are skipped, and
    /// null is returned when the last one is absent.
    /// </summary>
    internal XmlNode GetNode(string path)
    {
        return this.FindNode(path, true);
    }

    /// <summary>
    /// Strict lookup that creates the whole missing path. Creation alone does not trigger a save,
    /// because NodeInserted is unhooked during CreateNode.
    /// </summary>
    internal XmlNode GetOrCreateNode(string path)
    {
        XmlNode node = this.FindNode(path, false);
        if (node == null)
        {
            node = this.CreateNode(path);
        }
        return node;
    }
}
