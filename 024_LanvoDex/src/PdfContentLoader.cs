internal class PdfContentLoader
{
    private bool enabled;

    private string baseDirectory;

    internal CompressionOptions Compression;

    internal RenderState Writer;

    private PdfOutputBuffer outputBuffer;

    [System.Runtime.CompilerServices.SpecialName]
    public bool Enabled()
    {
        return enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Enabled(bool value)
    {
        enabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string BaseDirectory()
    {
        return baseDirectory;
    }

    internal PdfContentLoader()
    {
        // The buffer must exist before the writer is built, because PageWriter2 receives it and
        // writes into it while Render copies its contents out.
        outputBuffer = new PdfOutputBuffer();
        Compression = new CompressionOptions();
        // Flate is chosen for both the general and the image compression settings before the
        // writer is built with these options.
        Compression.aoqw(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.Flate);
        Compression.aoqw(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Flate);
        Compression.aoqs = true;
        Writer = new PageWriter2(outputBuffer, Compression);
    }

    internal System.IO.Stream ProcessStream(System.IO.Stream stream)
    {
        // The whole stream is read as UTF-8. The reader is not disposed, so the stream stays open
        // when CreateParser looks at it afterwards.
        string name = ReadText(stream, System.Text.Encoding.UTF8);
        PageParser pdffunc = this.CreateParser(stream);
        System.Collections.Generic.List<RenderContext2> outputFunctions = Parse(name, pdffunc);
        return this.Render(outputFunctions);
    }

    protected static string ReadText(System.IO.Stream stream, System.Text.Encoding encoding)
    {
        string result;
        System.IO.StreamReader streamReader = new System.IO.StreamReader(stream, encoding);
        result = streamReader.ReadToEnd();
        return result;
    }

    private System.IO.Stream Render(System.Collections.Generic.List<RenderContext2> contexts)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        foreach (RenderContext2 current in contexts)
        {
            // After each element is visited, the buffered output is copied into the memory stream
            // and the buffer is then handled by nxj before the next element.
            Writer.Visit((PdfElement2)current);
            outputBuffer.nxi(memoryStream);
            outputBuffer.nxj();
        }
        // Finish runs after every element, and its output is drained once more before the buffer
        // is closed.
        Writer.Finish();
        outputBuffer.nxi(memoryStream);
        outputBuffer.Close();
        // Buffer and writer are dropped here, so a loader can render only once; a second
        // ProcessStream call would reach a null Writer.
        outputBuffer = null;
        Writer = null;
        return memoryStream;
    }

    private static System.Collections.Generic.List<RenderContext2> Parse(string text, PageParser parser)
    {
        // The parser yields a single context for the whole text, so the returned list always has
        // exactly one item.
        RenderContext2 func = parser.aalg(text);
        return new System.Collections.Generic.List<RenderContext2>
        {
            func
        };
    }

    private PageParser CreateParser(System.IO.Stream stream)
    {
        string text = string.Empty;
        // Resources are resolved against BaseDirectory when it is set. Otherwise they use the
        // folder of a FileStream's file, and any other stream leaves the directory empty.
        if (!string.IsNullOrEmpty(BaseDirectory()))
        {
            text = BaseDirectory();
        }
        else
        {
            if (stream is System.IO.FileStream)
            {
                text = System.IO.Path.GetDirectoryName((stream as System.IO.FileStream).Name);
            }
        }
        ResourceLocator fileResolver = new PdfContentLoader.UriResource(text);
        return new PageParser(fileResolver);
    }

    internal class UriResource : ResourceLocator
    {
        internal string baseDirectory;

        /// <summary>
        /// A value of -1 means no timeout is applied; Download sets Timeout only when this is zero
        /// or more.
        /// </summary>
        private int timeout = -1;

        internal System.Net.ICredentials credentials;

        internal UriResource(string directory)
        {
            baseDirectory = directory;
        }

        internal static bool IsLocalPath(string path)
        {
            return path != null && path.IndexOf("file://") == 0;
        }

        internal static bool IsWebUri(string path)
        {
            return path != null && path.IndexOf("http://") == 0;
        }

        internal static bool IsRootedPath(string path)
        {
            return path != null && (path.IndexOf("file:///") == 0 || path.IndexOf("http://") == 0);
        }

        private static string ExtractUrl(string value)
        {
            string result = null;
            if (value == null)
            {
                return null;
            }
            result = value.Trim();
            // Text not starting with "url" comes back trimmed and otherwise unchanged.
            if (!result.StartsWith("url"))
            {
                return result;
            }
            result = result.Substring(5);
            result = result.TrimStart(new char[]
            {
                '/',
                '\\'
            });
            // Every closing parenthesis is removed, not only the final one.
            result = result.Replace(")", "");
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
            // Only one trailing separator is removed; for example "C:\docs\" becomes "C:\docs",
            // while "a//" becomes "a/".
            if (text[text.Length - 1] == '\\')
            {
                return text.Substring(0, text.Length - 1);
            }
            if (text[text.Length - 1] == '/')
            {
                return text.Substring(0, text.Length - 1);
            }
            return text;
        }

        internal static string NormalizeSeparators(string path)
        {
            if (path == null)
            {
                return null;
            }
            string text = path.Trim();
            // Whitespace-only input comes back as the original, untrimmed string.
            if (text.Length == 0)
            {
                return path;
            }
            char last = text[text.Length - 1];
            if (last == '/' || last == '\\')
            {
                return text;
            }
            // A slash is appended only when the path already contains a separator of either kind.
            // For example "C:\docs" becomes "C:\docs/", while "docs" is returned unchanged.
            if (path.IndexOf("\\") > -1)
            {
                text += "/";
            }
            else
            {
                if (path.IndexOf("/") > -1)
                {
                    text += "/";
                }
            }
            return text;
        }

        internal static string StripLeadingSeparator(string path)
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
            // Only one leading separator is removed, so "/img/a.png" becomes "img/a.png".
            if (text[0] == '\\')
            {
                return text.Substring(1);
            }
            if (text[0] == '/')
            {
                return text.Substring(1);
            }
            return text;
        }

        private string CombinePath(string path, string directory)
        {
            string result;
            try
            {
                string str = path;
                directory = NormalizeDirectory(directory);
                char[] separator = new char[]
                {
                    '\\',
                    '/'
                };
                if (str.IndexOf("file://") == 0)
                {
                    while (str.IndexOf("file://") == 0)
                    {
                        str = str.Substring(3);
                        directory = directory.Substring(0, directory.LastIndexOfAny(separator));
                    }
                }
                else
                {
                    if (str.IndexOf("http://") == 0)
                    {
                        while (str.IndexOf("http://") == 0)
                        {
                            str = str.Substring(3);
                            directory = directory.Substring(0, directory.LastIndexOfAny(separator));
                        }
                    }
                    else
                    {
                        // A path with neither prefix is joined to the instance's baseDirectory,
                        // and the normalized directory argument is discarded. With baseDirectory
                        // "C:\docs" and path "/img/a.png", the result is "C:\docs/" plus
                        // "img/a.png", giving "C:\docs/img/a.png".
                        directory = baseDirectory;
                    }
                }
                result = PdfContentLoader.UriResource.NormalizeSeparators(directory) + PdfContentLoader.UriResource.StripLeadingSeparator(str);
            }
            catch
            {
                // Any exception while combining, such as a null path, results in an empty string
                // instead of propagating.
                result = string.Empty;
            }
            return result;
        }

        private EncodedByteSource Resolve(string uri)
        {
            string text = null;
            // A null or empty address yields an empty source without any I/O.
            if (uri == null || uri == string.Empty)
            {
                return new EncodedByteSource(null, null);
            }
            if (PdfContentLoader.UriResource.IsLocalPath(uri))
            {
                return this.Download(uri);
            }
            if (PdfContentLoader.UriResource.IsRootedPath(uri))
            {
                text = ExtractUrl(uri);
                return this.LoadFile(text);
            }
            text = this.CombinePath(uri, baseDirectory);
            if (PdfContentLoader.UriResource.IsLocalPath(text))
            {
                return this.Download(text);
            }
            return this.LoadFile(text);
        }

        public static byte[] ReadFileBytes(string path)
        {
            byte[] result;
            // FileShare.ReadWrite lets the file be read while other handles have it open for
            // writing.
            using (System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
            {
                int num = 0;
                long length = fileStream.Length;
                // Files longer than int.MaxValue bytes are rejected, since the whole content must
                // fit in one byte array.
                if (length > 2147483647L)
                {
                    throw new System.IO.IOException("File " + int.MaxValue.ToString() + " too large.");
                }
                int num2 = (int)length;
                byte[] array = new byte[num2];
                while (num2 > 0)
                {
                    // Read may return fewer bytes than asked for, so the loop advances the offset
                    // and shrinks the remaining count until the file is fully read.
                    int num3 = fileStream.Read(array, num, num2);
                    if (num3 == 0)
                    {
                        // A zero-byte read before the expected length is reached raises an
                        // exception rather than returning a short array.
                        throw new System.InvalidOperationException("File read with 0 length.");
                    }
                    num += num3;
                    num2 -= num3;
                }
                result = array;
            }
            return result;
        }

        public static byte[] ReadStreamBytes(System.IO.Stream stream)
        {
            byte[] result;
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                byte[] buffer = new byte[801];
                int count;
                // The stream is copied in chunks until Read returns 0, so the size does not need
                // to be known in advance.
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    memoryStream.Write(buffer, 0, count);
                }
                result = memoryStream.ToArray();
            }
            return result;
        }

        private EncodedByteSource LoadFile(string path)
        {
            EncodedByteSource result = new EncodedByteSource(null, null);
            try
            {
                byte[] array = PdfContentLoader.UriResource.ReadFileBytes(path);
                // On failure the result keeps no data and carries the exception through wim
                // instead of throwing.
                result = new EncodedByteSource(array, null);
            }
            catch (System.Exception exception)
            {
                result.wim(exception);
            }
            return result;
        }

        private EncodedByteSource Download(string uri)
        {
            System.IO.Stream responseStream = null;
            System.Net.WebResponse webResponse = null;
            EncodedByteSource result = new EncodedByteSource(null, null);
            try
            {
                byte[] array;
                System.Net.WebRequest webRequest = System.Net.WebRequest.Create(uri);
                // Credentials and the timeout are applied only when they have been configured;
                // otherwise the WebRequest defaults are used.
                if (credentials != null)
                {
                    webRequest.Credentials = credentials;
                }
                if (timeout >= 0)
                {
                    webRequest.Timeout = timeout;
                }
                webResponse = webRequest.GetResponse();
                responseStream = webResponse.GetResponseStream();
                array = PdfContentLoader.UriResource.ReadStreamBytes(responseStream);
                result = new EncodedByteSource(array, null);
                // The response content type is stored on the result alongside the downloaded
                // bytes.
                result.wij(webResponse.ContentType);
                // A mismatch is checked only when the server reports a positive ContentLength. The
                // bytes are still returned, with the mismatch recorded as an exception on the
                // result.
                if (array.Length != webResponse.ContentLength && webResponse.ContentLength > 0L)
                {
                    result.wim(new System.ApplicationException(string.Concat(new object[]
                    {
                        "ReadFully length mismatch; array length is ",
                        array.Length,
                        " but ContentLength is ",
                        webResponse.ContentLength
                    })));
                }
            }
            catch (System.Exception exception)
            {
                result.wim(exception);
            }
            finally
            {
                // Each close is wrapped in its own try so that a failure closing the stream still
                // lets the response be closed, and neither failure reaches the caller.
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
                if (webResponse != null)
                {
                    try
                    {
                        webResponse.Close();
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }

        internal EncodedByteSource LoadResource(object sender, MessageEventArgs args)
        {
            EncodedByteSource result = new EncodedByteSource(null, null);
            try
            {
                // Any exception from resolving is swallowed, and the caller then gets the empty
                // source created above.
                result = this.Resolve(args.Message());
            }
            catch (System.Exception)
            {
            }
            return result;
        }

        public EncodedByteSource GetResource(object sender, MessageEventArgs args)
        {
            EncodedByteSource result;
            // Leading spaces and tabs are ignored when checking for the data: scheme, but the
            // regex below is matched against the untrimmed message.
            if (args.Message().TrimStart(new char[]
            {
                ' ',
                '\t'
            }).StartsWith("data:"))
            {
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^data:(?<encoding>[^,]+),(?<data>.*)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.Match match = regex.Match(args.Message());
                byte[] data;
                if (match.Success)
                {
                    // The part after the first comma is always decoded as base64, whatever the
                    // encoding group says. Invalid base64 throws a FormatException, which is not
                    // caught here.
                    data = System.Convert.FromBase64String(match.Groups["data"].Value);
                }
                else
                {
                    // A data: URI with no comma, such as "data:abc", matches no pattern and yields
                    // an empty byte array.
                    data = new byte[0];
                }
                result = new EncodedByteSource(data);
            }
            else
            {
                MessageEventArgs resourceArgs = new MessageEventArgs(args.Message());
                EncodedByteSource resource = this.LoadResource(sender, resourceArgs);
                // The loaded source is rebuilt from its wii and win values.
                result = new EncodedByteSource(resource.wii(), resource.win());
            }
            return result;
        }
    }
}
