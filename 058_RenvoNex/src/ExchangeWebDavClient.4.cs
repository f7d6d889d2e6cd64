using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>
/// Exchange client that works over WebDAV: property requests, message download and
/// the XML bodies used for property and search requests.
/// </summary>
internal sealed partial class ExchangeWebDavClient : MailClientBase
{
	/// <summary>
	/// Retrieve all properties of a resource from the XML representation in the response stream
	/// </summary>
	/// <param name="address">Uri of the resource.</param>
	/// <returns>Returns list of properties for the specified resource and their current values</returns>
	internal VariantTypeInfo[] GetAllProperties(string address)
	{
		HttpWebResponse response = default(HttpWebResponse);
		string ReqBody = null;

		if (address==null)
			throw new ArgumentNullException("address");
		else if (address.Length==0)
			throw new ArgumentException("address should not be empty.");

		HttpReq = CreateMethodRequest("PROPFIND", address);

		HttpReq.ContentType = "text/xml";
		HttpReq.Headers.Add("Depth", "0");
		
		// ContentLength must match the bytes of the body written below; this string must be kept
		// identical to ReqBody.
		long bc = RequestEncoding.GetByteCount(
			"<?xml version=\"1.0\" ?>" +
			"\n<D:propfind xmlns:D=\"DAV:\">" +
			"\n<D:allprop/>" +
			"\n</D:propfind>" +
			"\n");
		HttpReq.ContentLength = bc;
		// The body is written with the StreamWriter default encoding, while its length is counted
		// with RequestEncoding; the two must give the same byte count.
		StreamWriter sw = new StreamWriter(HttpReq.GetRequestStream());

		ReqBody = 
			"<?xml version=\"1.0\" ?>" +
			"\n<D:propfind xmlns:D=\"DAV:\">" +
			"\n<D:allprop/>" +
			"\n</D:propfind>" +
			"\n";

		try
		{
			sw.Write(ReqBody);
		}
		finally
		{
			if (sw!=null)
				sw.Dispose(); 
		}

		//Send the WebDAV request
		response = (HttpWebResponse)HttpReq.GetResponse();

		
		Stream it=null;
		try
		{
			it = response.GetResponseStream();
			// Read the response (using the XML response stream)
			return ParseProperties(it);
		}
		finally
		{
			// Closing the response also closes the stream it returned, so the response stream is
			// not closed separately.
			if (response!=null)
				response.Close(); 
		}
		
	}// GetAllProperties

	/// <summary>
	/// Retrieve the XML representation in the response stream
	/// </summary>
	/// <param name="address">Uri of the resource.</param>
	/// <param name="sProps">Array of the various properties that you want to include in your XML request body.</param>
	/// <returns>Returns the specified properties</returns>
	internal PropertyDefinition[] FindProperties(string address, DavProperty[] sProps)
	{
		HttpWebResponse response = default(HttpWebResponse);

		HttpReq = CreateMethodRequest("PROPFIND", address);
		string ReqBody = BuildPropertyRequestXml(sProps);

		HttpReq.ContentType = "text/xml";
		HttpReq.Headers.Add("Depth", "0");
		long bc = RequestEncoding.GetByteCount(ReqBody);

		HttpReq.ContentLength = bc;
		StreamWriter sw = new StreamWriter(HttpReq.GetRequestStream());
        
		try
		{
			sw.Write(ReqBody);
		}
		finally
		{
			if (sw!=null)
				sw.Dispose(); 
		}

		//Send the WebDAV request
		response = (HttpWebResponse)HttpReq.GetResponse();

		Stream it=null;
		try
		{
			it = response.GetResponseStream();

			// Read the response (using the XML response stream)
			return ParsePropertyResponse(it);
		}
		finally
		{
			if (response!=null)
				response.Close(); 
		}
	}// FindProperties

