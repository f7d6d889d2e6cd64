/*
 * Wraps the XFA XML packet of a PDF form and resolves dotted field names against it. The
 * XfaFormReader built in the constructor supplies the template, datasets and whole document. A
 * name is split on unescaped dots by SplitFieldPath, walked through the template by MatchNode to
 * find its node and build a binding path, and NormalizePath hands that path to XfaDoc for reads
 * and writes. When the indexer writes on a form that is not dynamic, the value is also copied into
 * the matching PdfField, found by exact name or by scoring cached field keys against the path
 * segments.
 */
namespace LanvoDex.Widget
{
    using LanvoDex;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// A XFA Form. All methods may throw exceptions if there is corrupt data.
    /// </summary>
    public sealed partial class XFAForm
    {
        /// <summary>
        /// GetBindingName puts this character in front of each occurrence of a constant in a name;
        /// SplitFieldPath checks for the same backslash as a literal.
        /// </summary>
        public const char FieldNameEscape = '\\';
        /// <summary>
        /// Stays null when the constructor's dictionary lacks the tested entry, so most members
        /// check it first and return null or zero.
        /// </summary>
        internal XfaFormReader XfaDoc;
        /// <summary>
        /// Maps keys built by CollectFields to PdfField objects; GetFieldTable fills it on first
        /// use and then reuses it without rebuilding.
        /// </summary>
        private Hashtable fieldCache;
        /// <summary>
        /// Cached by CreateNamespaceManager so every XPath query shares one prefix mapping.
        /// </summary>
        private XmlNamespaceManager namespaceManager;
        /// <summary>
        /// Document given to the constructor; its Form supplies the PdfField collection and the
        /// dynamic-form flag the indexer setter reads.
        /// </summary>
        private sprἠ amy;
        /// <summary>
        /// Null without XfaDoc; FindTemplateNode and GetTemplateNodes rely on that null to stop
        /// early instead of walking a missing template.
        /// </summary>
        public XmlNode XmlTemplate
        {
            get
            {
                if (this.XfaDoc != null)
                {
                    return this.XfaDoc.TemplateElement();
                }
                else
                {
                    return null;
                }
            }
        }

