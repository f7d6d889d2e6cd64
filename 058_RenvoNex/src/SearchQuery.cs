#region Using Directives
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Xml.Schema;
#endregion

internal sealed class SearchQuery : IEquatable<SearchQuery>, IXmlSerializable
{
    #region Private Fields

    /// <summary>
    /// Null only for instances from the parameterless constructor until ReadXml sets it; Equals,
    /// GetHashCode and WriteXml need it set.
    /// </summary>
    private string queryString;

    #endregion

    #region Constructor

    /// <summary>
    /// Constructs an instance of <code>SearchQuery</code>.
    /// </summary>
    /// <param name="query">The query string</param>
    public SearchQuery(string query)
        : this(query, true)
    {
    }


    /// <summary>
    /// Default constructor
    /// </summary>
    internal SearchQuery()
    {
    }

    /// <summary>
    /// Constructs an instance of <code>SearchQuery</code>.
    /// </summary>
    /// <param name="queryString">The query string</param>
    /// <param name="verify">When set to <code>false</code>, verification of the queryString will be skipped; otherwise, it'll be conducted and the query string normalized.</param>
    internal SearchQuery(string queryString, bool verify)
    {
        // An empty string is rejected with ArgumentNullException as well.
        if (string.IsNullOrEmpty(queryString))
        {
            throw new ArgumentNullException("queryString");
        }

        if (verify)
        {
            if (!IsValidFormat(queryString))
            {
                throw new InvalidOperationException("Format of query string is invalid");
            }

            this.queryString = NormalizeQueryString(queryString);
            return;
        }

        this.queryString = queryString;
    }

    /// <summary>
    /// Constructs an instance of <code>SearchQuery</code>
    /// </summary>
    /// <param name="fieldName">The name of the field e.g. "Salary"</param>
    /// <param name="value">The value e.g. "1000"</param>
    /// <param name="comparsionOperator">The comparison operator string e.g. ">"</param>
    internal SearchQuery(string fieldName, string value, string comparsionOperator)
    {
        if (string.IsNullOrEmpty(fieldName))
        {
            throw new ArgumentNullException("fieldName");
        }

        if (string.IsNullOrEmpty(comparsionOperator))
        {
            throw new ArgumentNullException("comparsionOperator");
        }

        // Nothing is validated here, and a null value formats as ''. A single quote in any
        // argument would break the quote counting that IsValidFormat and NormalizeQueryString rely
        // on.
        this.queryString = string.Format("('{0}' {1} '{2}')", fieldName, comparsionOperator, value);
    }

    #endregion

    #region IXmlSerialiable Memebers

    /// <summary>
    /// Gets the XML schema; none is provided.
    /// </summary>
    /// <returns>Always <code>null</code></returns>
    public XmlSchema GetSchema()
    {
        return null;
    }

    /// <summary>
    /// Reads an XML data from an <code>XmlReader</code>.
    /// </summary>
    /// <param name="reader">An <code>XmlReader</code> used for reading purpose.</param>
    public void ReadXml(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        reader.MoveToContent();

        if (reader.Name != "Query")
        {
            throw new InvalidOperationException("Failed to read Xml");
        }

        // ReadOuterXml consumes the whole element, leaving the reader past it as the serializer
        // expects.
        string strXml = reader.ReadOuterXml();

        XmlDocument doc = new XmlDocument();
        // No external resources are resolved while loading.
        doc.XmlResolver = null;
        doc.LoadXml(strXml);

        // Only the first top-level Key is read; without one, BuildExpressionFromXmlQuery throws
        // ArgumentNullException.
        XmlNode queryNode = doc.SelectSingleNode(string.Format("{0}/{1}", "Query", "Key"));
        // Trim drops the trailing space each built fragment carries. The text is stored without
        // validation or normalization.
        this.queryString = BuildExpressionFromXmlQuery(queryNode).Trim();
    }

