/*
 * Wraps the XFA XML package of a PDF form: it exposes the package's nodes and document through the
 * binder held in Package, and maps dotted field paths to template nodes, dataset nodes and
 * matching AcroForm fields. SplitFieldPath breaks a path into segments, FindTemplateNode resolves
 * them against the template tree, and NormalizeFieldPath turns the result into the binding path
 * that the binder reads and writes. When a value is written and the form is not dynamic, the
 * matching AcroForm field is found either by its full name or by FindFormField, which scores
 * cached field names by how many path segments match. The field index and the namespace manager
 * are built on first use and then kept. Most members return null or zero when the dictionary held
 * no XFA entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.Widget;
using LanvoDex.Graphics;
using LanvoDex.Security;
using System.Globalization;
using LanvoDex.General;


namespace LanvoDex.Widget
{
    public sealed partial class XFAForm
    {
        /// <summary>
        /// Escape character for a dot inside a segment. SplitFieldPath treats a backslash followed
        /// by '.' as part of the segment rather than as a separator, and GetBindingName prefixes
        /// this character when it rewrites names.
        /// </summary>
        public const char FieldNameEscape = '\\';
        /// <summary>
        /// Stays null when the constructor's dictionary lacks the XFA key; every member that
        /// touches it checks for null first, except FindFieldNode, GetDatasetNode and the indexer.
        /// </summary>
        internal XfaDataBinder Package;
        /// <summary>
        /// Maps field names to PdfField objects. GetFieldIndex builds it on first use and reuses it
        /// afterwards.
        /// </summary>
        private Hashtable fieldCache;
        /// <summary>
        /// Built on first use by BuildNamespaceManager and reused afterwards.
        /// </summary>
        private XmlNamespaceManager namespaceManager;

        public XmlNode XmlTemplate
        {
            get
            {
                if (Package != null)
                {
                    return this.Package.TemplateNode();
                }

                return null;
            }
        }


        public XmlNode XmlDatasets
        {
            get
            {
                if (Package != null)
                {
                    return this.Package.ConfigNode();
                }

                return null;
            }
        }


        public XmlNode XmlConfig
        {
            get
            {
                if (Package != null)
                {
                    return this.Package.DataNode();
                }

                return null;
            }
        }

        public XmlDocument XmlDataPackage
        {
            get
            {
                if (Package != null)
                {
                    return this.Package.Document();
                }

                return null;
            }
        }

        /// <summary>
        /// Package is created only when the dictionary contains the looked-up key. The document is
        /// stored either way, because the indexer and the field lookups reach the AcroForm fields
        /// through it.
        /// </summary>
        internal XFAForm(EditablePdfDocument document, PdfObjectDictionary dictionary)
        {
            if (dictionary.ContainsName(PdfNamedAction.b("", 18)))
                this.Package = new XfaDataBinder(dictionary.izy(PdfNamedAction.b("", 18)), this);

            this.atkq = document;
        }
        /// <summary>
        /// please use xfaField to set value
        /// </summary>
        [Obsolete("please use xfaField to set value")]
        public string this[string XmlPath]
        {
            // The path is first resolved to its binding name. A null binding, which happens when
            // the template node exists but has no usable binding, makes the getter return null
            // without asking the binder.
            get
            {
                string fieldName = this.NormalizeFieldPath(XmlPath);
                if (fieldName == null)
                    return null;
                return this.Package.ypy(fieldName);
            }
            // The binder is updated first. For dynamic forms the method stops there; otherwise the
            // AcroForm field's string entry is overwritten too, so both representations carry the
            // same text.
            set
            {
                string fieldName = this.NormalizeFieldPath(XmlPath);
                string fieldValue = value;
                if (fieldName != null)
                    this.Package.ypm(fieldName, fieldValue);
                if ((this.atkq.Form as PdfFormWidget).IsDynamicForm)
                    return;
                PdfField found;
                // An exact full-name lookup is tried only when fields exist. If it finds nothing,
                // FindFormField falls back to a best match on the last path segment.
                if (this.atkq.Form.Fields.Count > 0)
                {
                    found = this.atkq.Form.Fields[XmlPath];
                }
                else
                {
                    found = null;
                }
                PdfField obj = found;
                if (obj == null)
                    obj = this.FindFormField(XmlPath);
                if (obj != null && obj.Dictionary.ContainsName(PdfNamedAction.b("", 6)))
                    ((obj.Dictionary.izy(PdfNamedAction.b("", 6)) as PdfString)).SetText(value);
            }
        }
        internal bool HasFieldNode(string fieldPath)
        {
            return this.FindFieldNode(fieldPath) != null;
        }
        /// <summary>
        /// Returns null when NormalizeFieldPath yields null, that is, when the template node exists
        /// but has no binding. Otherwise the original path, not the normalized one, goes to the
        /// binder.
        /// </summary>
        internal XmlNode FindFieldNode(string fieldPath)
        {
            string fieldName = this.NormalizeFieldPath(fieldPath);
            if (fieldName == null)
                return null;
            return this.Package.GetNode(fieldPath);
        }
        /// <summary>
        /// Walks the field tree depth-first. A field whose dictionary has the child key is treated
        /// as a container: the method recurses into it with its full name as the prefix, and the
        /// container itself is not indexed. Each leaf is stored under eri() when that returns a
        /// non-empty string, and otherwise under its full dotted name. A later leaf with the same
        /// key replaces the earlier one.
        /// </summary>
        private void CollectFields(ICollection fields, string prefix, Hashtable index)
        {
            if (fields != null)
            {
                foreach (IEnabledState item in fields)
                {
                    if (!(item is PdfField))
                        continue;
                    PdfField pdfField = (PdfField)item;
                    string name = (string)null;
                    // The top-level call passes "" rather than null, so top-level names still get
                    // the separator in front. For example, field "a" becomes the separator
                    // followed by "a".
                    if (prefix != null)
                        name = prefix + PdfNamedAction.b("", 17) + pdfField.Name;
                    else
                        name = pdfField.Name;
                    if (pdfField.Dictionary.ContainsName(PdfNamedAction.b("", 17)))
                    {
                        this.CollectFields(pdfField as ICollection, name, index);
                        continue;
                    }
                    string shortName = pdfField.eri();
                    if (!(shortName != ""))
                        index[name] = pdfField;
                    else
                        index[shortName] = pdfField;
                }
            }
        }
        /// <summary>
        /// Built once from the form's current field collection. Fields added to the form later do
        /// not appear until fieldCache is set back to null.
        /// </summary>
        private Hashtable GetFieldIndex()
        {
            if (this.fieldCache == null)
            {
                this.fieldCache = new Hashtable();
                this.CollectFields(this.atkq.Form.Fields as ICollection, "", this.fieldCache);
            }
            return this.fieldCache;
        }
        /// <summary>
        /// Builds a new list on every call, so changing the returned list does not affect the
        /// package. Returns null, not an empty list, when there is no package.
        /// </summary>
        public List<string> Fields
        {
            get
            {
                if (this.Package == null)
                    return null;
                return new List<string>((IEnumerable<string>)this.Package.FieldNames());
            }
        }

        public List<XfaField> XfaFields
        {
            get
            {
                if (this.Package == null)
                    return null;
                return new List<XfaField>((IEnumerable<XfaField>)this.Package.Fields());
            }
        }

        /// <summary>
        /// Counts names through the binder on every call, and returns 0 rather than throwing when
        /// there is no package.
        /// </summary>
        public int Count
        {
            get
            {
                if (this.Package == null)
                    return 0;
                return this.Package.FieldNames().Length;
            }
        }
        /// <summary>
        /// Cuts the name at the first occurrence of the marker string, so names that differ only
        /// after the marker compare as equal. A name without the marker is returned unchanged.
        /// </summary>
        private string StripIndex(string name)
        {
            int i = name.IndexOf(PdfNamedAction.b("", 0));
            if (i != -1)
                name = name.Substring(0, i);
            return name;
        }
        /// <summary>
        /// Scans every key of the cached index. It keeps the entries whose last dot-separated
        /// segment equals shortName once both are passed through StripIndex, and the result keeps
        /// the original full keys.
        /// </summary>
        private Hashtable FindFieldsByShortName(string prefix, ICollection fields, string shortName)
        {
            Hashtable result = new Hashtable();
            Hashtable hashtable = this.GetFieldIndex();
            foreach (string strs in hashtable.Keys)
            {
                string[] items = strs.Split(new Char[] { '.' });
                string lastName = items[items.Length - 1];
                if (!(this.StripIndex(lastName) != this.StripIndex(shortName)))
                    result[(object)strs] = hashtable[(object)strs];
            }
            return result;
        }
        /// <summary>
        /// Only the last path segment selects the candidates; FindBestMatch then uses the whole
        /// path to rank them. Returns null when no cached name ends with that segment.
        /// </summary>
        private PdfField FindFormField(string fieldPath)
        {
            string[] array = fieldPath.Split(new Char[] { '.' });
            string str = array[array.Length - 1];
            Hashtable nameIndex = this.FindFieldsByShortName((string)null, atkq.Form.Fields as ICollection, str);
            PdfField bestMatch = this.FindBestMatch(array, nameIndex);
            return bestMatch;
        }
        /// <summary>
        /// Keeps the candidate with the most matching steps. On a tie, only a candidate with
        /// strictly fewer segments replaces the current one. For example, "x.y.f" and "y.f" both
        /// score 2 against path "y.f", and the shorter "y.f" wins whichever comes first. Since
        /// scores are never negative, the first candidate always beats the starting -1, so strArray
        /// is set before any tie comparison.
        /// </summary>
        private PdfField FindBestMatch(string[] pathParts, Hashtable candidates)
        {
            int matchStepsIndex = -1;
            PdfField field = (PdfField)null;
            string[] strArray = (string[])null;
            foreach (string name in candidates.Keys)
            {
                string[] namarr = name.Split(new Char[] { '.' });
                int stepNum = this.CountMatchingSteps(pathParts, namarr);
                if (stepNum >= matchStepsIndex)
                {
                    if (stepNum == matchStepsIndex)
                    {
                        if (namarr.Length >= strArray.Length)
                            continue;
                    }
                    field = (PdfField)candidates[(object)name];
                    strArray = namarr;
                    matchStepsIndex = stepNum;
                }
            }
            return field;
        }
        /// <summary>
        /// Walks both arrays from the end. For each path segment it scans the name segments that
        /// come before the last match. For example, path form1.sub.field against name
        /// form1.page.field gives 2: "field" matches at position 2, "sub" finds nothing in page or
        /// form1, and "form1" matches at position 0.
        /// </summary>
        private int CountMatchingSteps(string[] pathParts, string[] nameParts)
        {
            int num = 0;
            int index1 = nameParts.Length - 1;
            int index2 = pathParts.Length - 1;
            while (index2 >= 0)
            {
                string shortName = pathParts[index2];
                for (int index3 = index1; index3 >= 0; --index3)
                {
                    string strB = nameParts[index3];
                    if (this.StripIndex(shortName) == this.StripIndex(strB))
                    {
                        ++num;
                        index1 = index3 - 1;
                    }
                }
                --index2;
            }
            return num;
        }
        /// <summary>
        /// Returns a new list of every element but the first, leaving the input untouched. An empty
        /// or one-element list gives an empty list.
        /// </summary>
        private ArrayList RemoveFirst(ArrayList list)
        {
            ArrayList arrayList = new ArrayList();
            for (int index = 1; index < list.Count; ++index)
                arrayList.Add(list[index]);
            return arrayList;
        }
        /// <summary>
        /// Starts from the segment name, with each marker occurrence prefixed by FieldNameEscape,
        /// and then lets a bind child of the template node override it. Depending on the bind
        /// attribute's value, the name is replaced with a cleaned reference value or set to null. A
        /// null result means the node has no data binding, and callers pass that null upward.
        /// </summary>
        private string GetBindingName(XmlNode node, string name)
        {
            string result = name.Replace(PdfNamedAction.b("", 9), FieldNameEscape + PdfNamedAction.b("", 9));
            XmlNode bindNode = node.SelectSingleNode(PdfNamedAction.b("", 9), this.NamespaceManager);
            if (bindNode != null && bindNode.Attributes != null)
            {
                XmlAttribute attribut1 = bindNode.Attributes[PdfNamedAction.b("", 9)];
                if (attribut1 != null)
                {
                    if (attribut1.Value == PdfNamedAction.b("", 9))
                    {
                        XmlAttribute reference = bindNode.Attributes[PdfNamedAction.b("", 9)];
                        if (reference != null && reference.Value.IndexOf(PdfNamedAction.b("", 9)) == -1)
                            result = reference.Value.Replace(PdfNamedAction.b("", 9), "").Replace(PdfNamedAction.b("", 9), "");
                    }
                    else if (attribut1.Value == PdfNamedAction.b("", 9))
                        result = (string)null;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns null with a null binding path when there is no template. Otherwise the escaped
        /// path is split into segments and resolved from the template root.
        /// </summary>
        internal XmlNode SelectTemplateNode(string fieldPath, out string bindingPath)
        {
            if (this.XmlTemplate == null)
            {
                bindingPath = null;
                return null;
            }
            ArrayList arrayList = new ArrayList();
            foreach (string item in SplitFieldPath(fieldPath))
                arrayList.Add((object)item);
            return this.FindTemplateNode(this.XmlTemplate, arrayList, out bindingPath);
        }
        /// <summary>
        /// Examples: "a.b" gives ["a","b"], "a..b" gives ["a","","b"], and "a." gives ["a"],
        /// because only a trailing empty segment is dropped. An empty string gives an empty array.
        /// An escaped dot adds the replacement string to the current segment and skips both
        /// characters.
        /// </summary>
        internal static string[] SplitFieldPath(string fieldPath)
        {
            ArrayList arrayList = new ArrayList();
            int index = 0;
            string str = "";
            while (index < fieldPath.Length)
            {
                if (fieldPath[index] == FieldNameEscape && index + 1 < fieldPath.Length && fieldPath[index + 1] == '.')
                {
                    str += PdfNamedAction.b("", 1);
                    index += 2;
                    continue;
                }
                else if (fieldPath[index] == '.')
                {
                    arrayList.Add((object)str);
                    str = "";
                }
                else
                    str = str + fieldPath[index];
                ++index;
            }
            if (str != "")
                arrayList.Add((object)str);
            string[] strArray = new string[arrayList.Count];
            for (int index1 = 0; index1 < arrayList.Count; ++index1)
                strArray[index1] = (string)arrayList[index1];
            return strArray;
        }
        public XmlNode GetTemplate(string fieldName)
        {
            string nodeName;
            return this.SelectTemplateNode(fieldName, out nodeName);
        }

        /// <summary>
        /// Calls the Fields getter twice and rebuilds the list each time. The match is exact and
        /// case-sensitive.
        /// </summary>
        public bool CheckFieldExists(string fieldName)
        {
            if (this.Fields != null)
                return this.Fields.IndexOf(fieldName) >= 0;
            return false;
        }

        public XmlNode GetDataSets()
        {
            return this.XmlDatasets;
        }

        public XmlNode GetConfig()
        {
            return this.XmlConfig;
        }
        /// <summary>
        /// Treats both null and "" as empty.
        /// </summary>
        private bool IsEmptyPath(string path)
        {
            switch (path)
            {
                case "":
                    return true;
            }
            return path == null;
        }
        /// <summary>
        /// Examples: ("", "b") gives "b", ("a", null) gives "a", ("a", "b") joins them with the
        /// separator string, and two empty parts give null rather than "".
        /// </summary>
        private string CombinePath(string first, string second)
        {
            if (this.IsEmptyPath(first))
            {
                if (this.IsEmptyPath(second))
                    return (string)null;
                return second;
            }
            else
            {
                if (this.IsEmptyPath(second))
                    return first;
                return first + PdfNamedAction.b("", 13) + second;
            }
        }
        /// <summary>
        /// Depth-first search that returns the first node matching all segments. An empty path
        /// returns the parent itself with an empty binding path.
        /// </summary>
        private XmlNode FindTemplateNode(XmlNode parent, ArrayList path, out string bindingPath)
        {
            if (path.Count == 0)
            {
                bindingPath = "";
                return parent;
            }

            // A segment such as name[2] is split into the name and a zero-based position among
            // same-named siblings. Without brackets the position is 0, so the first match is
            // taken. A bracket part that is not a number ends in ArgumentException.
            string str1 = path[0] as string;
            int index = 0;
            int num = str1.IndexOf('[');
            // Counts matching siblings across both named-node branches below for this parent only,
            // so the position applies to siblings of either kind.
            int siblingOrder = -1;
            if (num != -1)
            {
                string[] strArray = str1.Split(new Char[] { '[' });
                str1 = strArray[0];
                try
                {
                    index = Convert.ToInt32(strArray[1].Substring(0, strArray[1].Length - 1));
                }
                catch (Exception)
                {
                    throw new ArgumentException(PdfNamedAction.b("", 0));
                }
            }

            foreach (XmlNode childNode in parent.ChildNodes)
            {
                XmlAttribute attribut = null;
                if (childNode.Attributes != null)
                    attribut = childNode.Attributes[PdfNamedAction.b("", 0)];
                string nodeName;

                // For the first kind of named node, the last segment returns the node with its
                // binding name. A deeper path is followed only for one node name and only when
                // exactly two segments remain.
                if (childNode.Name == PdfNamedAction.b("", 0) || childNode.Name == PdfNamedAction.b("", 0))
                {
                    if (attribut == null || attribut.Value != str1)
                        continue;
                    ++siblingOrder;
                    if (siblingOrder != index)
                        continue;
                    if (path.Count == 1)
                    {
                        bindingPath = this.GetBindingName(childNode, path[0] as string);
                        return childNode;
                    }
                    if (childNode.Name != PdfNamedAction.b("", 0) || path.Count != 2)
                        continue;
                    XmlNode xmlNode = this.FindTemplateNode(childNode, this.RemoveFirst(path), out nodeName);
                    if (xmlNode == null)
                        continue;
                    // A null binding from deeper levels stays null instead of being combined, so
                    // an unbound descendant makes the whole path unbound.
                    if (nodeName != null)
                        bindingPath = this.CombinePath(this.GetBindingName(childNode, path[0] as string), nodeName);
                    else
                        bindingPath = null;
                    return xmlNode;
                }

                // A named node of the second kind consumes one segment. An unnamed one is
                // transparent: the search first continues through it with the full path, and then,
                // only when the segment starts with the prefix string, again with that segment
                // dropped.
                if (childNode.Name == PdfNamedAction.b("", 0) || childNode.Name == PdfNamedAction.b("", 0))
                {
                    if (attribut != null)
                    {
                        if (attribut.Value != str1)
                            continue;
                        ++siblingOrder;
                        if (siblingOrder != index)
                            continue;
                        XmlNode xmlNode = this.FindTemplateNode(childNode, this.RemoveFirst(path), out nodeName);
                        if (xmlNode == null)
                            continue;
                        if (nodeName != null)
                            bindingPath = this.CombinePath(this.GetBindingName(childNode, path[0] as string), nodeName);
                        else
                            bindingPath = null;
                        return xmlNode;
                    }

                    XmlNode xmlNode1 = this.FindTemplateNode(childNode, path.Clone() as ArrayList, out nodeName);
                    if (xmlNode1 != null)
                    {
                        bindingPath = nodeName;
                        return xmlNode1;
                    }
                    if (!path[0].ToString().StartsWith(PdfNamedAction.b("", 0)))
                        continue;
                    XmlNode xmlNode2 = this.FindTemplateNode(childNode, this.RemoveFirst(path), out nodeName);
                    if (xmlNode2 != null)
                    {
                        bindingPath = nodeName;
                        return xmlNode2;
                    }
                    continue;
                }

                // Any other element is searched with the full path unchanged, so fields are found
                // through intervening layout elements. Text and other non-element nodes are
                // skipped.
                if (childNode.NodeType != XmlNodeType.Element)
                    continue;
                XmlNode xmlNode3 = this.FindTemplateNode(childNode, path.Clone() as ArrayList, out nodeName);
                if (xmlNode3 != null)
                {
                    bindingPath = nodeName;
                    return xmlNode3;
                }
            }

            bindingPath = (string)null;
            return (XmlNode)null;
        }
        /// <summary>
        /// Creates a new namespace manager on each call, maps the prefix to the template's own
        /// namespace, and runs the XPath query from the template root. Returns null when there is
        /// no template.
        /// </summary>
        internal XmlNodeList SelectTemplateNodes()
        {
            if (this.XmlTemplate == null)
                return (XmlNodeList)null;
            XmlNamespaceManager manager = new XmlNamespaceManager((XmlNameTable)this.XmlTemplate.OwnerDocument.NameTable);
            manager.AddNamespace(PdfNamedAction.b("", 9), this.XmlTemplate.NamespaceURI);
            return this.XmlTemplate.SelectNodes(PdfNamedAction.b("", 9), manager);
        }
        /// <summary>
        /// Needs a package, because it reads the name table from XmlDataPackage and the namespace
        /// of XmlTemplate. The second prefix is mapped to the datasets namespace when that node
        /// exists, and to a fixed URI otherwise. Once built, the manager is not rebuilt, even if
        /// the package changes.
        /// </summary>
        internal XmlNamespaceManager BuildNamespaceManager()
        {
            if (this.namespaceManager == null)
            {
                this.namespaceManager = new XmlNamespaceManager(this.XmlDataPackage.NameTable);
                this.namespaceManager.AddNamespace(PdfNamedAction.b("", 0), this.XmlTemplate.NamespaceURI);
                if (this.XmlDatasets == null)
                {
                    this.namespaceManager.AddNamespace(PdfNamedAction.b("", 0), PdfNamedAction.b("", 0));
                }
                else
                {
                    this.namespaceManager.AddNamespace(PdfNamedAction.b("", 0), this.XmlDatasets.NamespaceURI);
                }
            }
            return this.namespaceManager;
        }
        internal XmlNamespaceManager NamespaceManager
        {
            get
            {
                return this.BuildNamespaceManager();
            }
        }

        
        /// <summary>
        /// A null node is ignored. Otherwise the attribute is created if missing, and its value is
        /// set in both cases, so an existing value is overwritten.
        /// </summary>
        internal static void EnsureAttribute(XmlNode node)
        {
            if (node != null)
            {
                XmlAttribute attrib = node.Attributes[PdfNamedAction.b("", 4)];
                if (attrib == null)
                {
                    attrib = node.OwnerDocument.CreateAttribute(PdfNamedAction.b("", 4));
                    node.Attributes.Append(attrib);
                }
                attrib.Value = PdfNamedAction.b("", 4);
            }
        }
        
        /// <summary>
        /// Creates dataset nodes through the binder when they do not exist yet. Requires a non-null
        /// Package.
        /// </summary>
        internal XmlNode GetDatasetNode(string fieldPath)
        {
            return this.Package.GetOrCreateNode(fieldPath);
        }
        /// <summary>
        /// Tries the full path first. If that fails and the path contains the marker after its
        /// first character, the text before the marker, with trailing dots removed, is tried
        /// instead. A found node yields its binding path, which may be null; otherwise the input
        /// path is returned unchanged.
        /// </summary>
        internal string NormalizeFieldPath(string fieldPath)
        {
            string nodeName = "";
            XmlNode xmlNode = this.SelectTemplateNode(fieldPath, out nodeName);
            if (xmlNode == null && fieldPath.IndexOf(PdfNamedAction.b("", 0)) > 0)
            {
                int length = fieldPath.IndexOf(PdfNamedAction.b("", 0));
                string str2 = fieldPath.Substring(0, length);
                string str1 = fieldPath.Substring(length + 1);
                if (str1.IndexOf(PdfNamedAction.b("", 0)) >= 0)
                {
                    int start = str1.IndexOf(PdfNamedAction.b("", 0));
                    int end = str1.IndexOf(PdfNamedAction.b("", 0));
                    int.Parse(str1.Substring(start + 1, end - start - 1));
                }
                str2 = str2.TrimEnd(new Char[] { '.' });
                xmlNode = this.SelectTemplateNode(str2, out nodeName);
            }
            if (xmlNode != null)
                return nodeName;
            return fieldPath;
        }
        /// <summary>
        /// Calls BeginUpdate on the binder; ResetFieldCache makes the matching EndUpdate call. Both
        /// do nothing without a package.
        /// </summary>
        internal void ClearPackage()
        {
            if (this.Package != null)
            {
                this.Package.BeginUpdate();
            }
        }
        /// <summary>
        /// get xfa field
        /// </summary>
        /// <param name="name">field name</param>
        /// <returns>xfa field</returns>
        public XfaField getField(string name)
        {
            // Rebuilds the field list on each call and returns the first field whose name is
            // exactly equal. Returns null when nothing matches or there is no package.
            List<XfaField> fields = XfaFields;
            if (fields == null)
                return null;
            foreach (XfaField field in fields)
            {
                if (field.Name == name)
                {
                    return field;
                }
            }

            return null;
        }
        internal void ResetFieldCache()
        {
            if (this.Package != null)
            {
                this.Package.EndUpdate();
            }
        }

        /// <summary>
        /// Parses a measurement string once in the constructor. When the pattern does not match,
        /// measure stays 0 and GetPointsPerUnit returns 0.
        /// </summary>
        internal class MeasurementParser
        {
            private double measure;

            private string unit;

            private PdfPageBase page;

            internal MeasurementParser(PdfPageBase page, string text)
            {

                Regex regex = new Regex(PdfNamedAction.b("", 8));
                Match match = regex.Match(text);

                this.page = page;

                if (match.Captures.Count > 0)
                {
                    // Group 1 is parsed with the invariant culture, so a dot is always the decimal
                    // separator whatever the current locale.
                    this.measure = Convert.ToDouble(match.Groups[1].Value, CultureInfo.InvariantCulture);
                    this.unit = match.Groups[3].Value;
                }
            }

            /// <summary>
            /// The factor comes from the document's page unit setting: millimeters give 72/25.4,
            /// about 2.835, and inches give 72, so 10 in a millimeter document becomes about 28.35.
            /// Any other unit keeps a factor of 1.
            /// </summary>
            internal double GetPointsPerUnit()
            {
                double num = 1d; 
                double num2 = 72.0;

                if (page.Document.PageSettings.Unit == PdfGraphicsUnit.Millimeter)
                {
                    num = num2 / 25.4;
                }
                else if (page.Document.PageSettings.Unit == PdfGraphicsUnit.Inch)
                {
                    num = num2;
                }

                return measure * num;
            }
        }

        internal class CaptionInfo
        {
            private double scale;

            private string caption = "";

            /// <summary>
            /// Both lookups go through the owning form's XFAForm namespace manager, so the
            /// document's form must be a PdfFormWidget with an XFA package. When the first node is
            /// missing, scale stays 0 and the caption stays "".
            /// </summary>
            internal CaptionInfo(PdfPageBase page, XmlNode node)
            {
                XmlNode xmlNode1 = node.SelectSingleNode(PdfNamedAction.b("", 3), (page.Document.Form as PdfFormWidget).XFAForm.NamespaceManager);

                if (xmlNode1 != null)
                {
                    if (xmlNode1.Attributes[PdfNamedAction.b("", 3)] != null)
                    {
                        this.scale = new XFAForm.MeasurementParser(page, xmlNode1.Attributes[PdfNamedAction.b("", 3)].Value).GetPointsPerUnit();
                    }
                    XmlNode xmlNode2 = xmlNode1.SelectSingleNode(PdfNamedAction.b("", 3), (page.Document.Form as PdfFormWidget).XFAForm.NamespaceManager);
                    if (xmlNode2 != null)
                    {
                        this.caption = xmlNode2.InnerText;
                    }
                }
            }

            internal double GetScale()
            {
                return this.scale;
            }

            internal string GetCaption()
            {
                return this.caption;
            }
        }
    }
}
