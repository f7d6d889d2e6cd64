/*
 * Binds an XFA form's XML to its PDF object, which is either one content stream or an array of
 * name/stream pairs whose stream bytes are joined and loaded into a single XmlDocument. Field
 * values are read and written through dotted paths with escaped dots and optional [n] indices,
 * resolved below the datasets/data node, and missing data nodes can be created. DOM change events
 * write each edit back: the whole document to a single stream, or the outer XML of the affected
 * packet to its slot in the array. SuspendUpdates queues these writes until ResumeUpdates flushes
 * them. The template's subform and field tree is walked to list indexed field paths and to build
 * typed field objects from each field's ui element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex.Exceptions;
using LanvoDex.Widget;

// this class supports suspending, modifying data and writing back to interactive forms via the XFA specification.
internal class XfaDataBinder
{
    /// <summary>
    /// Escapes a dot that belongs to a name, so 'a\.b' is read as the single path part 'a.b'.
    /// </summary>
    public const char EscapeChar = '\\';
    /// <summary>
    /// The resolved PDF object: either one content stream or an array of name/stream pairs.
    /// </summary>
    private IStatusHolder _stream;
    private XFAForm xfaForm;
    private XmlDocument _doc;
    private XmlNamespaceManager nsmgr = null;
    /// <summary>
    /// Set by SuspendUpdates; while true, change events are queued instead of written.
    /// </summary>
    private bool _suspend = false;
    /// <summary>
    /// Filled once by PacketNames and then reused.
    /// </summary>
    private string[] _packetNames;
    /// <summary>
    /// A later change in the same packet replaces the entry, so each packet is written at most once
    /// per sync.
    /// </summary>
    private Hashtable _xfaData; // maintains set of nodes needing update. Packet index plus node.
    /// <summary>
    /// Set when a change arrives during suspension; for single-stream forms it is the only record
    /// that a full save is due.
    /// </summary>
    private bool _needs_sync = false;

    // Instantiate an XML DOM from an input stream
    public XfaDataBinder(IStatusHolder stream, XFAForm form)
    {
        _xfaData = new Hashtable();
        xfaForm = form;
        // Indirect references are resolved first so the type checks below see the actual stream or
        // array.
        stream = PdfCrossTable.Dereference(stream);
        _stream = stream;
        _doc = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while loading; the same is
        // set on every reader and per-packet document below.
        _doc.XmlResolver = null;
        Hashtable _namespaceTable = new Hashtable();

        // A single content stream holds the whole XFA XML and is parsed as it is.
        if (stream is ContentStream)
        {
            (stream as ContentStream).ResolveReferences();
            XmlTextReader reader = new XmlTextReader((stream as ContentStream).DataStream);
            reader.XmlResolver = null;
            _doc.Load(reader);
        }
        else if (stream is PdfArray)
        {
            // For an array, every content-stream entry is appended in array order into one buffer
            // that is parsed as a single document; entries that are not streams, such as the
            // packet names, are skipped.
            MemoryStream memory = new MemoryStream();
            PdfArray array = stream as PdfArray;

            foreach (IStatusHolder record in array)
            {
                if (PdfCrossTable.Dereference(record) is ContentStream)
                {
                    IStatusHolder _record = PdfCrossTable.Dereference(record);
                    (_record as ContentStream).ResolveReferences();

                    byte[] data = (_record as ContentStream).DataBytes;

                    // Trailing bytes below 0x20, such as newlines or NULs, are dropped from each
                    // packet before it is concatenated and before it is parsed alone.
                    int uncompressed_size = SizeOf(data);
                    memory.Write((_record as ContentStream).DataBytes, 0, uncompressed_size);
                    // Each packet is also parsed on its own, only to learn the default namespace
                    // of its root, which selects the namespace bound to each query prefix below.
                    using (MemoryStream mf = new MemoryStream((_record as ContentStream).DataBytes, 0, uncompressed_size))
                    {
                        // Any failure while parsing a packet alone is swallowed; that packet then
                        // contributes no namespace, but its bytes stay in the combined buffer.
                        try
                        {
                            XmlDocument _xml = new XmlDocument();
                            _xml.XmlResolver = null;
                            _xml.Load(mf);
                            // When the first child is not an element, for example an XML
                            // declaration, it has no attributes, the lookup throws, and the packet
                            // records no namespace.
                            XmlAttribute _xmlNS = _xml.FirstChild.Attributes["xmlns"];
                            if (_xmlNS != null)
                            {
                                string ns = _xmlNS.Value;
                                // An xmlns ending in 'xfa-template/2.5/' keeps only that tail once
                                // the common schema prefix is removed, so the key is
                                // 'xfa-template' and the full URI is stored under it; a later
                                // packet with the same key overwrites it.
                                ns = ns.Replace("http://www.xfa.org/schema/", "");
                                if (ns != "")
                                {
                                    string[] keys = ns.Split(new char[] { '/' });
                                    if (keys.Length > 0)
                                    {
                                        _namespaceTable[keys[0]] = _xmlNS.Value;
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }

            // Rewind so the reader starts at the first concatenated byte.
            memory.Seek(0, SeekOrigin.Begin);

            XmlTextReader reader2 = new XmlTextReader(memory);
            reader2.XmlResolver = null;
            // The concatenated packets must together form one well-formed XML document, or Load
            // throws.
            _doc.Load(reader2);
        }
        else
        {
            // Any other object type cannot hold the XFA XML.
            throw new PdfException("Invalid XMLDatastream");
        }

        // Every XPath query in this class uses the prefixes 'xdp', 'xfa', 'template' and 'config';
        // the last three take the namespace found in the packets when there is one, and fixed
        // defaults otherwise.
        nsmgr = new XmlNamespaceManager(_doc.NameTable);
        nsmgr.AddNamespace("xdp", "http://ns.adobe.com/xdp/");
        nsmgr.AddNamespace("xfa", "http://www.xfa.org/schema/xfa-data/1.0/");

        if (_namespaceTable.ContainsKey("xfa-template"))
        {
            nsmgr.AddNamespace("template", (string)_namespaceTable["xfa-template"]);
        }
        else
        {
            nsmgr.AddNamespace("template", "http://www.xfa.org/schema/xfa-template/2.5/");
        }

        if (_namespaceTable.ContainsKey("xfa-data"))
        {
            nsmgr.AddNamespace("xfa", (string)_namespaceTable["xfa-data"]);
        }
        else
        {
            nsmgr.AddNamespace("xfa", "http://www.xfa.org/schema/xfa-data/2.4/");
            nsmgr.AddNamespace("xfa", "http://www.xfa.org/schema/xfa-data/2.6/");
            nsmgr.AddNamespace("xfa", "http://www.xfa.org/schema/xfa-data/2.8/");
            nsmgr.AddNamespace("xfa", "http://www.xfa.org/schema/xfa-data/1.0/");
        }

        if (_namespaceTable.ContainsKey("xci"))
        {
            nsmgr.AddNamespace("config", (string)_namespaceTable["xci"]);
        }
        else
        {
            nsmgr.AddNamespace("config", "http://www.xfa.org/schema/xci/1.0/");
        }

        // Every change, insertion and removal in the DOM goes to Doc_NodeChanged, which writes the
        // edit back or queues it; CreateXpathNode detaches the insertion handler while it builds
        // nodes.
        _doc.NodeChanged += new XmlNodeChangedEventHandler(Doc_NodeChanged);
        _doc.NodeInserted += new XmlNodeChangedEventHandler(Doc_NodeChanged);
        _doc.NodeRemoved += new XmlNodeChangedEventHandler(Doc_NodeChanged);
    }

    internal bool UpdatesSuspended
    {
        // True between SuspendUpdates and ResumeUpdates.
        get { return _suspend; }
    }

    // length of the buffer without trailing control characters
    private int SizeOf(byte[] buf)
    {
        // Scans from the end and stops at the first byte of 0x20 or above; 10 bytes ending in CR
        // LF give 8, and a buffer of nothing but control bytes gives 0.
        int num2;
        int num = buf.Length;
        for (num2 = buf.Length - 1; num2 >= 0; num2--)
        {
            if (buf[num2] >= 0x20)
            {
                break;
            }
            num--;
        }

        return num;
    }

    // returns the index part of an xpath element
    private static int SplitXpathIndexPart(string element)
    {
        // 'field[2]' gives 2; without both brackets, or when the text between them is not an
        // integer, the result is 0, the first occurrence.
        int idx = 0;
        if (element.IndexOf('[') != -1 && element.IndexOf(']') != -1)
        {
            int lft = element.IndexOf('[') + 1;
            int.TryParse(element.Substring(lft, element.IndexOf(']') - lft), out idx);
        }

        return idx;
    }

    // returns the name part of an xpath element
    private static string SplitXpathNamePart(string element)
    {
        // 'field[2]' gives 'field'; a name without '[' is returned unchanged.
        string s;
        if (element.IndexOf('[') != -1)
        {
            s = element.Remove(element.IndexOf('['));
        }
        else
        {
            s = element;
        }

        return s;
    }

    /// <summary>
    /// Returns the zero-based idx-th direct child whose LocalName equals the name, ignoring any
    /// prefix, or null; 'item[1]' picks the second 'item' child. The name is compared as given,
    /// without removing escapes.
    /// </summary>
    private static XmlNode AdvancedSelectSingleNode(XmlNode parent, string element)
    {
        int idx = SplitXpathIndexPart(element);
        string name = SplitXpathNamePart(element);
        int count = 0;

        XmlNode n = null;

        for (int i = 0; i < parent.ChildNodes.Count; i++)
        {
            if (parent.ChildNodes[i].LocalName == name)
            {
                if (count++ == idx)
                {
                    n = parent.ChildNodes[i];
                    break;
                }
            }
        }
        return n;
    }

    /// <summary>
    /// Selects the element node below the data node.
    /// </summary>
    /// <param name="element">a dotted path expression</param>
    /// <param name="bcreate">skip missing intermediate nodes instead of failing.</param>
    /// <returns></returns>
    private XmlNode SelectXpathNode(string element, bool bcreate)
    {
        // Paths are resolved from the xfa:data child of the datasets node; when either is absent
        // nothing is found.
        if (RootNode == null)
            return null;

        if (RootNode["xfa:data"] == null)
            return null;

        XmlNode _ParentNode = RootNode["xfa:data"];
        string[] _Xpath = SplitEscapedPath(element);
        for (int i = 0; i < _Xpath.Length; i++)
        {
            // With bcreate false any missing part gives null. With bcreate true a missing
            // intermediate part is skipped and the next part is sought under the same parent, so
            // for 'a.b.c' with no b, c is looked for directly under a; a missing last part still
            // gives null. No nodes are created here.
            XmlNode _Node = AdvancedSelectSingleNode(_ParentNode, _Xpath[i]);
            if (_Node == null)
            {
                if (!bcreate)
                    return null;

                if (i != _Xpath.Length - 1)
                    continue;
            }

            _ParentNode = _Node;
        }

        return _ParentNode;
    }

    /// <summary>
    /// Builds a node's dotted path by recursing up through its ancestors and prepending the name of
    /// each xfa:subform, xfa:field or xfa:exclGroup it meets, stopping at the document or at an
    /// element named 'template'. Fields get no trailing dot and containers do, so a field 'amt'
    /// inside subform 'form1' yields 'form1.amt'. The builder is filled in place, so callers must
    /// clear it between nodes.
    /// </summary>
    private string GetNodeXpath(XmlNode node, StringBuilder sb)
    {
        if (node.ParentNode == null)
            return sb.ToString();

        if (node.LocalName == "template")
            return sb.ToString();

        if (node.Name == "xfa:subform" || node.Name == "xfa:field" || node.Name == "xfa:exclGroup")
        {
            // Unnamed containers are written as '#' plus their local name, and dots inside names
            // are escaped so SplitEscapedPath keeps them in one part.
            string path = node.Attributes["name"] != null ? node.Attributes["name"].Value : "#" + node.LocalName;
            path = path.Replace(".", EscapeChar + ".");

            if (node.LocalName == "field")
            {
                sb.Insert(0, String.Format("{0}", path));
            }
            else
            {
                sb.Insert(0, String.Format("{0}.", path));
            }
        }

        return GetNodeXpath(node.ParentNode, sb);
    }

    // splits a dotted path into pieces, honoring escaped dots
    internal static string[] SplitEscapedPath(string path)
    {
        // Backslash-dot becomes a literal dot inside a part, and any other backslash is kept.
        // Empty parts between dots are kept but a trailing one is dropped: 'a\.b.c' gives
        // ['a.b','c'], 'a..b' gives ['a','','b'], 'a.' gives ['a'], and an empty path gives an
        // empty array.
        ArrayList a = new ArrayList();
        string cls = "";
        int i = 0;

        while (i < path.Length)
        {
            if (path[i] == EscapeChar && i + 1 < path.Length && path[i + 1] == '.')
            {
                cls += ".";
                i += 2;
                continue;
            }

            if (path[i] == '.')
            {
                a.Add(cls);
                cls = "";
            }
            else
            {
                cls += path[i];
            }

            i++;
        }

        if (cls != "") a.Add(cls);

        string[] str = new string[a.Count];
        for (int n = 0; n < str.Length; n++)
        {
            str[n] = (string)a[n];
        }

        return str;
    }

    /// <summary>
    /// Drops every backslash, not only those before dots; element names pass through here before
    /// they are created.
    /// </summary>
    private string RemoveEscapes(string element)
    {
        string s = "";
        foreach (char c in element)
        {
            if (c == EscapeChar)
                continue;
            s += c;
        }

        return s;
    }

    // creates the nodes of the path that don't exist yet below the data node
    private XmlNode CreateXpathNode(string element)
    {
        // Insertion events are detached so that building the chain does not write a packet for
        // each appended element; the new nodes reach the PDF with the next change event, such as
        // the text assignment in the indexer setter.
        _doc.NodeInserted -= new XmlNodeChangedEventHandler(Doc_NodeChanged);

        XmlNode parent = RootNode != null ? RootNode["xfa:data"] : null;
        XmlNode node = null;

        // When datasets/data is absent, both are created under the document element in the XFA
        // data namespace.
        if (parent == null) // create the root node
        {
            XmlNode datasets = _doc.CreateElement("xfa", "datasets", "http://www.xfa.org/schema/xfa-data/1.0/");
            XmlNode data = _doc.CreateElement("xfa", "data", "http://www.xfa.org/schema/xfa-data/1.0/");
            datasets.AppendChild(data);
            _doc.DocumentElement.AppendChild(datasets);

            // For an array form, a 'datasets' name and an empty stream are inserted two entries
            // before the end, so the last name/stream pair stays last.
            if (_stream is PdfArray)
            {
                (_stream as PdfArray).Insert((_stream as PdfArray).Count - 2, new PdfString("datasets"));
                (_stream as PdfArray).Insert((_stream as PdfArray).Count - 2, new ContentStream());
            }

            parent = data;
        }

        // Existing nodes are followed while they match; from the first missing part on, every
        // remaining part is created and no further lookups are done.
        bool searching = true;
        foreach (string part in SplitEscapedPath(element))
        {
            // '#' parts stand for unnamed containers and have no data element, so they are
            // skipped.
            if (part.StartsWith("#"))
                continue;

            if (searching)
            {
                node = AdvancedSelectSingleNode(parent, part);
                if (node != null)
                {
                    parent = node;
                    continue;
                }
            }

            // Enough siblings are appended to make the requested index exist. For 'row[2]' with no
            // 'row' children, idx stays 2 and the loop runs for 2, 1 and 0, appending three
            // elements, and the last one becomes the parent; with one existing 'row', two are
            // appended.
            int idx = SplitXpathIndexPart(part);
            string elmname = SplitXpathNamePart(part);
            elmname = RemoveEscapes(elmname);
            int cnt = parent.SelectNodes(elmname).Count;
            idx -= cnt;

            while (idx-- >= 0)
            {
                XmlElement child = parent.OwnerDocument.CreateElement(elmname);
                parent.AppendChild(child);
            }

            parent = parent.LastChild;
            searching = false;
        }

        _doc.NodeInserted += new XmlNodeChangedEventHandler(Doc_NodeChanged);
        return parent;
    }

    // finds the packet the node belongs to; returns its index and the matching node
    private int FindNodes(ref XmlNode lastmatch, string[] xpath)
    {
        // Walks from the node up to the document, comparing the name at every level, or the part
        // after its prefix, with each packet name. Later matches overwrite earlier ones, so the
        // outermost matching ancestor wins; a text node under xfa:datasets resolves to the
        // 'datasets' packet and its element. On return lastmatch holds that element, or null
        // together with -1 when no ancestor matches.
        int retidx = -1;
        XmlNode match = null;

        while (lastmatch != null)
        {
            for (int i = 0; i < xpath.Length; i++)
            {
                if (lastmatch.Name == xpath[i])
                {
                    retidx = i;
                    match = lastmatch;
                }
                else if (lastmatch.Name.IndexOf(':') != -1) // namespaced node
                {
                    if (lastmatch.Name.Remove(0, (lastmatch.Name.IndexOf(':') + 1)) == xpath[i])
                    {
                        retidx = i;
                        match = lastmatch;
                    }
                }
            }

            // Attributes have no parent node, so the walk continues from their owner element.
            if (lastmatch is XmlAttribute)
            {
                lastmatch = ((XmlAttribute)lastmatch).OwnerElement;
            }
            else
            {
                lastmatch = lastmatch.ParentNode;
            }
        }

        lastmatch = match;
        return retidx;
    }

    // names of the packets in the XFA array
    private string[] PacketNames
    {
        get
        {
            // Expects the array to alternate name and stream and leaves out the first and last
            // pairs: with 10 entries, (10-4)/2 = 3 names are read from entries 2, 4 and 6, so name
            // k sits at 2k+2 and its stream at 2k+3.
            if (_packetNames == null)
            {
                PdfArray array = _stream as PdfArray;
                _packetNames = new string[(array.Count - 4) / 2];
                for (int i = 2; i < array.Count - 2; i += 2)
                {
                    _packetNames[(i - 2) / 2] = (array[i] as PdfString).Value;
                }
            }

            return _packetNames;
        }
    }

    // writes the whole document back to the stream
    private void SaveDocument()
    {
        // Serializes the whole DOM and replaces the single stream's bytes; it is reached only when
        // the form is not an array.
        MemoryStream mem = new MemoryStream();
        _doc.Save(mem);
        byte[] data = mem.ToArray();

        (PdfCrossTable.Dereference(_stream) as ContentStream).DataBytes = data;
    }

    // writes a single packet back to the XFA array
    private void UpdatePacket(int item, XmlNode node)
    {
        (PdfCrossTable.Dereference((_stream as PdfArray)[(item + 1) * 2 + 1]) as ContentStream).DataBytes = Encoding.UTF8.GetBytes(node.OuterXml);
    }

    // write pending updates back to the pdf
    private void UpdateDocument()
    {
        // Writes the outer XML of each queued packet element to that packet's stream slot, then
        // clears the queue.
        if (_xfaData.Keys.Count == 0)
            return;

        foreach (int key in _xfaData.Keys)
        {
            XmlNode node = (XmlNode)_xfaData[key];
            UpdatePacket(key, node);
        }

        Reset();
    }

    // return true if changes need to be written
    private bool NeedsSync
    {
        get
        {
            // True when a change was recorded during suspension or packets are still queued.
            if (!_needs_sync) return _xfaData.Keys.Count > 0;

            return true;
        }
    }

    // clear all changes after sync
    private void Reset()
    {
        // Runs after every write, so a later ResumeUpdates with no new changes writes nothing.
        _needs_sync = false;
        _xfaData.Clear();
    }

    internal void SuspendUpdates()
    {
        // Suspension is a flag, not a counter: one ResumeUpdates ends any number of SuspendUpdates
        // calls.
        _suspend = true;
    }

    internal void ResumeUpdates()
    {
        _suspend = false;
        // Pending changes are flushed at once, and nothing is written if none were recorded.
        SyncDocument();
    }

    private void SyncDocument()
    {
        if (!NeedsSync)
            return;

        // Array forms write only the changed packets, while single-stream forms rewrite the whole
        // document.
        if (_stream is PdfArray)
        {
            UpdateDocument();
        }
        else
        {
            SaveDocument();
        }

        Reset();
    }

    private void Doc_NodeChanged(object sender, XmlNodeChangedEventArgs e)
    {
        // For array forms the changed node is mapped to its packet, and changes outside any named
        // packet are ignored. While suspended, the packet element is queued by index, so repeated
        // changes in one packet lead to one write.
        if (_stream is PdfArray)
        {
            XmlNode node = e.Node;
            int item = FindNodes(ref node, PacketNames);
            if (item == -1)
                return;

            if (UpdatesSuspended)
            {
                _xfaData[item] = node;
                _needs_sync = true;
                return;
            }

            UpdatePacket(item, node);
            return;
        }

        // Single-stream forms have no per-packet queue; suspension only marks that a full save is
        // due.
        if (UpdatesSuspended)
        {
            _needs_sync = true;
            return;
        }

        SaveDocument();
    }

    /// <summary>
    /// Gets the data document node
    /// </summary>
    public XmlNode DataRoot
    {
        get
        {
            // The absolute path matches only when xfa:datasets is the document element.
            string s = "/xfa:datasets/xfa:data";
            return _doc.SelectSingleNode(s, nsmgr);
        }
    }

    /// <summary>
    /// Gets the root subform of the template
    /// </summary>
    public XmlNode TemplateRoot
    {
        get
        {
            // Tries the queries from most to least specific and returns the first hit: under
            // xdp:xdp, as the document element, anywhere below a template, then any template
            // subform; null when none matches.
            XmlNode node = _doc.SelectSingleNode("/xdp:xdp/template:template/template:subform", nsmgr);
            if (node == null)
            {
                node = _doc.SelectSingleNode("/template:template/template:subform", nsmgr);
            }
            if (node == null)
            {
                node = _doc.SelectSingleNode("//template:template/template:subform", nsmgr);
            }
            if (node == null)
            {
                node = _doc.SelectSingleNode("//template:subform", nsmgr);
            }
            return node;
        }
    }

    /// <summary>
    /// Gets the paths of the field nodes in the document.
    /// </summary>
    public string[] NodeNames
    {
        get
        {
            XmlNodeList nlst;

            // Template fields are preferred; if there are none, xfa:field elements are used, and
            // failing those every element in the xfa namespace.
            nlst = _doc.SelectNodes("//template:field", nsmgr);

            if (nlst.Count == 0)
            {
                nlst = _doc.SelectNodes("//xfa:field", nsmgr);
            }

            if (nlst.Count == 0)
            {
                nlst = _doc.SelectNodes("//xfa:*", nsmgr);
            }

            ArrayList lsttmp = new ArrayList();
            Hashtable h = new Hashtable();
            StringBuilder sb = new StringBuilder();

            if (nlst.Count > 0)
            {
                // These paths carry no occurrence indices, so repeated fields collapse into one
                // entry; the hashtable keeps the first occurrence and document order.
                foreach (XmlNode node in nlst)
                {
                    string path = GetNodeXpath(node, sb);
                    // The shared builder is cleared because GetNodeXpath prepends into it.
                    sb.Remove(0, sb.Length);
                    if (h.Contains(path))
                        continue;
                    lsttmp.Add(path);
                    h.Add(path, true);
                }
            }

            // An empty array when nothing matched.
            return (string[])lsttmp.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Returns the first direct child whose qualified name, prefix included, matches exactly, or
    /// null; a null node gives null.
    /// </summary>
    private XmlNode getChildByName(XmlNode node, string name)
    {
        if (node == null)
            return null;

        XmlNode ret = null;

        foreach (XmlNode n in node.ChildNodes)
        {
            if (n.Name == name)
            {
                ret = n;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Collects every direct child with exactly this qualified name, in order; a null parent gives
    /// an empty list.
    /// </summary>
    private List<XmlNode> FndNodes(XmlNode parent, string elementname)
    {
        List<XmlNode> l = new List<XmlNode>();
        if (parent != null)
        {
            foreach (XmlNode node in parent.ChildNodes)
            {
                if (node.Name == elementname)
                {
                    l.Add(node);
                }
            }
        }
        return l;
    }

    /// <summary>
    /// Takes the inner text of each child of the first xfa:items child, and a field without items
    /// gives an empty list; used for check buttons and choice lists alike.
    /// </summary>
    private List<string> getCheckButtonValues(XmlNode node)
    {
        List<string> lst = new List<string>();
        XmlNode container = getChildByName(node, "xfa:items");

        if (container == null)
        {
            return lst;
        }

        foreach (XmlNode n in container.ChildNodes)
        {
            lst.Add(n.InnerText);
        }

        return lst;
    }

    /// <summary>
    /// Picks the field class from the first child of the field's xfa:ui element and appends one
    /// field object to fields_.
    /// </summary>
    private void getWidget(string name_, XmlNode curr_, List<XfaField> fields_)
    {
        XmlNode container = getChildByName(curr_, "xfa:ui");

        // A field without xfa:ui is treated as a text edit.
        if (container == null)
        {
            fields_.Add(new XfaTextField(xfaForm, name_, "xfa:textEdit"));
            return;
        }

        // Expects xfa:ui to have a child; its qualified name, such as 'xfa:checkButton', is handed
        // to the field as its kind, and any name not listed below falls to the generic field.
        string ns = container.FirstChild.Name;

        switch (ns)
        {
            case "xfa:button":
                fields_.Add(new XfaButtonField(xfaForm, name_, ns));
                return;
            case "xfa:textEdit":
                XfaTextField f = new XfaTextField(xfaForm, name_, ns);
                fields_.Add(f);
                XmlNode caption = getChildByName(curr_, "xfa:caption");
                if (caption != null)
                {
                    f.Caption = caption.InnerText;
                }
                return;
            case "xfa:dateTimeEdit":
                string vl = "";
                // The initial value is the text of an xfa:dateTimeEdit child of the ui element, or
                // empty when there is none.
                XmlNode valNode = getChildByName(container, "xfa:dateTimeEdit");
                if (valNode != null)
                {
                    vl = valNode.InnerText;
                }
                fields_.Add(new XfaDateTimeField(xfaForm, name_, ns, vl));
                return;
            case "xfa:choiceList":
                // Display values come from the first xfa:items, while the outer XML of every
                // xfa:items child is joined and handed to the field.
                List<string> v = getCheckButtonValues(curr_);
                List<XmlNode> nm = FndNodes(curr_, "xfa:items");

                string items = "";
                foreach (XmlNode nd in nm)
                {
                    items += nd.OuterXml;
                }

                bool isComboBox = false;
                // open='onDemand', compared case-insensitively, makes the field a combo box;
                // otherwise it is a list.
                XmlAttribute att = container.Attributes["open"];
                if (att != null)
                {
                    if (att.Value.Equals("onDemand", StringComparison.CurrentCultureIgnoreCase))
                    {
                        isComboBox = true;
                    }
                }

                XfaChoiceListField lbx = new XfaChoiceListField(xfaForm, name_, ns, v, isComboBox);
                lbx.SetItemsXml(items);
                fields_.Add(lbx);
                return;
            case "xfa:checkButton":
                List<string> lst = getCheckButtonValues(curr_);
                fields_.Add(new XfaCheckButtonField(xfaForm, name_, ns, lst));
                return;
            case "xfa:signature":
                fields_.Add(new XfaSignatureField(xfaForm, name_, ns));
                return;
            case "xfa:numericEdit":
                // The numeric type starts as decimal. A picture whose text between the first '{'
                // and the first '}' has no '.' means integer, so 'num{zzz9}' gives integer and
                // 'num{z9.99}' stays decimal; an empty or reversed pair is ignored.
                string numType = "xfa:decimal";
                string picture = "";
                XmlNode format = getChildByName(curr_, "xfa:format");
                if (format != null)
                {
                    picture = format.InnerText;
                    int open = picture.IndexOf("{");
                    int close = picture.IndexOf("}");
                    if (open >= 0 && close >= 0 && close - open > 1)
                    {
                        string pattern = picture.Substring(open + 1, close - open - 1);
                        if (pattern.IndexOf(".") < 0)
                        {
                            numType = "xfa:integer";
                        }
                    }
                }

                // An xfa:value child of the ui element overrides the picture with the name of its
                // own first child; any name other than integer or decimal yields the float field.
                XmlNode value = getChildByName(container, "xfa:value");
                if (value != null && value.FirstChild != null)
                {
                    numType = value.FirstChild.Name;
                }

                switch (numType)
                {
                    case "xfa:integer":
                        fields_.Add(new XfaIntField(xfaForm, name_, ns));
                        break;
                    case "xfa:decimal":
                        fields_.Add(new XfaDoubleField(xfaForm, name_, ns));
                        break;
                    default:
                        fields_.Add(new XfaFloatField(xfaForm, name_, ns));
                        break;
                }
                return;
            case "xfa:barcode":
                XfaBarcodeField bf = new XfaBarcodeField(xfaForm, name_, ns);
                fields_.Add(bf);
                // The ui element is looked up again here, and its barcode child supplies the
                // optional length and delimiters.
                XmlNode ui = getChildByName(curr_, "xfa:ui");
                if (ui == null)
                    return;

                XmlNode barcode = getChildByName(ui, "xfa:barcode");
                if (barcode == null)
                    return;

                if (barcode.Attributes["dataLength"] != null)
                {
                    // int.Parse throws on a non-numeric dataLength.
                    bf.Length = int.Parse(barcode.Attributes["dataLength"].Value);
                }

                if (barcode.Attributes["startChar"] != null)
                {
                    // Only the first character of startChar and of endChar is kept.
                    bf.StartChar = barcode.Attributes["startChar"].Value[0];
                }

                if (barcode.Attributes["endChar"] != null)
                {
                    bf.EndChar = barcode.Attributes["endChar"].Value[0];
                }
                return;
            case "xfa:imageEdit":
                fields_.Add(new XfaImageField(xfaForm, name_, ns));
                return;
            default:
                fields_.Add(new XfaField(xfaForm, name_, ns));
                return;
        }
    }

    /// <summary>
    /// Traversal function to build state of form
    /// </summary>
    private void getXFAFields(string parent_, XmlNode curr_, ArrayList nameList_, List<XfaField> fields_, Hashtable nameHash_)
    {
        // Depth-first walk in document order. Containers (subform, field, exclGroup) add a name
        // part with an occurrence index, while other nodes add nothing and pass their parent's
        // path and counter table on.
        if (curr_.Name == "xfa:subform" || curr_.Name == "xfa:field" || curr_.Name == "xfa:exclGroup")
        {
            string r = curr_.Attributes["name"] != null ? curr_.Attributes["name"].Value : "#" + curr_.LocalName;
            r = r.Replace(".", EscapeChar + ".");

            //have we visited this node?
            int tt = 0;
            // nameHash_ counts the names already seen in the nearest enclosing container, so the
            // n-th sibling named 'f' gets 'f[n-1]'; two unnamed subforms in 'form1' give
            // 'form1[0].#subform[0]' and 'form1[0].#subform[1]'.
            if (nameHash_.ContainsKey(r))
            {
                tt = (int)nameHash_[r];
            }

            nameHash_[r] = tt + 1;
            r = r + "[" + tt + "]";

            string path = r;
            if (parent_ != null && parent_ != "")
            {
                path = parent_ + "." + path;
            }

            // Fields are leaves: their path is recorded, a widget is built, and their children are
            // not visited.
            if (curr_.Name == "xfa:field")
            {
                nameList_.Add(path);
                getWidget(path, curr_, fields_);
                return;
            }

            // Each container starts a fresh counter table, so indices restart inside it.
            Hashtable childHash = new Hashtable();
            foreach (XmlNode n in curr_.ChildNodes)
            {
                getXFAFields(path, n, nameList_, fields_, childHash);
            }
            return;
        }

        foreach (XmlNode n in curr_.ChildNodes)
        {
            getXFAFields(parent_, n, nameList_, fields_, nameHash_);
        }
    }

    /// <summary>
    /// Gets the names of the XFA fields
    /// </summary>
    public string[] FieldNames
    {
        get
        {
            // Each read walks the whole template and also builds field objects, which are
            // discarded; unlike NodeNames, these paths carry indices.
            ArrayList lst = new ArrayList();
            List<XfaField> fields = new List<XfaField>();
            getXFAFields(null, TemplateRoot, lst, fields, new Hashtable());
            return (string[])lst.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Gets the XFA fields
    /// </summary>
    public List<XfaField> Fields
    {
        get
        {
            // Each read builds new field objects, and the path list is discarded.
            ArrayList lst = new ArrayList();
            List<XfaField> fields = new List<XfaField>();
            getXFAFields(null, TemplateRoot, lst, fields, new Hashtable());
            return fields;
        }
    }

    /// <summary>
    /// Gets the datasets node
    /// </summary>
    public XmlNode RootNode
    {
        get
        {
            // Matches only when xfa:datasets is the document element. Otherwise it is null, and
            // then the indexer finds nothing and CreateXpathNode adds a new datasets element.
            string s = "/xfa:datasets";
            return _doc.SelectSingleNode(s, nsmgr);
        }
    }

    /// <summary>
    /// Gets the data document
    /// </summary>
    public XmlDocument Document
    {
        get
        {
            return _doc;
        }
    }

    /// <summary>
    /// A null string takes the default branch and returns true, the empty string takes the case and
    /// returns true, and anything else returns false.
    /// </summary>
    private bool bIsNullOrEmpty(string str)
    {
        switch (str)
        {
            default:
                return (str == null);
            case "":
                break;
        }

        return true;
    }

    public string this[string fldname]
    {
        get
        {
            // The getter uses the tolerant lookup, so missing intermediate parts are skipped; it
            // returns the node's inner markup, not only its text, or null.
            XmlNode node = SelectXpathNode(fldname, true);
            if (node == null)
            {
                return null;
            }
            return node.InnerXml;
        }
        set
        {
            XmlText text = null;
            // The setter looks up strictly and creates any missing part of the path.
            XmlNode node = SelectXpathNode(fldname, false);
            if (node == null)
            {
                node = CreateXpathNode(fldname);
            }

            // A childless node simply gets the value as its text.
            if (node.ChildNodes.Count == 0)
            {
                node.InnerText = value;
                return;
            }

            // Otherwise the last text child is reused and any element children are kept.
            foreach (XmlNode n in node.ChildNodes)
            {
                if (n is XmlText)
                {
                    text = n as XmlText;
                }
            }

            // Without a text child, a null or empty value leaves the node unchanged, and a
            // non-empty one is appended as a new text node.
            if (text == null && !bIsNullOrEmpty(value))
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

    internal XmlNode GetOrCreateNode(string xpath)
    {
        // Only looks up, skipping missing intermediate parts; a missing last part gives null and
        // no node is added.
        return SelectXpathNode(xpath, true);
    }

    // splits a dotted path expression into pieces
    private string[] ParseXPath(string xpath)
    {
        // Splits the same way SplitEscapedPath does: backslash-dot becomes a literal dot, other
        // backslashes stay, and a trailing empty part is dropped.
        ArrayList a = new ArrayList();
        StringBuilder cls = new StringBuilder();

        for (int i = 0; i < xpath.Length; i++)
        {
            if (xpath[i] == EscapeChar)
            {
                if (i + 1 < xpath.Length && xpath[i + 1] == '.')
                {
                    cls.Append('.');
                    i++;
                }
                else
                {
                    cls.Append(xpath[i]);
                }
                continue;
            }

            if (xpath[i] == '.')
            {
                a.Add(cls.ToString());
                cls = new StringBuilder();
            }
            else
            {
                cls.Append(xpath[i]);
            }
        }

        if (cls.Length != 0) a.Add(cls.ToString());

        return (string[])a.ToArray(typeof(string));
    }

    internal XmlNode GetNode(string key)
    {
        // Strict lookup first, then creation of the missing parts; the created nodes reach the PDF
        // only with a later change event, since insertion events are detached while they are
        // built.
        XmlNode n = SelectXpathNode(key, false);

        if (n == null)
            n = CreateXpathNode(key);

        return n;
    }
}