    /// <summary>
    /// Writes the query to an <code>XmlWriter</code>.
    /// </summary>
    /// <param name="writer">An <code>XmlWriter</code> used for writing purpose.</param>
    public void WriteXml(XmlWriter writer)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("writer");
        }

        XmlNode doc = BuildXmlQueryFromExpression();
        if (doc == null)
        {
            return;
        }

        XmlNode queryNode = doc.SelectSingleNode("Query");

        if (queryNode != null)
        {
            // Only the Key elements are written; the serializer supplies the enclosing element,
            // and ReadXml accepts it only when it is named Query.
            writer.WriteRaw(queryNode.InnerXml);
        }
    }

    #endregion

    #region IEquatable<SearchQuery> Memebers

    /// <summary>
    /// Indicates whether the current object is equal to another object of the same type.
    /// </summary>
    /// <param name="other">An object to compare with this object.</param>
    /// <returns>
    /// true if the current object is equal to the other parameter; otherwise, false.
    /// </returns>
    public bool Equals(SearchQuery other)
    {
        // Ordinal comparison of the stored text, so queries differing only in spacing are equal
        // only when both have been normalized to the same form.
        return this.queryString.Equals(other.queryString);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Serves as a hash function for a particular type. 
    /// </summary>
    /// <returns>A hash code for the current <see cref="System.Object"/></returns>
    public override int GetHashCode()
    {
        return this.queryString.GetHashCode(); 
    }

    /// <summary>
    /// Gets a string representing the SearchQuery.
    /// </summary>
    /// <returns>A string representing the SearchQuery</returns>
    public override string ToString()
    {
        return queryString;
    }

    #endregion

    #region Private Methods

    #region Validation

    /// <summary>
    /// Validates a query string that is in expression format.
    /// </summary>
    /// <param name="queryString">The query string in expression format.</param>
    /// <returns>True when it's valid; otherwise, false.</returns>
    internal static bool IsValidFormat(string queryString)
    {
        int openCount = 0;
        int singleQuoteCount = 0;

        string toCompare = string.Empty;
        string tokenizedString = queryString;

        foreach (char c in tokenizedString)
        {
            switch (c)
            {
                case '(':
                    ++openCount;
                    break;

                case ')':
                    --openCount;
                    if (openCount < 0)
                    {
                        return false;
                    }
                    break;

                // A key is 'name' operator 'value', four quotes. An even count closes a quoted
                // part and discards its text. Counts 5, 9, … open a later key, so the text since
                // the last key must be & or |. Counts 3, 7, … open a value, so the text since the
                // name must be an operator. Quotes cannot be escaped, so a quote inside a name or
                // value shifts every later check.
                case '\'':
                    ++singleQuoteCount;

                    if ((singleQuoteCount % 2) == 0)
                    {
                        toCompare = string.Empty;
                    }
                    else if (singleQuoteCount == 1)
                    {
                        // The first key has no preceding logical operator.
                    }
                    else if (((singleQuoteCount - 1) % 4) == 0)
                    {
                        toCompare = toCompare.Replace("(", string.Empty).Replace(")", string.Empty).Trim();
                        if (toCompare != "&" && toCompare != "|")
                        {
                            return false;
                        }
                        toCompare = string.Empty;
                    }
                    else
                    {
                        switch (toCompare.Trim())
                        {
                            case "=":
                            case "!=":
                            case "<":
                            case ">":
                            case "<=":
                            case ">=":
                            case "Contains":
                            case "NotContains":
                            case "IsEmpty":
                            case "IsNotEmpty":
                                toCompare = string.Empty;
                                break;

                            default:
                                return false;
                        }
                    }
                    break;

                default:
                    toCompare += c;
                    break;
            }
        }

        if(openCount != 0)
        {
            return false;
        }

        if (singleQuoteCount == 0)
        {
            return false;
        }

        // Example: ('A' = '1') & ('B' > '2') has 8 quotes and passes; a key whose value quote is
        // never closed stops at 3 and fails.
        return ((singleQuoteCount % 4) == 0);

    }

    #endregion

    #region Conversion

    /// <summary>
    /// Normalizes a query string: encloses it in parentheses, drops the characters between keys
    /// other than parentheses and logical operators, and encloses keys joined by a logical operator in parentheses.
    /// </summary>
    /// <param name="queryString">The query string in expression format.</param>
    /// <returns>The normalized query string.</returns>
    internal static string NormalizeQueryString(string queryString)
    {
        string normalized = string.Empty;
        string key = string.Empty;
        int singleQuoteCount = 0;
        bool inKey = false;
        bool keyPending = false;

        queryString = queryString.Trim();

        // A query that already starts with ( and ends with ) is not wrapped again, unless those
        // parentheses belong to separate groups.
        if (!queryString.StartsWith("(") || !queryString.EndsWith(")") || !IsEnclosedInParentheses(queryString))
        {
            queryString = string.Format("({0})", queryString);
        }

        foreach (char c in queryString)
        {
            switch (c)
            {
                case '\'':
                    ++singleQuoteCount;

                    // This runs before the start check so the opening quote is not added twice,
                    // and before the end check so the closing quote lands in the key.
                    if (inKey && !keyPending)
                    {
                        key += c;
                    }

                    // Quotes 1, 5, 9 … start a key, which keeps all text up to its fourth quote,
                    // including the operator and inner spaces.
                    if (!inKey && ((singleQuoteCount - 1) % 4) == 0)
                    {
                        inKey = true;
                        key = c.ToString();
                    }

                    if ((singleQuoteCount % 4) == 0 && inKey)
                    {
                        inKey = false;
                        keyPending = true;
                    }
                    break;

                case '(':
                    if (inKey)
                    {
                        key += c;
                        break;
                    }
                    normalized += c;
                    break;

                case ')':
                    if (inKey)
                    {
                        key += c;
                        break;
                    }
                    if (keyPending && !inKey)
                    {
                        // A key that follows a logical operator is wrapped too. Example: 'A' = '1'
                        // & 'B' = '2' becomes (('A' = '1')&('B' = '2')).
                        if (normalized.EndsWith("&") || normalized.EndsWith("|"))
                        {
                            normalized += string.Format("({0})", key);
                        }
                        else
                        {
                            normalized += key;
                        }
                        keyPending = false;
                    }
                    normalized += c;
                    break;

                // A key directly before a logical operator is wrapped in parentheses, so every
                // operand of & or | becomes its own group.
                case '&':
                case '|':
                    if (inKey)
                    {
                        key += c;
                        break;
                    }
                    if (keyPending && !inKey)
                    {
                        normalized += string.Format("({0})", key);
                        keyPending = false;
                    }
                    normalized += c;
                    break;

                // Text between keys, such as spaces, is dropped; only parentheses and logical
                // operators are kept.
                default:
                    if (inKey && !keyPending)
                    {
                        key += c;
                    }
                    break;
            }
        }

        if (normalized == string.Empty || normalized.EndsWith("&") || normalized.EndsWith("|"))
        {
            if (keyPending && !inKey)
            {
                normalized += string.Format("({0})", key);
            }
        }

        return normalized;
    }

    /// <summary>
    /// Tells whether the first unquoted ( is closed only by the last character.
    /// </summary>
    private static bool IsEnclosedInParentheses(string text)
    {
        int depth = 0;
        bool quoted = false;

        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c == '\'')
            {
                quoted = !quoted;
            }
            else if (!quoted && c == '(')
            {
                ++depth;
            }
            else if (!quoted && c == ')')
            {
                --depth;
                if (depth == 0 && i < text.Length - 1)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Builds an XML query node from an expression
    /// </summary>
    /// <returns>An XML query node</returns>
    private XmlNode BuildXmlQueryFromExpression()
    {
        XmlDocument doc = new XmlDocument();
        doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);

        XmlNode queryNode = doc.AppendChild(doc.CreateElement("Query"));

        string expression = string.Empty;
        bool openingClosed = false;

        string tokenizedString = this.queryString;

        for (int i = 0; i < tokenizedString.Length; ++i)
        {
            char c = tokenizedString[i];

            switch (c)
            {
                // Parentheses and logical operators inside quotes are text of the key, not
                // structure.
                case '\'':
                    openingClosed = !openingClosed;
                    expression += c;
                    break;

                case '(':
                    if (openingClosed)
                    {
                        expression += c;
                    }
                    else if (queryNode != null)
                    {
                        // Every unquoted ( opens a Key element beneath the current node; the
                        // matching ) writes the gathered key text onto it and climbs back.
                        // Example: (('A' = '1')&('B' = '2')) gives Query/Key with Disjunction And
                        // and two child Keys holding Name, Operator and Value.
                        queryNode = queryNode.AppendChild(doc.CreateElement("Key"));
                    }
                    break;

                case ')':
                    if (openingClosed)
                    {
                        expression += c;
                    }
                    else
                    {
                        if (queryNode != null)
                        {
                            string nodeString = expression.Trim();
                            this.AppendKeyNode(queryNode, doc, nodeString);
                            queryNode = queryNode.ParentNode;
                        }
                        // After an inner ) this is empty, so the outer ) adds no key attributes to
                        // a group element.
                        expression = string.Empty;
                    }
                    break;

                case '&':
                case '|':
                    if (openingClosed)
                    {
                        expression += c;
                    }
                    else if (queryNode != null && queryNode.Attributes != null)
                    {
                        // The operator is set on the enclosing group, which holds a single
                        // Disjunction attribute.
                        queryNode.Attributes.Append(doc.CreateAttribute("Disjunction")).Value = (c == '&') ? "And" : "Or";
                    }
                    break;

                default:
                    expression += c;
                    break;
            }
        }

        return doc;
    }

    /// <summary>
    /// Appends a key node to the specific <code>XmlNode</code>.
    /// </summary>
    /// <param name="node">The <code>XmlNode</code> to append the key node to.</param>
    /// <param name="doc">An instance of <code>XmlDocument</code>.</param>
    /// <param name="queryKey">The query key to append</param>
    private void AppendKeyNode(XmlNode node, XmlDocument doc, string queryKey)
    {
        if (node == null)
        {
            throw new ArgumentNullException("node");
        }
        if (doc == null)
        {
            throw new ArgumentNullException("doc");
        }

        if (string.IsNullOrEmpty(queryKey))
        {
            return;
        }

        char[] separaters = { '\'' };

        // Example: 'A' = '1' splits into A, " = " and 1; 'A' IsEmpty '' gives only two parts, so
        // Value is empty. The operator is trimmed; name and value are kept as written.
        string[] keyParameters = queryKey.Split(separaters, StringSplitOptions.RemoveEmptyEntries);

        if (node.Attributes == null)
        {
            return;
        }

        XmlAttribute nameAttr = node.Attributes.Append(doc.CreateAttribute("Name"));
        nameAttr.Value = keyParameters[0];

        XmlAttribute operatorAttr = node.Attributes.Append(doc.CreateAttribute("Operator"));
        operatorAttr.Value = keyParameters[1].Trim();

        XmlAttribute valueAttr = node.Attributes.Append(doc.CreateAttribute("Value"));
        valueAttr.Value = (keyParameters.Length != 2) ? keyParameters[2] : string.Empty;
    }

    /// <summary>
    /// Builds an expression from an Xml query node
    /// </summary>
    /// <param name="xmlQuery">An XML query node to build the expression from</param>
    /// <returns>An expression built from the specified XML query node</returns>
    private string BuildExpressionFromXmlQuery(XmlNode xmlQuery)
    {
        if (xmlQuery == null)
        {
            throw new ArgumentNullException("xmlQuery");
        }
        string expression = string.Empty;

        if (xmlQuery.Attributes != null)
        {
            string logicalOp;

            if (xmlQuery.Attributes["Disjunction"] != null)
            {
                logicalOp = xmlQuery.Attributes["Disjunction"].Value;
                expression += "(";

                // Any other Disjunction value yields an empty group "() ".
                if (logicalOp == "And" || logicalOp == "Or")
                {
                    string logicalOpToBeConverted = (logicalOp == "And") ? "&" : "|";

                    foreach (XmlNode node in xmlQuery.ChildNodes)
                    {
                        // A child gets no leading operator while nothing has been added to the
                        // group yet.
                        if (expression == "(")
                        {
                            expression += this.BuildExpressionFromXmlQuery(node);
                        }
                        else
                        {
                            // Children are joined with the group's operator. Example: two children
                            // give (('A' = '1') & ('B' = '2')) followed by a space.
                            expression += string.Format("{0} {1}", logicalOpToBeConverted, this.BuildExpressionFromXmlQuery(node));
                        }
                    }
                }

                expression = string.Format("{0}) ", expression.Trim());
                return expression;
            }

            // A node with neither Disjunction nor Name contributes nothing.
            if (xmlQuery.Attributes["Name"] == null)
            {
                return expression;
            }

            string fieldName = string.Empty;
            string op = string.Empty;
            string value = string.Empty;

            if (xmlQuery.Attributes["Name"] != null)
            {
                fieldName = xmlQuery.Attributes["Name"].Value;
            }

            if (xmlQuery.Attributes["Operator"] != null)
            {
                op = xmlQuery.Attributes["Operator"].Value;
            }

            if (xmlQuery.Attributes["Value"] != null)
            {
                value = xmlQuery.Attributes["Value"].Value;
            }

            string empty = string.Format("('{0}' {1} '{2}')", fieldName, op, value);
            expression += string.Format("{0} ", empty);
        }
        
        return expression;
    }

    #endregion

    #endregion
}
