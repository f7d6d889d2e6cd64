/*
 * Wraps the XML held in a PDF object, either one stream or an array of name and stream pairs, as
 * an XmlDocument that can be read, searched by dot-separated paths and edited. Paths are split
 * into segments with optional [n] sibling indexes and walked from a form root, and missing nodes
 * can be created on demand. Edits raise XmlDocument events that write the XML back into the PDF
 * streams. After Suspend those writes are held until Resume. Field names and typed XfaField
 * objects are built by walking the data node recursively and reading each field's child elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;
using System.Xml;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Widget;

internal class XfaFormDocument
{
    /// <summary>
    /// Prefixed to a name to escape a separator string, both in SOM paths built by BuildSomPath and
    /// in field names built by CollectFields.
    /// </summary>
    public const char EscapeChar = '\\';

    /// <summary>
    /// The PDF object after ObjectResolver.aibd. It is either a PdfStream or a PdfArray, and the
    /// write-back paths branch on this type.
    /// </summary>
    private PdfObject xfaObject;
    private XFAForm xfaForm;
    private XmlDocument xmlDoc;
    private XmlNamespaceManager xmlNamespaceManager;
    private bool suspended;
    /// <summary>
    /// Lazily filled cache of the part names in the PdfArray, where index i matches part i of the
    /// array.
    /// </summary>
    private string[] _curPath;
    /// <summary>
    /// Pending writes while suspended, keyed by part index and holding the node found by
    /// ResolveForwardNode. A second change to the same part overwrites the first.
    /// </summary>
    private Hashtable ModifiedXmlNodes = new Hashtable();
    /// <summary>
    /// Set while suspended when any change has been seen. For a stream source it is the only record
    /// of pending work.
    /// </summary>
    private bool dataChanged;

    /// <summary>
    /// Reads the number between the first '[' and the first ']'. "field[3]" gives 3, while "field"
    /// or "field[x]" gives 0, because TryParse leaves index at 0 when parsing fails.
    /// </summary>
    private static int GetSiblingId(string p)
    {
        int index = 0;
        if (p.IndexOf("[") != -1 && p.IndexOf("]") != -1)
        {
            int index1 = p.IndexOf("[") + 1;
            int.TryParse(p.Substring(index1, p.IndexOf("]") - index1), out index);
        }
        return index;
    }

    /// <summary>
    /// Drops everything from the first '[' on, so "field[3]" becomes "field".
    /// </summary>
    private static string GetNodeIdentity(string p)
    {
        if (p.IndexOf("[") != -1)
        {
            return p.Remove(p.IndexOf("["));
        }
        return p;
    }

    /// <summary>
    /// Returns the (id+1)-th direct child whose LocalName matches, counting only matching children.
    /// For "item[1]" it returns the second "item" child. It returns null when there are fewer
    /// matches.
    /// </summary>
    private static XmlNode GetNode(XmlNode n, string p)
    {
        XmlNode _sub_n = null;
        int _sub_id = GetSiblingId(p);
        string _sub_name = GetNodeIdentity(p);
        int _count = 0;
        for (int i = 0; i < n.ChildNodes.Count; i++)
        {
            if (n.ChildNodes[i].LocalName != _sub_name)
                continue;
            if (_count++ != _sub_id)
                continue;
            _sub_n = n.ChildNodes[i];
            break;
        }

        return _sub_n;
    }

    /// <summary>
    /// Walks the path from a fixed child of FormRoot. With skipMissing set, a missing middle
    /// segment is skipped and the walk stays on the current node. For "a.b.c" with b missing, c is
    /// looked up under a. A missing last segment still yields null. Without skipMissing, any
    /// missing segment returns null.
    /// </summary>
    private XmlNode ResolveNode(string path, bool skipMissing)
    {
        if (FormRoot == null)
            return null;
        if (FormRoot[PdfNamedAction.b("", 4)] == null)
            return null;

        // We will incrementally find the node
        XmlNode _node = FormRoot[PdfNamedAction.b("", 4)];
        string[] _sub_pth = SplitPath(path);

        for (int i = 0; i < _sub_pth.Length; i++)
        {
            XmlNode m_child = GetNode(_node, _sub_pth[i]);
            if (m_child == null)
            {
                if (!skipMissing)
                    return null;
                // Only the final segment may replace _node with null.
                if (i != _sub_pth.Length - 1)
                    continue;
            }
            _node = m_child;
        }

        return _node;
    }

    /// <summary>
    /// Builds the path from the document root down to node. Each level prepends its segment and
    /// then recurses to its parent, so the result reads from the root downward. Recursion stops at
    /// the document node or at a node with a given local name. The StringBuilder is shared across
    /// calls, so callers must clear it between uses.
    /// </summary>
    private string BuildSomPath(XmlNode node, StringBuilder path)
    {
        if (node.ParentNode == null)
            return path.ToString();
        if (node.LocalName == PdfNamedAction.b("", 16))
            return path.ToString();

        if (node.Name == PdfNamedAction.b("", 16)
            || node.Name == PdfNamedAction.b("", 16)
            || node.Name == PdfNamedAction.b("", 16))
        {
            string m_sName;
            // Uses an attribute value as the segment name when present, otherwise a prefix plus
            // the LocalName, then escapes the separator with EscapeChar.
            if (node.Attributes[PdfNamedAction.b("", 16)] != null)
            {
                m_sName = node.Attributes[PdfNamedAction.b("", 16)].Value;
            }
            else
            {
                m_sName = PdfNamedAction.b("", 16) + node.LocalName;
            }
            m_sName = m_sName.Replace(PdfNamedAction.b("", 16), EscapeChar + PdfNamedAction.b("", 16));

            if (node.LocalName != PdfNamedAction.b("", 16))
            {
                path.Insert(0, string.Format(PdfNamedAction.b("", 16), m_sName));
            }
            else
            {
                path.Insert(0, string.Format(PdfNamedAction.b("", 16), m_sName));
            }
        }

        // The return value is ignored, because the parent's segment is inserted into the same
        // builder.
        BuildSomPath(node.ParentNode, path);
        return path.ToString();
    }

    /// <summary>
    /// Splits on '.', keeping "\." inside a segment by replacing it with a string from
    /// PdfNamedAction.b. "a..b" gives three segments, including an empty middle one, while a
    /// trailing '.' adds no empty last segment. A lone backslash not followed by '.' is kept as a
    /// character.
    /// </summary>
    internal static string[] SplitPath(string path)
    {
        ArrayList _parts = new ArrayList();
        int i = 0;
        string _current = "";

        while (i < path.Length)
        {
            if (path[i] == '\\' && i + 1 < path.Length && path[i + 1] == '.')
            {
                _current += PdfNamedAction.b("", 15);
                i += 2;
                continue;
            }

            if (path[i] == '.')
            {
                _parts.Add(_current);
                _current = "";
            }
            else
            {
                _current = _current + path[i];
            }
            i++;
        }

        if (_current != "")
            _parts.Add(_current);

        string[] _result = new string[_parts.Count];
        for (int k = 0; k < _parts.Count; k++)
        {
            _result[k] = (string)_parts[k];
        }
        return _result;
    }

    /// <summary>
    /// Removes every backslash, so the bare element name is used when creating nodes.
    /// </summary>
    private string RemoveEscapes(string name)
    {
        string _result = "";
        foreach (char c in name)
        {
            if (c == '\\')
                continue;
            _result = _result + c;
        }
        return _result;
    }

    /// <summary>
    /// Finds or creates the node for path. Existing segments are followed until the first one that
    /// is missing. After that, searching stops, and every later segment is created under the last
    /// node.
    /// </summary>
    private XmlNode CreateNode(string path)
    {
        // NodeInserted is detached so each appended element does not trigger a write-back. It is
        // attached again before returning.
        xmlDoc.NodeInserted -= new XmlNodeChangedEventHandler(XmlDoc_NodeChanged);

        XmlNode _node = FormRoot != null ? FormRoot[PdfNamedAction.b("", 12)] : null;
        XmlNode m_child = null;

        // When the fixed container is absent, two nested elements are created under the document
        // element. For an array source, a PdfString and an empty PdfStream are also inserted two
        // slots before the result of apoi().
        if (_node == null)
        {
            XmlNode _dataSets = xmlDoc.CreateElement(PdfNamedAction.b("", 12),
                PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
            XmlNode _data = xmlDoc.CreateElement(PdfNamedAction.b("", 12),
                PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));
            _dataSets.AppendChild(_data);
            xmlDoc.DocumentElement.AppendChild(_dataSets);

            if (xfaObject is PdfArray)
            {
                PdfArray _array = xfaObject as PdfArray;
                _array.__n5feceb66ffc86f38d952786c(_array.apoi() - 2, new PdfString(PdfNamedAction.b("", 12)));
                _array.__n5feceb66ffc86f38d952786c(_array.apoi() - 2, new PdfStream());
            }
            _node = _data;
        }

        string[] _sub_pth = SplitPath(path);
        bool _searching = true;

        foreach (string _sub_p in _sub_pth)
        {
            // Segments starting with a given string are skipped and never created.
            if (_sub_p.StartsWith(PdfNamedAction.b("", 12)))
                continue;

            if (_searching)
            {
                m_child = GetNode(_node, _sub_p);
                if (m_child != null)
                {
                    _node = m_child;
                    continue;
                }
            }

            // Creates enough siblings for the requested index to exist. For "item[2]" with one
            // existing "item", _rest becomes 2 - 1 = 1. The loop then runs for 1 and 0, adding two
            // elements, so three exist and LastChild is index 2. If enough siblings already exist,
            // nothing is added and LastChild is taken.
            int _rest = GetSiblingId(_sub_p);
            string _sChild = GetNodeIdentity(_sub_p);
            _sChild = RemoveEscapes(_sChild);
            int _existing = _node.SelectNodes(_sChild).Count;
            _rest -= _existing;

            // new nodes will be created if not present
            while (_rest-- >= 0)
            {
                XmlNode _child = _node.OwnerDocument.CreateElement(_sChild);
                _node.AppendChild(_child);
            }

            _node = _node.LastChild;
            _searching = false;
        }

        xmlDoc.NodeInserted += new XmlNodeChangedEventHandler(XmlDoc_NodeChanged);
        return _node;
    }

    /// <summary>
    /// Counts bytes after trimming trailing bytes below 32, such as NUL padding or line ends. A
    /// 10-byte buffer ending in three such bytes gives 7.
    /// </summary>
    private int GetUnicodeBytesLength(byte[] _unicodeBytes)
    {
        int _actlen = _unicodeBytes.Length;
        int i = _unicodeBytes.Length - 1;
        while (i >= 0 && _unicodeBytes[i] < 32)
        {
            _actlen--;
            i--;
        }
        return _actlen;
    }

    /// <summary>
    /// Loads the XML. A stream is parsed directly. An array has each of its stream parts trimmed,
    /// and the parts are joined in order into one buffer that is parsed as a single document.
    /// XmlResolver is set to null on every reader, so no external resources are fetched. Any other
    /// object type throws PdfException.
    /// </summary>
    public XfaFormDocument(PdfObject A_0, XFAForm A_1)
    {
        xfaForm = A_1;
        A_0 = ObjectResolver.aibd(A_0);
        xfaObject = A_0;
        this.xmlDoc = new XmlDocument();

        // Check for namespaces

        Hashtable _ns = new Hashtable();

        if (A_0 is PdfStream)
        {
            PdfStream _stream = A_0 as PdfStream;
            _stream.WriteValue();
            XmlTextReader _xmlReader = new XmlTextReader(_stream.Stream);
            _xmlReader.XmlResolver = null;
            this.xmlDoc.Load(_xmlReader);
        }
        else if (A_0 is PdfArray)
        {
            MemoryStream _memStream3 = new MemoryStream();
            PdfArray _arrayStr = A_0 as PdfArray;
            foreach (PdfObject nStream in _arrayStr)
            {
                if (!(ObjectResolver.aibd(nStream) is PdfStream))
                    continue;

                PdfStream stream = ObjectResolver.aibd(nStream) as PdfStream;
                stream.WriteValue();

                byte[] _unicodeBytes = stream.Content;
                int _actLen = GetUnicodeBytesLength(_unicodeBytes);
                _memStream3.Write(stream.Content, 0, _actLen);

                // Each part is also parsed on its own to read a namespace attribute from its first
                // node. Parts that are not well-formed on their own are ignored by the empty
                // catch, and the joined parse still covers them.
                using (MemoryStream _memStream2 = new MemoryStream(stream.Content, 0, _actLen))
                {
                    try
                    {
                        XmlDocument _tmpDoc = new XmlDocument();
                        _tmpDoc.XmlResolver = null;
                        _tmpDoc.Load(_memStream2);
                        XmlAttribute _ns_attr = _tmpDoc.FirstChild.Attributes[PdfNamedAction.b("", 5)];

                        if (_ns_attr != null)
                        {
                            string _ns_value = _ns_attr.Value;
                            // The attribute value is stored under its first '/'-separated segment,
                            // after a fixed substring has been removed. An empty remainder records
                            // nothing.
                            _ns_value = _ns_value.Replace(PdfNamedAction.b("", 5), "");
                            if (_ns_value != "")
                            {
                                string[] _ns_path = _ns_value.Split('/');
                                if (_ns_path.Length > 0)
                                {
                                    _ns[_ns_path[0]] = _ns_attr.Value;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            _memStream3.Seek(0, SeekOrigin.Begin);
            XmlTextReader _xmlReader2 = new XmlTextReader(_memStream3);
            _xmlReader2.XmlResolver = null;
            this.xmlDoc.Load(_xmlReader2);
        }
        else
        {
            throw new PdfException(PdfNamedAction.b("", 5));
        }

        // Create the namespace manager best fit to the data
        xmlNamespaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
        xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
        xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));

        if (_ns.ContainsKey(PdfNamedAction.b("", 5)))
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), (string)_ns[PdfNamedAction.b("", 5)]);
        else
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));

        if (_ns.ContainsKey(PdfNamedAction.b("", 5)))
        {
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), (string)_ns[PdfNamedAction.b("", 5)]);
        }
        else
        {
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));
        }

        if (_ns.ContainsKey(PdfNamedAction.b("", 5)))
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), (string)_ns[PdfNamedAction.b("", 5)]);
        else
            xmlNamespaceManager.AddNamespace(PdfNamedAction.b("", 5), PdfNamedAction.b("", 5));

        // Handlers are attached only after loading, so parsing does not trigger write-backs.
        this.xmlDoc.NodeChanged += new XmlNodeChangedEventHandler(XmlDoc_NodeChanged);
        this.xmlDoc.NodeInserted += new XmlNodeChangedEventHandler(XmlDoc_NodeChanged);
        this.xmlDoc.NodeRemoved += new XmlNodeChangedEventHandler(XmlDoc_NodeChanged);
    }

    internal bool IsSuspended
    {
        get
        {
            return this.suspended;
        }
    }

    /// <summary>
    /// Climbs from node to the root, using OwnerElement for attributes. It matches each ancestor's
    /// Name, with or without its prefix, against the part names. Later matches overwrite earlier
    /// ones, so the result is the outermost matching ancestor and, within one node, the highest
    /// matching index. It returns -1, and sets node to null, when nothing matches.
    /// </summary>
    private int ResolveForwardNode(ref XmlNode node, string[] pth)
    {
        int best_i = -1;
        XmlNode best_node = null;
        while (node != null)
        {
            for (int i = 0; i < pth.Length; i++)
            {
                if (node.Name == pth[i]
                    || (node.Name.IndexOf(':') != -1
                        && node.Name.Remove(0, node.Name.IndexOf(':') + 1) == pth[i]))
                {
                    best_i = i;
                    best_node = node;
                }
            }

            if (node is XmlAttribute)
                node = (node as XmlAttribute).OwnerElement;
            else
                node = node.ParentNode;
        }
        node = best_node;
        return best_i;
    }

    /// <summary>
    /// The array alternates names and streams, starting at position 2. It takes the PdfString at
    /// each even k from 2 up to apoi() - 2. With apoi() == 10 it reads k = 2, 4 and 6 into three
    /// entries.
    /// </summary>
    private string[] ResolveCurrentPath
    {
        get
        {
            if (_curPath == null)
            {
                PdfArray _array = xfaObject as PdfArray;
                _curPath = new string[(_array.apoi() - 4) / 2];
                int k = 2;
                while (k < _array.apoi() - 2)
                {
                    _curPath[(k - 2) / 2] = (_array.apoh(k) as PdfString).mqm();
                    k += 2;
                }
            }
            return _curPath;
        }
    }

    /// <summary>
    /// Serializes the whole document into the single stream's Content. This is used for non-array
    /// sources.
    /// </summary>
    private void UpdateXml()
    {
        MemoryStream ms = new MemoryStream();
        xmlDoc.Save(ms);
        byte[] bytes = ms.ToArray();
        (ObjectResolver.aibd(xfaObject) as PdfStream).Content = bytes;
    }

    /// <summary>
    /// Writes only the given part's XML as UTF-8. Part i's name sits at 2i+2, so its stream is at
    /// (i+1)*2+1. Part 0 is written to position 3.
    /// </summary>
    private void UpdateXml(int index, XmlNode rootNode)
    {
        PdfArray _array = xfaObject as PdfArray;
        (ObjectResolver.aibd(_array.apoh((index + 1) * 2 + 1)) as PdfStream).Content =
            Encoding.UTF8.GetBytes(rootNode.OuterXml);
    }

    /// <summary>
    /// Writes every pending part, then clears the pending state.
    /// </summary>
    private void UpdateChanges()
    {
        if (this.ModifiedXmlNodes.Keys.Count == 0)
            return;

        foreach (int index in this.ModifiedXmlNodes.Keys)
        {
            XmlNode node = (XmlNode)this.ModifiedXmlNodes[index];
            UpdateXml(index, node);
        }
        ResetChanges();
    }

    /// <summary>
    /// True if any change was recorded, either by the flag or by a pending part.
    /// </summary>
    private bool HasChanges
    {
        get
        {
            if (!dataChanged)
                return ModifiedXmlNodes.Keys.Count > 0;
            return true;
        }
    }

    private void ResetChanges()
    {
        this.dataChanged = false;
        this.ModifiedXmlNodes.Clear();
    }

    internal void Suspend()
    {
        suspended = true;
    }

    /// <summary>
    /// Clears the flag before flushing, so events raised during the flush are written directly
    /// rather than queued.
    /// </summary>
    internal void Resume()
    {
        suspended = false;
        AutoClear();
    }

    #region DataChanges
    /// <summary>
    /// Flushes pending work, per part for arrays and as a whole document otherwise. Nothing is
    /// written when no change was recorded.
    /// </summary>
    private void AutoClear()
    {
        if (!HasChanges)
            return;
        if (xfaObject is PdfArray)
            UpdateChanges();
        else
            UpdateXml();
        ResetChanges();
    }

    /// <summary>
    /// Handles changed, inserted and removed nodes. For arrays, the affected part is found from the
    /// node's ancestors, and changes outside every known part are ignored. If not suspended, the
    /// part or whole document is rewritten at once. Otherwise the change is queued for Resume.
    /// </summary>
    private void XmlDoc_NodeChanged(Object sender, XmlNodeChangedEventArgs evt)
    {
        if (xfaObject is PdfArray)
        {
            XmlNode node = evt.Node;
            int id = ResolveForwardNode(ref node, ResolveCurrentPath);
            if (id == -1)
                return;
            if (!IsSuspended)
            {
                UpdateXml(id, node);
                return;
            }
            ModifiedXmlNodes[id] = node;
            dataChanged = true;
            return;
        }

        if (!IsSuspended)
        {
            UpdateXml();
            return;
        }
        dataChanged = true;
    }
    #endregion

    #region Public Members
    public XmlNode RootNode
    {
        get
        {
            // Runs a fixed XPath query through the namespace manager and returns the first match
            // or null.
            return xmlDoc.SelectSingleNode(PdfNamedAction.b("", 11), xmlNamespaceManager);
        }
    }

    public XmlNode DataNode
    {
        get
        {
            // Tries up to four XPath queries in turn and returns the first match. It returns null
            // when none match.
            XmlNode _datanode = xmlDoc.SelectSingleNode(PdfNamedAction.b("", 9), xmlNamespaceManager);
            if (_datanode == null)
                _datanode = xmlDoc.SelectSingleNode(PdfNamedAction.b("", 9), xmlNamespaceManager);
            if (_datanode == null)
                _datanode = xmlDoc.SelectSingleNode(PdfNamedAction.b("", 9), xmlNamespaceManager);
            if (_datanode == null)
                _datanode = xmlDoc.SelectSingleNode(PdfNamedAction.b("", 9), xmlNamespaceManager);
            return _datanode;
        }
    }

    /// <summary>
    /// Uses the first query that finds nodes, builds each node's SOM path, and drops duplicates
    /// while keeping first-seen order.
    /// </summary>
    public string[] ElementNames
    {
        get
        {
            XmlNodeList _nodes = xmlDoc.SelectNodes(PdfNamedAction.b("", 9), xmlNamespaceManager);
            if (_nodes.Count == 0)
                _nodes = xmlDoc.SelectNodes(PdfNamedAction.b("", 9), xmlNamespaceManager);
            if (_nodes.Count == 0)
                _nodes = xmlDoc.SelectNodes(PdfNamedAction.b("", 9), xmlNamespaceManager);

            ArrayList _names = new ArrayList();
            Hashtable _seen = new Hashtable();
            StringBuilder _path = new StringBuilder();

            foreach (XmlNode _node in _nodes)
            {
                string _name = BuildSomPath(_node, _path);
                if (!_seen.Contains(_name))
                {
                    _names.Add(_name);
                    _seen.Add(_name, true);
                }
                // Clears the shared builder because BuildSomPath prepends into it.
                _path.Remove(0, _path.Length);
            }

            return (string[])_names.ToArray(typeof(string));
        }
    }
    #endregion

    #region Nodes

    /// <summary>
    /// Returns the first direct child with the given qualified Name, or null for a null parent or
    /// no match.
    /// </summary>
    private XmlNode GetImmediateChildNode(XmlNode A_0, string A_1)
    {
        XmlNode _found = null;
        if (A_0 == null)
            return _found;
        foreach (XmlNode childNode in A_0.ChildNodes)
        {
            if (childNode.Name == A_1)
            {
                _found = childNode;
                break;
            }
        }
        return _found;
    }

    /// <summary>
    /// Collects every direct child with the given qualified Name. A null parent gives an empty
    /// list.
    /// </summary>
    private List<XmlNode> GetImmediateChildElements(XmlNode A_0, string A_1)
    {
        List<XmlNode> _lst = new List<XmlNode>();
        if (A_0 == null)
            return _lst;
        foreach (XmlNode childNode in A_0.ChildNodes)
        {
            if (childNode.Name == A_1)
                _lst.Add(childNode);
        }
        return _lst;
    }

    /// <summary>
    /// Returns the inner text of each child of one named child, or an empty list when that child is
    /// absent.
    /// </summary>
    private List<string> GetCheckList(XmlNode A_1)
    {
        List<string> _lstNames = new List<string>();
        XmlNode _items = GetImmediateChildNode(A_1, PdfNamedAction.b("", 8));
        if (_items != null)
        {
            foreach (XmlNode _item in _items.ChildNodes)
                _lstNames.Add(_item.InnerText);
        }
        return _lstNames;
    }
    #endregion

    #region Widget Data

    /// <summary>
    /// Picks the field class from the name of the first child of the node's ui element. A node
    /// without that element becomes a text field with a fixed type string. Each branch reads extra
    /// settings from child elements, and unmatched types become a plain XfaField.
    /// </summary>
    private void CreateField(string m_sName, XmlNode A_1, List<XfaField> XfaFields)
    {
        XmlNode _ui = GetImmediateChildNode(A_1, PdfNamedAction.b("", 17));
        if (_ui == null)
        {
            XfaFields.Add(new XfaTextField(xfaForm, m_sName, PdfNamedAction.b("", 17)));
            return;
        }

        string m_sType = _ui.FirstChild.Name;

        // Based on the type maintain a table of fields
        if (m_sType == PdfNamedAction.b("", 17))
        {
            XfaFields.Add(new XfaButtonField(xfaForm, m_sName, m_sType));
        }
        else if (m_sType == PdfNamedAction.b("", 17))
        {
            XfaTextField _textField = new XfaTextField(xfaForm, m_sName, m_sType);
            XfaFields.Add(_textField);
            XmlNode _charLimit = GetImmediateChildNode(A_1, PdfNamedAction.b("", 17));
            if (_charLimit != null)
            {
                _textField.cjr(_charLimit.InnerText);
            }
        }
        else if (m_sType == PdfNamedAction.b("", 17))
        {
            string _format = "";
            XmlNode _formatNode = GetImmediateChildNode(_ui, PdfNamedAction.b("", 17));
            if (_formatNode != null)
            {
                _format = _formatNode.InnerText;
            }
            XfaFields.Add(new XfaDateTimeField(xfaForm, m_sName, m_sType, _format));
        }
        else if (m_sType == PdfNamedAction.b("", 17))
        {
            // The selected values come from GetCheckList. The raw XML of every matching item child
            // is joined and passed to ckj.
            List<string> _lstChecked = GetCheckList(A_1);
            List<XmlNode> _lstItems = GetImmediateChildElements(A_1, PdfNamedAction.b("", 17));
            string _lstNames = "";
            foreach (XmlNode _item in _lstItems)
                _lstNames += _item.OuterXml;

            // The field is editable when a ui attribute equals a given string, ignoring case.
            bool _editable = false;
            XmlAttribute _openAttr = _ui.Attributes[PdfNamedAction.b("", 17)];
            if (_openAttr != null
                && _openAttr.Value.Equals(PdfNamedAction.b("", 17), StringComparison.CurrentCultureIgnoreCase))
            {
                _editable = true;
            }

            XfaChoiceListField _choiceField = new XfaChoiceListField(xfaForm, m_sName, m_sType, _lstChecked, _editable);
            _choiceField.ckj(_lstNames);
            XfaFields.Add(_choiceField);
        }
        else if (m_sType == PdfNamedAction.b("", 17))
        {
            List<string> _lstChecked = GetCheckList(A_1);
            XfaFields.Add(new XfaCheckButtonField(xfaForm, m_sName, m_sType, _lstChecked));
        }
        else if (m_sType == PdfNamedAction.b("", 17))
        {
            XfaFields.Add(new XfaSignatureField(xfaForm, m_sName, m_sType));
        }
        else if (m_sType == PdfNamedAction.b("", 17))
        {
            // The data type starts at a default. It changes when a child's text holds a pattern
            // between two markers that lacks a given string. With markers at 3 and 8, the pattern
            // is the four characters from 4. A first child inside the ui's value node overrides
            // either choice.
            string _dataType = PdfNamedAction.b("", 17);
            string _sCustomValidate = "";
            XmlNode _childNode = GetImmediateChildNode(A_1, PdfNamedAction.b("", 17));

            if (_childNode != null)
            {
                _sCustomValidate = _childNode.InnerText;
                int _start = _sCustomValidate.IndexOf(PdfNamedAction.b("", 17));
                int _finish = _sCustomValidate.IndexOf(PdfNamedAction.b("", 17));

                if (_start >= 0 && _finish >= 0 && _finish - _start > 1)
                {
                    string _pattern = _sCustomValidate.Substring(_start + 1, _finish - _start - 1);
                    if (_pattern.IndexOf(PdfNamedAction.b("", 17)) < 0)
                    {
                        _dataType = PdfNamedAction.b("", 17);
                    }
                }
            }

            XmlNode valueNode = GetImmediateChildNode(_ui, PdfNamedAction.b("", 17));
            if (valueNode != null && valueNode.FirstChild != null)
            {
                _dataType = valueNode.FirstChild.Name;
            }

            if (_dataType == PdfNamedAction.b("", 17))
                XfaFields.Add(new XfaIntField(xfaForm, m_sName, m_sType));
            else if (_dataType == PdfNamedAction.b("", 17))
                XfaFields.Add(new XfaDoubleField(xfaForm, m_sName, m_sType));
            else
                XfaFields.Add(new XfaFloatField(xfaForm, m_sName, m_sType));
        }
        else if (m_sType == PdfNamedAction.b("", 17))
        {
            XfaBarcodeField _xfabar = new XfaBarcodeField(xfaForm, m_sName, m_sType);
            XfaFields.Add(_xfabar);
            XmlNode _barcode = GetImmediateChildNode(A_1, PdfNamedAction.b("", 17));
            if (_barcode == null)
                return;

            XmlNode _barChar = GetImmediateChildNode(_barcode, PdfNamedAction.b("", 17));
            if (_barChar == null)
                return;

            // int.Parse throws on a non-numeric value, and Value[0] takes the first character,
            // throwing on an empty one.
            if (_barChar.Attributes[PdfNamedAction.b("", 17)] != null)
            {
                _xfabar.Length = int.Parse(_barChar.Attributes[PdfNamedAction.b("", 17)].Value);
            }
            if (_barChar.Attributes[PdfNamedAction.b("", 17)] != null)
            {
                _xfabar.StartChar = _barChar.Attributes[PdfNamedAction.b("", 17)].Value[0];
            }
            if (_barChar.Attributes[PdfNamedAction.b("", 17)] != null)
            {
                _xfabar.EndChar = _barChar.Attributes[PdfNamedAction.b("", 17)].Value[0];
            }
        }
        else if (m_sType == PdfNamedAction.b("", 17))
        {
            XfaFields.Add(new XfaImageField(xfaForm, m_sName, m_sType));
        }
        else
        {
            XfaFields.Add(new XfaField(xfaForm, m_sName, m_sType));
        }
    }

    /// <summary>
    /// Recursively collects field names into A_2 and field objects into XfaFields. A_0 is the
    /// parent name, and A_5 counts repeated names among siblings. Nodes of other kinds are passed
    /// through with the same prefix and counter, so fields under them are numbered as siblings of
    /// the enclosing level.
    /// </summary>
    private void CollectFields(string A_0, XmlNode A_1,
        ArrayList A_2, List<XfaField> XfaFields, Hashtable A_5)
    {
        if (A_1.Name != PdfNamedAction.b("", 17)
            && A_1.Name != PdfNamedAction.b("", 17)
            && A_1.Name != PdfNamedAction.b("", 17))
        {
            foreach (XmlNode childNode in A_1)
            {
                CollectFields(A_0, childNode, A_2, XfaFields, A_5);
            }
            return;
        }

        string m_sDupKey;
        if (A_1.Attributes[PdfNamedAction.b("", 17)] != null)
        {
            m_sDupKey = A_1.Attributes[PdfNamedAction.b("", 17)].Value;
        }
        else
        {
            m_sDupKey = PdfNamedAction.b("", 17) + A_1.LocalName;
        }
        m_sDupKey = m_sDupKey.Replace(PdfNamedAction.b("", 17), EscapeChar + PdfNamedAction.b("", 17));

        // The first occurrence of a name gets index 0 and the next gets 1, so two same-named
        // siblings become distinct names.
        int iIndex = 0;
        if (A_5.ContainsKey(m_sDupKey))
        {
            iIndex = (int)A_5[m_sDupKey];
        }
        A_5[m_sDupKey] = iIndex + 1;

        string m_sName = m_sDupKey + PdfNamedAction.b("", 17) + iIndex + PdfNamedAction.b("", 17);
        if (A_0 != null && A_0 != "")
        {
            m_sName = A_0 + PdfNamedAction.b("", 17) + m_sName;
        }

        // One node kind is a leaf and becomes a field. The other two start a nested level whose
        // children have their own counter.
        if (A_1.Name == PdfNamedAction.b("", 17))
        {
            A_2.Add(m_sName);
            CreateField(m_sName, A_1, XfaFields);
            return;
        }

        Hashtable m_ht = new Hashtable();
        foreach (XmlNode childNode in A_1)
        {
            CollectFields(m_sName, childNode, A_2, XfaFields, m_ht);
        }
    }

    /// <summary>
    ///  Retrieves all data field names
    /// </summary>
    /// <returns>String Array object with field names</returns>
    public string[] FieldNames
    {
        // Runs a fresh full walk from DataNode on each access and returns only the names.
        get
        {
            ArrayList aa = new ArrayList();
            List<XfaField> fields = new List<XfaField>();
            CollectFields(null, DataNode, aa, fields, new Hashtable());
            return (string[])aa.ToArray(typeof(string));
        }
    }

    public List<XfaField> Fields
    {
        // Runs the same walk and returns the typed field objects, so each access builds new
        // instances.
        get
        {
            ArrayList aa = new ArrayList();
            List<XfaField> fields = new List<XfaField>();
            CollectFields(null, DataNode, aa, fields, new Hashtable());
            return fields;
        }
    }
    #endregion

    #region Properties

    public XmlNode FormRoot
    {
        get
        {
            // Fixed XPath query. Path resolution and node creation start from this node.
            return xmlDoc.SelectSingleNode(PdfNamedAction.b("", 3), xmlNamespaceManager);
        }
    }

    public XmlDocument Document
    {
        get
        {
            return xmlDoc;
        }
    }

    private bool IsEmpty(string value)
    {
        if (value == "")
            return true;
        return value == null;
    }

    /// <summary>
    /// Uses lenient resolution, so missing middle segments are skipped. It returns null when the
    /// final node is missing.
    /// </summary>
    public string GetNodeXml(string pth)
    {
        XmlNode _mgr = ResolveNode(pth, true);
        if (_mgr == null)
            return null;
        return _mgr.InnerXml;
    }

    /// <summary>
    /// Set Form Data programmatically
    /// </summary>
    /// <param name="A_0">Target field in the data document</param>
    /// <param name="A_1">New value for the target field</param>
    public void SetNodeText(string A_0, string A_1)
    {
        // Resolves strictly and creates the whole node path when any segment is missing.
        XmlNode mgr = ResolveNode(A_0, false);
        if (mgr == null)
            mgr = CreateNode(A_0);

        // A node without children takes the value as InnerText.
        if (mgr.ChildNodes.Count == 0)
        {
            mgr.InnerText = A_1;
            return;
        }

        XmlText _keyNode = null;
        // Picks the last text child, so child elements are kept and only the text changes.
        foreach (XmlNode curNode in mgr.ChildNodes)
        {
            if (!(curNode is XmlText))
            {
                continue;
            }

            _keyNode = curNode as XmlText;
        }

        // A new text node is added only for a non-empty value, so an empty value on a node with no
        // text leaves it unchanged.
        if (_keyNode == null && !IsEmpty(A_1))
        {
            _keyNode = mgr.OwnerDocument.CreateTextNode("");
            mgr.AppendChild((XmlNode)_keyNode);
        }

        if (_keyNode != null)
        {
            _keyNode.Value = A_1;
        }
    }

    internal XmlNode GetNode(string A_0)
    {
        return ResolveNode(A_0, true);
    }

    /// <summary>
    /// Splits on '.' and turns "\." into a literal '.'. A backslash before any other character is
    /// kept. A trailing empty segment is dropped.
    /// </summary>
    private string[] SplitEscapedPath(string path)
    {
        ArrayList _parts = new ArrayList();
        StringBuilder _current = new StringBuilder();

        for (int i = 0; i < path.Length; i++)
        {
            if (path[i] == '\\')
            {
                if (i + 1 < path.Length && path[i + 1] == '.')
                {
                    _current.Append('.');
                    i++;
                }
                else
                {
                    _current.Append(path[i]);
                }
            }
            else if (path[i] == '.')
            {
                _parts.Add(_current.ToString());
                _current = new StringBuilder();
            }
            else
            {
                _current.Append(path[i]);
            }
        }

        if (_current.Length != 0)
            _parts.Add(_current.ToString());

        return (string[])_parts.ToArray(typeof(string));
    }

    /// <summary>
    /// Returns the node at A_0 and creates it when strict resolution fails. Unlike GetNode, it
    /// never returns null for a missing path.
    /// </summary>
    internal XmlNode LookupNode(string A_0)
    {
        XmlNode _node = ResolveNode(A_0, false);
        if (_node == null)
            _node = CreateNode(A_0);
        return _node;
    }
    #endregion
}
