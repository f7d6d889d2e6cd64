/*
 * Wraps an XFA packet held in a sprỶ value as an XmlDocument and writes every later edit back into
 * that value. The constructor loads one stream, or joins the streams of a PdfArray into one
 * document, and then hooks three XmlDocument events to OnNodeChanged. OnNodeChanged writes back at
 * once, or during BeginBatch/EndBatch it only records what changed until FlushChanges writes it.
 * Dot-separated paths with [n] indexes resolve nodes through ParseSegments, GetChild and
 * LocateNode, and CreateNode adds whatever is missing. GetFormFields walks the template subtree to
 * build field names and XfaField objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Exceptions;
using LanvoDex.Widget;

/// <summary>
/// 引用XFA节点的方式 [n]表示第n个子节点 .表示选择下个节点 Name 表示选择名称为Name的第一个节点
/// </summary>
internal class XFADomWrapper
{
    /// <summary>
    /// Written before a '.' to keep that dot inside one path segment instead of splitting there.
    /// </summary>
    public const char EscapeChar = '\\';
    /// <summary>
    /// Either a PdfArray2, whose single stream holds the whole document, or a PdfArray holding
    /// several streams; the write-back code branches on which type it is.
    /// </summary>
    private sprỶ xfaDom;
    private XFAForm xfaForm;
    private XmlDocument dom;
    private XmlNamespaceManager nsMgr;
    private bool templateLock;
    /// <summary>
    /// Cache for RecordNames, filled on first use and never reset.
    /// </summary>
    private string[] childNames;
    /// <summary>
    /// Maps a record index to the latest changed node inside that record, written back when a batch
    /// ends.
    /// </summary>
    private Hashtable formModifyDic;
    /// <summary>
    /// Set by a change made during a batch, so FlushChanges knows it has something to write even
    /// when no record index was stored.
    /// </summary>
    private bool formModify;

    /// <summary>
    /// 获得名称中的下标值[]
    /// </summary>
    private static int GetIndex(string childNameOrg)
    {
        // Reads the number between the first '[' and the first ']', so "item[2]" gives 2. No
        // brackets, or text that does not parse such as "item[x]", gives 0, the first match.
        int index = 0;
        if (childNameOrg.IndexOf('[') != -1 && childNameOrg.IndexOf(']') != -1)
        {
            int tempindex = 0;
            tempindex = childNameOrg.IndexOf('[') + 1;
            int.TryParse(childNameOrg.Substring(tempindex, childNameOrg.IndexOf(']') - tempindex), out index);
        }
        return index;
    }


    /// <summary>
    /// Drops everything from the first '[' on, so "item[2]" becomes "item".
    /// </summary>
    private static string GetName(string childNameOrg)
    {
        string childName;
        if (childNameOrg.IndexOf('[') != -1)
        {
            childName = childNameOrg.Remove(childNameOrg.IndexOf('['));
        }
        else
        {
            childName = childNameOrg;
        }
        return childName;
    }

    /// <summary>
    /// Counts only the direct children whose LocalName matches and returns the match at the
    /// zero-based index. For "item[1]" with three item children it returns the second one; with a
    /// single item child it returns null. The prefix is ignored because LocalName is compared.
    /// </summary>
    private static XmlNode GetChild(XmlNode node, string childName)
    {
        int index = GetIndex(childName);
        string name = GetName(childName);
        int i = 0;
        int findindex = 0;
        XmlNode result = null;
        while (findindex < node.ChildNodes.Count)
        {
            if (node.ChildNodes[findindex].LocalName == name)
            {
                if (i++ == index)
                {
                    result = node.ChildNodes[findindex];
                    break;
                }
            }
            findindex++;
        }
        return result;
    }

    /// <summary>
    /// 按路径访问节点
    /// </summary>
    /// <param name="path">访问路径</param>
    /// <param name="skipMissing">true 将跳过不存在的中间节点，false 则任一节点不存在时返回 null。</param>
    private XmlNode LocateNode(string path, bool skipMissing)
    {
        // The walk starts at a child of FormRoot, not at FormRoot itself, and returns null when
        // either of them is missing.
        XmlNode form = this.FormRoot;
        if (form == null || form[PdfNamedAction.b("", 7)] == null)
        {
            return null;
        }
        XmlNode node = form[PdfNamedAction.b("", 7)];
        string[] names = ParseSegments(path);
        for (int i = 0; i < names.Length; i++)
        {
            XmlNode result = GetChild(node, names[i]);
            if (result == null)
            {
                if (!skipMissing)
                    return null;
                // With skipMissing, a missing middle segment keeps the current node and the next
                // segment is looked up under it, so "a.x.b" with no x finds b directly under a. A
                // missing last segment still sets node to null, so the result is null.
                if (i != names.Length - 1)
                    continue;
            }
            node = result;
        }
        return node;
    }

    /// <summary>
    /// Builds the dotted path of a node by prepending one escaped segment for each ancestor that
    /// passes the name test. It climbs until the document node, whose ParentNode is null, or an
    /// element with the stopping LocalName. sb is shared with the caller and grows in place.
    /// </summary>
    private string GetNamespaceStringByNode(XmlNode node, StringBuilder sb)
    {
        if (node.ParentNode == null || node.LocalName == PdfNamedAction.b("", 11))
        {
            return sb.ToString();
        }
        if (node.Name == PdfNamedAction.b("", 11) || node.Name == PdfNamedAction.b("", 11) || node.Name == PdfNamedAction.b("", 11))
        {
            string name;
            if (node.Attributes[PdfNamedAction.b("", 11)] != null)
            {
                name = node.Attributes[PdfNamedAction.b("", 11)].Value;
            }
            else
            {
                name = PdfNamedAction.b("", 11) + node.LocalName;
            }
            // Escapes the separator inside a name so that ParseSegments keeps it as a single
            // segment.
            name = name.Replace(PdfNamedAction.b("", 11), EscapeChar + PdfNamedAction.b("", 11));
            if (node.LocalName != PdfNamedAction.b("", 11))
            {
                sb.Insert(0, string.Format(PdfNamedAction.b("", 11), name));
            }
            else
            {
                sb.Insert(0, string.Format(PdfNamedAction.b("", 11), name));
            }
        }
        GetNamespaceStringByNode(node.ParentNode, sb);
        return sb.ToString();
    }

    internal static string[] ParseSegments(string path)
    {
        ArrayList list = new ArrayList();
        string segment = "";
        int i = 0;
        while (i < path.Length)
        {
            // An escaped dot adds a replacement string to the current segment and skips both
            // characters, so no split happens there.
            if (path[i] == EscapeChar && i + 1 < path.Length && path[i + 1] == '.')
            {
                segment += PdfNamedAction.b("", 11);
                i += 2;
                continue;
            }
            if (path[i] == '.')
            {
                list.Add(segment);
                segment = "";
            }
            else
            {
                segment += path[i];
            }
            i++;
        }
        // A trailing empty segment is dropped, but empty segments in the middle are kept: "a..b"
        // gives "a", "", "b", while "a.b." gives "a", "b".
        if (segment != "")
        {
            list.Add(segment);
        }
        return (string[])list.ToArray(typeof(string));
    }

    /// <summary>
    /// Removes every backslash, not only those that precede a dot.
    /// </summary>
    private string RemoveEscapes(string name)
    {
        string result = "";
        foreach (char c in name)
        {
            if (c != EscapeChar)
            {
                result += c;
            }
        }
        return result;
    }

    /// <summary>
    /// 按路径创建节点，不存在的部分将会被自动创建
    /// </summary>
    private XmlNode CreateNode(string path)
    {
        // NodeInserted is detached while elements are appended, so OnNodeChanged does not run for
        // each new element; the handler is reattached before returning, so later edits to the
        // returned node are still written back.
        this.dom.NodeInserted -= OnNodeChanged;
        XmlNode form = this.FormRoot;
        XmlNode node = (form != null) ? form[PdfNamedAction.b("", 0)] : null;
        // With no root child yet, an element holding one empty child element is appended to the
        // document element, and path creation starts from that inner element.
        if (node == null)
        {
            // 为一个空表单对象创建template节点
            XmlElement el = this.dom.CreateElement(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
            XmlElement subform = this.dom.CreateElement(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
            el.AppendChild(subform);
            this.dom.DocumentElement.AppendChild(el);
            if (this.xfaDom is PdfArray)
            {
                PdfArray records = this.xfaDom as PdfArray;
                records.ᜀ(records.ᜉ() - 2, (sprỶ)new sprᴓ(PdfNamedAction.b("", 0)));
                records.ᜀ(records.ᜉ() - 2, new PdfArray2());
            }
            node = subform;
        }

        // Existing nodes are followed only until the first missing segment; from then on each
        // segment is created new, because anything below a newly created element cannot exist yet.
        bool findExisting = true;
        foreach (string name in ParseSegments(path))
        {
            if (name.StartsWith(PdfNamedAction.b("", 0)))
            {
                continue;
            }
            if (findExisting)
            {
                XmlNode result = GetChild(node, name);
                if (result != null)
                {
                    node = result;
                    continue;
                }
            }
            // Appends enough same-named elements for the requested index to exist. For "item[2]"
            // with one item already present, index becomes 2 - 1 = 1, the loop runs for 1 and 0,
            // two elements are added, and the last one is item[2]. Backslashes are removed from
            // the name before the elements are created.
            int index = GetIndex(name);
            string childName = RemoveEscapes(GetName(name));
            index -= node.SelectNodes(childName).Count;
            while (index-- >= 0)
            {
                XmlNode tempnode = node.OwnerDocument.CreateElement(childName);
                node.AppendChild(tempnode);
            }
            node = node.LastChild;
            findExisting = false;
        }
        this.dom.NodeInserted += OnNodeChanged;
        return node;
    }

    /// <summary>
    /// 去掉末尾的控制字符后的长度
    /// </summary>
    private int TrimmedLength(byte[] bytes)
    {
        // Counts how many bytes remain after trailing bytes below 32 are removed. For "<a/>"
        // followed by CR, LF and a zero byte, 7 bytes give 4. An all-control or empty array gives
        // 0.
        int length = bytes.Length;
        for (int i = bytes.Length - 1; i >= 0; i--)
        {
            if (bytes[i] >= 32)
            {
                break;
            }
            length--;
        }
        return length;
    }

    /// <summary>
    /// Loads the XML from either form of xfaDom and registers namespace prefixes for XPath. Any
    /// other type throws PdfException. Event handlers are attached only after loading, so the load
    /// itself triggers no write-back.
    /// </summary>
    public XFADomWrapper(sprỶ dom, XFAForm form)
    {
        this.formModifyDic = new Hashtable();
        this.xfaForm = form;
        dom = sprᷛ.ᜂ(dom);
        this.xfaDom = dom;
        this.dom = new XmlDocument();

        // 查找 xmlns 名字空间
        Hashtable binding = new Hashtable();
        if (dom is PdfArray2)
        {
            (dom as PdfArray2).ᜅ();
            XmlTextReader reader = new XmlTextReader((Stream)(dom as PdfArray2).ᜆ());
            // A null XmlResolver keeps the reader from fetching external DTDs or entities.
            reader.XmlResolver = null;
            this.dom.Load(reader);
        }
        else if (dom is PdfArray)
        {
            // Each PdfArray2 entry is trimmed and appended to one stream, so the joined bytes
            // parse as a single document; entries of any other type are skipped.
            MemoryStream stream = new MemoryStream();
            foreach (sprỶ record in (dom as PdfArray))
            {
                PdfArray2 data = sprᷛ.ᜂ(record) as PdfArray2;
                if (data == null)
                {
                    continue;
                }
                data.ᜅ();
                int count = TrimmedLength(data.ᜃ());
                stream.Write(data.ᜃ(), 0, count);
                using (MemoryStream memoryStream = new MemoryStream(data.ᜃ(), 0, count))
                {
                    // Each stream is also parsed on its own, only to read an xmlns attribute on
                    // its first node. A stream that does not parse alone is skipped by the empty
                    // catch. The key is the value with "xmlns" removed, cut at the first '/', so
                    // "abc/def" is stored under "abc".
                    try
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(memoryStream);
                        XmlAttribute item = doc.FirstChild.Attributes["xmlns"];
                        if (item != null)
                        {
                            string str = item.Value.Replace("xmlns", "");
                            if (str != "")
                            {
                                string[] pg = str.Split('/');
                                if (pg.Length > 0)
                                    binding[pg[0]] = item.Value;
                            }
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
            stream.Seek(0, SeekOrigin.Begin);
            XmlTextReader reader = new XmlTextReader(stream);
            reader.XmlResolver = null;
            this.dom.Load(reader);
        }
        else
        {
            // 不支持的格式异常
            throw new PdfException("itextsharp.dll");
        }

        // For each key found in binding, the namespace URI from the loaded streams is used for
        // that prefix; otherwise a fixed default is registered. This lets the prefixed XPath in
        // TemplateRoot and FormRoot match what the document declares.
        this.nsMgr = new XmlNamespaceManager(this.dom.NameTable);
        this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        if (binding.ContainsKey(PdfNamedAction.b("", 13)))
        {
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), (string)binding[PdfNamedAction.b("", 13)]);
        }
        else
        {
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        if (binding.ContainsKey(PdfNamedAction.b("", 13)))
        {
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), (string)binding[PdfNamedAction.b("", 13)]);
        }
        else
        {
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }
        if (binding.ContainsKey(PdfNamedAction.b("", 13)))
        {
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), (string)binding[PdfNamedAction.b("", 13)]);
        }
        else
        {
            this.nsMgr.AddNamespace(PdfNamedAction.b("", 13), PdfNamedAction.b("", 13));
        }

        // From here on, any change, insertion or removal in the document goes through
        // OnNodeChanged.
        this.dom.NodeChanged += new XmlNodeChangedEventHandler(this.OnNodeChanged);
        this.dom.NodeInserted += new XmlNodeChangedEventHandler(this.OnNodeChanged);
        this.dom.NodeRemoved += new XmlNodeChangedEventHandler(this.OnNodeChanged);
    }

    internal bool IsBatching
    {
        get { return templateLock; }
    }

    /// <summary>
    /// 查找节点或其祖先所属的记录下标，node 返回匹配的节点
    /// </summary>
    private int FindRecordIndex(ref XmlNode node, string[] recordNames)
    {
        // Walks from node up to the document root, moving from an attribute to its OwnerElement.
        // Each ancestor whose full name, or name after the first ':', equals a record name is
        // recorded. A later match overwrites an earlier one, so the outermost matching ancestor
        // wins.
        int index = -1;
        XmlNode found = null;
        while (node != null)
        {
            for (int i = 0; i < recordNames.Length; i++)
            {
                if (node.Name == recordNames[i]
                    || (node.Name.IndexOf(':') != -1 && node.Name.Remove(0, node.Name.IndexOf(':') + 1) == recordNames[i]))
                {
                    index = i;
                    found = node;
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
        // On return node is the matched ancestor, or null together with -1 when nothing matched.
        node = found;
        return index;
    }

    /// <summary>
    /// 记录中各节点的名称
    /// </summary>
    private string[] RecordNames
    {
        get
        {
            // Record names are read from every even position starting at 2, with entry k at
            // position 2 + 2k. The count is records.ᜉ() minus 4, halved, so a value of 8 yields
            // names from positions 2 and 4.
            if (this.childNames == null)
            {
                PdfArray records = this.xfaDom as PdfArray;
                this.childNames = new string[(records.ᜉ() - 4) / 2];
                for (int index = 2; index < records.ᜉ() - 2; index += 2)
                {
                    this.childNames[(index - 2) / 2] = (records.ᜂ(index) as sprᴓ).ᜆ();
                }
            }
            return this.childNames;
        }
    }

    /// <summary>
    /// Serializes the whole document and passes the bytes to the PdfArray2 behind xfaDom; used when
    /// xfaDom is not a PdfArray.
    /// </summary>
    private void LockTemplate()
    {
        MemoryStream stream = new MemoryStream();
        this.dom.Save(stream);
        byte[] bytes = stream.ToArray();
        (sprᷛ.ᜂ(this.xfaDom) as PdfArray2).ᜁ(bytes);
    }

    /// <summary>
    /// Writes only the record's node as UTF-8 OuterXml to position (index + 1) * 2 + 1, which is
    /// the slot right after that record's name. Index 0 goes to 3 and index 1 to 5, next to names
    /// at 2 and 4.
    /// </summary>
    private void LockTemplate(int index, XmlNode node)
    {
        (sprᷛ.ᜂ((this.xfaDom as PdfArray).ᜂ((index + 1) * 2 + 1)) as PdfArray2).ᜁ(Encoding.UTF8.GetBytes(node.OuterXml));
    }

    /// <summary>
    /// Writes each pending record once, using the last node stored for it, then clears the pending
    /// state.
    /// </summary>
    private void FixNames()
    {
        // 空文档
        if (this.formModifyDic.Keys.Count == 0)
            return;
        foreach (int i in this.formModifyDic.Keys)
        {
            XmlNode ck = (XmlNode)this.formModifyDic[i];
            LockTemplate(i, ck);
        }

        ReleaseTemplate();
    }

    /// <summary>
    /// True when a batch recorded any change, either through the flag or through a stored record.
    /// </summary>
    private bool ChildFormModify
    {
        get
        {
            if (this.formModify)
                return true;
            if (this.formModifyDic.Keys.Count > 0)
                return true;
            return false;
        }
    }

    private void ReleaseTemplate()
    {
        this.formModifyDic.Clear();
        this.formModify = false;
    }

    /// <summary>
    /// Batching is one flag, not a counter: a single EndBatch ends it however many BeginBatch calls
    /// came before.
    /// </summary>
    internal void BeginBatch()
    {
        this.templateLock = true;
    }

    internal void EndBatch()
    {
        this.templateLock = false;
        FlushChanges();
    }

    /// <summary>
    /// Does nothing when no change is pending. Otherwise it writes per record for a PdfArray or the
    /// whole document otherwise, then resets the pending state.
    /// </summary>
    private void FlushChanges()
    {
        if (!this.ChildFormModify)
        {
            return;
        }
        if (this.xfaDom is PdfArray)
        {
            FixNames();
        }
        else
        {
            LockTemplate();
        }
        ReleaseTemplate();
    }

    /// <summary>
    /// Changes outside every record are ignored when xfaDom is a PdfArray. Otherwise each change is
    /// either written back at once or, during a batch, only recorded.
    /// </summary>
    private void OnNodeChanged(object sender, XmlNodeChangedEventArgs e)
    {
        if (this.xfaDom is PdfArray)
        {
            XmlNode node = e.Node;
            int index = FindRecordIndex(ref node, this.RecordNames);
            if (index == -1)
            {
                return;
            }
            if (this.IsBatching)
            {
                // Storing by index keeps just one entry per record, so many edits inside one
                // record cause a single write at EndBatch.
                this.formModifyDic[index] = node;
                this.formModify = true;
            }
            else
            {
                LockTemplate(index, node);
            }
        }
        else if (this.IsBatching)
        {
            this.formModify = true;
        }
        else
        {
            LockTemplate();
        }
    }

    /// <summary>
    /// An unprefixed XPath name matches only a no-namespace "data" element directly under the
    /// document node; otherwise the result is null.
    /// </summary>
    public XmlNode DataRoot
    {
        get
        {
            return this.dom.SelectSingleNode("data", this.nsMgr);
        }
    }

    /// <summary>
    /// Tries four expressions in turn and returns the first match, or null when none matches.
    /// </summary>
    public XmlNode TemplateRoot
    {
        get
        {
            XmlNode node = this.dom.SelectSingleNode("form", this.nsMgr);

            if (node == null)
            {
                node = this.dom.SelectSingleNode("xmlns:form", this.nsMgr);
            }


            if (node == null)
            {
                node = this.dom.SelectSingleNode("xdp:form", this.nsMgr);
            }

            if (node == null)
            {
                node = this.dom.SelectSingleNode(PdfNamedAction.b("", 18), this.nsMgr);
            }
            return node;
        }
    }

    public string[] DataNodeNames
    {
        get
        {
            // Selects every element; the two fallback expressions run only when that finds
            // nothing.
            XmlNodeList nodes = this.dom.SelectNodes("//*", this.nsMgr);
            if (nodes.Count == 0)
            {
                nodes = this.dom.SelectNodes(PdfNamedAction.b("", 13), this.nsMgr);
            }
            if (nodes.Count == 0)
            {
                nodes = this.dom.SelectNodes(PdfNamedAction.b("", 13), this.nsMgr);
            }
            ArrayList result = new ArrayList();
            Hashtable hashtable = new Hashtable();
            StringBuilder sb = new StringBuilder();
            foreach (XmlNode node2 in nodes)
            {
                // The shared builder is emptied after each node, and the Hashtable keeps only the
                // first copy of each path, so the result keeps document order without duplicates.
                string path = GetNamespaceStringByNode(node2, sb);
                if (!hashtable.Contains(path))
                {
                    result.Add(path);
                    hashtable.Add(path, true);
                }
                sb.Remove(0, sb.Length);
            }
            return (string[])result.ToArray(typeof(string));
        }
    }

    /// <summary>
    /// Compares the qualified Name, prefix included, and returns the first match; a null node gives
    /// null.
    /// </summary>
    private XmlNode FindChild(XmlNode node, string name)
    {
        XmlNode result = null;
        if (node != null)
        {
            foreach (XmlNode item in node.ChildNodes)
            {
                if (item.Name == name)
                {
                    result = item;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Same match rule as FindChild, but returns every match in document order, or an empty list.
    /// </summary>
    private List<XmlNode> FindChildren(XmlNode node, string name)
    {
        List<XmlNode> result = new List<XmlNode>();
        if (node != null)
        {
            foreach (XmlNode item in node.ChildNodes)
            {
                if (item.Name == name)
                {
                    result.Add(item);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the InnerText of each child of the first matching child, in order, or an empty list
    /// when there is none.
    /// </summary>
    private List<string> GetItems(XmlNode form)
    {
        List<string> result = new List<string>();
        XmlNode items = FindChild(form, PdfNamedAction.b("", 6));
        if (items != null)
        {
            foreach (XmlNode item in items.ChildNodes)
            {
                result.Add(item.InnerText);
            }
        }
        return result;
    }

    /// <summary>
    /// Picks the XfaField subclass from the Name of the ui child's first child; with no ui child a
    /// text field is added. Each branch reads only the nodes that its field type needs.
    /// </summary>
    private void AddField(string fullName, XmlNode form, List<XfaField> fds)
    {
        XmlNode ui = FindChild(form, PdfNamedAction.b("", 2));
        if (ui == null)
        {
            fds.Add(new XfaTextField(xfaForm, fullName, PdfNamedAction.b("", 2)));
            return;
        }

        string tagName = ui.FirstChild.Name;
        if (tagName == PdfNamedAction.b("", 2))
        {
            fds.Add(new XfaButtonField(xfaForm, fullName, tagName));
        }
        else if (tagName == "text")
        {
            XfaTextField fld = new XfaTextField(xfaForm, fullName, tagName);
            fds.Add(fld);
            XmlNode node2 = FindChild(form, PdfNamedAction.b("", 2));
            if (node2 != null)
            {
                fld.ᜀ(node2.InnerText);
            }
        }
        else if (tagName == "dateTime")
        {
            string format = "";
            XmlNode formatNode = FindChild(ui, PdfNamedAction.b("", 2));
            if (formatNode != null)
            {
                format = formatNode.InnerText;
            }
            fds.Add(new XfaDateTimeField(xfaForm, fullName, tagName, format));
        }
        else if (tagName == "choiceList")
        {
            // The value is the concatenated OuterXml of all matching children, markup included.
            // checkListBox is set when the ui attribute matches a fixed value, ignoring case.
            List<string> exportValueArray = GetItems(form);
            string value = "";
            foreach (XmlNode item in FindChildren(form, PdfNamedAction.b("", 2)))
            {
                value += item.OuterXml;
            }
            bool checkListBox = false;
            XmlAttribute attribute = ui.Attributes[PdfNamedAction.b("", 2)];
            if (attribute != null && attribute.Value.Equals(PdfNamedAction.b("", 2), StringComparison.CurrentCultureIgnoreCase))
            {
                checkListBox = true;
            }
            XfaChoiceListField currentField = new XfaChoiceListField(xfaForm, fullName, tagName, exportValueArray, checkListBox);
            currentField.ᜀ(value);
            fds.Add(currentField);
        }
        else if (tagName == "boolean")
        {
            List<string> exportValueArray = GetItems(form);
            fds.Add(new XfaCheckButtonField(xfaForm, fullName, tagName, exportValueArray));
        }
        else if (tagName == "signature")
        {
            fds.Add(new XfaSignatureField(xfaForm, fullName, tagName));
        }
        else if (tagName == PdfNamedAction.b("", 2))
        {
            // valueType starts from a default, may be changed by inspecting the pattern text, and
            // is finally replaced by the name of the first child of the matching ui child when
            // that exists.
            string valueType = PdfNamedAction.b("", 2);
            string pattern = "";
            XmlNode patternNode = FindChild(form, PdfNamedAction.b("", 2));
            if (patternNode != null)
            {
                pattern = patternNode.InnerText;
                int start = pattern.IndexOf(PdfNamedAction.b("", 2));
                int end = pattern.IndexOf(PdfNamedAction.b("", 2));
                if (start >= 0 && end >= 0 && end - start > 1)
                {
                    string inner = pattern.Substring(start + 1, end - start - 1);
                    if (inner.IndexOf(PdfNamedAction.b("", 2)) < 0)
                    {
                        valueType = PdfNamedAction.b("", 2);
                    }
                }
            }
            XmlNode valueNode = FindChild(ui, PdfNamedAction.b("", 2));
            if (valueNode != null && valueNode.FirstChild != null)
            {
                valueType = valueNode.FirstChild.Name;
            }
            // "integer" maps to XfaIntField and "decimal" to XfaDoubleField; every other value
            // type becomes XfaFloatField.
            if (valueType == "integer")
            {
                fds.Add(new XfaIntField(xfaForm, fullName, tagName));
            }
            else if (valueType == "decimal")
            {
                fds.Add(new XfaDoubleField(xfaForm, fullName, tagName));
            }
            else
            {
                fds.Add(new XfaFloatField(xfaForm, fullName, tagName));
            }
        }
        else if (tagName == "barcode")
        {
            XfaBarcodeField fld = new XfaBarcodeField(xfaForm, fullName, tagName);
            fds.Add(fld);
            XmlNode uiNode = FindChild(form, PdfNamedAction.b("", 2));
            if (uiNode != null)
            {
                XmlNode barcodeNode = FindChild(uiNode, PdfNamedAction.b("", 2));
                if (barcodeNode != null)
                {
                    if (barcodeNode.Attributes["length"] != null)
                    {
                        // startChar and endChar keep only the first character of the attribute
                        // value.
                        fld.Length = int.Parse(barcodeNode.Attributes["length"].Value);
                    }
                    if (barcodeNode.Attributes["startChar"] != null)
                    {
                        fld.StartChar = barcodeNode.Attributes["startChar"].Value[0];
                    }
                    if (barcodeNode.Attributes["endChar"] != null)
                    {
                        fld.EndChar = barcodeNode.Attributes["endChar"].Value[0];
                    }
                }
            }
        }
        else if (tagName == "image")
        {
            fds.Add(new XfaImageField(xfaForm, fullName, tagName));
        }
        else
        {
            fds.Add(new XfaField(xfaForm, fullName, tagName));
        }
    }

    /// <summary>
    /// Walks the template depth-first. Nodes that fail the three-name test add no path segment: the
    /// walk goes through their children with the same parent path and the same counter table.
    /// Matching nodes add an escaped, indexed segment and either become a field or open a new
    /// level.
    /// </summary>
    private void GetFormFields(string fullName, XmlNode form, ArrayList v, List<XfaField> fds, Hashtable fullNames)
    {
        if (form.Name != PdfNamedAction.b("", 10) && form.Name != PdfNamedAction.b("", 10) && form.Name != PdfNamedAction.b("", 10))
        {
            foreach (XmlNode item in form)
            {
                GetFormFields(fullName, item, v, fds, fullNames);
            }
            return;
        }

        string name;
        if (form.Attributes[PdfNamedAction.b("", 10)] != null)
        {
            name = form.Attributes[PdfNamedAction.b("", 10)].Value;
        }
        else
        {
            name = PdfNamedAction.b("", 10) + form.LocalName;
        }
        name = name.Replace(PdfNamedAction.b("", 10), EscapeChar + PdfNamedAction.b("", 10));

        // 同名节点加下标 [n]
        int index = 0;
        // Same-named siblings get running indexes starting at 0, so two nodes named a become a
        // with index 0 and a with index 1. Nodes under a transparent wrapper share the counter of
        // the enclosing level.
        if (fullNames.ContainsKey(name))
        {
            index = (int)fullNames[name];
        }
        fullNames[name] = index + 1;
        name = name + PdfNamedAction.b("", 10) + index + PdfNamedAction.b("", 10);

        string path = name;
        if (fullName != null && fullName != "")
        {
            path = fullName + PdfNamedAction.b("", 10) + path;
        }

        // A field node ends the descent: its path goes into v, its XfaField into fds, and its
        // children are not visited.
        if (form.Name == PdfNamedAction.b("", 10))
        {
            v.Add(path);
            AddField(path, form, fds);
            return;
        }

        // Each container starts a new counter table, so indexes restart for its children.
        Hashtable ht = new Hashtable();
        foreach (XmlNode item in form)
        {
            GetFormFields(path, item, v, fds, ht);
        }
    }

    public string[] FieldNames
    {
        get
        {
            // Runs the whole template walk on every read and discards the XfaField list.
            ArrayList v = new ArrayList();
            List<XfaField> results = new List<XfaField>();
            GetFormFields(null, this.TemplateRoot, v, results, new Hashtable());
            return (string[])v.ToArray(typeof(string));
        }
    }

    public List<XfaField> Fields
    {
        get
        {
            // Runs the whole template walk on every read, so each call returns new XfaField
            // objects; the names list is discarded.
            ArrayList v = new ArrayList();
            List<XfaField> results = new List<XfaField>();
            GetFormFields(null, this.TemplateRoot, v, results, new Hashtable());
            return results;
        }
    }

    public XmlNode FormRoot
    {
        get
        {
            return this.dom.SelectSingleNode(PdfNamedAction.b("", 9), this.nsMgr);
        }
    }

    public XmlDocument Document
    {
        get
        {
            return dom;
        }
    }

    private bool IsEmpty(string value)
    {
        return value == "" || value == null;
    }

    /// <summary>
    /// 按路径读取或设置节点的值，设置时不存在的节点将被创建
    /// </summary>
    public string this[string path]
    {
        // Lenient lookup: intermediate segments that do not exist are skipped. Returns InnerXml,
        // so child markup is included, or null when the last segment is not found.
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
            // Strict lookup, unlike the getter: if any segment is missing, the path is created. A
            // path that the getter resolved by skipping segments can therefore lead to new nodes
            // here.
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
            // Only the last direct text child is replaced; element children stay. "<a><b/>x</a>"
            // set to "y" becomes "<a><b/>y</a>". With no text child and an empty or null value,
            // nothing changes.
            XmlText text = null;
            foreach (XmlNode item in node.ChildNodes)
            {
                if (item is XmlText)
                {
                    text = item as XmlText;
                }
            }
            if (text == null && !IsEmpty(value))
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
    /// Lenient lookup, which returns null instead of creating anything when the last segment is
    /// missing.
    /// </summary>
    internal XmlNode FindRequiredNode(string path)
    {
        return LocateNode(path, true);
    }

    /// <summary>
    /// Splits like ParseSegments, but an escaped dot stays a literal '.' in the segment, and a
    /// trailing empty segment is dropped.
    /// </summary>
    private string[] SplitPath(string dblPath)
    {
        ArrayList list = new ArrayList();
        StringBuilder sb = new StringBuilder();
        int i = 0;
        while (i < dblPath.Length)
        {
            if (dblPath[i] == EscapeChar && i + 1 < dblPath.Length && dblPath[i + 1] == '.')
            {
                sb.Append('.');
                i++;
            }
            else if (dblPath[i] == '.')
            {
                list.Add(sb.ToString());
                sb = new StringBuilder();
            }
            else
            {
                sb.Append(dblPath[i]);
            }
            i++;
        }
        if (sb.Length != 0)
        {
            list.Add(sb.ToString());
        }
        return (string[])list.ToArray(typeof(string));
    }

    /// <summary>
    /// Returns the node at path, creating all missing segments through CreateNode when the strict
    /// lookup fails.
    /// </summary>
    internal XmlNode FindNode(string path)
    {
        XmlNode node = LocateNode(path, false);
        if (node == null)
        {
            node = CreateNode(path);
        }
        return node;
    }
}