	/// <summary>
	/// Download a message and parse it into a mail message
	/// </summary>
	/// <param name="address">Uri of the message.</param>
	/// <returns>the parsed message</returns>
	internal MailMessage2 DeserializeDocument(string address)
	{
		MemoryStream stream = new MemoryStream();
		try
		{
			DownloadToStream(address, stream);
			// Rewinds after the download so parsing starts at the first byte.
			stream.Position = 0L;
			return MailMessage2.ParseFromStream(stream);
		}
		finally
		{
			if (stream!=null)
				stream.Dispose();
		}
	}// DeserializeDocument

	protected override void Dispose4(bool disposing)
	{
	}

	/// <summary>
	/// Read the properties of the first DAV:prop element in the response stream
	/// </summary>
	/// <param name="stream">the XML response stream</param>
	/// <returns>the properties with their data types and values</returns>
	private static VariantTypeInfo[] ParseProperties(Stream stream)
	{
		using (XmlTextReader reader = new XmlTextReader(stream))
		{
			// No external entities or DTDs are fetched while reading the server response.
			reader.XmlResolver = null;
			ArrayList list = new ArrayList();
			reader.WhitespaceHandling = WhitespaceHandling.None;

			while (reader.Read())
			{
				if (reader.LocalName == "prop" && reader.NamespaceURI == "DAV:")
				{
					int depth = reader.Depth + 1;
					if (reader.Read())
					{
						// Reads the direct children of DAV:prop one by one; ReadInnerXml moves the
						// reader past each child, so the loop ends when the reader leaves that
						// depth.
						while (reader.Depth == depth)
						{
							string ns = reader.NamespaceURI;
							VariantTypeInfo info = new VariantTypeInfo();
							info.Value = DecodeXmlName(reader.LocalName);
							string dataType = reader.GetAttribute("dt", "urn:uuid:c2f41010-65b3-11d1-a29f-00aa00c14882/");
							if (dataType == null)
								dataType = string.Empty;
							info.DataTypeName = dataType;
							// The inner XML text, i.e. the property value, is stored in
							// NamespaceUri, and the decoded element name in Value.
							info.NamespaceUri = reader.ReadInnerXml();

							// Only properties with no namespace, plus outlookmessageclass, are
							// kept; the others are skipped but still read past.
							if (info.Value == "outlookmessageclass" || string.IsNullOrEmpty(ns))
								list.Add(info);
						}
						// Only the first DAV:prop in the response is read; later ones are ignored.
						break;
					}
				}
			}

			return (VariantTypeInfo[])list.ToArray(typeof(VariantTypeInfo));
		}
	}// ParseProperties

	/// <summary>
	/// Decode the _xNNNN_ escaped characters of an XML name
	/// </summary>
	/// <param name="name">the escaped name</param>
	/// <returns>the decoded name</returns>
	private static string DecodeXmlName(string name)
	{
		// The capturing group makes Regex.Split keep the escapes as their own entries, so plain
		// text and escapes alternate and empty entries can appear at the edges.
		string[] parts = Regex.Split(name, "(_x[0-9A-Fa-f]+_)");
		StringBuilder sb = new StringBuilder();

		foreach (string part in parts)
		{
			if (string.IsNullOrEmpty(part))
				continue;

			if (Regex.IsMatch(part, "^_x[0-9A-Fa-f]+_$"))
			{
				// A part of the form "_x..._" is an escape such as "_x0020_": the digits between "_x"
				// and the last '_' are read as hex, giving 0x20, which is appended as a space.
				// More than four hex digits overflow ushort and throw.
				ushort code = ushort.Parse(part.Substring(2, part.Length - 3), NumberStyles.HexNumber);
				sb.Append(Encoding.Unicode.GetString(BitConverter.GetBytes(code)));
			}
			else
			{
				sb.Append(part);
			}
		}

		return sb.ToString();
	}// DecodeXmlName

