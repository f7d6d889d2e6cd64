/*
 * Holds a filter query as text made of quoted conditions such as ('Name' = 'x'), joined by & or |
 * inside parentheses, and converts it to and from an XML tree of Key elements. The public
 * constructor checks text with IsValidQuery and then normalizes it with FormatToQuery. WriteXml
 * turns the stored text into Key elements through FormatToXmlQuery and AppendTreeItem. ReadXml
 * rebuilds text from those elements with the recursive XmlNode overload of FormatToQuery.
 * Equality, hashing and ToString use the stored string alone.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

internal sealed class Criterion : IEquatable<Criterion>, IXmlSerializable
{
    #region Field
    /// <summary>
    /// Holds the query text; stays null after the parameterless constructor until ReadXml assigns
    /// it.
    /// </summary>
    private string queryString;
    #endregion

    #region constructor    
    public Criterion(string queryString) : this(queryString, true)
    {
        
    }

    /// <summary>
    /// Equals, GetHashCode and WriteXml throw on the null queryString, so an instance made here is
    /// usable only after ReadXml.
    /// </summary>
    internal Criterion()
    {
        
    }
    /// <summary>
    /// With isQuery false the text is stored verbatim, skipping both validation and normalization;
    /// null or empty text is rejected either way.
    /// </summary>
    internal Criterion(string queryString, bool isQuery)
    {
        if (String.IsNullOrEmpty(queryString))
        {
            throw new ArgumentNullException("queryString");
        }
        if (isQuery)
        {
            if (!IsValidQuery(queryString))
            {
                throw new InvalidOperationException("Format of query string is invalid");
            }
            this.queryString = FormatToQuery(queryString);
        }
        else
        {
            this.queryString = queryString;
        }
       
    }

    /// <summary>
    /// Builds one condition with no validation of its parts; a null or empty searchFor gives an
    /// empty value, e.g. ("Age", null, "&gt;") yields ('Age' &gt; '').
    /// </summary>
    internal Criterion(string filterFieldName, string searchFor, string comparsionOperator)
    {
        if (String.IsNullOrEmpty(filterFieldName))
        {
            throw new ArgumentNullException("fieldName");
        }
        if (String.IsNullOrEmpty(comparsionOperator))
        {
            throw new ArgumentNullException("comparsionOperator");
        }
        this.queryString = string.Format("('{0}' {1} '{2}')", filterFieldName, comparsionOperator, searchFor);
    }
    #endregion

    #region IXmlSerializable

    public System.Xml.Schema.XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException("reader");

        // MoveToContent skips declarations and whitespace so the name check sees the first
        // element.
        reader.MoveToContent();
        if (reader.Name != "Query")
        {
            throw new InvalidOperationException("Failed to read Xml");
        }

        // ReadOuterXml consumes the whole element, leaving the reader positioned after it.
        string queryString = reader.ReadOuterXml();
        XmlDocument doc = new XmlDocument();
        // With no resolver, no external entities or DTDs are fetched while loading.
        doc.XmlResolver = null;
        doc.LoadXml(queryString);
        // Only the first Key under Query is used; if there is none, the XmlNode overload of
        // FormatToQuery throws ArgumentNullException.
        XmlNode keyNode = doc.SelectSingleNode(string.Format("{0}/{1}", "Query", "Key"));            
        this.queryString = FormatToQuery(keyNode).Trim();
    }

    public void WriteXml(XmlWriter writer)
    {
        if (writer == null) throw new ArgumentNullException("writer");

        XmlNode doc = FormatToXmlQuery();
        if (doc != null)
        {
            XmlNode queryNode = doc.SelectSingleNode("Query");
            if (queryNode != null)
            {
                // Only the Key elements are written, not the Query element itself; ReadXml expects
                // the enclosing element to be named Query.
                writer.WriteRaw(queryNode.InnerXml);
            }
        }
    }
    public bool Equals(Criterion other)
    {
        // Exact text comparison, so the same query with different spacing counts as unequal.
        return other != null && this.queryString.Equals(other.queryString);
    }
    #endregion

    #region override System.Object
    public override int GetHashCode()
    {
        return this.queryString.GetHashCode();
    }
    public override string ToString()
    {
        return this.queryString;
    }
    #endregion


    #region internal static method
    /// <summary>
    /// Scans once, counting parentheses and quotes; parentheses never enter key, which holds the
    /// text since the last reset. Every four quotes form one condition 'name' op 'value': quote 3
    /// checks the operator, quotes 5, 9, ... check the conjunction before the next name. Example:
    /// ('A' = '1') &amp; ('B' Contains 'x') sees "=" at quote 3, "&amp;" at 5, "Contains" at 7, and
    /// ends with 8 quotes and balanced parentheses, so it is valid.
    /// </summary>
    internal static bool IsValidQuery(string queryString)
    {
        int countOPen = 0;
        int countOPe = 0;
        string key = string.Empty;

        foreach (var item in queryString.ToCharArray())
        {
            switch (item)
            {
                case '(':
                    countOPen++;
                    continue;
                case ')':
                    countOPen--;
                    if (countOPen < 0)
                    {
                        // A closing parenthesis before its opener fails at once.
                        return false;
                    }
                    continue;
                case '\'':
                    countOPe++;
                    break;
                default:
                    key += item;
                    continue;
            }

            // An even count closes a name or value, so text inside quotes is discarded unchecked.
            if (countOPe % 2 == 0)
            {
                key = String.Empty;
                continue;
            }
            // Text before the first opening quote is not checked.
            if (countOPe == 1)
            {
                continue;
            }
            if ((countOPe - 1) % 4 == 0)
            {
                // text between two conditions must be a conjunction
                key = key.Replace("(", String.Empty).Replace(")", String.Empty).Trim();
                if (key != "&" && key != "|")
                {
                    return false;
                }
            }
            else
            {
                // text between field name and value must be a comparison operator
                key = key.Trim();
                switch (key)
                {
                    case "NotContains":
                    case "Contains":
                    case "<=":
                    case ">=":
                    case "!=":
                    case "<":
                    case ">":
                    case "=":
                    case "IsEmpty":
                    case "IsNotEmpty":
                        break;
                    default:
                        return false;
                }
            }
            key = String.Empty;
        }

        // Requires balanced parentheses, at least one condition and only complete conditions; e.g.
        // 'A' = '1' & 'B' has 6 quotes and fails.
        if (countOPen != 0 || countOPe == 0)
        {
            return false;
        }
        return countOPe % 4 == 0;
    }

    /// <summary>
    /// Rebuilds the text with each condition in its own parentheses and whitespace outside
    /// conditions dropped. A condition starts at quote 1, 5, 9, ... and is buffered in tempString
    /// until quote 4, 8, ..., then flushed by the next &amp;, | or ). Example: 'A' = '1' &amp; 'B'
    /// = '2' is wrapped to ('A' = '1' &amp; 'B' = '2'); &amp; flushes ('A' = '1'), and the closing
    /// ) wraps B because the output ends with &amp;, giving (('A' = '1')&amp;('B' = '2')).
    /// </summary>
    internal static string FormatToQuery(string queryString)
    {
        string orderQuesyString = string.Empty, tempString = string.Empty;
        int quoteCount = 0;
        bool isKeyWord = false;
        bool isCompleted = false;
        queryString = queryString.Trim();
        if (!IsEnclosed(queryString))
        {
            queryString = String.Format("({0})", queryString);
        }
        foreach (var item in queryString)
        {
            switch (item)
            {
                case '&':
                case '|':
                    // A finished condition directly before an operator is not yet parenthesized,
                    // so it gets its own pair.
                    if (isCompleted && !isKeyWord)
                    {
                        orderQuesyString = orderQuesyString + String.Format("({0})", tempString);
                        isCompleted = false;
                    }
                    orderQuesyString = orderQuesyString + item;
                    break;
                case '(':
                    orderQuesyString = orderQuesyString + item;
                    break;
                case ')':
                    if (isCompleted && !isKeyWord)
                    {
                        // After an operator the condition needs its own parentheses; after ( it
                        // already sits in the pair just opened, e.g. ('A' = '1') stays as is.
                        if (orderQuesyString.EndsWith("&") || orderQuesyString.EndsWith("|"))
                        {
                            orderQuesyString = orderQuesyString + String.Format("({0})", tempString);
                        }
                        else
                        {
                            orderQuesyString = orderQuesyString + tempString;
                        }
                        isCompleted = false;
                    }
                    orderQuesyString = orderQuesyString + item;
                    break;
                case '\'':
                    quoteCount++;
                    // Only quotes of an unfinished condition are kept; the opening quote is set
                    // just below, where tempString restarts.
                    if (isKeyWord && !isCompleted)
                    {
                        tempString = tempString + item;
                    }
                    if (!isKeyWord && (quoteCount - 1) % 4 == 0)
                    {
                        // a new condition starts
                        isKeyWord = true;
                        tempString = item.ToString();
                    }
                    if (quoteCount % 4 == 0 && isKeyWord)
                    {
                        isKeyWord = false;
                        isCompleted = true;
                    }
                    break;
                default:
                    if (isKeyWord && !isCompleted)
                    {
                        tempString = tempString + item;
                    }
                    break;
            }
        }
        if ((orderQuesyString == string.Empty || orderQuesyString.EndsWith("&") || orderQuesyString.EndsWith("|"))
            && isCompleted && !isKeyWord)
        {
            orderQuesyString = orderQuesyString + String.Format("({0})", tempString);
        }
        return orderQuesyString;
    }
    #endregion

    #region private method

    /// <summary>
    /// True only when the first ( is closed by the last character, ignoring parentheses inside
    /// quotes. The loop stops before the last character, so reaching depth zero earlier means two
    /// groups: ('A' = '1') &amp; ('B' = '2') returns false and gets wrapped once more.
    /// </summary>
    private static bool IsEnclosed(string text)
    {
        if (!text.StartsWith("(") || !text.EndsWith(")")) return false;
        int depth = 0;
        bool quoted = false;
        for (int i = 0; i < text.Length - 1; i++)
        {
            char c = text[i];
            if (c == '\'') quoted = !quoted;
            else if (!quoted && c == '(') depth++;
            else if (!quoted && c == ')' && --depth == 0) return false;
        }
        return true;
    }
    
    /// <summary>
    /// Each unquoted ( opens a child Key and descends, each unquoted ) writes the collected text as
    /// Name, Operator and Value on the current Key and climbs back, and an unquoted &amp; or | sets
    /// Disjunction And or Or on the enclosing Key. Example: (('A' = '1')&amp;('B' = '2')) gives
    /// Query, then a Key with Disjunction And holding two Keys for A and B.
    /// </summary>
    private XmlNode FormatToXmlQuery()
    {
        XmlDocument doc = new XmlDocument();
        doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
        XmlNode parent = doc.AppendChild(doc.CreateElement("Query"));

        string nodeValue = string.Empty;
        bool isQuoted = false;
        string keyWord = this.queryString;
        
        for (int index = 0; index < keyWord.Length; index++)
        {
            char getChar = keyWord[index];
            switch (getChar)
            {
                case '\'':
                    // Tracking quotes keeps operators and parentheses inside names or values as
                    // plain text.
                    isQuoted = !isQuoted;
                    nodeValue = String.Concat(nodeValue, getChar);
                    break;

                case '&':
                case '|':
                    if (isQuoted)
                    {
                        nodeValue = String.Concat(nodeValue, getChar);
                    }
                    else if (parent != null && parent.Attributes != null)
                    {
                        // Append replaces an existing attribute of the same name, so a group keeps
                        // only its last operator.
                        XmlAttribute attribute = parent.Attributes.Append(doc.CreateAttribute("Disjunction"));
                        attribute.Value = getChar == '&' ? "And" : "Or";
                    }
                    break;

                case '(':
                    if (isQuoted)
                    {
                        nodeValue = String.Concat(nodeValue, getChar);
                    }
                    else if (parent != null)
                    {
                        parent = parent.AppendChild(doc.CreateElement("Key"));
                    }
                    break;

                case ')':
                    if (isQuoted)
                    {
                        nodeValue = String.Concat(nodeValue, getChar);
                    }
                    else
                    {
                        if (parent != null)
                        {
                            AppendTreeItem(parent, doc, nodeValue.Trim());
                            // Outer groups receive empty text because nodeValue is cleared after
                            // each inner group, so AppendTreeItem leaves them without a Name. A
                            // surplus ) climbs to the document and then to null, after which
                            // nothing more is added.
                            parent = parent.ParentNode;
                        }
                        nodeValue = string.Empty;
                    }
                    break;

                default:
                    nodeValue = String.Concat(nodeValue, getChar);
                    break;
            }
            
        }
        return doc;
    }

    /// <summary>
    /// Splits a condition on quotes, dropping empty pieces: 'A' = '1' gives A, " = ", 1. A
    /// condition with an empty value, such as 'A' IsEmpty '', yields only two pieces, so Value
    /// becomes empty.
    /// </summary>
    private void AppendTreeItem(XmlNode parent, XmlDocument doc, string nodeValue)
    {
        const char END = '\'';

        if (parent == null)
        {
            throw new ArgumentNullException("node");
        }
        if (doc == null)
        {
            throw new ArgumentNullException("doc");
        }
        if (String.IsNullOrEmpty(nodeValue))
        {
            return;
        }
        string[] words = nodeValue.Split(new char[] { END }, StringSplitOptions.RemoveEmptyEntries);
        // Returns when the node cannot hold attributes, as for the document node reached after a
        // surplus ).
        if (parent.Attributes == null)
        {
            return;
        }

        XmlAttribute attributeName = parent.Attributes.Append(doc.CreateAttribute("Name"));
        attributeName.Value = words[0];
        XmlAttribute attributeOperator = parent.Attributes.Append(doc.CreateAttribute("Operator"));
        attributeOperator.Value = words[1].Trim();
        XmlAttribute attributeValue = parent.Attributes.Append(doc.CreateAttribute("Value"));
        attributeValue.Value = words.Length == 2 ? string.Empty : words[2];
    }

    /// <summary>
    /// Rebuilds query text recursively, each result ending in one space that callers trim. A Key
    /// with Disjunction joins its children's text with &amp; or | inside parentheses; a Key with a
    /// Name becomes ('Name' Op 'Value'); any other Key wraps its first child's text in one more
    /// pair. Example: a Disjunction And Key over A and B gives (('A' = '1') &amp; ('B' = '2')),
    /// with spaces around the operator, unlike the string overload.
    /// </summary>
    private string FormatToQuery(XmlNode xmlQuery)
    {
        if (xmlQuery == null)
        {
            throw new ArgumentNullException("xmlQuery");
        }
        string formatQuery = string.Empty;
        if (xmlQuery.Attributes == null)
        {
            return formatQuery;
        }

        if (xmlQuery.Attributes["Disjunction"] != null)
        {
            string disjunction = xmlQuery.Attributes["Disjunction"].Value;
            formatQuery += "(";
            // An unrecognized Disjunction value yields just ().
            if (disjunction == "And" || disjunction == "Or")
            {
                string operator_m = disjunction == "And" ? "&" : "|";
                foreach (XmlNode item in xmlQuery.ChildNodes)
                {
                    string items = FormatToQuery(item);

                    // The first child follows ( directly; later ones are prefixed with the
                    // operator, e.g. "& ('B' = '2') ".
                    switch (formatQuery)
                    {
                        case "(":
                            formatQuery = formatQuery + items;
                            break;
                        default:
                            formatQuery = formatQuery + string.Format("{0} {1}", operator_m, items);
                            break;
                    }
                }
            }
            return String.Format("{0}) ", formatQuery.Trim());
        }

        if (xmlQuery.Attributes["Name"] == null)
        {
            if (xmlQuery.FirstChild != null)
            {
                string inner = FormatToQuery(xmlQuery.FirstChild).Trim();
                if (inner.Length > 0)
                {
                    return String.Format("({0}) ", inner);
                }
            }
            return formatQuery;
        }

        string name = xmlQuery.Attributes["Name"].Value;
        // Missing Operator or Value attributes become empty text rather than failing.
        string operatotr = xmlQuery.Attributes["Operator"] != null ? xmlQuery.Attributes["Operator"].Value : string.Empty;
        string value = xmlQuery.Attributes["Value"] != null ? xmlQuery.Attributes["Value"].Value : string.Empty;

        string condition = string.Format("('{0}' {1} '{2}')", name, operatotr, value);
        formatQuery += string.Format("{0} ", condition);
        return formatQuery;
    }
    #endregion
}
