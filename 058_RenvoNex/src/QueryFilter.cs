/*
 * Holds a filter expression made of quoted conditions such as ('Name' = 'x'), joined by & or | and
 * nested in parentheses, and converts it to and from XML. The public constructor checks the text
 * with IsWellFormed, then Normalize rewrites it so each joined condition sits in its own
 * parentheses. WriteXml builds a tree of Key elements through ToXml and FillCondition. ReadXml
 * rebuilds the text from the first Key under Query through the recursive ParseNode.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

internal sealed class QueryFilter : IEquatable<QueryFilter>, IXmlSerializable
{
	/// <summary>
	/// Equals, GetHashCode, ToString and ToXml read this text; the parameterless constructor leaves
	/// it null until ReadXml assigns it.
	/// </summary>
	private string query;

	public QueryFilter(string queryString) : this(queryString, true)
	{
	}

	internal QueryFilter()
	{
	}

	internal QueryFilter(string queryString, bool validate)
	{
		if (string.IsNullOrEmpty(queryString))
		{
			throw new ArgumentNullException("queryString");
		}
		// With validate false the text is stored verbatim, neither checked nor normalized.
		if (!validate)
		{
			this.query = queryString;
			return;
		}
		if (!QueryFilter.IsWellFormed(queryString))
		{
			throw new InvalidOperationException("Format of query string is invalid");
		}
		// Normalize counts apostrophes in groups of four, so it runs only after IsWellFormed has
		// accepted that layout.
		this.query = QueryFilter.Normalize(queryString);
	}

	internal QueryFilter(string fieldName, string value, string comparisonOperator)
	{
		if (string.IsNullOrEmpty(fieldName))
		{
			throw new ArgumentNullException("fieldName");
		}
		if (string.IsNullOrEmpty(comparisonOperator))
		{
			throw new ArgumentNullException("comparsionOperator");
		}
		// Apostrophes delimit the field and the value in every parser here, so they are rejected
		// inside either one.
		if (fieldName.IndexOf('\'') >= 0)
		{
			throw new ArgumentException("Field name must not contain an apostrophe", "fieldName");
		}
		if (value != null && value.IndexOf('\'') >= 0)
		{
			throw new ArgumentException("Value must not contain an apostrophe", "value");
		}
		// For example, Age, 5 and > give ('Age' > '5'); a null value formats as '', and the
		// operator is not checked.
		this.query = string.Format("('{0}' {1} '{2}')", fieldName, comparisonOperator, value);
	}

	public XmlSchema GetSchema()
	{
		return null;
	}

	public void ReadXml(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		// The reader must sit on an element named Query. With XmlResolver null, no external
		// resources are resolved while the subtree is reparsed.
		reader.MoveToContent();
		if (reader.Name != "Query")
		{
			throw new InvalidOperationException("Failed to read Xml");
		}
		string xml = reader.ReadOuterXml();
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml);
		XmlNode node = xmlDocument.SelectSingleNode(string.Format("{0}/{1}", "Query", "Key"));
		// Trim removes the trailing space that ParseNode appends.
		this.query = this.ParseNode(node).Trim();
	}

	public void WriteXml(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		XmlNode xmlNode = this.ToXml();
		if (xmlNode == null)
		{
			return;
		}
		XmlNode xmlNode2 = xmlNode.SelectSingleNode("Query");
		if (xmlNode2 == null)
		{
			return;
		}
		// Only the children of the root Query element are written, because the serializer writes
		// the enclosing element itself.
		writer.WriteRaw(xmlNode2.InnerXml);
	}

	public bool Equals(QueryFilter other)
	{
		// Compares the stored text exactly, so spacing matters: ParseNode puts spaces around & and
		// |, but Normalize does not.
		return other != null && this.query.Equals(other.query);
	}

	public override int GetHashCode()
	{
		return this.query.GetHashCode();
	}

	public override string ToString()
	{
		return this.query;
	}

	internal static bool IsWellFormed(string queryString)
	{
		int depth = 0;
		int quotes = 0;
		string collected = string.Empty;
		// Each condition spans four apostrophes. Quotes 1, 5, 9 and so on open a field name,
		// quotes 3, 7 and so on open a value, and even quotes close one.
		for (int i = 0; i < queryString.Length; i++)
		{
			char c = queryString[i];
			switch (c)
			{
			case '(':
				depth++;
				continue;
			case ')':
				depth--;
				if (depth < 0)
				{
					return false;
				}
				continue;
			case '\'':
				break;
			default:
				collected += c;
				continue;
			}
			quotes++;
			// A closing quote discards the quoted text, so names and values themselves are never
			// inspected.
			if (quotes % 2 == 0)
			{
				collected = string.Empty;
				continue;
			}
			if (quotes == 1)
			{
				if (collected.Trim().Length != 0)
				{
					return false;
				}
				continue;
			}
			// Opening the next field requires that the text since the last value is exactly & or
			// |, as in ('A' = '1') & ('B' > '2').
			if ((quotes - 1) % 4 == 0)
			{
				collected = collected.Replace("(", string.Empty).Replace(")", string.Empty).Trim();
				if (collected != "&" && collected != "|")
				{
					return false;
				}
				collected = string.Empty;
				continue;
			}
			// Opening a value requires that the text between the field and the value is one of
			// these operators.
			switch (collected.Trim())
			{
			case "Contains":
			case "IsEmpty":
			case "=":
			case ">":
			case ">=":
			case "<":
			case "<=":
			case "NotContains":
			case "IsNotEmpty":
			case "!=":
				collected = string.Empty;
				continue;
			default:
				return false;
			}
		}
		// A fragment fails here: 'A' ends with 2 quotes, while 'A' = '1' reaches 4 and passes.
		if (depth != 0)
		{
			return false;
		}
		if (collected.Trim().Length != 0)
		{
			return false;
		}
		if (quotes == 0)
		{
			return false;
		}
		return quotes % 4 == 0;
	}

	internal static string Normalize(string queryString)
	{
		string result = string.Empty;
		string condition = string.Empty;
		int quotes = 0;
		bool collecting = false;
		bool conditionPending = false;
		queryString = queryString.Trim();
		// Adds parentheses unless the text both starts and ends with one.
		if (!queryString.StartsWith("(") || !queryString.EndsWith(")"))
		{
			queryString = string.Format("({0})", queryString);
		}
		// Text outside conditions, such as spaces, is dropped. Each condition is buffered and
		// emitted at the next ')', & or |. For example, 'A' = '1' & 'B' > '2' becomes (('A' =
		// '1')&('B' > '2')).
		for (int i = 0; i < queryString.Length; i++)
		{
			char c = queryString[i];
			switch (c)
			{
			case '(':
				result += c;
				break;
			case ')':
				if (conditionPending && !collecting)
				{
					// A condition that follows & or | gets its own parentheses.
					if (result.EndsWith("&") || result.EndsWith("|"))
					{
						result += string.Format("({0})", condition);
					}
					else
					{
						result += condition;
					}
					conditionPending = false;
				}
				result += c;
				break;
			case '&':
			case '|':
				if (conditionPending && !collecting)
				{
					result += string.Format("({0})", condition);
					conditionPending = false;
				}
				result += c;
				break;
			case '\'':
				quotes++;
				if (collecting && !conditionPending)
				{
					condition += c;
				}
				// Quote 1, 5, 9 and so on starts a fresh buffer; quote 4, 8 and so on closes it
				// and marks it pending.
				if (!collecting && (quotes - 1) % 4 == 0)
				{
					collecting = true;
					condition = c.ToString();
				}
				if (quotes % 4 == 0 && collecting)
				{
					collecting = false;
					conditionPending = true;
				}
				break;
			default:
				if (collecting && !conditionPending)
				{
					condition += c;
				}
				break;
			}
		}
		if ((result == string.Empty || result.EndsWith("&") || result.EndsWith("|")) && conditionPending && !collecting)
		{
			result += string.Format("({0})", condition);
		}
		return result;
	}

	private XmlNode ToXml()
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
		XmlNode xmlNode = xmlDocument.AppendChild(xmlDocument.CreateElement("Query"));
		string value = string.Empty;
		bool inQuotes = false;
		string queryText = this.query;
		// An unquoted '(' opens a child Key and descends into it, and ')' writes the buffered
		// condition and climbs back up. & or | set Disjunction to And or Or on the current
		// element.
		for (int i = 0; i < queryText.Length; i++)
		{
			char c = queryText[i];
			switch (c)
			{
			case '(':
				if (inQuotes)
				{
					value += c;
				}
				else if (xmlNode != null)
				{
					xmlNode = xmlNode.AppendChild(xmlDocument.CreateElement("Key"));
				}
				break;
			case ')':
				if (inQuotes)
				{
					value += c;
				}
				else
				{
					if (xmlNode != null)
					{
						string condition = value.Trim();
						this.FillCondition(xmlNode, xmlDocument, condition);
						xmlNode = xmlNode.ParentNode;
					}
					// The buffer resets only here, so an outer group reaches ')' with an empty
					// buffer and FillCondition skips it.
					value = string.Empty;
				}
				break;
			case '&':
			case '|':
				if (inQuotes)
				{
					value += c;
				}
				else if (xmlNode != null && xmlNode.Attributes != null)
				{
					xmlNode.Attributes.Append(xmlDocument.CreateAttribute("Disjunction")).Value = (c == '&') ? "And" : "Or";
				}
				break;
			case '\'':
				inQuotes = !inQuotes;
				value += c;
				break;
			default:
				value += c;
				break;
			}
		}
		return xmlDocument;
	}

	private void FillCondition(XmlNode node, XmlDocument doc, string condition)
	{
		if (node == null)
		{
			throw new ArgumentNullException("node");
		}
		if (doc == null)
		{
			throw new ArgumentNullException("doc");
		}
		if (string.IsNullOrEmpty(condition))
		{
			return;
		}
		// 'A' = '1' splits into A, ' = ' and 1. 'A' IsEmpty '' gives only two parts, so Value
		// stays empty.
		string[] array = condition.Split(new char[]
		{
			'\''
		}, StringSplitOptions.RemoveEmptyEntries);
		if (node.Attributes == null)
		{
			return;
		}
		XmlAttribute xmlAttribute = node.Attributes.Append(doc.CreateAttribute("Name"));
		xmlAttribute.Value = array[0];
		XmlAttribute xmlAttribute2 = node.Attributes.Append(doc.CreateAttribute("Operator"));
		xmlAttribute2.Value = array[1].Trim();
		XmlAttribute xmlAttribute3 = node.Attributes.Append(doc.CreateAttribute("Value"));
		string value = string.Empty;
		if (array.Length != 2)
		{
			value = array[2];
		}
		xmlAttribute3.Value = value;
	}

	private string ParseNode(XmlNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException("xmlQuery");
		}
		string text = string.Empty;
		if (node.Attributes == null)
		{
			return text;
		}
		// A group joins its children with & or | after the first one, for example (('A' = '1') &
		// ('B' > '2')). Any other Disjunction value yields ().
		if (node.Attributes["Disjunction"] != null)
		{
			string text5 = node.Attributes["Disjunction"].Value;
			text += "(";
			if (text5 == "And" || text5 == "Or")
			{
				string text6 = (text5 == "And") ? "&" : "|";
				foreach (XmlNode xmlNode in node.ChildNodes)
				{
					string text8;
					if (text == "(")
					{
						text8 = this.ParseNode(xmlNode);
					}
					else
					{
						text8 = string.Format("{0} {1}", text6, this.ParseNode(xmlNode));
					}
					text += text8;
				}
			}
			return string.Format("{0}) ", text.Trim());
		}
		// A node with neither Disjunction nor Name contributes nothing; a missing Operator or
		// Value becomes empty.
		if (node.Attributes["Name"] == null)
		{
			return text;
		}
		string text2 = string.Empty;
		string text4 = string.Empty;
		string text9 = string.Empty;
		if (node.Attributes["Name"] != null)
		{
			text2 = node.Attributes["Name"].Value;
		}
		if (node.Attributes["Operator"] != null)
		{
			text4 = node.Attributes["Operator"].Value;
		}
		if (node.Attributes["Value"] != null)
		{
			text9 = node.Attributes["Value"].Value;
		}
		string text10 = string.Format("('{0}' {1} '{2}')", text2, text4, text9);
		text += string.Format("{0} ", text10);
		return text;
	}
}
