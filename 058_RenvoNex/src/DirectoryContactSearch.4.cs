/*
 * Talks to a mail server over WebDAV. It builds HTTP requests from the class's shared connection
 * settings, sends a PROPFIND, and parses multistatus XML replies into a NamedEntries of
 * DavResponse objects. It also lists subfolders through an SQL-style search and writes folder
 * collections into a PST file. CreateRequestWithMethod builds on CreateRequest, and SendPropfind
 * stores the request it sends in _webRequest.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

internal sealed partial class DirectoryContactSearch : MailStoreClient
{
	/// <summary>
	/// Holds the request from the latest SendPropfind call; each call replaces it.
	/// </summary>
	private HttpWebRequest _webRequest;

	/// <summary>
	/// Reads forward through the whole reader. Each DAV:response becomes a DavResponse holding its
	/// href, status, description and propstats. Each propstat holds its prop children as raw inner
	/// XML, plus its status and description.
	/// </summary>
	private NamedEntries ParseMultiStatus(XmlTextReader reader) {
		var responses = new ArrayList();
		var multiStatus = new NamedEntries();
		reader.WhitespaceHandling = WhitespaceHandling.None;

		while (reader.Read()) {
			// The text of the collblob child of repl becomes the label. The Read inside the
			// condition moves the reader onto that child before the name test.
			if (reader.LocalName == "repl" && reader.NamespaceURI == "http://schemas.microsoft.com/repl/" && reader.IsStartElement() && reader.Read()
				&& reader.LocalName == "collblob" && reader.NamespaceURI == "http://schemas.microsoft.com/repl/") {
				multiStatus.SetLabel(reader.ReadString());
				reader.Skip();
			}

			if (reader.LocalName == "response" && reader.NamespaceURI == "DAV:" && reader.IsStartElement()) {
				// A child of the current element sits one level deeper. Each branch below consumes
				// exactly one child, through ReadString and Skip, ReadInnerXml, or Skip. The loop
				// ends when the reader reaches the closing tag, which is back at the parent's
				// depth.
				int depth = reader.Depth + 1;
				var response = new DavResponse();
				var propStats = new ArrayList();

				if (reader.Read()) {
					while (reader.Depth == depth) {
						if (reader.LocalName == "propstat" && reader.NamespaceURI == "DAV:" && reader.IsStartElement()) {
							var propStat = new DavPropStat();
							int depth2 = reader.Depth + 1;
							if (!reader.Read()) {
								continue;
							}

							while (reader.Depth == depth2) {
								if (reader.LocalName == "prop" && reader.NamespaceURI == "DAV:" && reader.IsStartElement()) {
									var itemList = new ItemList2();
									var properties = new ArrayList();
									int depth3 = reader.Depth + 1;
									if (reader.Read()) {
										// ReadInnerXml moves past each property, so every
										// iteration takes one. An empty prop moves straight to its
										// end tag, so the loop never runs and the item list ends
										// up empty.
										while (reader.Depth == depth3) {
											var property = new ExchangePropertyName();
											property.LocalName(reader.LocalName);
											property.NamespaceUri(reader.NamespaceURI);
											property.InnerXml(reader.ReadInnerXml());
											properties.Add(property);
										}
									}
									itemList.SetItems((ExchangePropertyName[])properties.ToArray(typeof(ExchangePropertyName)));
									propStat.fnx(itemList);
								}
								else if (reader.LocalName == "status" && reader.NamespaceURI == "DAV:") {
									propStat.fny(reader.ReadString());
									reader.Skip();
								}
								else if (reader.LocalName == "responsedescription" && reader.NamespaceURI == "DAV:") {
									propStat.fnx(reader.ReadString());
									reader.Skip();
								}
								else {
									reader.Skip();
								}
							}
							propStats.Add(propStat);
						}
						else if (reader.LocalName == "href" && reader.NamespaceURI == "DAV:") {
							response.bly(reader.ReadString());
							reader.Skip();
						}
						else if (reader.LocalName == "status" && reader.NamespaceURI == "DAV:") {
							response.bmb(reader.ReadString());
							reader.Skip();
						}
						else if (reader.LocalName == "description" && reader.NamespaceURI == "DAV:") {
							response.blz(reader.ReadString());
							reader.Skip();
						}
						else {
							reader.Skip();
						}
					}
					response.blz((DavPropStat[])propStats.ToArray(typeof(DavPropStat)));
				}
				responses.Add(response);
			}
			else if (reader.LocalName == "responsedescription" && reader.NamespaceURI == "DAV:") {
				// A top-level responsedescription, one outside any response, is stored as the key.
				multiStatus.SetKey(reader.ReadString());
			}
		}

		multiStatus.SetEntries((DavResponse[])responses.ToArray(typeof(DavResponse)));
		return multiStatus;
	}

	private HttpWebRequest CreateRequest(string url)
	{
		// Cookies, client certificate, credentials and proxy are assigned only when set, so
		// otherwise the request keeps its own defaults.
		var request = (HttpWebRequest)WebRequest.Create(url);
		// These settings are copied from the fields that match each property.
		request.Pipelined = usePipelining;
		request.PreAuthenticate = preAuthenticate;
		request.KeepAlive = keepAlive;
		request.AllowAutoRedirect = allowAutoRedirect;
		request.Timeout = timeout;
		if (cookies != null)
		{
			request.CookieContainer = cookies;
		}
		if (clientCertificate != null)
		{
			request.ClientCertificates.Add(clientCertificate);
		}
		if (credentials != null)
		{
			request.Credentials = credentials;
		}
		if (proxy != null)
		{
			request.Proxy = proxy;
		}
		request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1)";
		return request;
	}

	private HttpWebRequest CreateRequestWithMethod(string method, string url)
	{
		var request = CreateRequest(url);
		request.Method = method;
		if (cookies != null)
		{
			request.CookieContainer = cookies;
		}
		return request;
	}

	private Stream ReadAndNormalizeXml(Stream stream)
	{
		var buffer = new byte[4096];
		var mStream = new MemoryStream();
		int len;

		while ((len = stream.Read(buffer, 0, buffer.Length)) > 0)
		{
			mStream.Write(buffer, 0, len);
		}
		// GetBuffer can return more bytes than were written, so only Length bytes are decoded.
		String xml = encoding.GetString(mStream.GetBuffer(), 0, (int)mStream.Length);
		// Every ":0x" in the text, including text content, becomes ":xxx0". For example, "e:0x12"
		// turns into "e:xxx012", whose local part starts with a letter and so is a legal XML name.
		String xml1 = xml.Replace(":0x", ":xxx0");
		var result = new MemoryStream(encoding.GetBytes(xml1));
		mStream = null;
		var _doc = new XmlDocument();
		_doc.XmlResolver = null;
		// The check parses the rewritten text; no document is kept and only the rewritten
		// bytes are returned.
		_doc.LoadXml(xml1);
		return result;
	}

	private string BuildFolderUrl(string partialUri)
	{
		if (string.IsNullOrEmpty(partialUri))
			return mailboxUri;

		var mbox = new Uri(mailboxUri);
		var sb = new StringBuilder();
		
		sb.AppendFormat("{0}://{1}", mbox.Scheme, mbox.Host);
		
		if (!mbox.IsDefaultPort)
		{
			sb.AppendFormat(":{0}", mbox.Port);
		}
		sb.AppendFormat("/exchange/{0}", partialUri);

		return sb.ToString();
	}

	private HttpWebResponse SendPropfind(String uri)
	{
		_webRequest = CreateRequestWithMethod("PROPFIND", uri);
		_webRequest.ContentType = "text/xml";
		_webRequest.Headers.Add("Depth", "infinity");
		// ContentLength must be set before GetRequestStream. StreamWriter writes UTF-8 by default,
		// so the counted length matches the bytes actually written.
		_webRequest.ContentLength = Encoding.UTF8.GetByteCount("<?xml version=\"1.0\" ?>\n<D:propfind xmlns:D=\"DAV:\">\n<D:allprop/>\n</D:propfind>\n");
		using (var writer = new StreamWriter(_webRequest.GetRequestStream()))
		{
			writer.Write("<?xml version=\"1.0\" ?>\n<D:propfind xmlns:D=\"DAV:\">\n<D:allprop/>\n</D:propfind>\n");
		}

		// The caller owns the returned response and must dispose it.
		return (HttpWebResponse)_webRequest.GetResponse();
	}

	private ContentCollection FindFolderByName(String parentFolderUri, String folderName)
	{
		String uri = "";
		DavResponse[] responses;
		ContentCollection folders;
		String sql;

		if (string.IsNullOrEmpty(parentFolderUri))
		{
			throw new ArgumentException("parentFolderUri should be specified");
		}
		uri = HtmlEncoder.hov(parentFolderUri);
		if (!string.IsNullOrEmpty(folderName))
		{
			// Single quotes are doubled to fit the query's string literal: Bob's becomes 'Bob''s'.
			// Without a name, every non-hidden folder under the parent matches.
			sql = string.Format(
			"SELECT \"DAV:displayname\", \"DAV:href\", \"DAV:childcount\", \"DAV:visiblecount\", \"DAV:objectcount\", \"DAV:parentname\" FROM \"{0}\" WHERE \"DAV:ishidden\" = False AND \"DAV:isfolder\" = True AND \"DAV:displayname\" = '{1}'",
			uri, folderName.Replace("'", "''"));
		}
		else
		{
			sql = string.Format(
			"SELECT \"DAV:displayname\", \"DAV:href\", \"DAV:childcount\", \"DAV:visiblecount\", \"DAV:objectcount\", \"DAV:parentname\" FROM \"{0}\" WHERE \"DAV:ishidden\" = False AND \"DAV:isfolder\" = True",
			uri);
		}
		responses = SearchItems(uri, sql, -1);
		folders = new ContentCollection();
		if (responses != null && responses.Length > 0)
		{
			foreach (DavResponse response in responses)
			{
				// Responses that are null, or whose blz() result is null or empty, are skipped.
				// The returned collection can be empty but is never null.
				if (response == null || response.blz() == null || response.blz().Length <= 0)
					continue;

				var folder = new FolderInfo(response.blz());
				folders.Add(folder);
			}
		}
		return folders;
	}

	private void SaveFolderTree(ContentCollection folders, PstFile pst, RenvoNex.Implementation.Parsing.Outlook.Pst.SaveType saveType)
	{
		if (folders == null)
			throw new ArgumentNullException("folders");

		if (pst == null)
			throw new ArgumentNullException("pst");

		if (folders.Count == 0)
			return;

		foreach (FolderInfo folder in folders) {
			// Each folder is passed with a null OutlookFolder argument.
			SaveFolderTree(folder, pst, (RenvoNex.Outlook.OutlookFolder)null, saveType);
		}
	}
}
