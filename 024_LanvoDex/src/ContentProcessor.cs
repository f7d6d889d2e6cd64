/*
 * Turns a stream into rendered output in three steps: read all of its text as UTF-8, parse it with
 * a reader whose resource loader is rooted at a directory, then pass the parsed canvas through a
 * visitor that writes into a shared buffer, which is copied into a MemoryStream. The nested
 * ResourceLoader handles each resource reference. Strings starting with "data" are decoded from
 * base64. Strings starting with "//" are fetched with WebRequest, strings starting with one slash
 * or backslash are read from disk, and other paths are resolved against BasePath first. Load
 * errors are recorded on the returned resource instead of being thrown. WriteOutput sets buffer
 * and Writer to null, so an instance can process only one stream.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ContentProcessor
 {
	private bool enabled;
	private string baseDirectory;
	internal CompressionSettings Compression;
	internal ContentVisitor Writer;
	private OutputBuffer buffer;

	public bool Enabled
	 {
		get
		 {
			return enabled;
		 }
		set
		 {
			enabled = value;
		 }
	 }

	internal string BaseDirectory
	 {
		get
		 {
			return baseDirectory;
		 }
	 }

	/// <summary>
	/// Order matters here: buffer and Compression must exist before ElementWriter4 is built,
	/// because the writer receives both and writes into the same buffer that WriteOutput later
	/// drains.
	/// </summary>
	internal ContentProcessor()
	 {
		buffer = new OutputBuffer();
		Compression = new CompressionSettings();
		Compression.aoqg(PdfCompressionCore.Flate);
		Compression.aoqg(PdfImageCompressionCore.Flate);
		Compression.aoqc = true;
		Writer = new ElementWriter4(buffer, Compression);
	 }

	internal Stream ProcessStream(Stream input)
	 {
		// The whole text is read before the reader is built. CreateReader only looks at the
		// stream's type and file name, not at its position.
		string text = ReadText(input, Encoding.UTF8);
		ActionDictionaryReader reader = this.CreateReader(input);
		System.Collections.Generic.List<Canvas4> canvases = ParseContent(text, reader);
		return this.WriteOutput(canvases);
	 }

	protected static string ReadText(Stream input, Encoding encoding)
	 {
		string text;
		StreamReader reader = new StreamReader(input, encoding);
		text = reader.ReadToEnd();
		return text;
	 }

	/// <summary>
	/// After each canvas is visited, nwd passes the buffer to output and nwe is called before the
	/// next canvas. After Flush, nwd runs once more so that content written by the flush also
	/// reaches output.
	/// </summary>
	private Stream WriteOutput(System.Collections.Generic.List<Canvas4> canvases)
	 {
		MemoryStream output = new MemoryStream();
		foreach (Canvas4 canvas in canvases)
		 {
			Writer.Visit((ChartElement)canvas);
			buffer.nwd(output);
			buffer.nwe();
		 }
		Writer.Flush();
		buffer.nwd(output);
		buffer.Close();
		buffer = null;
		Writer = null;
		return output;
	 }

	/// <summary>
	/// The whole text becomes one canvas, so the list always has exactly one entry.
	/// </summary>
	private static System.Collections.Generic.List<Canvas4> ParseContent(string text, ActionDictionaryReader reader)
	 {
		System.Collections.Generic.List<Canvas4> canvases;
		Canvas4 canvas = reader.GetBounds(text);
		canvases = new System.Collections.Generic.List<Canvas4>();
		canvases.Add(canvas);
		return canvases;
	 }

	private ActionDictionaryReader CreateReader(Stream input)
	 {
		string directory;
		ActionDictionaryReader reader;
		FontResourceFactory factory;
		// Relative resources resolve against BaseDirectory when it is set. Otherwise they resolve
		// against the folder of the input file, or against an empty string for non-file streams.
		if (string.IsNullOrEmpty(BaseDirectory))
		 {
			if (input is FileStream)
			 {
				directory = Path.GetDirectoryName((input as FileStream).Name);
			 }
			else
			 {
				directory = string.Empty;
			 }
		 }
		else
		 {
			directory = BaseDirectory;
		 }
		factory = new ResourceLoader(directory);
		reader = new ActionDictionaryReader(factory);
		return reader;
	 }
	internal class ResourceLoader : FontResourceFactory
	 {
		internal string BasePath;
		internal ICredentials Credentials;
		/// <summary>
		/// A value of -1 means DownloadResource keeps the request's default timeout.
		/// </summary>
		private int timeout = -1;

		internal ResourceLoader(string basePath)
		 {
			BasePath = basePath;
		 }

		internal static bool IsFileUri(string value)
		 {
			return value != null && value.IndexOf("//") == 0;
		 }

		internal static bool IsHttpUri(string value)
		 {
			return value != null && value.IndexOf("\\\\") == 0;
		 }

		internal static bool IsPackUri(string value)
		 {
			return value != null && (value.IndexOf("/") == 0 || value.IndexOf("\\") == 0);
		 }

		private static string StripUriPrefix(string value)
		 {
			string result = null;
			if (value == null)
			 {
				return null;
			 }
			result = value.Trim();
			if (result.StartsWith("PREFIX:"))
			 {
				result = result.Substring(5);
				result = result.TrimStart(new char[] {
					'/',
					'\\'
				});
				result = result.Replace("http://", "http://");
			 }
			return result;
		 }

		internal static string TrimTrailingSeparator(string path)
		 {
			string result = null;
			if (path == null)
			 {
				return null;
			 }
			result = path.Trim();
			if (result == string.Empty)
			 {
				return string.Empty;
			 }
			if (result[result.Length - 1] == '/' || result[result.Length - 1] == '\\')
			 {
				return result.Substring(0, result.Length - 1);
			 }
			return result;
		 }

		/// <summary>
		/// Ensures the path ends with a separator so a file name can be appended. A backslash is
		/// preferred when the path already contains one. For example, "/home/u" becomes "/home/u/".
		/// A path with no separator is returned unchanged, and a blank path is returned untrimmed.
		/// </summary>
		internal static string GetDirectoryPrefix(string path)
		 {
			string result = null;
			char last;
			if (path == null)
			 {
				return null;
			 }
			result = path.Trim();
			if (result.Length == 0)
			 {
				return path;
			 }
			last = result[result.Length - 1];
			if (last == '\\' || last == '/')
			 {
				return result;
			 }
			if (result.IndexOf("\\") > -1)
			 {
				result += "\\";
			 }
			else if (result.IndexOf("/") > -1)
			 {
				result += "/";
			 }
			return result;
		 }

		internal static string TrimLeadingSeparator(string path)
		 {
			string result = null;
			if (path == null)
			 {
				return null;
			 }
			result = path.Trim();
			if (result == string.Empty)
			 {
				return string.Empty;
			 }
			if (result[0] == '\\' || result[0] == '/')
			 {
				return result.Substring(1);
			 }
			return result;
		 }

		/// <summary>
		/// Each leading "../" (or "..\\", whichever style comes first) drops one path segment from
		/// the base. For example, "../img/a.png" with base "/home/u/docs/" becomes
		/// "/home/u/img/a.png". Any other path is appended to the untrimmed BasePath.
		/// </summary>
		private string ResolvePath(string relativePath, string basePath)
		 {
			string result = null;
			string path, directory;
			char[] separators;
			try
			 {
				path = relativePath;
				directory = TrimTrailingSeparator(basePath);
				separators = new char[] {
					'\\',
					'/'
				};
				if (path.IndexOf("../") == 0)
				 {
					while (path.IndexOf("../") == 0)
					 {
						path = path.Substring(3);
						// If there are more "../" steps than segments, LastIndexOfAny returns -1
						// and Substring throws. The catch below then turns that into an empty
						// result.
						directory = directory.Substring(0, directory.LastIndexOfAny(separators));
					 }
				 }
				else if (path.IndexOf("..\\") == 0)
				 {
					while (path.IndexOf("..\\") == 0)
					 {
						path = path.Substring(3);
						directory = directory.Substring(0, directory.LastIndexOfAny(separators));
					 }
				 }
				else
				 {
					directory = BasePath;
				 }
				result = GetDirectoryPrefix(directory) + TrimLeadingSeparator(path);
			 }
			catch
			 {
				result = string.Empty;
			 }
			return result;
		 }

		/// <summary>
		/// A null or empty uri yields an empty resource without touching disk or network.
		/// </summary>
		private EncodedResource LoadResource(string uri)
		 {
			string path = null;
			if (uri == null || uri == string.Empty)
			 {
				return new EncodedResource(null, null);
			 }
			if (IsFileUri(uri))
			 {
				return this.DownloadResource(uri);
			 }
			if (IsPackUri(uri))
			 {
				path = StripUriPrefix(uri);
				return LoadLocalFile(path);
			 }
			// A path that still starts with "//" after resolution is downloaded rather than read
			// from disk.
			path = this.ResolvePath(uri, BasePath);
			if (IsFileUri(path))
			 {
				return this.DownloadResource(path);
			 }
			return LoadLocalFile(path);
		 }

		public static byte[] ReadFileBytes(string fileName)
		 {
			long length;
			byte[] data = null;
			int offset;
			using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
			 {
				offset = 0;
				length = stream.Length;
				// The file length must fit in an int, since it sizes one array.
				if (length > 2147483647L)
				 {
					throw new IOException("Cannot read file larger than " + int.MaxValue + " bytes.");
				 }
				int remaining = (int)length;
				data = new byte[remaining];
				// Read may return fewer bytes than asked, so the loop keeps reading. A return of 0
				// before the array is full means the file got shorter than its reported length,
				// and that throws.
				while (remaining > 0)
				 {
					int read = stream.Read(data, offset, remaining);
					if (read == 0)
					 {
						throw new InvalidOperationException();
					 }
					offset += read;
					remaining -= read;
				 }
			 }
			return data;
		 }

		public static byte[] ReadStreamBytes(Stream input)
		 {
			int read;
			byte[] chunk = new byte[801];
			using (MemoryStream output = new MemoryStream())
			 {
				// Copies the stream in 801-byte chunks until Read returns 0, so the result's size
				// does not depend on any reported length.
				while ((read = input.Read(chunk, 0, chunk.Length)) > 0)
				 {
					output.Write(chunk, 0, read);
				 }
				return output.ToArray();
			 }
		 }

		private EncodedResource LoadLocalFile(string fileName)
		 {
			EncodedResource resource = new EncodedResource(null, null);
			try
			 {
				byte[] data = ReadFileBytes(fileName);
				resource = new EncodedResource(data, null);
			 }
			catch (System.Exception ex)
			 {
				// The exception is attached to the empty resource created above, so callers get a
				// resource back instead of an exception.
				resource.whl(ex);
			 }
			return resource;
		 }

		private EncodedResource DownloadResource(string url)
		 {
			byte[] data;
			Stream responseStream = null;
			System.Net.WebResponse response = null;
			EncodedResource resource = new EncodedResource(null, null);
			try
			 {
				System.Net.WebRequest request = System.Net.WebRequest.Create(url);
				if (Credentials != null)
				 {
					request.Credentials = Credentials;
				 }
				if (timeout >= 0)
				 {
					request.Timeout = timeout;
				 }
				response = request.GetResponse();
				responseStream = response.GetResponseStream();
				data = ReadStreamBytes(responseStream);
				resource = new EncodedResource(data, null);
				resource.whi(response.ContentType);
				// The completeness check runs only when the server reports a positive length. A
				// mismatch is recorded through whl, and the downloaded data is still kept.
				if (response.ContentLength > 0L)
				 {
					if (data.Length != response.ContentLength)
					 {
						resource.whl(new System.ApplicationException("Incomplete data fetched: " + data.Length + " out of " + response.ContentLength));
					 }
				 }
			 }
			catch (System.Exception ex)
			 {
				resource.whl(ex);
			 }
			finally
			 {
				// Each close is wrapped on its own, so a failure closing the stream neither skips
				// closing the response nor replaces the returned resource.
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
			return resource;
		 }

		internal EncodedResource TryLoad(object owner, FontKey key)
		 {
			EncodedResource empty = new EncodedResource(null, null);
			EncodedResource resource;
			try
			 {
				// Anything LoadResource throws becomes an empty resource.
				resource = LoadResource(key.ylz());
			 }
			catch (System.Exception)
			 {
				return empty;
			 }
			return resource;
		 }

		public EncodedResource __n5feceb66ffc86f38d952786c(object owner, FontKey key)
		 {
			EncodedResource result = null;
			byte[] data = null;
			Regex pattern;
			Match match;
			FontKey localKey;
			EncodedResource loaded;
			// The "data" prefix check ignores leading spaces and tabs, but the regex is anchored
			// with ^ on the untrimmed string. Leading whitespace therefore makes the match fail
			// and gives an empty array.
			if (key.ylz().TrimStart(new char[] {
					' ',
					'\t'
				}).StartsWith("data"))
			 {
				pattern = new Regex("^data:(.+?)(;base64)?,(?<Value>.*)$", RegexOptions.IgnoreCase);
				match = pattern.Match(key.ylz());
				if (match.Success)
				 {
					// The Value group is decoded as base64. For example,
					// "data:image/png;base64,AAAA" gives three zero bytes.
					data = System.Convert.FromBase64String(match.Groups["Value"].Value);
				 }
				else
				 {
					data = new byte[0];
				 }
				result = new EncodedResource(data);
			 }
			else
			 {
				localKey = new FontKey(key.ylz());
				loaded = this.TryLoad(owner, localKey);
				// The result is rebuilt from the loaded resource's whh and whm values.
				result = new EncodedResource(loaded.whh(), loaded.whm());
			 }
			return result;
		 }
	 }
 }