        public XmlNode XmlDatasets
        {
            get
            {
                if (this.XfaDoc != null)
                {
                    return this.XfaDoc.DatasetsElement();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns XfaDoc.RootElement(), whatever the property name suggests, or null without
        /// XfaDoc.
        /// </summary>
        public XmlNode XmlConfig
        {
            get
            {
                if (this.XfaDoc != null)
                {
                    return this.XfaDoc.RootElement();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Its NameTable seeds the cached namespace manager, so CreateNamespaceManager needs a
        /// non-null XfaDoc.
        /// </summary>
        public XmlDocument XmlDataPackage
        {
            get
            {
                if (this.XfaDoc != null)
                {
                    return this.XfaDoc.Document();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The reader is created only when ᜆ reports the keyed entry, and the same key is then read
        /// with ᜈ; otherwise XfaDoc stays null and the form acts as having no XFA data.
        /// </summary>
        internal XFAForm(sprἠ document, PdfDictionary dictionary)
        {
            if (dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.DecryptString("&(", 7)))
            {
                this.XfaDoc = new XfaFormReader(dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.DecryptString("&(", 7)), this);
            }

            this.amy = document;
        }

        [Obsolete("please use xfaField to set value")]
        public string this[string XmlPath]
        {
            get
            {
                string fieldName;
                // NormalizePath returns either the template binding path or the input unchanged;
                // null only when a template node was found whose binding resolved to null, and
                // then no value is read.
                fieldName = this.NormalizePath(XmlPath);
                if (fieldName == null)
                {
                    return null;
                }

                return this.XfaDoc.GetFieldValue(fieldName);
            }

            set
            {
                // The XFA data is written first; the PdfField copy below happens only for forms
                // that are not dynamic.
                string fieldName = this.NormalizePath(XmlPath);
                string text = value;
                LanvoDex.Fields.PdfField field;
                if (fieldName != null)
                {
                    this.XfaDoc.SetFieldValue(fieldName, text);
                }

                // The cast assumes amy.Form is a PdfFormWidget; dynamic forms keep their values
                // only in the XFA data.
                if ((this.amy.Form as PdfFormWidget).IsDynamicForm)
                {
                    return;
                }

                // An exact lookup by the full XmlPath is tried first; an empty collection skips
                // straight to the fuzzy FindField search.
                if (this.amy.Form.Fields.Count > 0)
                {
                    field = this.amy.Form.Fields[XmlPath];
                }
                else
                {
                    field = null;
                }

                if (field == null)
                {
                    field = this.FindField(XmlPath);
                }

                if (field != null)
                {
                    // Only a field whose dictionary holds the tested entry gets its string
                    // replaced; other fields keep their value.
                    if (field.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.DecryptString("&(", 2)))
                    {
                        (field.Dictionary.ᜈ(LanvoDex.Actions.PdfNamedAction.DecryptString("&(", 2)) as PdfString).Text = value;
                    }
                }
            }
        }

        internal bool HasTemplate(string path)
        {
            // True when GetFieldNode yields a node for the path.
            return this.GetFieldNode(path) != null;
        }

        internal XmlNode GetFieldNode(string path)
        {
            // The normalized name serves only to reject paths whose binding resolves to null; the
            // lookup itself receives the path as given.
            string fieldName = this.NormalizePath(path);
            if (fieldName == null)
            {
                return null;
            }

            return this.XfaDoc.GetNode(path);
        }

        /// <summary>
        /// Walks a field tree depth first, filling table with leaf fields. Each key is the prefix
        /// plus a constant separator plus the field name; nodes whose dictionary has the tested
        /// entry are treated as collections and recursed with that key as the new prefix. A null
        /// collection adds nothing.
        /// </summary>
        private void CollectFields(ICollection fields, string prefix, Hashtable table)
        {
            LanvoDex.Fields.PdfField field;
            string key, itemKey;
            IEnumerator fieldEnum;
            if (fields == null)
            {
                return;
            }

            // Explicit enumerator with disposal in finally, matching what foreach would do.
            fieldEnum = fields.GetEnumerator();
            try
            {
                while (fieldEnum.MoveNext())
                {
                    object current = fieldEnum.Current;
                    if (current is LanvoDex.Fields.PdfField)
                    {
                        field = ((LanvoDex.Fields.PdfField)current);
                        if (prefix != null)
                        {
                            key = prefix + LanvoDex.Actions.PdfNamedAction.DecryptString("[]XQG_\x1b[QBGQVHDAV\x1b", 14) + field.Name;
                        }
                        else
                        {
                            key = field.Name;
                        }

                        // Fields passing this test are containers and recurse; they are not added
                        // to the table themselves.
                        if (field.Dictionary.ᜆ(LanvoDex.Actions.PdfNamedAction.DecryptString("[]XQG_\x1b[QBGQVHDAV\x1b", 14)))
                        {
                            this.CollectFields(field as System.Collections.ICollection, key, table);
                        }
                        else
                        {
                            // A non-empty value from ake() wins over the built key. Either way a
                            // later field with the same key overwrites an earlier one in the
                            // Hashtable.
                            itemKey = field.ake();
                            if (itemKey != "")
                            {
                                table[itemKey] = field;
                            }
                            else
                            {
                                table[key] = field;
                            }
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable = fieldEnum as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        private Hashtable GetFieldTable()
        {
            if (this.fieldCache == null)
            {
                this.fieldCache = new Hashtable();
                // The root prefix is "" rather than null, so every top-level key still starts with
                // the separator constant.
                this.CollectFields(this.amy.Form.Fields as System.Collections.ICollection, "", this.fieldCache);
            }

            return this.fieldCache;
        }

        /// <summary>
        /// Gets a readonly collection of all fields in the document.
        /// </summary>
        public System.Collections.Generic.List<string> Fields
        {
            get
            {
                if (this.XfaDoc == null)
                {
                    return null;
                }

                // Builds a fresh list on every call, so changes to it never reach the form; null
                // when there is no XFA data.
                return new System.Collections.Generic.List<string>(this.XfaDoc.GetFieldNames());
            }
        }

        /// <summary>
        /// Gets a readonly collection of all fields in the document.
        /// </summary>
        public System.Collections.Generic.List<XfaField> XfaFields
        {
            get
            {
                if (this.XfaDoc == null)
                {
                    return null;
                }

                return new System.Collections.Generic.List<XfaField>(this.XfaDoc.GetFields());
            }
        }

        public int Count
        {
            get
            {
                if (this.XfaDoc == null)
                {
                    return 0;
                }

                // Counts names from GetFieldNames; 0 when there is no XfaDoc rather than throwing.
                return this.XfaDoc.GetFieldNames().Length;
            }
        }

        /// <summary>
        /// Cuts the name at the first occurrence of a constant marker and keeps what comes before
        /// it; a name without the marker is returned unchanged.
        /// </summary>
        private string StripIndex(string name)
        {
            int pos;
            pos = name.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("\x0eꬠꬼꭄꭢꩰꬼꩠꬮ俚억愤え儴", 6));
            if (pos != -1)
            {
                name = name.Substring(0, pos);
            }

            return name;
        }

        /// <summary>
        /// Scans the whole cached field table and keeps entries whose last '.'-separated key
        /// segment equals name after StripIndex on both sides; the result can be empty.
        /// </summary>
        private Hashtable GetFieldsByName(string prefix, ICollection fields, string name)
        {
            string key, itemKey;
            string[] temp;
            Hashtable result = new Hashtable();
            Hashtable table = this.GetFieldTable();
            IEnumerator keyEnum = table.Keys.GetEnumerator();
            try
            {
                while (keyEnum.MoveNext())
                {
                    key = (string)keyEnum.Current;
                    temp = key.Split(new char[] { '.' });
                    itemKey = temp[temp.Length - 1];
                    if (StripIndex(itemKey) == StripIndex(name))
                    {
                        result[key] = table[key];
                    }
                }
            }
            finally
            {
                IDisposable disposable = keyEnum as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Uses only the last path segment to gather candidates, then lets FindBestMatch pick among
        /// them with the full segment list; null when nothing matches.
        /// </summary>
        private LanvoDex.Fields.PdfField FindField(string path)
        {
            string[] nodePath;
            nodePath = path.Split(new char[] { '.' });
            string name = nodePath[nodePath.Length - 1];
            Hashtable candidates = this.GetFieldsByName(null, this.amy.Form.Fields as System.Collections.ICollection, name);
            return this.FindBestMatch(nodePath, candidates);
        }

        /// <summary>
        /// Picks the candidate whose key shares the most segments with nodePath. A tie goes to the
        /// key with fewer segments; ties of equal length depend on Hashtable enumeration order,
        /// which is not fixed. Empty candidates give null.
        /// </summary>
        private LanvoDex.Fields.PdfField FindBestMatch(string[] nodePath, Hashtable candidates)
        {
            string key;
            string[] matchNodeArray;
            int matchValue;
            int max;
            LanvoDex.Fields.PdfField result;
            string[] maxMatchNodeArray;
            matchValue = 0;
            // Starting at -1 makes the first candidate win even with zero matches, so
            // maxMatchNodeArray is set before any tie comparison uses it.
            max = -1;
            result = null;
            maxMatchNodeArray = null;
            IEnumerator keyEnum = candidates.Keys.GetEnumerator();
            try
            {
                while (keyEnum.MoveNext())
                {
                    key = (string)keyEnum.Current;
                    matchNodeArray = key.Split(new char[] { '.' });
                    matchValue = this.CountMatches(nodePath, matchNodeArray);
                    if (matchValue > max)
                    {
                        result = (LanvoDex.Fields.PdfField)candidates[key];
                        maxMatchNodeArray = matchNodeArray;
                        max = matchValue;
                    }
                    else if (matchValue == max)
                    {
                        //if path is close match try to allways get shorter path
                        if (matchNodeArray.Length < maxMatchNodeArray.Length)
                        {
                            result = (LanvoDex.Fields.PdfField)candidates[key];
                            maxMatchNodeArray = matchNodeArray;
                            max = matchValue;
                        }
                    }
                }
            }
            finally
            {
                IDisposable disposable = keyEnum as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Walks both arrays from the end, comparing segments after StripIndex; after a hit the
        /// candidate cursor moves left of it. Example: path [form, name] against [form, sub, name]:
        /// "name" hits at index 2, then "form" hits at index 0, giving 2.
        /// </summary>
        private int CountMatches(string[] path, string[] candidate)
        {
            string segment, other;
            int matches, last;
            matches = 0;
            last = candidate.Length - 1;
            for (int k = path.Length - 1; k >= 0; k--)
            {
                segment = path[k];
                for (int m = last; m >= 0; m--)
                {
                    other = candidate[m];
                    if (StripIndex(segment) == StripIndex(other))
                    {
                        matches++;
                        last = m - 1;
                    }
                }
            }

            return matches;
        }

        /// <summary>
        /// Copies every element but the first into a new list, leaving the caller's path unchanged;
        /// an empty or one-element list gives an empty one.
        /// </summary>
        private ArrayList SkipFirst(ArrayList list)
        {
            ArrayList result;
            result = new ArrayList();
            for (int i = 1; i < list.Count; i++)
            {
                result.Add(list[i]);
            }

            return result;
        }

        /// <summary>
        /// Starts from name with each occurrence of a constant prefixed by FieldNameEscape. If the
        /// node has a bind child, one attribute value takes its reference attribute (only when that
        /// lacks a constant substring) with two constants stripped, and another value yields null,
        /// which MatchNode passes up as "no binding".
        /// </summary>
        private string GetBindingName(XmlNode node, string name)
        {
            string value;
            XmlAttribute match;
            XmlAttribute reference;
            value = name.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4), FieldNameEscape.ToString() + LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4));
            XmlNode bindNode = node.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4), this.NamespaceManager);
            if (bindNode != null && bindNode.Attributes != null)
            {
                match = bindNode.Attributes[LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4)];
                if (match != null)
                {
                    if (match.Value == LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4))
                    {
                        reference = bindNode.Attributes[LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4)];
                        if (reference != (XmlAttribute)null && reference.Value.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4)) == -1)
                        {
                            value = reference.Value.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4), "").Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("šҰتपా", 4), "");
                        }
                    }
                    else if (match.Value == LanvoDex.Actions.PdfNamedAction.DecryptString("ੑ୓୯\v୓୷ଷ୸୅\x0b", 4))
                    {
                        value = null;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Fails fast with null node and null xpath when there is no template; otherwise splits the
        /// name and starts the recursive search at the template root.
        /// </summary>
        internal XmlNode FindTemplateNode(string fieldName, out string xpath)
        {
            ArrayList path;
            string[] names;
            if (this.XmlTemplate == null)
            {
                xpath = null;
                return null;
            }

            path = new ArrayList();
            names = SplitFieldPath(fieldName);
            for (int i = 0; i < names.Length; i++)
            {
                path.Add(names[i]);
            }

            return this.MatchNode(this.XmlTemplate, path, out xpath);
        }

        /// <summary>
        /// Recursively finds the template node for path under parent and returns the binding path
        /// in binding. An empty path returns parent with binding "". Named children that match
        /// path[0] consume a segment; some containers are searched with the same path, so unnamed
        /// levels are skipped. On failure both results are null.
        /// </summary>
        private XmlNode MatchNode(XmlNode parent, ArrayList path, out string binding)
        {
            string nodeName;
            string[] nameParts;
            string childBinding;
            XmlAttribute nameAttribute;
            XmlNode child, match;
            int index, bracket, count;
            IEnumerator nodeEnum;
            if (path.Count == 0)
            {
                binding = "";
                return parent;
            }

            nodeName = path[0] as string;
            index = 0;
            // A segment such as "item[2]" selects the third same-named sibling: nodeName becomes
            // "item" and index 2, with the closing character dropped by Substring.
            bracket = nodeName.IndexOf('[');
            count = -1;
            if (bracket != -1)
            {
                nameParts = nodeName.Split(new char[] { '[' });
                nodeName = nameParts[0];
                try
                {
                    index = Convert.ToInt32(nameParts[1].Substring(0, nameParts[1].Length - 1));
                }
                catch (Exception)
                {
                    // Any failure to read the number between the brackets is reported as an
                    // ArgumentException instead of the conversion error.
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("&$PZRT[\x1b]T@X@^[^TQ]GrZQV_VF@@WQ\x7f^QI@WLV@", 15));
                }
            }

            nodeEnum = parent.ChildNodes.GetEnumerator();
            try
            {
                while (nodeEnum.MoveNext())
                {
                    child = (XmlNode)nodeEnum.Current;
                    nameAttribute = null;
                    if (child.Attributes != null)
                    {
                        nameAttribute = child.Attributes[LanvoDex.Actions.PdfNamedAction.DecryptString("&$Number", 15)];
                    }

                    if (child.Name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 15) || child.Name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 15))
                    {
                        if (nameAttribute == null || nameAttribute.Value != nodeName)
                        {
                            continue;
                        }

                        // count starts at -1, so the first same-named sibling gets 0 and matches
                        // the default index.
                        count++;
                        if (count != index)
                        {
                            continue;
                        }

                        // The final segment ends the search here, with the binding taken from this
                        // node alone.
                        if (path.Count == 1)
                        {
                            binding = this.GetBindingName(child, path[0] as string);
                            return child;
                        }

                        if (child.Name != LanvoDex.Actions.PdfNamedAction.DecryptString("", 15) || path.Count != 2)
                        {
                            continue;
                        }

                        // Deeper matches combine this node's binding with the child's through
                        // CombinePath; a null child binding makes the whole binding null.
                        match = this.MatchNode(child, this.SkipFirst(path), out childBinding);
                        if (match == null)
                        {
                            continue;
                        }

                        if (childBinding != null)
                        {
                            binding = this.CombinePath(this.GetBindingName(child, path[0] as string), childBinding);
                        }
                        else
                        {
                            binding = null;
                        }

                        return match;
                    }
                    else if (child.Name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 15) || child.Name == LanvoDex.Actions.PdfNamedAction.DecryptString("", 15))
                    {
                        // A named container must match the current segment and consume it, like a
                        // named leaf.
                        if (nameAttribute != null)
                        {
                            if (nameAttribute.Value != nodeName)
                            {
                                continue;
                            }

                            count++;
                            if (count != index)
                            {
                                continue;
                            }

                            match = this.MatchNode(child, this.SkipFirst(path), out childBinding);
                            if (match == null)
                            {
                                continue;
                            }

                            if (childBinding != null)
                            {
                                binding = this.CombinePath(this.GetBindingName(child, path[0] as string), childBinding);
                            }
                            else
                            {
                                binding = null;
                            }

                            return match;
                        }

                        // An unnamed container is searched with the full path, so it does not
                        // consume a segment; only when path[0] starts with a constant is a retry
                        // made that skips the first segment.
                        match = this.MatchNode(child, path.Clone() as ArrayList, out childBinding);
                        if (match == null)
                        {
                            if (!path[0].ToString().StartsWith(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15)))
                            {
                                continue;
                            }

                            match = this.MatchNode(child, this.SkipFirst(path), out childBinding);
                            if (match == null)
                            {
                                continue;
                            }
                        }

                        binding = childBinding;
                        return match;
                    }
                    else if (child.NodeType == XmlNodeType.Element)
                    {
                        // Any other element is entered with the full path, so matches can sit
                        // under arbitrary wrapper elements; the first match in document order
                        // wins.
                        match = this.MatchNode(child, path.Clone() as ArrayList, out childBinding);
                        if (match == null)
                        {
                            continue;
                        }

                        binding = childBinding;
                        return match;
                    }
                }
            }
            finally
            {
                IDisposable disposable = nodeEnum as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            // No child matched, so the caller moves on to its next sibling.
            binding = null;
            return null;
        }

        /// <summary>
        /// Splits on dots, where backslash-dot stands for a literal dot. Example: "a\.b.c" gives
        /// ["a.b", "c"]. "a..b" keeps an empty middle segment, a trailing dot adds no segment, and
        /// an empty string gives an empty array.
        /// </summary>
        internal static string[] SplitFieldPath(string path)
        {
            string[] result;
            int i;
            ArrayList targetArray;
            int pos;
            string tempStr;
            targetArray = new ArrayList();
            pos = 0;
            tempStr = "";
            while (pos < path.Length)
            {
                // Escaped dot
                if (path[pos] == '\\' && pos + 1 < path.Length && path[pos + 1] == '.')
                {
                    tempStr = tempStr + ".";
                    pos += 2;
                    continue;
                }

                // Regular char
                if (path[pos] != '.')
                {
                    tempStr = tempStr + path[pos].ToString();
                    pos += 1;
                    continue;
                }

                // A non-escaped dot
                targetArray.Add(tempStr);
                tempStr = "";
                pos += 1;
            }

            // Keeps the final segment only when it is non-empty, which is why a trailing dot adds
            // nothing.
            if (tempStr != "")
            {
                targetArray.Add(tempStr);
            }

            result = new string[targetArray.Count];
            for (i = 0; i < targetArray.Count; i++)
            {
                result[i] = (string)targetArray[i];
            }

            return result;
        }

        /// <summary>
        /// Gets an Xml Node of a fild by fully qualified name.
        /// </summary>
        /// <param name="fieldName">fully qualified name as `dataset.xml.payer.name.first`</param>
        /// <returns></returns>
        public XmlNode GetTemplate(string fieldName)
        {
            string xpath;
            // The binding path is found but discarded; only the node is returned.
            return this.FindTemplateNode(fieldName, out xpath);
        }

        public bool CheckFieldExists(string fieldName)
        {
            // Builds the name list from XfaDoc each time and compares with exact, case-sensitive
            // string equality; false without XFA data.
            if (this.Fields != null)
            {
                return this.Fields.IndexOf(fieldName) >= 0;
            }

            return false;
        }

        /// <summary>
        /// Gets the XmlDataSets node.
        /// </summary>
        public XmlNode GetDataSets()
        {
            return this.XmlDatasets;
        }

        /// <summary>
        /// Gets the XmlConfig node.
        /// </summary>
        public XmlNode GetConfig()
        {
            return this.XmlConfig;
        }

        private bool IsEmpty(string value)
        {
            // Treats null and "" alike, so CombinePath handles both the same.
            if (value == "" || value == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Convine two string use '.' or empty concat
        /// </summary>
        private string CombinePath(string first, string second)
        {
            if (!this.IsEmpty(first))
            {
                if (!this.IsEmpty(second))
                {
                    return first + LanvoDex.Actions.PdfNamedAction.DecryptString("šŦƎ", 17) + second;
                }

                return first;
            }
            else if (!this.IsEmpty(second))
            {
                return second;
            }
            else
            {
                return null;
            }
        }

        internal XmlNodeList GetTemplateNodes()
        {
            if (this.XmlTemplate == null)
            {
                return null;
            }

            // Unlike NamespaceManager, this builds a fresh manager per call, binding one prefix to
            // the template's own namespace for the query.
            XmlNamespaceManager manager = new XmlNamespaceManager(this.XmlTemplate.OwnerDocument.NameTable);
            manager.AddNamespace(LanvoDex.Actions.PdfNamedAction.DecryptString("ĽǻǦǸ", 4), this.XmlTemplate.NamespaceURI);
            return this.XmlTemplate.SelectNodes(LanvoDex.Actions.PdfNamedAction.DecryptString("ĽǻǦǸ", 4), manager);
        }

        internal XmlNamespaceManager CreateNamespaceManager()
        {
            // Created once and cached; its first call needs XmlDataPackage and XmlTemplate to be
            // non-null. Without datasets the second prefix is bound to a constant URI so queries
            // using it still resolve.
            if (this.namespaceManager == null)
            {
                this.namespaceManager = new XmlNamespaceManager(this.XmlDataPackage.NameTable);
                this.namespaceManager.AddNamespace(LanvoDex.Actions.PdfNamedAction.DecryptString("ؾׯעךؽׯצ\x0b\x0eאױ", 17), this.XmlTemplate.NamespaceURI);
                if (this.XmlDatasets != null)
                {
                    this.namespaceManager.AddNamespace(LanvoDex.Actions.PdfNamedAction.DecryptString("ؾׯעךؽׯצ\x0b\x0eאױ", 17), this.XmlDatasets.NamespaceURI);
                }
                else
                {
                    this.namespaceManager.AddNamespace(LanvoDex.Actions.PdfNamedAction.DecryptString("ؾׯעךؽׯצ\x0b\x0eאױ", 17), LanvoDex.Actions.PdfNamedAction.DecryptString("ؾׯעךؽׯצ\x0b\x0eאױ", 17));
                }
            }

            return this.namespaceManager;
        }

        internal XmlNamespaceManager NamespaceManager
        {
            get
            {
                return this.CreateNamespaceManager();
            }
        }

        /// <summary>
        /// Does nothing for a null node; otherwise creates the attribute if absent and always
        /// overwrites its value with the same constant.
        /// </summary>
        internal static void EnsureAttribute(XmlNode node)
        {
            XmlAttribute attribute;
            if (node != null)
            {
                attribute = node.Attributes[LanvoDex.Actions.PdfNamedAction.DecryptString("}w{ypyn\x7f^\x7fwwg__lf", 19)];
                if (attribute == null)
                {
                    attribute = node.OwnerDocument.CreateAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("}w{ypyn\x7f^\x7fwwg__lf", 19));
                    node.Attributes.Append(attribute);
                }

                attribute.Value = LanvoDex.Actions.PdfNamedAction.DecryptString("ǠȦǡ", 19);
            }
        }

        /// <summary>
        /// Gets an Xml Node of a fild by xpath name.
        /// </summary>
        /// <param name="xpath">regular xpath</param>
        /// <returns></returns>
        internal XmlNode GetDatasetNode(string xpath)
        {
            // Delegates to XfaDoc, which may create the node; XfaDoc must be non-null.
            return this.XfaDoc.GetOrCreateNode(xpath);
        }

        /// <summary>
        /// Returns the template binding path when a node is found, else the path unchanged. When
        /// the first lookup fails and a constant marker appears after position 0, the text before
        /// the marker, with trailing dots trimmed, is looked up instead.
        /// </summary>
        internal string NormalizePath(string path)
        {
            string xpath, fileds, rest;
            XmlNode node;
            int pos, start, end;
            xpath = "";
            node = this.FindTemplateNode(path, out xpath);
            if (node == (XmlNode)null && path.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("$\"йޘџعޖѷѧ֓ص\"", 9)) > 0)
            {
                pos = path.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("$\"йޘџعޖѷѧ֓ص\"", 9));
                fileds = path.Substring(0, pos);
                rest = path.Substring(pos + 1);
                if (rest.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("$\"йޘџعޖѷѧ֓ص\"", 9)) >= 0)
                {
                    start = rest.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("$\"йޘџعޖѷѧ֓ص\"", 9));
                    end = rest.IndexOf(LanvoDex.Actions.PdfNamedAction.DecryptString("$\"йޘџعޖѷѧ֓ص\"", 9));
                    int.Parse(rest.Substring(start + 1, end - start - 1));
                }

