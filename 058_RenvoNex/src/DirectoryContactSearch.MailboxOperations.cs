/*
 * Carries out mailbox operations as WebDAV HTTP requests against item and folder URIs. Messages
 * are fetched with GET, uploaded as GUID-named .eml files with PUT, flagged with PROPPATCH,
 * removed with DELETE, and listed with a SEARCH-style query that can add one attachment
 * enumeration request per item. Most methods pass the caller's URI through HtmlEncoder.EncodeUri
 * before building a request with CreateRequestWithMethod. Folder locations such as drafts,
 * submission and the mailbox root come from RootFolder(). SendMessage, DeleteResource and
 * AppendMessage rethrow WebDavException unchanged and wrap any other failure in a new
 * WebDavException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using RenvoNex;
using RenvoNex.Implementation;
using RenvoNex.Implementation.Exchange;
using RenvoNex.Implementation.Exchange.Exceptions;
using RenvoNex.Implementation.IO.Movement;
using RenvoNex.Implementation.Parsing.Outlook.Pst;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;


    internal sealed partial class DirectoryContactSearch : MailStoreClient
	{
		/// <summary>
		/// Sends a GET for the encoded URI and copies the response body into the caller's stream,
		/// which is left at its end position and is not closed.
		/// </summary>
		public override void DownloadToStream(string A_0, Stream A_1)
		{
            if (string.IsNullOrEmpty(A_0))
			{
				throw new ArgumentNullException("messageUri should not be null or emtpy.");
			}
			if (A_1 == null)
			{
				throw new ArgumentNullException("stream");
			}
			string a = HtmlEncoder.EncodeUri(A_0);
			HttpWebRequest httpWebRequest = this.CreateRequestWithMethod("GET", a);
			// Translate set to f asks the server for the item's stored content rather than a
			// rendered page.
			httpWebRequest.Headers.Add("Translate", "f");
			IAsyncResult asyncResult = httpWebRequest.BeginGetResponse(null, null);
			// EndGetResponse is called straight after BeginGetResponse, so it blocks until the
			// response arrives and the method behaves synchronously.
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.EndGetResponse(asyncResult))
			using (Stream responseStream = httpWebResponse.GetResponseStream())
			{
				byte[] array = new byte[1024];
				asyncResult = responseStream.BeginRead(array, 0, array.Length, null, null);
				int bytesRead = responseStream.EndRead(asyncResult);
				// A read may return fewer than 1024 bytes, so only bytesRead bytes are written; a
				// 2500-byte body might arrive as 1024, 1024 and 452, and the loop stops when a
				// read returns 0.
				while (bytesRead > 0)
				{
					A_1.Write(array, 0, bytesRead);
					asyncResult = responseStream.BeginRead(array, 0, array.Length, null, null);
					bytesRead = responseStream.EndRead(asyncResult);
				}
			}
		}
		/// <summary>
		/// Checks both arguments, then hands them to MoveItem with the same flags and "infinity"
		/// value that SendMessage uses, but with the timeout field in place of a fixed number.
		/// </summary>
		public void Query(string A_0, string A_1)
		{
			if (string.IsNullOrEmpty(A_0))
			{
				throw new ArgumentException("source");
			}
			if (string.IsNullOrEmpty(A_1))
			{
				throw new ArgumentException("ResultType");
			}
			this.MoveItem(A_0, A_1, false, false, "infinity", timeout);
		}
		/// <summary>
		/// Uploads the message as a new .eml under the drafts URI, then moves that draft to the
		/// submission URI.
		/// </summary>
		public override void SendMessage(EmailMessage A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException("messageImpl");
			}
			string a = string.Empty;
			// A fresh GUID per call gives each draft its own name, so concurrent sends do not
			// overwrite one another.
			Guid guid = Guid.NewGuid();
			a = guid.ToString();
			string text = this.RootFolder().GetDraftsUri() + "/" + a + ".eml";
            HttpWebResponse httpWebResponse = null;
			try
			{
				HttpWebRequest httpWebRequest = this.CreateRequestWithMethod("PUT", text);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					A_0.WriteToStream(memoryStream);
					memoryStream.Position = 0L;
					// The whole message is buffered so ContentLength can be set before the request
					// stream is opened.
					byte[] buffer = memoryStream.ToArray();
					httpWebRequest.ContentLength = (long)buffer.Length;
					using (Stream requestStream = httpWebRequest.GetRequestStream())
					{
						requestStream.Write(buffer, 0, buffer.Length);
						requestStream.Close();
					}
				}
				httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				// Only 201 Created counts as success here; any other success status ends in a
				// WebDavException before the move is attempted.
				if (httpWebResponse.StatusCode != HttpStatusCode.Created)
				{
					throw new WebDavException("Fail to create draft mail messageImpl:");
				}
				this.MoveItem(text, this.RootFolder().GetSubmissionUri(), false, false, "infinity", 86400000);
			}
			catch (WebDavException)
			{
				throw;
			}
			catch (Exception inner)
			{
				throw new WebDavException("Fail to send mail messageImpl.", inner);
			}
			finally
			{
				if (httpWebResponse != null)
				{
					httpWebResponse.Close();
				}
			}
		}
		/// <summary>
		/// Delegates to SetReadFlag with false.
		/// </summary>
		public override void MarkAsUnread(string A_0)
		{
			this.SetReadFlag(A_0, false);
		}
		public void SetReadFlag(string A_0, bool A_1)
		{
			if (string.IsNullOrEmpty(A_0))
			{
				throw new ArgumentException("The messageUri is not specified.");
			}
			HttpWebRequest httpWebRequest = this.CreateRequestWithMethod("PROPPATCH", A_0);
			httpWebRequest.ContentType = "text/xml";
			// The writer must be closed before GetResponse so the request body is complete. The
			// response is closed without checking its status, and a WebException from GetResponse
			// propagates unwrapped.
			StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream());
			// When A_1 is true, a flags attribute is added to the read element and the value is 1.
			// When false, the element is sent without it and the value is 0.
			streamWriter.Write(string.Format("<?xml version=\"1.0\" encoding=\"utf-8\"?><D:propertyupdate xmlns:ns0=\"urn:schemas:httpmail:\" xmlns:D=\"DAV:\"><D:set><D:prop><ns0:read{0}>{1}</ns0:read></D:prop></D:set></D:propertyupdate>", A_1 ? " ns0:flags=\"1\"" : string.Empty, A_1 ? "1" : "0"));
			streamWriter.Close();
			WebResponse response = httpWebRequest.GetResponse();
			response.Close();
		}
		/// <summary>
		/// Keeps only the scheme, host and any non-default port of the mailbox URI and replaces its
		/// path with /public/. For example, https on port 8443 keeps ":8443", but https on port 443
		/// adds no port.
		/// </summary>
		public override ContentCollection GetPublicFolder()
		{
			Uri uri = new Uri(this.RootFolder().GetMailboxUri());
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}://{1}", uri.Scheme, uri.Host);
			if (!uri.IsDefaultPort)
			{
				stringBuilder.AppendFormat(":{0}", uri.Port);
			}
			stringBuilder.Append("/public/");
			return this.OpenPst(stringBuilder.ToString());
		}
		/// <summary>
		/// Delegates to FindFolderByName with a null second argument.
		/// </summary>
		public override ContentCollection GetFolder(string A_0)
		{
			return this.FindFolderByName(A_0, null);
		}
		/// <summary>
		/// A null URI throws ArgumentNullException and an empty one throws ArgumentException;
		/// otherwise the encoded URI goes to ParseFromText.
		/// </summary>
		public override EmailMessage GetMessage(string A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException("messageUri");
			}
			if (A_0.Length == 0)
			{
				throw new ArgumentException("messageUri should not be empty.");
			}
			string href = HtmlEncoder.EncodeUri(A_0);
			return this.ParseFromText(href);
		}
		public OutlookMessage GetItemsInFolder(string A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException("messageUri");
			}
			if (A_0.Length == 0)
			{
				throw new ArgumentException("messageUri should not be empty.");
			}
			// LoadMessage receives the URI as given, while ReadFolderEntries receives the encoded
			// form. OutlookMessage.FromMessage then combines both results.
			EmailMessage message = this.LoadMessage(A_0);
			string href = HtmlEncoder.EncodeUri(A_0);
			MapiPropertyMapper[] array = this.ReadFolderEntries(href);
			return OutlookMessage.FromMessage(message, array);
		}
		/// <summary>
		/// Delegates to DeleteResource with false, so no PROPPATCH is sent before the DELETE.
		/// </summary>
		public override void DeleteItem(string A_0)
		{
			this.DeleteResource(A_0, false);
		}
		public void DeleteResource(string A_0, bool A_1)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException("messageUri");
			}
			if (A_0.Length == 0)
			{
				throw new ArgumentException("messageUri should not be empty.");
			}
			HttpWebResponse httpWebResponse = null;
			string left = HtmlEncoder.EncodeUri(A_0);
			try
			{
				// When A_1 is true, a PROPPATCH setting the read property with flags 96 is sent
				// first. Its response is closed at once and its status is not checked.
				if (A_1)
				{
					HttpWebRequest httpWebRequest = this.CreateRequestWithMethod("PROPPATCH", left);
					httpWebRequest.ContentType = "text/xml";
					StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream());
					streamWriter.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?><D:propertyupdate xmlns:ns0=\"urn:schemas:httpmail:\" xmlns:D=\"DAV:\"><D:set><D:prop><ns0:read ns0:flags=\"96\">1</ns0:read></D:prop></D:set></D:propertyupdate>");
					streamWriter.Close();
					httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
					httpWebResponse.Close();
				}
				HttpWebRequest httpWebRequest2 = this.CreateRequestWithMethod("DELETE", left);
				httpWebResponse = (HttpWebResponse)httpWebRequest2.GetResponse();
				// 204, 202 and 200 are the only statuses accepted. Any other status that
				// GetResponse returns without throwing, such as 207, reaches the WebDavException
				// below.
				if (httpWebResponse.StatusCode.Equals(HttpStatusCode.NoContent))
				{
					return;
				}
				if (httpWebResponse.StatusCode.Equals(HttpStatusCode.Accepted))
				{
					return;
				}
				if (httpWebResponse.StatusCode.Equals(HttpStatusCode.OK))
				{
					return;
				}
				throw new WebDavException("Fail to delete :" + httpWebResponse.StatusDescription);
			}
			catch (WebDavException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new WebDavException(ex.Message, ex);
			}
			finally
			{
				if (httpWebResponse != null)
				{
					httpWebResponse.Close();
				}
			}
		}
		/// <summary>
		/// Stores the message as a new GUID-named .eml in the given folder and returns the URI it
		/// was PUT to.
		/// </summary>
		public override string AppendMessage(string A_0, EmailMessage A_1)
		{
			if (string.IsNullOrEmpty(A_0))
			{
				throw new ArgumentException("Folder should be specified", "folderUri");
			}
			if (A_1 == null)
			{
				throw new ArgumentNullException("messageImpl");
			}
			Guid guid = Guid.NewGuid();
			string text = guid.ToString();
			// Adds a trailing slash only when one is missing, so "Inbox" and "Inbox/" both give
			// "Inbox/<guid>.eml".
			string folder = ((A_0[A_0.Length - 1] != '/') ? (A_0 + "/") : A_0);
			// This URI is not passed through EncodeUri, and the same unencoded string is returned
			// to the caller.
			string text2 = folder + text + ".eml";
			HttpWebResponse httpWebResponse = null;
			try
			{
				HttpWebRequest httpWebRequest = this.CreateRequestWithMethod("PUT", text2);
				using (MemoryStream memoryStream = new MemoryStream())
				{
					A_1.WriteToStream(memoryStream);
					memoryStream.Position = 0L;
					byte[] buffer = memoryStream.ToArray();
					httpWebRequest.ContentLength = (long)buffer.Length;
					using (Stream requestStream = httpWebRequest.GetRequestStream())
					{
						requestStream.Write(buffer, 0, buffer.Length);
						requestStream.Close();
					}
				}
				httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				if (httpWebResponse.StatusCode != HttpStatusCode.Created)
				{
					throw new WebDavException(string.Format("Fail to append mail messageImpl:{0}", httpWebResponse.StatusDescription));
				}
			}
			catch (WebDavException)
			{
				throw;
			}
			catch (Exception inner)
			{
				throw new WebDavException("Fail to append mail messageImpl.", inner);
			}
			finally
			{
				if (httpWebResponse != null)
				{
					httpWebResponse.Close();
				}
			}
			return text2;
		}
		public override ItemCollection4 ListMessages(string A_0, int A_1, ExchangeListType A_2)
		{
			if (string.IsNullOrEmpty(A_0))
			{
				throw new ArgumentException("outlookFolder can not be empty.");
			}
			string text = HtmlEncoder.EncodeUri(A_0);
			string text2;
			// A_2 is a bit set. ListRecursive selects deep traversal of the folder and its
			// subfolders, and its absence selects shallow traversal of the folder alone.
			if ((A_2 & ExchangeListType.ListRecursive) == ExchangeListType.ListRecursive)
			{
				text2 = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('deep traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:messageImpl' ";
			}
			else
			{
				text2 = "SELECT \"DAV:contentclass\",\"urn:schemas:mailheader:subject\",\"urn:schemas:mailheader:from\",\"urn:schemas:mailheader:to\",\"urn:schemas:mailheader:date\",\"urn:schemas:mailheader:cc\",\"urn:schemas:httpmail:read\",\"urn:schemas:mailheader:messageImpl-id\",\"urn:schemas:httpmail:hasattachment\" FROM SCOPE('shallow traversal of \"{0}\"') WHERE \"DAV:contentclass\" = 'urn:content-classes:messageImpl' ";
			}
            string text3 = text2;
			// The encoded folder URI fills the {0} placeholder inside the quoted SCOPE clause.
			string text4 = string.Format(text3, text);
			DavResponse[] records = this.SearchItems(text, text4, A_1);
			PropertyCollection items = PropertyCollection.FromRecords(records);
			// Without the FetchAttachmentInformation bit, the search results are returned as they
			// are.
			if ((A_2 & ExchangeListType.FetchAttachmentInformation) != ExchangeListType.FetchAttachmentInformation)
			{
				return items;
			}
			using (IEnumerator<ItemBase> enumerator = items.GetEnumerator())
			{
                while (enumerator.MoveNext())
				{
					ItemBase current = enumerator.Current;
					// Each listed item costs one extra X-MS-ENUMATTS request, sent to the value
					// returned by GetDisplayName.
					HttpWebRequest httpWebRequest = this.CreateRequestWithMethod("X-MS-ENUMATTS", current.GetDisplayName());
					using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
					{
						XmlTextReader xmlTextReader = new XmlTextReader(httpWebResponse.GetResponseStream());
						// A null resolver stops the reader from fetching external DTDs or entities
						// named in the response.
						xmlTextReader.XmlResolver = null;
						// Moves the reader onto the first node before ParseMultiStatus starts
						// reading.
						xmlTextReader.Read();
						NamedEntries entries = this.ParseMultiStatus(xmlTextReader);
						DavResponse[] array = entries.GetEntries();
						if (array != null)
						{
							if (array.Length > 0)
							{
								DavResponse[] array2 = array;
								for (int num = 0; num < array2.Length; num++)
								{
									DavResponse response = array2[num];
									AttachmentParser attachment;
									// Responses that AttachmentParser.TryParse rejects are skipped
									// silently; a null or empty entry list leaves the item
									// unchanged.
									if (AttachmentParser.TryParse(response, out attachment))
									{
										current.GetExtendedProperties().Add(attachment);
									}
								}
							}
						}
						xmlTextReader.Close();
					}
				}
			}
			return items;
		}
		/// <summary>
		/// Downloads the resource at A_0 into memory and wraps it in a MimePart named after the
		/// URI's last path segment, decoded; for example, "report%20q1.pdf" becomes "report
		/// q1.pdf".
		/// </summary>
		public override MimePart GetAccount(string A_0)
		{
			if (string.IsNullOrEmpty(A_0))
			{
				throw new ArgumentException("AttachmentImpl uri is not specified");
			}
			string name = HtmlEncoder.DecodeUri(Path.GetFileName(A_0));
			string href = HtmlEncoder.EncodeUri(A_0);
			HttpWebRequest httpWebRequest = this.CreateRequestWithMethod("GET", href);
			httpWebRequest.Headers.Add("Translate", "f");
			// GetResponse sits outside the try, so if it throws there is no response to close.
			HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
			byte[] array = new byte[4096];
			Stream responseStream = httpWebResponse.GetResponseStream();
			MemoryStream memoryStream = new MemoryStream();
            int num;
			try
			{
				do
				{
					num = responseStream.Read(array, 0, array.Length);
					memoryStream.Write(array, 0, num);
				}
				while (num >= 1);
			}
			finally
			{
				httpWebResponse.Close();
			}
			// The stream is rewound so the MimePart reads its content from the first byte.
			memoryStream.Seek(0L, SeekOrigin.Begin);
			return new MimePart(memoryStream, name);
		}
		/// <summary>
		/// Creates a new Unicode PST at path A_1 and writes the folder tree into it. The using
		/// block disposes the file even when SaveFolderTree throws.
		/// </summary>
		public override void ExportToFile(ContentCollection A_0, string A_1, SaveType A_2)
		{
			if (string.IsNullOrEmpty(A_1))
			{
				throw new ArgumentException("A personal storage file is not specified");
			}
			using (PstFile pstFile = PstFile.Create(A_1, FileFormatVersion.Unicode))
			{
				this.SaveFolderTree(A_0, pstFile, A_2);
			}
		}
	}
