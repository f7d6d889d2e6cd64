/*
 * Converts a markup document read from a stream into an output stream by parsing it into one
 * content item and feeding that item through a writer that fills a shared in-memory buffer.
 * ConvertDocument runs three steps in order: read the text, build a parser whose resolver knows a
 * base location, then write the parsed item. The nested resolver turns resource references into
 * bytes. It may download them with WebRequest, read them from local files, or Base64-decode inline
 * data, and it records failures on the returned ByteSource instead of throwing.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

internal class PdfDocumentExporter
{
	public bool Enabled
	{
		get
		{
			return this.enabled;
		}
		set
		{
			this.enabled = value;
		}
	}

	internal string BaseUrl
	{
		get
		{
			return this.baseUrl;
		}
	}

	/// <summary>
	/// Compression settings are configured before the writer is created, because the writer
	/// receives both the buffer and these settings at construction.
	/// </summary>
	internal PdfDocumentExporter()
	{
		this.buffer = new MemoryBuffer();
		this.compressionSettings = new CompressionSettings();
		this.compressionSettings.ajxg(PdfCompressionCore.Flate);
		this.compressionSettings.ajxg(PdfImageCompressionCore.Flate);
		this.compressionSettings.ajxc = true;
		this.documentWriter = new StreamDocumentWriter(this.buffer, this.compressionSettings);
	}

	/// <summary>
	/// The stream is read to its end first; CreateParser then uses the same stream only for its
	/// file name, never its contents.
	/// </summary>
	internal Stream ConvertDocument(Stream stream)
	{
		string html = PdfDocumentExporter.ReadAllText(stream, Encoding.UTF8);
		PathDataParser parser = this.CreateParser(stream);
		List<DocumentItem> contentQueue = PdfDocumentExporter.BuildContentQueue(html, parser);
		return this.WriteContent(contentQueue);
	}

	protected static string ReadAllText(Stream input, Encoding encoding)
	{
		string result;
		StreamReader streamReader = new StreamReader(input, encoding);
		result = streamReader.ReadToEnd();
		return result;
	}

	/// <summary>
	/// After each item is visited, the buffer is copied into the result and then handled again by
	/// mns. After the loop, Reset may emit trailing output, which is copied once more. The buffer
	/// and writer are then closed and cleared, so an instance can complete only one conversion; a
	/// second call would find documentWriter null.
	/// </summary>
	private Stream WriteContent(List<DocumentItem> contentQueue)
	{
		MemoryStream memoryStream = new MemoryStream();
		using (List<DocumentItem>.Enumerator enumerator = contentQueue.GetEnumerator())
		{
			DocumentItem element;
			while (enumerator.MoveNext())
			{
				element = enumerator.Current;
				this.documentWriter.Visit((ContentElement)element);
				this.buffer.mnr(memoryStream);
				this.buffer.mns();
			}
		}
		this.documentWriter.Reset();
		this.buffer.mnr(memoryStream);
		this.buffer.Close();
		this.buffer = null;
		this.documentWriter = null;
		return memoryStream;
	}

	private static List<DocumentItem> BuildContentQueue(string html, PathDataParser parser)
	{
		DocumentItem item = parser.GetTransformedBounds(html);
		return new List<DocumentItem>
		{
			item
		};
	}

	/// <summary>
	/// A non-empty BaseUrl takes precedence. Otherwise a FileStream supplies the directory of its
	/// file, and any other stream leaves the base empty.
	/// </summary>
	private PathDataParser CreateParser(Stream stream)
	{
		string baseUrl = string.Empty;
		if (string.IsNullOrEmpty(this.BaseUrl))
		{
			if (stream is FileStream)
			{
				baseUrl = Path.GetDirectoryName((stream as FileStream).Name);
			}
		}
		else
		{
			baseUrl = this.BaseUrl;
		}
		DocumentContext resourceHandle = new PdfDocumentExporter.ResourceResolver(baseUrl);
		return new PathDataParser(resourceHandle);
	}

	private bool enabled;

	private string baseUrl;

	internal CompressionSettings compressionSettings;

	internal DocumentOptions documentWriter;

	private MemoryBuffer buffer;

	internal class ResourceResolver : DocumentContext
	{
		internal ResourceResolver(string baseUrl)
		{
			this.basePath = baseUrl;
		}

		internal static bool IsFileUrl(string url)
		{
			return url != null && (url.IndexOf(PdfNamedAction.b("", 13)) == 0 || url.IndexOf(PdfNamedAction.b("", 13)) == 0);
		}

		internal static bool IsWebUrl(string url)
		{
			return url != null && (url.IndexOf(PdfNamedAction.b("", 11)) == 0 || url.IndexOf(PdfNamedAction.b("", 11)) == 0);
		}

		internal static bool IsEmbeddedUrl(string url)
		{
			return url != null && (url.IndexOf(PdfNamedAction.b("", 17)) == 0 || url.IndexOf(PdfNamedAction.b("", 17)) == 0);
		}

		/// <summary>
		/// Only a reference starting with the tested prefix is changed: its first five characters
		/// are dropped, then leading slashes or backslashes are removed before the replacement. Any
		/// other reference is returned trimmed but otherwise unchanged.
		/// </summary>
		private static string GetLocalPath(string uri)
		{
			if (uri == null)
			{
				return null;
			}
			string result = uri.Trim();
			if (result.StartsWith(PdfNamedAction.b("", 11)))
			{
				result = result.Substring(5);
				result = result.TrimStart(new char[]
				{
					'/',
					'\\'
				});
				result = result.Replace(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11));
			}
			return result;
		}

		internal static string NormalizeDirectory(string path)
		{
			if (path == null)
			{
				return null;
			}
			string text = path.Trim();
			if (text == string.Empty)
			{
				return string.Empty;
			}
			if (text[text.Length - 1] == '/' || text[text.Length - 1] == '\\')
			{
				return text.Substring(0, text.Length - 1);
			}
			return text;
		}

		/// <summary>
		/// Returns the trimmed path if it already ends in a separator. If it does not, a separator
		/// is appended only when the path already contains one. A blank path comes back as given,
		/// untrimmed.
		/// </summary>
		internal static string BuildPath(string path)
		{
			if (path == null)
			{
				return null;
			}
			string result = path.Trim();
			if (result.Length == 0)
			{
				return path;
			}
			char c = result[result.Length - 1];
			if (c == '/' || c == '\\')
			{
				return result;
			}
			if (path.IndexOf(PdfNamedAction.b("", 19)) > -1)
			{
				result += PdfNamedAction.b("", 19);
			}
			else if (path.IndexOf(PdfNamedAction.b("", 19)) > -1)
			{
				result += PdfNamedAction.b("", 19);
			}
			return result;
		}

		internal static string TrimLeadingSeparator(string path)
		{
			if (path == null)
			{
				return null;
			}
			string text = path.Trim();
			if (text == string.Empty)
			{
				return string.Empty;
			}
			if (text[0] == '/' || text[0] == '\\')
			{
				return text.Substring(1);
			}
			return text;
		}

		/// <summary>
		/// When the reference begins with the three-character prefix, each repeat strips those
		/// three characters and drops the last segment of the normalized base. For example, base
		/// "C:\docs\sub\" with one prefix becomes "C:\docs", and the rest of the reference is then
		/// appended after a separator. If the directory runs out of separators, LastIndexOfAny
		/// gives -1, Substring throws, and the catch returns an empty string. References without
		/// the prefix join basePath directly.
		/// </summary>
		private string ResolveRelativePath(string str, string baseUrl)
		{
			string result;
			string relativePath = str;
			try
			{
				string directory = PdfDocumentExporter.ResourceResolver.NormalizeDirectory(baseUrl);
				char[] separators = new char[]
				{
					'\\',
					'/'
				};
				if (relativePath.IndexOf(PdfNamedAction.b("", 3)) == 0)
				{
					while (relativePath.IndexOf(PdfNamedAction.b("", 3)) == 0)
					{
						relativePath = relativePath.Substring(3);
						directory = directory.Substring(0, directory.LastIndexOfAny(separators));
					}
				}
				else if (relativePath.IndexOf(PdfNamedAction.b("", 3)) == 0)
				{
					while (relativePath.IndexOf(PdfNamedAction.b("", 3)) == 0)
					{
						relativePath = relativePath.Substring(3);
						directory = directory.Substring(0, directory.LastIndexOfAny(separators));
					}
				}
				else
				{
					directory = this.basePath;
				}
				result = PdfDocumentExporter.ResourceResolver.BuildPath(directory) + PdfDocumentExporter.ResourceResolver.TrimLeadingSeparator(relativePath);
			}
			catch
			{
				result = string.Empty;
			}
			return result;
		}

		/// <summary>
		/// The checks run in a fixed order: empty input, then the download test, then the
		/// local-path test, and otherwise relative resolution. A resolved path is tested again, so
		/// a base that passes IsFileUrl still leads to a download.
		/// </summary>
		private ByteSource GetResource(string uri)
		{
			if (uri == null || uri == string.Empty)
			{
				return new ByteSource((byte[])null, (Encoding)null);
			}
			if (PdfDocumentExporter.ResourceResolver.IsFileUrl(uri))
			{
				return this.DownloadResource(uri);
			}
			string path;
			if (PdfDocumentExporter.ResourceResolver.IsEmbeddedUrl(uri))
			{
				path = PdfDocumentExporter.ResourceResolver.GetLocalPath(uri);
				return this.LoadFile(path);
			}
			path = this.ResolveRelativePath(uri, this.basePath);
			if (PdfDocumentExporter.ResourceResolver.IsFileUrl(path))
			{
				return this.DownloadResource(path);
			}
			return this.LoadFile(path);
		}

		public static byte[] ReadFileBytes(string path)
		{
			byte[] buffer;
			// FileShare.ReadWrite lets the file be read while another process holds it open for
			// writing.
			using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			{
				int offset = 0;
				long length = fileStream.Length;
				// A byte array is indexed by int, so files longer than int.MaxValue bytes are
				// rejected before allocation.
				if (length > 2147483647L)
				{
					throw new IOException(PdfNamedAction.b("", 16) + int.MaxValue.ToString() + PdfNamedAction.b("", 16));
				}
				int count = (int)length;
				buffer = new byte[count];
				// Read may return fewer bytes than requested, so the loop continues until all are
				// read. A zero-byte read before then means the file shrank, and it throws.
				while (count > 0)
				{
					int bytesRead = fileStream.Read(buffer, offset, count);
					if (bytesRead == 0)
					{
						throw new InvalidOperationException(PdfNamedAction.b("", 16));
					}
					offset += bytesRead;
					count -= bytesRead;
				}
			}
			return buffer;
		}

		public static byte[] ReadStreamBytes(Stream stream)
		{
			// Copies in chunks until Read returns 0, so the total length need not be known
			// beforehand.
			byte[] buffer = new byte[801];
			using (MemoryStream memoryStream = new MemoryStream())
			{
				int bytesRead;
				while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					memoryStream.Write(buffer, 0, bytesRead);
				}
				return memoryStream.ToArray();
			}
		}

		private ByteSource LoadFile(string path)
		{
			ByteSource result = new ByteSource((byte[])null, (Encoding)null);
			try
			{
				byte[] bytes = PdfDocumentExporter.ResourceResolver.ReadFileBytes(path);
				result = new ByteSource(bytes, (Encoding)null);
			}
			catch (Exception ex)
			{
				// Read errors are attached to the result rather than rethrown, so callers always
				// receive a ByteSource.
				result.tta(ex);
			}
			return result;
		}

		private ByteSource DownloadResource(string url)
		{
			Stream responseStream = null;
			WebResponse response = null;
			ByteSource result = new ByteSource((byte[])null, (Encoding)null);
			try
			{
				WebRequest request = WebRequest.Create(url);
				// Credentials and timeout are applied only when set; the default timeout of -1
				// leaves the request's own timeout in place.
				if (this.credentials != null)
				{
					request.Credentials = this.credentials;
				}
				if (this.timeout >= 0)
				{
					request.Timeout = this.timeout;
				}
				response = request.GetResponse();
				responseStream = response.GetResponseStream();
				byte[] bytes = PdfDocumentExporter.ResourceResolver.ReadStreamBytes(responseStream);
				result = new ByteSource(bytes, (Encoding)null);
				result.tta(response.ContentType);
				// ContentLength is -1 when the server gives no length, so the check runs only for
				// a declared positive length. A mismatch is recorded on the result while the bytes
				// are kept.
				if (response.ContentLength > 0L && bytes.Length != response.ContentLength)
				{
					result.tta(new ApplicationException(string.Concat(new object[]
					{
						PdfNamedAction.b("", 0),
						bytes.Length,
						PdfNamedAction.b("", 0),
						response.ContentLength
					})));
				}
			}
			catch (Exception ex)
			{
				result.tta(ex);
			}
			finally
			{
				// Each close is guarded separately, so a failure closing the stream still lets the
				// response be closed.
				if (responseStream != null)
				{
					try
					{
						responseStream.Close();
					}
					catch
					{
					}
				}
				if (response != null)
				{
					try
					{
						response.Close();
					}
					catch
					{
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Any exception from resolution, including a failure reading the key, yields an empty
		/// ByteSource.
		/// </summary>
		internal ByteSource TryLoad(object sender, FontNameKey key)
		{
			ByteSource empty = new ByteSource((byte[])null, (Encoding)null);
			try
			{
				return this.GetResource(key.vui());
			}
			catch (Exception)
			{
				return empty;
			}
		}

		public ByteSource DecodeInlineData(object sender, FontNameKey key)
		{
			ByteSource result;
			// The prefix test ignores leading spaces and tabs and is case-sensitive. The regex
			// match that follows runs on the untrimmed key and ignores case. If the match fails,
			// the result holds zero bytes rather than null.
			if (key.vui().TrimStart(new char[]
			{
				' ',
				'\t'
			}).StartsWith(PdfNamedAction.b("", 14)))
			{
				Match match = new Regex(PdfNamedAction.b("", 14), RegexOptions.IgnoreCase).Match(key.vui());
				byte[] bytes;
				if (match.Success)
				{
					bytes = System.Convert.FromBase64String(match.Groups[PdfNamedAction.b("", 14)].Value);
				}
				else
				{
					bytes = new byte[0];
				}
				result = new ByteSource(bytes);
			}
			else
			{
				// Other references go through TryLoad, and the loaded bytes and the second value
				// are copied into a new ByteSource.
				FontNameKey resourceKey = new FontNameKey(key.vui());
				ByteSource loaded = this.TryLoad(sender, resourceKey);
				result = new ByteSource(loaded.tsw(), loaded.tta());
			}
			return result;
		}

		internal string basePath;

		internal ICredentials credentials;

		/// <summary>
		/// A negative value means no timeout is set on requests.
		/// </summary>
		private int timeout = -1;
	}
}