	/// <summary>
	/// Read one contact for each DAV:response element in the response stream
	/// </summary>
	/// <param name="stream">the XML response stream</param>
	/// <returns>the contacts</returns>
	private static ContactAdapter[] ParseResponses(Stream stream)
	{
		using (XmlTextReader reader = new XmlTextReader(stream))
		{
			reader.XmlResolver = null;
			reader.WhitespaceHandling = WhitespaceHandling.None;
			ArrayList contacts = new ArrayList();
			ArrayList props = new ArrayList();

			while (reader.Read())
			{
				if (reader.LocalName == "prop" && reader.NamespaceURI == "DAV:")
				{
					int depth = reader.Depth + 1;
					if (reader.Read())
					{
						while (reader.Depth == depth)
						{
							PropertyDefinition prop = new PropertyDefinition();
							prop.SetLocalName(reader.LocalName);
							prop.SetNamespaceUri(reader.NamespaceURI);
							prop.SetInnerXml(reader.ReadInnerXml());
							props.Add(prop);
						}
					}
				}

				// A DAV:response closes one contact from the props gathered so far. The check runs
				// after the prop block above, so the props of a response are collected before its
				// end tag is reached.
				if (reader.LocalName == "response" && reader.NamespaceURI == "DAV:" && props.Count > 0)
				{
					try
					{
						ContactAdapter contact = new ContactAdapter((PropertyDefinition[])props.ToArray(typeof(PropertyDefinition)));
						contacts.Add(contact);
					}
					catch (InvalidOperationException)
					{
					}
					// Starts a fresh list so the next contact does not carry over properties.
					props = new ArrayList();
				}
			}

			// Props left without a following response element still make a last contact.
			if (props.Count > 0)
			{
				try
				{
					ContactAdapter contact = new ContactAdapter((PropertyDefinition[])props.ToArray(typeof(PropertyDefinition)));
					contacts.Add(contact);
				}
				catch (InvalidOperationException)
				{
				}
			}

			return (ContactAdapter[])contacts.ToArray(typeof(ContactAdapter));
		}
	}// ParseResponses

	/// <summary>
	/// Create the PROPFIND request body for the given properties
	/// </summary>
	/// <param name="props">the properties to request</param>
	/// <returns>the request body</returns>
	private static string BuildPropertyRequestXml(DavProperty[] props)
	{
		bool hasHexName = false;
		Hashtable prefixes = new Hashtable();
		prefixes.Add("DAV:", "D");

		Stream stream = new MemoryStream();
		XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
		writer.WriteStartDocument();
		writer.WriteStartElement("D", "propfind", "DAV:");

		int nsIndex = 0;
		for (int inx = 0; inx < props.Length; inx++)
		{
			string ns = props[inx].NamespaceUri;
			// Every distinct namespace gets one prefix, ns0, ns1, ... in order of first use,
			// declared on the root element; DAV: is always "D".
			if (!prefixes.ContainsKey(ns))
			{
				prefixes.Add(ns, "ns" + nsIndex);
				writer.WriteAttributeString("xmlns:ns" + nsIndex, ns);
				nsIndex++;
			}
		}

		writer.WriteStartElement("D", "prop", "DAV:");
		for (int inx = 0; inx < props.Length; inx++)
		{
			string name = props[inx].LocalName;
			string ns = props[inx].NamespaceUri;

			// names starting with 0x are not valid XML names, so they are masked while writing
			if (name.StartsWith("0x"))
			{
				// Element names cannot start with a digit, so "0x..." names are written as
				// "xxx0..." to pass the writer's name check and restored after serialization. Any
				// other "xxx0" text in the body, such as in a namespace URI, is also turned into
				// "0x" by the later replace.
				name = name.Replace("0x", "xxx0");
				hasHexName = true;
			}

			// The name is written as a single prefixed string; the prefix comes from the table
			// above, which holds every namespace in props.
			writer.WriteStartElement((string)prefixes[ns] + ":" + name);
			writer.WriteEndElement();
		}

		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();

		// The writer has been flushed, so the whole document is in the stream before it is read
		// back.
		stream.Seek(0L, SeekOrigin.Begin);
		StreamReader sr = new StreamReader(stream, Encoding.UTF8);
		string result = sr.ReadToEnd();
		writer.Close();
		sr.Close();

		if (hasHexName)
		{
			// Restores the "0x" prefixes masked above; this runs on the serialized string, so the
			// request body carries the original names.
			result = result.Replace("xxx0", "0x");
		}

		return result;
	}// BuildPropertyRequestXml

