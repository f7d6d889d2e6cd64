/*
 * Turns filter XML into Exchange WebDAV query conditions, sends WebDAV MOVE and SEARCH requests,
 * and reads their XML replies. BuildFilterClause converts one filter element's Name, Operator and
 * Value attributes into a condition, getting property URNs and operator words from
 * ExchangeQueryNames. SearchItems sends a query from BuildSearchXml through the shared
 * currentRequest field and hands the multistatus reply to ParseMultiStatus. ParsePropertyResponse
 * collects the children of the first DAV: prop element, and FixHexPrefixes renames delegate
 * properties whose names start with "xxx0".
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Xml;

internal sealed partial class ExchangeWebDavClient : MailClientBase
{
	/// <summary>
	/// Returns an empty string when the element has no attributes or lacks Name or Operator. Throws
	/// NotSupportedException for any field or operator pair not listed below.
	/// </summary>
	private string BuildFilterClause(XmlNode node)
	{
		if (node == null)
		{
			throw new ArgumentNullException("node");
		}
		if (node.Attributes == null)
		{
			return string.Empty;
		}
		string fieldName = string.Empty;
		string operatorName = string.Empty;
		string value = string.Empty;
		if (node.Attributes["Name"] != null)
		{
			fieldName = node.Attributes["Name"].Value;
		}
		if (node.Attributes["Operator"] != null)
		{
			operatorName = node.Attributes["Operator"].Value;
		}
		if (node.Attributes["Value"] != null)
		{
			value = node.Attributes["Value"].Value;
		}
		if (string.IsNullOrEmpty(fieldName))
		{
			return string.Empty;
		}
		if (string.IsNullOrEmpty(operatorName))
		{
			return string.Empty;
		}
		switch (fieldName)
		{
			case "To":
			case "Text":
			case "Bcc":
			case "Body":
			case "Cc":
			case "From":
			case "Subject":
			case "ContentClass":
			{
				// Doubles single quotes so the value stays inside its quoted literal, e.g. O'Neil
				// becomes O''Neil.
				string quotedValue = value.Replace("'", "''");
				switch (operatorName)
				{
					case "Contains":
						// An empty value turns Contains into an is-empty test, and a non-empty one
						// becomes a wildcard match, e.g. abc gives '%abc%'.
						if (!string.IsNullOrEmpty(value))
						{
							return string.Format("{0} {1} '%{2}%'", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("Contains"), quotedValue);
						}
						return string.Format("{0} {1}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("IsEmpty"));
					case "NotContains":
						if (!string.IsNullOrEmpty(value))
						{
							// Index 3 puts the Not keyword between the URN and the Contains
							// keyword, giving "urn not contains '%abc%'".
							string format = "{0} {3} {1} '%{2}%'";
							object[] args = new object[4];
							args[0] = ExchangeQueryNames.GetPropertyUrn(fieldName);
							args[1] = ExchangeQueryNames.GetOperatorKeyword("Contains");
							args[2] = quotedValue;
							args[3] = ExchangeQueryNames.GetOperatorKeyword("Not");
							return string.Format(format, args);
						}
						// With an empty value, NotContains becomes the same "not urn is-empty"
						// condition that IsNotEmpty produces.
						return string.Format("{2} {0} {1}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("IsEmpty"), ExchangeQueryNames.GetOperatorKeyword("Not"));
					case "IsEmpty":
						return string.Format("{0} {1}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("IsEmpty"));
					case "=":
						if (!string.IsNullOrEmpty(value))
						{
							return string.Format("{0} {1} '{2}'", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("="), quotedValue);
						}
						return string.Format("{0} {1}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("IsEmpty"));
					case "IsNotEmpty":
						return string.Format("{2} {0} {1}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("IsEmpty"), ExchangeQueryNames.GetOperatorKeyword("Not"));
					case "!=":
						if (!string.IsNullOrEmpty(value))
						{
							return string.Format("{0} {1} '{2}'", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("!="), quotedValue);
						}
						return string.Format("{2} {0} {1}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("IsEmpty"), ExchangeQueryNames.GetOperatorKeyword("Not"));
					default:
						throw new NotSupportedException(string.Format("Protocol does not support \"{0}\" operator for text", operatorName));
				}
			}
			case "InternalDate":
			case "SentDate":
			{
				// An empty or unparsable Value makes DateTime.Parse throw FormatException, because
				// value defaults to an empty string. A parsed time whose kind is unspecified is
				// treated as local before the conversion to UTC.
				DateTime date = DateTime.Parse(value).ToUniversalTime();
				// T and Z are not format specifiers, so they are copied literally, which gives an
				// ISO-style UTC timestamp.
				string dateValue = string.Format("CAST(\"{0}\" as 'dateTime')", date.ToString("yyyy-MM-ddTHH:mm:ssZ"));
				switch (operatorName)
				{
					case "=":
					{
						// "=" matches a 24-hour window rather than one instant. It runs from the
						// parsed time up to, but not including, the same time one day later, so a
						// date without a time covers that whole local day.
						string lowerBound = string.Format("{0} {1} {2}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword(">="), dateValue);
						DateTime nextDay = date.AddDays(1.0);
						string nextDayValue = string.Format("CAST(\"{0}\" as 'dateTime')", nextDay.ToString("yyyy-MM-ddTHH:mm:ssZ"));
						string upperBound = string.Format("{0} {1} {2}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword("<"), nextDayValue);
						return string.Format("{0} {1} {2}", lowerBound, ExchangeQueryNames.GetOperatorKeyword("&"), upperBound);
					}
					case "<":
					case ">=":
					case "!=":
						// Only <, >= and != pass through directly, so > and <= reach the default
						// case and throw.
						return string.Format("{0} {1} {2}", ExchangeQueryNames.GetPropertyUrn(fieldName), ExchangeQueryNames.GetOperatorKeyword(operatorName), dateValue);
					default:
						throw new NotSupportedException(string.Format("Exchange protocol does not support \"{0}\" operator for date fields", operatorName));
				}
			}
			case "IsRead":
			case "HasAttachment":
			case "IsSubmitted":
				// Flags accept only "=", and the value is inserted unquoted exactly as given.
				if (!(operatorName == "="))
				{
					throw new NotSupportedException(string.Format("Exchange protocol does not support \"{0}\" operator for flags", operatorName));
				}
				// For example, IsRead with value 1 gives "urn = 1".
				return string.Format("{0} = {1}", ExchangeQueryNames.GetPropertyUrn(fieldName), value);
			default:
				throw new NotSupportedException(string.Format("Exchange protocol does not support \"{0}\" as field name", fieldName));
		}
	}

	private void MoveItem(string sourceUrl, string destinationUrl, bool overwrite, bool allowRename, string depth, int timeout)
	{
		// The destination is encoded with HtmlEncoder before it goes into the header, while the
		// source URL is passed unchanged. Timeout is in milliseconds. Failures from GetResponse
		// propagate to the caller, and the finally block closes any response that was received.
		string destination = HtmlEncoder.Encode(destinationUrl);
		HttpWebRequest request = null;
		HttpWebResponse response = null;
		try
		{
			request = CreateMethodRequest("MOVE", sourceUrl);
			request.Headers.Add("Destination", destination);
			request.Headers.Add("Depth", depth);
			request.Timeout = timeout;
			request.Headers.Add("Overwrite", overwrite ? "T" : "F");
			request.Headers.Add("Allow-rename", allowRename ? "t" : "f");
			response = (HttpWebResponse)request.GetResponse();
		}
		finally
		{
			if (response != null)
			{
				response.Close();
			}
		}
	}

	private PropertyDefinition[] ParsePropertyResponse(Stream stream)
	{
		ArrayList list = new ArrayList();
		XmlTextReader xmlTextReader = new XmlTextReader(stream);
		// With no resolver, the reader fetches no external resources named in the response.
		xmlTextReader.XmlResolver = null;
		xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
		while (xmlTextReader.Read())
		{
			if (!(xmlTextReader.LocalName == "prop"))
			{
				continue;
			}
			if (!(xmlTextReader.NamespaceURI == "DAV:"))
			{
				continue;
			}
			// Records the depth of the prop element's direct children, which bounds the inner
			// loop.
			int depth = xmlTextReader.Depth + 1;
			if (!xmlTextReader.Read())
			{
				continue;
			}
			// ReadInnerXml moves the reader past each child onto its next sibling. The loop ends
			// when the prop end tag lifts the depth. Because WhitespaceHandling is None, no
			// whitespace nodes are read as properties.
			while (xmlTextReader.Depth == depth)
			{
				PropertyDefinition property = new PropertyDefinition();
				property.SetLocalName(xmlTextReader.LocalName);
				property.SetNamespaceUri(xmlTextReader.NamespaceURI);
				property.SetInnerXml(xmlTextReader.ReadInnerXml());
				list.Add(property);
			}
			// Only the first DAV: prop element is read, even if more follow.
			break;
		}
		PropertyDefinition[] result = new PropertyDefinition[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			result[i] = (PropertyDefinition)list[i];
		}
		return result;
	}

	private FolderEntry[] SearchItems(string url, string condition, int maxRows)
	{
		XmlTextReader xmlTextReader = null;
		HttpWebResponse httpWebResponse = null;
		try
		{
			currentRequest = CreateMethodRequest("SEARCH", url);
			string query = BuildSearchXml(condition, (string)null, (string[])null);
			currentRequest.ContentType = "text/xml";
			// A maxRows of -1 means no limit. Otherwise the request asks for rows 0 to maxRows-1,
			// e.g. 50 gives rows 0-49.
			if (maxRows != -1)
			{
				currentRequest.AddRange("rows", 0, maxRows - 1);
			}
			if (sendContentLength)
			{
				// The length is counted in UTF-8, the encoding the writer below sends.
				currentRequest.ContentLength = (long)System.Text.Encoding.UTF8.GetByteCount(query);
			}
			// StreamWriter's default UTF-8 encoding matches the byte count above. Close flushes
			// the body before GetResponse is called.
			StreamWriter streamWriter = new StreamWriter(currentRequest.GetRequestStream());
			streamWriter.Write(query);
			streamWriter.Close();
			httpWebResponse = (HttpWebResponse)currentRequest.GetResponse();
			xmlTextReader = new XmlTextReader(httpWebResponse.GetResponseStream());
			xmlTextReader.XmlResolver = null;
			// Moves the reader onto the first node before ParseMultiStatus starts.
			xmlTextReader.Read();
			FolderList folders = ParseMultiStatus(xmlTextReader);
			return folders.ToArray();
		}
		finally
		{
			// The response and reader are closed even when the request or parsing throws.
			if (httpWebResponse != null)
			{
				httpWebResponse.Close();
			}
			if (xmlTextReader != null)
			{
				xmlTextReader.Close();
			}
		}
	}

	private void FixHexPrefixes(ref FolderList folders)
	{
		FolderEntry[] entries = folders.ToArray();
		for (int i = 0; i < entries.Length; i++)
		{
			DelegateUser[] delegates = entries[i].GetDelegates();
			for (int j = 0; j < delegates.Length; j++)
			{
				PropertyDefinition[] properties = delegates[j].Delegate().GetProperties();
				for (int k = 0; k < properties.Length; k++)
				{
					// Replace changes every "xxx0" in the name, not only the prefix, e.g.
					// "xxx0abc" becomes "0xabc".
					if (properties[k].GetLocalName().StartsWith("xxx0"))
					{
						properties[k].SetLocalName(properties[k].GetLocalName().Replace("xxx0", "0x"));
					}
				}
			}
		}
	}
}
