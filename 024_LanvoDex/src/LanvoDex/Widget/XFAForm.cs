using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Text.RegularExpressions;
using LanvoDex.Fields;
using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents the XFA Form
    /// </summary>
    public sealed partial class XFAForm
    {
        /// <summary>
        /// Escape sequence character
        /// </summary>
        public const char FieldNameEscape = '\\';

        /// <summary>
        /// xml is the raw form data.
        /// </summary>
        internal XfaDataBinder xfaDocument;

        /// <summary>
        /// xfaDict used store the subforms in current pdf form.
        /// </summary>
        private Hashtable xfaDict;

        /// <summary>
        /// Manage the namespace of xfaDocument
        /// </summary>
        private XmlNamespaceManager _namespaceManager;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XFAForm"/> class.
        /// </summary>
        /// <param name="form">The form.</param>
        /// <param name="xfaArray">The xfa dictionary.</param>
        internal XFAForm(LoadedPdfDocument form, PdfDictionary xfaArray)
        {
            if (xfaArray.HasName("datasets"))
            {
                xfaDocument = new XfaDataBinder(xfaArray.GetValue("datasets"), this);
            }

            pdfDocument = form;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <value>The template.</value>
        public XmlNode XmlTemplate
        {
            get
            {
                if (xfaDocument != null)
                {
                    return xfaDocument.TemplateRoot;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the datasets.
        /// </summary>
        /// <value>The datasets.</value>
        public XmlNode XmlDatasets
        {
            get
            {
                if (xfaDocument != null)
                {
                    return xfaDocument.RootNode;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public XmlNode XmlConfig
        {
            get
            {
                if (xfaDocument != null)
                {
                    return xfaDocument.DataRoot;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the XML data package.
        /// </summary>
        /// <value>The XML data package.</value>
        public XmlDocument XmlDataPackage
        {
            get
            {
                if (xfaDocument != null)
                {
                    return xfaDocument.Document;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the value field with the specified XML path.
        /// </summary>
        /// <value></value>
        [Obsolete("please use xfaField to set value")]
        public string this[string XmlPath]
        {
            get
            {
                string xmlLocation = NormalizeFieldName(XmlPath);
                if (xmlLocation == null)
                    return null;
          
                string mId = xfaDocument.GetNodeText(xmlLocation);
                return mId; 
            }
            set
            {
                string xmlLocation = NormalizeFieldName(XmlPath);
                string val = value;
                if (xmlLocation != null)
                {
                    xfaDocument.SetNodeText(xmlLocation, val);
                }
                if ((this.pdfDocument.Form as PdfFormWidget).IsDynamicForm)
                {
                    return;
                }
                PdfField field = null;
                if (this.pdfDocument.Form.Fields.Count > 0)
                {
                    field = this.pdfDocument.Form.Fields[XmlPath];
                }
                if (field == null)
                {
                    field = GetXfaField(XmlPath);
                }
                if (field != null)
                {
                    if (field.Dictionary.HasName("V"))
                    {
                        (field.Dictionary.GetValue("V") as PdfString).WriteText(value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the names of the fields.
        /// </summary>
        public List<string> Fields
        {
            get
            {
                if (xfaDocument == null)
                {
                    return null;
                }

                return new List<string>(xfaDocument.FieldNames);
            }
        }

        /// <summary>
        /// Gets the xfa fields.
        /// </summary>
        public List<XfaField> XfaFields
        {
            get
            {
                if (xfaDocument == null)
                {
                    return null;
                }

                return new List<XfaField>(xfaDocument.Fields);
            }
        }

        /// <summary>
        /// Gets the number of fields.
        /// </summary>
        public int Count
        {
            get
            {
                if (xfaDocument == null)
                {
                    return 0;
                }

                return xfaDocument.FieldNames.Length;
            }
        }

        internal Boolean HasField(string XmlPath)
        {
            return FindNode(XmlPath) != null;
        }

        internal XmlNode FindNode(string XmlPath)
        {
            if (NormalizeFieldName(XmlPath) == null)
                return null;

            return xfaDocument.GetOrCreateNode(XmlPath);
        }

        /// <summary>
        /// As we known, xfa stores some subforms in the pdf. 
        /// This Method Work out for get a array which can use to store all the subforms.
        /// </summary>
        /// <returns>Hashtable</returns>
        private Hashtable GetSubforms()
        {
            if (xfaDict == null)
            {
                xfaDict = new Hashtable();
                Subforms(pdfDocument.Form.Fields as ICollection, "", xfaDict);
            }

            return xfaDict;
        }

        /// <summary>
        /// Basically this just recursively traverses the field tree structure and make entries in the given hashtable
        /// for the fields without kids. The key is the full Name (tree path) of the field and the value is the resp. field object
        /// </summary>
        /// <param name="field">Resp. sub fields collection</param>
        /// <param name="xfaPath">Path being constructed atm</param>
        /// <param name="xfaDictTemp">XfaDict form temporary</param>
        private void Subforms(ICollection field, string xfaPath, Hashtable xfaDictTemp)
        {
            if (field == null)
            {
                return;
            }

            foreach (IPdfPrimitive kid in field)
            {
                if ((kid is PdfField) == false)
                {
                    continue;
                }

                PdfField tmpField = (PdfField)kid;
                string currentPath = null;

                if ((xfaPath) != null)
                {
                    currentPath = xfaPath + "." + tmpField.Name;
                }
                else
                {
                    currentPath = tmpField.Name;
                }

                if (tmpField.Dictionary.HasName("Kids"))
                {
                    Subforms(tmpField as ICollection, currentPath, xfaDictTemp);
                }
                else
                {
                    String fullName = tmpField.GetFullName();
                    if (fullName != "")
                    {
                        xfaDictTemp[fullName] = tmpField;
                    }
                    else
                    {
                        xfaDictTemp[currentPath] = tmpField;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name without its index part.
        /// </summary>
        /// <param name="name">field name</param>
        private string GetCleanedName(string name)
        {
            int i = name.IndexOf('[');
            if (i == -1)
            {
                return name;
            }

            string content = name.Substring(0, i);
            return content;
        }

        /// <summary>
        /// Gets the Matched Hashtable
        /// </summary>
        /// <param name="prefix">Matched name prefix</param>
        /// <param name="lowest">compared IColloection</param>
        /// <param name="stemp">stemp field name </param>
        /// <returns>Matched Hashtable</returns>
        private Hashtable GetMatchHashtable(string prefix, ICollection lowest, string stemp)
        {
            Hashtable collectNames = new Hashtable();
            Hashtable ht = GetSubforms();

            IEnumerator iter = ht.Keys.GetEnumerator();
            while (iter.MoveNext())
            {
                string name = (string)iter.Current;
                String[] names = name.Split(new char[] { '.' });
                string cleanLowestElement = names[names.Length - 1];

                if (GetCleanedName(cleanLowestElement) != GetCleanedName(stemp))
                {
                    continue;
                }

                collectNames[name] = ht[name];
            }

            return collectNames;
        }

        /// <summary>
        /// Gets the field with the specified name.
        /// </summary>
        /// <param name="XmlPath">The xfaname</param>
        private PdfField GetXfaField(string XmlPath)
        {
            string[] xmlNames = XmlPath.Split(new char[] { '.' });
            string leaf = xmlNames[xmlNames.Length - 1];
            Hashtable matchedFields = GetMatchHashtable(null, pdfDocument.Form.Fields as ICollection, leaf);

            return PairIntermediatesForName(xmlNames, matchedFields);
        }

        /// <summary>
        /// Gets the field whose name matches the most segments, preferring the shorter name.
        /// </summary>
        /// <param name="components">field segment</param>
        /// <param name="hashtable">hashtable subform</param>
        private PdfField PairIntermediatesForName(string[] components, Hashtable hashtable)
        {
            string key = null;
            PdfField matchField = null;
            int matchWeight = -1;
            string[] componentsMatched = null;

            IEnumerator iter = hashtable.Keys.GetEnumerator();
            while (iter.MoveNext())
            {
                key = (string)iter.Current;
                String[] keys = key.Split(new char[] { '.' });
                int result = NameComplete(components, keys);

                if ((result > matchWeight) || ((result == matchWeight) && (keys.Length < componentsMatched.Length)))
                {
                    matchField = (PdfField)hashtable[key];
                    componentsMatched = keys;
                    matchWeight = result;
                }
            }

            return matchField;
        }

        /// <summary>
        /// Counts how many of the components are matched by the keys, going from the last segment backwards.
        /// </summary>
        /// <param name="components">field segment</param>
        /// <param name="keys">the keys of the field</param>
        /// <returns>number of matches</returns>
        private int NameComplete(string[] components, string[] keys)
        {
            int r = 0;

            int k = keys.Length - 1;
            int c = components.Length - 1;

            for (; c >= 0; c--)
            {
                string component = components[c];
                for (int e = k; e >= 0; e--)
                {
                    String key = keys[e];
                    if (GetCleanedName(component) == GetCleanedName(key))
                    {
                        r++;
                        k = e - 1;
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// To operate XFA field, we should correct loc in xml. This Method main for this.
        /// </summary>
        /// <param name="XmlPath">The XML path.</param>
        /// <returns>The location, or the given path if no template node is found.</returns>
        internal String NormalizeFieldName(string XmlPath)
        {
            string XmlLocation = string.Empty;
            XmlNode _templateNode = FindTemplateNode(XmlPath, out XmlLocation);
            if (_templateNode == null && XmlPath.IndexOf('.') > 0)
            {
                int separator = XmlPath.IndexOf('.');
                string parent = XmlPath.Substring(0, separator);
                string rest = XmlPath.Substring(separator + 1);
                if (rest.IndexOf('[') >= 0)
                {
                    int leftBracket = rest.IndexOf('[');
                    int rightBracket = rest.IndexOf(']');
                    int.Parse(rest.Substring(leftBracket + 1, rightBracket - leftBracket - 1));
                }
                parent = parent.TrimEnd(new char[] { '.' });
                _templateNode = FindTemplateNode(parent, out XmlLocation);
            }
            if (_templateNode == null) return XmlPath;
            return XmlLocation;
        }

        /// <summary>
        /// Splits the field path into its segments, an escaped dot stays part of the segment.
        /// </summary>
        /// <param name="detectionXmlPath">field xml path</param>
        /// <returns>The path segments</returns>
        internal static string[] SplitFieldPath(string detectionXmlPath)
        {
            ArrayList arraylist = new ArrayList();
            int i = 0;
            string str = "";
            while (i < detectionXmlPath.Length)
            {
                char c = detectionXmlPath[i];
                if (c == '\\' && i + 1 < detectionXmlPath.Length && detectionXmlPath[i + 1] == '.')
                {
                    str += '.';
                    i += 2;
                    continue;
                }

                if (c == '.')
                {
                    arraylist.Add(str);
                    str = "";
                }
                else
                {
                    str += c;
                }
                i++;
            }

            if (str != "")
            {
                arraylist.Add(str);
            }

            string[] xmlPathParts = new string[arraylist.Count];
            for (int j = 0; j < arraylist.Count; j++)
            {
                xmlPathParts[j] = (string)arraylist[j];
            }

            return xmlPathParts;
        } 
        #endregion
        #region public method

        /// <summary>
        /// Gets the template.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns>The template</returns>
        public XmlNode GetTemplate(string fieldName)
        {
            string tmp;
            return FindTemplateNode(fieldName, out tmp);
        }

        /// <summary>
        /// Checks the field exists.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns><c>true</c> if exists; otherwise, <c>false</c>.</returns>
        public bool CheckFieldExists(string fieldName)
        {
            if (Fields != null)
            {
                return Fields.IndexOf(fieldName) >= 0;
            }
            return false;
        }

        /// <summary>
        /// Gets the data sets.
        /// </summary>
        /// <returns>the Datasets</returns>
        public XmlNode GetDataSets()
        {
            return XmlDatasets;
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <returns>the Config</returns>
        public XmlNode GetConfig()
        {
            return XmlConfig;
        }
        #endregion

        #region internal method

        /// <summary>
        /// If str is null or '', return true;
        /// </summary>
        /// <param name="pstr">The str.</param>
        /// <returns>bool</returns>
        private bool XAFPathNullOrEmpty(string pstr)
        {
            switch (pstr)
            {
                case null:
                case "":
                    return true;
            }

            return pstr == null;
        }

        /// <summary>
        /// Joins two path parts with a dot, leaving out empty parts.
        /// </summary>
        /// <param name="expr1">The expr1.</param>
        /// <param name="expr2">The expr2.</param>
        /// <returns></returns>
        private string Combine(string expr1, string expr2)
        {
            if (XAFPathNullOrEmpty(expr1) && XAFPathNullOrEmpty(expr2))
            {
                return null;
            }

            if (XAFPathNullOrEmpty(expr1))
            {
                return expr2;
            }

            if (XAFPathNullOrEmpty(expr2))
            {
                return expr1;
            }

            return expr1 + "." + expr2;
        }

        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <param name="n">The node</param>
        /// <param name="match">ArrayList</param>
        /// <param name="xpath">string xpath</param>
        /// <returns>An xml node</returns>
        private XmlNode GetNode(XmlNode n, ArrayList match, out string xpath)
        {
            if (match.Count == 0)
            {
                xpath = "";
                return n;
            }

            String head = match[0] as String;
            int idx = 0;
            int indexOfLeftBracket = head.IndexOf('[');
            int matchCount = -1;

            if (indexOfLeftBracket != -1)
            {
                String[] parts = head.Split(new Char[] { '[' });
                head = parts[0];
                try
                {
                    idx = Convert.ToInt32(parts[1].Substring(0, parts[1].Length - 1));
                }
                catch (Exception)
                {
                    throw new ArgumentException("Syntax Error");
                }
            }

            foreach (XmlNode node in n.ChildNodes)
            {
                string childXpath;
                XmlAttribute nameAttr = null;
                if (node.Attributes != null)
                {
                    nameAttr = node.Attributes["name"];
                }

                if ((node.Name == "xfa:field") || (node.Name == "field"))
                {
                    if (nameAttr == null || nameAttr.Value != head)
                    {
                        continue;
                    }

                    matchCount++;
                    if (matchCount != idx)
                    {
                        continue;
                    }

                    if (match.Count == 1)
                    {
                        xpath = GetCorrectXpath(node, match[0] as String);
                        return node;
                    }

                    if (node.Name != "xfa:field" || match.Count != 2)
                    {
                        continue;
                    }

                    XmlNode matchNode = this.GetNode(node, ConvertXmlPath(match), out childXpath);
                    if (matchNode == null)
                    {
                        continue;
                    }

                    xpath = childXpath != null ? Combine(GetCorrectXpath(node, match[0] as String), childXpath) : null;
                    return matchNode;
                }
                else if ((node.Name == "xfa:datasets") || (node.Name == "datasets"))
                {
                    XmlNode matchNode;
                    if (nameAttr != null)
                    {
                        if (nameAttr.Value != head)
                        {
                            continue;
                        }

                        matchCount++;
                        if (matchCount != idx)
                        {
                            continue;
                        }

                        matchNode = this.GetNode(node, ConvertXmlPath(match), out childXpath);
                        if (matchNode == null)
                        {
                            continue;
                        }

                        xpath = childXpath != null ? Combine(GetCorrectXpath(node, match[0] as String), childXpath) : null;
                        return matchNode;
                    }

                    matchNode = this.GetNode(node, match.Clone() as ArrayList, out childXpath);
                    if (matchNode == null)
                    {
                        if (!match[0].ToString().StartsWith("xfa:"))
                        {
                            continue;
                        }

                        matchNode = this.GetNode(node, ConvertXmlPath(match), out childXpath);
                        if (matchNode == null)
                        {
                            continue;
                        }
                    }

                    xpath = childXpath;
                    return matchNode;
                }
                else if (node.NodeType == XmlNodeType.Element)
                {
                    XmlNode matchNode = this.GetNode(node, match.Clone() as ArrayList, out childXpath);
                    if (matchNode == null)
                    {
                        continue;
                    }

                    xpath = childXpath;
                    return matchNode;
                }
            }

            xpath = null;
            return null;
        }

        /// <summary>
        /// Get Correct xpath of node
        /// </summary>
        /// <param name="node">node</param>
        /// <param name="head">node name</param>
        /// <returns>Correct xpath</returns>
        private string GetCorrectXpath(System.Xml.XmlNode node, string head)
        {
            string xpath = head.Replace(".", Convert.ToString(XFAForm.FieldNameEscape) + ".");

            XmlNode bindNode = node.SelectSingleNode("xfa:bind", NamespaceManager);
            if (bindNode == null || bindNode.Attributes == null)
            {
                return xpath;
            }

            XmlAttribute matchAttr = bindNode.Attributes["match"];
            if (matchAttr == null)
            {
                return xpath;
            }

            if (matchAttr.Value == "dataRef")
            {
                XmlAttribute attr = bindNode.Attributes["name"];
                if (attr == null || attr.Value.IndexOf(FieldNameEscape) != -1)
                {
                    return xpath;
                }

                xpath = attr.Value.Replace(".", "").Replace(Convert.ToString(FieldNameEscape), "");
            }
            else if (matchAttr.Value == "none")
            {
                xpath = null;
            }

            return xpath;
        }

        /// <summary>
        /// Gets the template node.
        /// </summary>
        /// <param name="XmlLocation">The name of the field.</param>
        /// <param name="xpath">The xpath</param>
        /// <returns></returns>
        internal XmlNode FindTemplateNode(String XmlLocation, out String xpath)
        {
            if (XmlTemplate == null)
            {
                xpath = null;
                return null;
            }

            ArrayList match = new ArrayList();

            String[] xmlNames = XFAForm.SplitFieldPath(XmlLocation);
            foreach (String name in xmlNames)
            {
                match.Add(name);
            }
            return this.GetNode(XmlTemplate, match, out xpath);
        }

        /// <summary>
        /// Gets the subform nodes of the template.
        /// </summary>
        internal XmlNodeList SelectTemplateNodes()
        {
            if (XmlTemplate == null)
            {
                return null;
            }

            XmlNamespaceManager nsmgr = new XmlNamespaceManager(XmlTemplate.OwnerDocument.NameTable);
            nsmgr.AddNamespace("xfa", XmlTemplate.NamespaceURI);
            return XmlTemplate.SelectNodes("xfa:subform", nsmgr);
        }

        /// <summary>
        /// Creates the namespace manager once.
        /// </summary>
        internal XmlNamespaceManager BuildNamespaceManager()
        {
            if (_namespaceManager != null)
            {
                return _namespaceManager;
            }

            _namespaceManager = new XmlNamespaceManager(XmlDataPackage.NameTable);
            _namespaceManager.AddNamespace("xfa", XmlTemplate.NamespaceURI);

            if (XmlDatasets == null)
            {
                _namespaceManager.AddNamespace("iref", "http://www.xfa.org/schema/xfa-data/1.0/");
            }
            else
            {
                _namespaceManager.AddNamespace("xfa", XmlDatasets.NamespaceURI);
            }

            return _namespaceManager;
        }

        /// <summary>
        /// Gets the namespace manager.
        /// </summary>
        internal XmlNamespaceManager NamespaceManager
        {
            get
            {
                return BuildNamespaceManager();
            }
        }

        /// <summary>
        /// Makes sure the node carries the data namespace attribute.
        /// </summary>
        /// <param name="pXmlNode">The p XML node.</param>
        internal static void EnsureAttribute(XmlNode pXmlNode)
        {
            if (pXmlNode == null)
            {
                return;
            }

            XmlAttribute Value = pXmlNode.Attributes["xmlns:xfa"];
            if (Value == null)
            {
                Value = pXmlNode.OwnerDocument.CreateAttribute("xmlns:xfa");
                pXmlNode.Attributes.Append(Value);
            }

            Value.Value = "http://www.xfa.org/schema/xfa-data/1.0/";
        }

        /// <summary>
        /// Gets the data node.
        /// </summary>
        /// <param name="xmlPath">The XML path.</param>
        /// <returns></returns>
        internal XmlNode GetDatasetNode(String xmlPath)
        {
            return xfaDocument.GetNode(xmlPath);
        }

        /// <summary>
        /// Compared to the XmlPath with ArrayList.
        /// </summary>
        /// <param name="xmlPath">xml path </param>
        /// <returns>The path without its first segment</returns>
        private ArrayList ConvertXmlPath(ArrayList xmlPath)
        {
            ArrayList result = new ArrayList();
            for (int i = 1; i < xmlPath.Count; i++)
            {
                result.Add(xmlPath[i]);
            }

            return result;
        }

        /// <summary>
        /// Suspends the updates of the form data.
        /// </summary>
        internal void Refresh()
        {
            if (xfaDocument != null)
            {
                xfaDocument.SuspendUpdates();
            }
        }

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <param name="name">field name</param>
        /// <returns>The Xfa field</returns>
        public XfaField getField(string name)
        {
            foreach (XfaField field in XfaFields)
            {
                if (field.Name == name)
                {
                    return field;
                }
            }

            return null;
        }

        /// <summary>
        /// Resumes the updates of the form data.
        /// </summary>
        internal void Flush()
        {
            if (xfaDocument != null)
            {
                xfaDocument.ResumeUpdates();
            }
        }

        #endregion

        #region Nested type: FieldScale

        /// <summary>
        /// A measurement with its unit, converted to points.
        /// </summary>
        internal class FieldScale
        {
            private double number;
            private string unit;
            private PdfPageBase pdfPage;

            /// <summary>
            /// Initializes a new instance of the <see cref="FieldScale"/> class.
            /// </summary>
            /// <param name="pdfPage">The PDF page.</param>
            /// <param name="s">The s.</param>
            internal FieldScale(PdfPageBase pdfPage, string s)
            {
                this.pdfPage = pdfPage;
                Regex regex = new Regex("([\\d\\.]+)((in|pt|cm|mm|))");
                Match match = regex.Match(s);

                if (match.Captures.Count > 0)
                {
                    number = Convert.ToDouble(match.Groups[1].Value, CultureInfo.InvariantCulture);
                    unit = match.Groups[3].Value;
                }
            }

            /// <summary>
            /// Gets the measurement scaled by the page unit.
            /// </summary>
            internal double ToPoints
            {
                get
                {
                    double value = 1.0;
                    double pts = 72.0;

                    if (pdfPage.Document.PageSettings.Unit == PdfGraphicsUnit.Millimeter)
                    {
                        value = pts / 25.4;
                    }
                    else if (pdfPage.Document.PageSettings.Unit == PdfGraphicsUnit.Inch)
                    {
                        value = pts;
                    }

                    return number * value;
                }
            }
        }
        #endregion

        #region Nested type: FieldMeasure

        /// <summary>
        /// The pdfContent class manage the value(xmlNode.innertext) and size(xmlNode.Attribute)
        /// </summary>
        internal class FieldMeasure
        {
            private double length;
            private string content = "";

            /// <summary>
            /// Initializes a new instance of the <see cref="FieldMeasure"/> class.
            /// </summary>
            /// <param name="pdfPage">page</param>
            /// <param name="node">node</param>
            internal FieldMeasure(PdfPageBase pdfPage, System.Xml.XmlNode node)
            {
                XmlNode textnode = null;

                XmlNode exdNode = node.SelectSingleNode("xfa:value", ((pdfPage.Document.Form as PdfFormWidget).XFAForm.NamespaceManager));
                if (exdNode != null)
                {
                    if (exdNode.Attributes["xfa:contentType"] != null)
                    {
                        length = new XFAForm.FieldScale(pdfPage, exdNode.Attributes["xfa:contentType"].Value).ToPoints;
                    }
                    textnode = exdNode.SelectSingleNode("xfa:text", (pdfPage.Document.Form as PdfFormWidget).XFAForm.NamespaceManager);
                    if (textnode != null)
                    {
                        content = textnode.InnerText;
                    }
                }
            }

            internal double Size
            {
                get
                {
                    return length;
                }
            }

            internal string Text
            {
                get
                {
                    return content;
                }
            }
        }
        #endregion
    }
}