	/// <summary>
	/// Create the SEARCH request body
	/// </summary>
	/// <param name="sql">the SQL-based query</param>
	/// <param name="collBlob">(Optional) the replication collection blob</param>
	/// <param name="resourceTags">(Optional) the replication resource tags</param>
	/// <returns>the request body</returns>
	private static string BuildSearchXml(string sql, string collBlob, string[] resourceTags)
	{
		Stream stream = new MemoryStream();
		XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
		writer.WriteStartDocument();
		writer.WriteStartElement("D", "searchrequest", "DAV:");

		if (collBlob != null)
		{
			writer.WriteAttributeString("xmlns:R", "http://schemas.microsoft.com/repl/");
			writer.WriteStartElement("repl", "http://schemas.microsoft.com/repl/");
			writer.WriteStartElement("collblob", "http://schemas.microsoft.com/repl/");
			if (collBlob.Length > 0)
			{
				// The blob and the tags are written raw, so they must already be well-formed XML
				// text.
				writer.WriteRaw(collBlob);
			}
			writer.WriteEndElement();

			if (resourceTags != null)
			{
				writer.WriteStartElement("resourcetaglist", "http://schemas.microsoft.com/repl/");
				for (int inx = 0; inx < resourceTags.Length; inx++)
				{
					writer.WriteStartElement("resourcetag", "http://schemas.microsoft.com/repl/");
					writer.WriteRaw(resourceTags[inx]);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		writer.WriteStartElement("sql", "DAV:");
		// The query is written raw, without escaping; characters such as '<' or '&' in it must
		// already be escaped.
		writer.WriteRaw(sql);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();

		stream.Seek(0L, SeekOrigin.Begin);
		StreamReader sr = new StreamReader(stream, Encoding.UTF8);
		string result = sr.ReadToEnd();
		writer.Close();
		sr.Close();
		return result;
	}// BuildSearchXml

	/// <summary>
	/// Create the WHERE clause of a query from its XML description
	/// </summary>
	/// <param name="xmlQuery">the query node, either a group with a Disjunction attribute or a condition with a Name attribute</param>
	/// <returns>the clause</returns>
	private string BuildWhereClause(XmlNode xmlQuery)
	{
		if (xmlQuery == null)
			throw new ArgumentNullException("xmlQuery");

		string result = string.Empty;

		if (xmlQuery.Attributes != null)
		{
			if (xmlQuery.Attributes["Disjunction"] != null)
			{
				string disjunction = xmlQuery.Attributes["Disjunction"].Value;
				result += "(";

				if (disjunction == "And" || disjunction == "Or")
				{
					foreach (XmlNode child in xmlQuery.ChildNodes)
					{
						// Only the first child is written without a leading operator, e.g. "(a AND
						// b OR ..." never appears: all joins use the same operator.
						if (result == "(")
							result += BuildWhereClause(child);
						else
							result += string.Format("{0} {1}", disjunction.ToUpper(), BuildWhereClause(child));
					}
				}

				// The trailing space of the last child is trimmed before the closing parenthesis.
				// An unknown Disjunction value gives "() ".
				result = string.Format("{0}) ", result.Trim());
			}
			else if (xmlQuery.Attributes["Name"] != null)
			{
				string searchKey = BuildFilterClause(xmlQuery);
				// A condition that yields no text is an error instead of being left out of the
				// clause.
				if (string.IsNullOrEmpty(searchKey))
					throw new InvalidOperationException("Fail to create the search key");

				result += string.Format("{0} ", searchKey);
			}
		}

		return result;
	}// BuildWhereClause
}// ExchangeWebDavClient
