/*
 * Converts a text stream into a rendered, compressed output stream. Load reads the whole input as
 * UTF-8 and builds an AnnotationPainter whose resources resolve against a base directory. The
 * painter measures the text into one page context, and the shape writer turns it into bytes that
 * are collected into a memory stream. The nested ResourceResolver turns resource paths into bytes:
 * data: URIs are decoded inline, http/https addresses are downloaded, file: URIs are read from
 * disk, and relative paths are first joined to the base directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

/// <summary>
/// Each instance is good for one Load call, because Write closes and drops the content stream and
/// the writer when it finishes.
/// </summary>
internal class DocumentLoader
{
    private bool compressed;
    private string basePath;
    internal WriterSettings Settings;
    internal IShapeVisitor Writer;
    private ContentStream2 contentStream;

    public bool Compressed
    {
        get { return compressed; }
        set { compressed = value; }
    }

    internal string BasePath
    {
        get { return basePath; }
    }

    internal DocumentLoader()
    {
        contentStream = new ContentStream2();
        Settings = new WriterSettings();
        // Flate is chosen for both content streams and images, and CompressStreams turns
        // compression on for the writer built below.
        Settings.SetCompression(PdfCompressionCore.Flate);
        Settings.SetCompression(PdfImageCompressionCore.Flate);
        Settings.CompressStreams = true;
        // The writer and this loader share contentStream: the writer fills it, and Write copies it
        // out and resets it.
        Writer = new DocumentWriter2(contentStream, Settings);
    }

    /// <summary>
    /// Runs in order: read the text, build a painter for the stream's location, measure the text
    /// into contexts, then write them. The returned stream's position is at its end, so callers
    /// rewind before reading.
    /// </summary>
    internal Stream Load(Stream stream)
    {
        string text = ReadText(stream, System.Text.Encoding.UTF8);
        System.Collections.Generic.List<RenderContext> contexts = Parse(text, this.CreatePainter(stream));
        return this.Write(contexts);
    }

    protected static string ReadText(Stream stream, Encoding encoding)
    {
        string content;
        System.IO.StreamReader reader = new System.IO.StreamReader(stream, encoding);
        content = reader.ReadToEnd();
        return content;
    }

    /// <summary>
    /// After each context is visited, its bytes are copied to output and the shared buffer is
    /// reset, so no page is written twice. Finish then adds the trailing content, which is copied
    /// last.
    /// </summary>
    private Stream Write(System.Collections.Generic.List<RenderContext> contexts)
    {
        System.IO.MemoryStream output = new System.IO.MemoryStream();
        foreach (RenderContext context in contexts)
        {
            Writer.Visit(context);
            contentStream.WriteTo(output);
            contentStream.Reset();
        }
        Writer.Finish();
        contentStream.WriteTo(output);
        contentStream.Close();
        contentStream = null;
        Writer = null;
        return output;
    }

    /// <summary>
    /// Measuring always yields a single page context, so the list holds exactly one item.
    /// </summary>
    private static System.Collections.Generic.List<RenderContext> Parse(string text, AnnotationPainter painter)
    {
        RenderContext context = painter.MeasurePage(text);
        System.Collections.Generic.List<RenderContext> contexts = new System.Collections.Generic.List<RenderContext>();
        contexts.Add(context);
        return contexts;
    }

    /// <summary>
    /// The base directory comes from BasePath if it is set, otherwise from the folder of a
    /// FileStream input, otherwise it stays empty. Relative resources then resolve against it.
    /// </summary>
    private AnnotationPainter CreatePainter(Stream stream)
    {
        string baseDirectory = string.Empty;
        if (!string.IsNullOrEmpty(BasePath))
        {
            baseDirectory = BasePath;
        }
        else if (stream is System.IO.FileStream)
        {
            baseDirectory = System.IO.Path.GetDirectoryName((stream as System.IO.FileStream).Name);
        }
        ContentEncoder resolver = new DocumentLoader.ResourceResolver(baseDirectory);
        AnnotationPainter painter = new AnnotationPainter(resolver);
        return painter;
    }

    internal class ResourceResolver : ContentEncoder
    {
        internal string BaseDirectory;
        internal System.Net.ICredentials Credentials;
        /// <summary>
        /// A value of -1 leaves the request's own timeout in place; Download applies only zero or
        /// larger values.
        /// </summary>
        private int timeout = -1;

        internal ResourceResolver(string baseDirectory)
        {
            this.BaseDirectory = baseDirectory;
        }

        internal static bool IsRemotePath(string path)
        {
            if (path != null)
            {
                return path.IndexOf("https:") == 0 || path.IndexOf("http:") == 0;
            }
            return false;
        }

        internal static bool IsEmbeddedPath(string path)
        {
            if (path != null)
            {
                return path.IndexOf("http:/") == 0 || path.IndexOf("https:/") == 0;
            }
            return false;
        }

        /// <summary>
        /// Accepts both "file:/" and "file:\" prefixes, so forward-slash and backslash file URIs
        /// both go down the local read path.
        /// </summary>
        internal static bool IsFileScheme(string path)
        {
            if (path != null)
            {
                if (path.IndexOf("file:/") != 0)
                {
                    if (path.IndexOf("file:\\") != 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        private static string StripFileScheme(string path)
        {
            if (path != null)
            {
                path = path.Trim();
                if (path.StartsWith("file:"))
                {
                    path = path.Substring(5);
                    path = path.TrimStart(new char[]
                    {
                        '/',
                        '\\'
                    });
                    path = path.Replace("/", "\\");
                }
            }
            else
            {
                path = null;
            }
            return path;
        }

        /// <summary>
        /// Removes at most one trailing separator. A blank input becomes empty and null stays null,
        /// so ResolvePath can cut parent folders from the end.
        /// </summary>
        internal static string NormalizeDirectory(string path)
        {
            if (path != null)
            {
                path = path.Trim();
                if (path == "")
                {
                    path = string.Empty;
                }
                else
                {
                    if (path[path.Length - 1] == '/')
                    {
                        path = path.Substring(0, path.Length - 1);
                    }
                    else if (path[path.Length - 1] == '\\')
                    {
                        path = path.Substring(0, path.Length - 1);
                    }
                }
            }
            else
            {
                path = null;
            }
            return path;
        }

        /// <summary>
        /// Adds a trailing separator only if there is none, choosing '/' when the path already
        /// holds one and '\' otherwise. A path with neither separator gets none added.
        /// </summary>
        internal static string JoinPath(string path)
        {
            if (path != null)
            {
                string trimmed = path.Trim();
                if (trimmed.Length != 0)
                {
                    char last = trimmed[trimmed.Length - 1];
                    if (last != '/' && last != '\\')
                    {
                        if (path.IndexOf("/") > -1)
                        {
                            trimmed += "/";
                        }
                        else if (path.IndexOf("\\") > -1)
                        {
                            trimmed += "\\";
                        }
                    }
                    path = trimmed;
                }
            }
            else
            {
                path = null;
            }
            return path;
        }

        /// <summary>
        /// Removes at most one leading separator, so the relative part does not double the one
        /// JoinPath added.
        /// </summary>
        internal static string TrimLeadingSeparator(string path)
        {
            if (path != null)
            {
                path = path.Trim();
                if (path == string.Empty)
                {
                    path = "";
                }
                else if (path[0] == '/')
                {
                    path = path.Substring(1);
                }
                else if (path[0] == '\\')
                {
                    path = path.Substring(1);
                }
            }
            else
            {
                path = null;
            }
            return path;
        }

        /// <summary>
        /// Parent steps use the normalized directory. Example: base "C:\docs\sub" with "../a.png"
        /// strips one "../", cuts the directory to "C:\docs", and yields "C:\docs\a.png". Other
        /// paths use BaseDirectory as it is. If more parents are requested than the directory has,
        /// LastIndexOfAny returns -1, Substring throws, and the result is an empty string.
        /// </summary>
        private string ResolvePath(string path, string baseDirectory)
        {
            string result;
            string relative = path;
            try
            {
                string directory = NormalizeDirectory(baseDirectory);
                char[] separators = new char[] { '\\', '/' };
                // Only one separator style is followed per path. The loop counts leading "../" or
                // "..\" steps but never mixes the two.
                if (relative.IndexOf("../") == 0)
                {
                    while (relative.IndexOf("../") == 0)
                    {
                        relative = relative.Substring(3);
                        directory = directory.Substring(0, directory.LastIndexOfAny(separators));
                    }
                }
                else if (relative.IndexOf("..\\") == 0)
                {
                    while (relative.IndexOf("..\\") == 0)
                    {
                        relative = relative.Substring(3);
                        directory = directory.Substring(0, directory.LastIndexOfAny(separators));
                    }
                }
                else
                {
                    directory = this.BaseDirectory;
                }
                result = JoinPath(directory) + TrimLeadingSeparator(relative);
            }
            catch
            {
                result = string.Empty;
            }
            return result;
        }

        private ContentSource Resolve(string path)
        {
            if (path != null)
            {
                if (path != string.Empty)
                {
                    if (IsRemotePath(path))
                    {
                        return this.Download(path);
                    }
                    if (IsFileScheme(path))
                    {
                        string localPath = StripFileScheme(path);
                        return this.ReadLocal(localPath);
                    }
                    path = this.ResolvePath(path, this.BaseDirectory);
                    if (IsRemotePath(path))
                    {
                        return this.Download(path);
                    }
                    return this.ReadLocal(path);
                }
            }
            return new ContentSource(null, null);
        }

        public static byte[] ReadFileBytes(string path)
        {
            byte[] buffer;
            // FileShare.ReadWrite allows reading a file that another handle still has open for
            // writing.
            using (System.IO.FileStream file = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                int offset = 0;
                long length = file.Length;
                // A single byte array can hold at most int.MaxValue bytes, so larger files are
                // refused before allocating.
                if (length > 2147483647L)
                {
                    throw new System.IO.IOException("ᜓ" + int.MaxValue + "ᜓ");
                }
                int remaining = (int)length;
                buffer = new byte[remaining];
                // Read may return fewer bytes than asked for, so the loop continues until the
                // buffer is full. A zero read before then means the file ended early and throws.
                while (remaining > 0)
                {
                    int read = file.Read(buffer, offset, remaining);
                    if (read == 0)
                    {
                        throw new System.InvalidOperationException("ᜓ");
                    }
                    offset += read;
                    remaining -= read;
                }
            }
            return buffer;
        }

        public static byte[] ReadAllBytes(Stream stream)
        {
            byte[] result;
            // The stream is copied in 801-byte chunks until Read returns zero or less, since the
            // response length may be unknown in advance.
            byte[] buffer = new byte[801];
            using (System.IO.MemoryStream output = new System.IO.MemoryStream())
            {
                while (true)
                {
                    int read;
                    if ((read = stream.Read(buffer, 0, buffer.Length)) <= 0)
                    {
                        result = output.ToArray();
                        break;
                    }
                    output.Write(buffer, 0, read);
                }
            }
            return result;
        }

        /// <summary>
        /// Read failures are not thrown. They are recorded on the returned source, which then
        /// carries no data.
        /// </summary>
        private ContentSource ReadLocal(string path)
        {
            ContentSource source = new ContentSource(null, null);
            try
            {
                byte[] data = ReadFileBytes(path);
                source = new ContentSource(data, null);
            }
            catch (System.Exception ex)
            {
                source.SetError(ex);
            }
            return source;
        }

        private ContentSource Download(string url)
        {
            System.Net.WebRequest request = null;
            byte[] data = null;
            System.IO.Stream responseStream = null;
            System.Net.WebResponse response = null;
            ContentSource source = new ContentSource(null, null);
            try
            {
                request = System.Net.WebRequest.Create(url);
                if (Credentials != null)
                {
                    request.Credentials = Credentials;
                }
                // Zero and positive values are applied, and the default -1 is skipped.
                if (this.timeout >= 0)
                {
                    request.Timeout = this.timeout;
                }
                response = request.GetResponse();
                responseStream = response.GetResponseStream();
                data = ReadAllBytes(responseStream);
                source = new ContentSource(data, null);
                source.SetContentType(response.ContentType);
                // A length mismatch is recorded as an error, but the downloaded data and content
                // type are kept on the source. A zero or unknown (-1) ContentLength skips this
                // check.
                if (response.ContentLength > 0L && data.Length != response.ContentLength)
                {
                    source.SetError(new System.ApplicationException("ᜓ" + data.Length + "ᜓ" + response.ContentLength));
                }
            }
            catch (System.Exception ex)
            {
                source.SetError(ex);
            }
            finally
            {
                // Close failures are swallowed so that cleanup never replaces the source being
                // returned.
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
            return source;
        }

        /// <summary>
        /// Any exception from resolving, such as a path that makes GetPath or Resolve throw, gives
        /// an empty source instead of propagating.
        /// </summary>
        internal ContentSource TryLoad(object owner, FontKey key)
        {
            ContentSource empty = new ContentSource(null, null);
            try
            {
                return Resolve(key.GetPath());
            }
            catch (System.Exception)
            {
            }
            return empty;
        }

        public ContentSource LoadContent(object owner, FontKey key)
        {
            ContentSource result;
            // Leading spaces and tabs are ignored when detecting a data: URI, and the regex's
            // ".+?" stops at the first comma, so the captured text is everything after it.
            if (key.GetPath().TrimStart(new char[]
            {
                ' ',
                '\t'
            }).StartsWith("data:"))
            {
                byte[] data;
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^data:.+?,(.+)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.Match match = regex.Match(key.GetPath());
                if (match.Success)
                {
                    data = System.Convert.FromBase64String(match.Groups["ᜓ"].Value);
                }
                else
                {
                    // A data: URI without a comma gives an empty byte array instead of an error.
                    data = new byte[0];
                }
                result = new ContentSource(data);
            }
            else
            {
                // Non-data paths go through TryLoad with a fresh key built from the same path. The
                // result is rebuilt from only the loaded data and encoding.
                FontKey copy = new FontKey(key.GetPath());
                ContentSource loaded = TryLoad(owner, copy);
                result = new ContentSource(loaded.GetData(), loaded.GetEncoding());
            }
            return result;
        }
    }
}