                // Trailing dots would otherwise make SplitFieldPath produce a different segment
                // list.
                fileds = fileds.TrimEnd(new char[] { '.' });
                node = this.FindTemplateNode(fileds, out xpath);
            }

            if (node != null)
            {
                return xpath;
            }

            // Falling back to the raw path lets callers still address data paths the template does
            // not describe.
            return path;
        }

        internal void FlushDocument()
        {
            if (this.XfaDoc != null)
            {
                // Only forwards to XfaDoc.Suspend; without XFA data nothing happens.
                this.XfaDoc.Suspend();
            }
        }

        internal void ReleaseDocument()
        {
            if (this.XfaDoc != null)
            {
                // Only forwards to XfaDoc.Resume; without XFA data nothing happens.
                this.XfaDoc.Resume();
            }
        }

        /// <summary>
        /// Holds a measurement parsed from XFA text together with the page whose document settings
        /// decide the conversion factor.
        /// </summary>
        internal class MeasureValue
        {
            private double m_value;
            private string m_unit;
            private PdfPageBase m_page;
            internal MeasureValue(PdfPageBase page, string text)
            {
                this.m_page = page;
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(LanvoDex.Actions.PdfNamedAction.DecryptString("\x0f>ƺʂ͢ϒѢӫי۫߬म\x0fƹ", 1));
                System.Text.RegularExpressions.Match match = regex.Match(text);
                // On a match, group 1 is parsed as a number with invariant culture and group 3
                // kept as the unit; without a match the value stays 0.
                if (match.Captures.Count > 0)
                {
                    this.m_value = Convert.ToDouble(match.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                    this.m_unit = match.Groups[3].Value;
                }
            }

            internal double ToPoints
            {
                get
                {
                    double points;
                    double factor;
                    factor = 1;
                    points = 72;
                    // The factor comes from the document's page unit, not from the parsed unit:
                    // millimetres give 72 / 25.4 ≈ 2.835, inches give 72, any other unit gives 1.
                    // Example: 10 with millimetres yields about 28.35.
                    if (this.m_page.Document.PageSettings.Unit == LanvoDex.Graphics.PdfGraphicsUnit.Millimeter)
                    {
                        factor = points / 25.4;
                    }
                    else if (this.m_page.Document.PageSettings.Unit == LanvoDex.Graphics.PdfGraphicsUnit.Inch)
                    {
                        factor = points;
                    }

                    return this.m_value * factor;
                }
            }
        }

        internal class MeasuredText
        {
            private double m_value;
            private string m_text = (string.Empty);
            internal MeasuredText(PdfPageBase page, System.Xml.XmlNode node)
            {
                XmlNode measureNode;
                // Queries use the namespace manager of the page's document XFAForm, so that form
                // must be a PdfFormWidget carrying XFA data.
                measureNode = node.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.DecryptString("Ɒ˓ΦѰӻטڤެे~", 19), (page.Document.Form as PdfFormWidget).XFAForm.NamespaceManager);
                if (measureNode != null)
                {
                    if (measureNode.Attributes[LanvoDex.Actions.PdfNamedAction.DecryptString("Ɒ˓ΦѰӻטڤެे~", 19)] != (XmlAttribute)null)
                    {
                        // The attribute text goes through MeasureValue.ToPoints; when the
                        // attribute is missing Measure stays 0.
                        this.m_value = new MeasureValue(page, measureNode.Attributes[LanvoDex.Actions.PdfNamedAction.DecryptString("Ɒ˓ΦѰӻטڤެे~", 19)].Value).ToPoints;
                    }

                    XmlNode textNode = measureNode.SelectSingleNode(LanvoDex.Actions.PdfNamedAction.DecryptString("Ɒ˓ΦѰӻטڤެे~", 19), (page.Document.Form as PdfFormWidget).XFAForm.NamespaceManager);
                    if (textNode != null)
                    {
                        // Text stays empty unless the inner node is found.
                        this.m_text = textNode.InnerText;
                    }
                }
            }

            internal double Measure
            {
                get
                {
                    return this.m_value;
                }
            }

            internal string Text
            {
                get
                {
                    return this.m_text;
                }
            }
        }
    }
}
