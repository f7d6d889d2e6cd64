/*
 * Converts text read from a stream into output written by Writer. ProcessStream reads the input as
 * UTF-8 and builds an SvgShapeConverter backed by a ResourceResolver. aakd turns the text into one
 * PageSizeItem, and WritePages feeds that item to Writer and copies the shared OutputBuffer into a
 * MemoryStream. ResourceResolver turns a reference string into a DocumentSource: data: URIs are
 * base64-decoded in place, and other strings are sent by prefix either to a WebRequest download or
 * to a file read, with other relative strings combined against BasePath. LoadFile and Download do
 * not throw on failure; they pass the exception to the DocumentSource's whl.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class PdfStreamProcessor
{
    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    /// <summary>
    /// Read by CreateConverter; when it is null or empty, the directory of a FileStream input is
    /// used instead.
    /// </summary>
    internal string BaseDirectory
    {
        get { return baseDirectory; }
    }

    private bool isEnabled;
    private string baseDirectory;
    internal CompressionOptions2 Options;
    internal ExportState Writer;
    /// <summary>
    /// Shared with Writer from the constructor onward; WritePages drains it and then sets it to
    /// null.
    /// </summary>
    private OutputBuffer buffer;

    /// <summary>
    /// Writer is built over the same buffer instance, so whatever Writer emits lands in buffer
    /// until WritePages copies it out.
    /// </summary>
    internal PdfStreamProcessor()
    {
        buffer=new OutputBuffer();
        Options=new CompressionOptions2();
        Options.aops(PdfCompressionCore.Flate);
        Options.aops(PdfImageCompressionCore.Flate);
        Options.aopo=true;
        Writer=new PdfWriter(buffer,Options);
    }

    /// <summary>
    /// The steps must run in this order, and the instance supports one call, because WritePages
    /// sets Writer and buffer to null when it finishes.
    /// </summary>
    internal Stream ProcessStream(Stream A_0)
    {
        string source=ReadText(A_0, Encoding.UTF8);
        SvgShapeConverter provider=CreateConverter(A_0);
        List<PageSizeItem> pdfSegments=ConvertToPages(source, provider);
        return WritePages(pdfSegments);
    }

    /// <summary>
    /// Reads from the stream's current position to its end. Afterwards CreateConverter uses only
    /// the stream's type and Name, not its contents.
    /// </summary>
    protected static string ReadText(Stream A_0, Encoding A_1)
    {
        StreamReader streamReader=new StreamReader(A_0, A_1);
        string @string=streamReader.ReadToEnd();
        return @string;
    }

    /// <summary>
    /// Each page is visited, then its buffered output is appended with nwc and the buffer is reset
    /// with nwd. A final nwc after Finish captures whatever Finish emitted. The returned stream is
    /// left positioned after the last byte written.
    /// </summary>
    private Stream WritePages(List<PageSizeItem> A_0)
    {
        MemoryStream memoryStream=new MemoryStream();
        foreach (PageSizeItem item in A_0)
        {
            Writer.Visit((TreeNode)item);
            buffer.nwc(memoryStream);
            buffer.nwd();
        }
        Writer.Finish();
        buffer.nwc(memoryStream);
        buffer.Close();
        // Nulling these means a second ProcessStream call fails on Writer.Visit with a
        // NullReferenceException.
        buffer=null;
        Writer=null;
        return memoryStream;
    }

    /// <summary>
    /// The whole text always produces exactly one page.
    /// </summary>
    private static List<PageSizeItem> ConvertToPages(string A_0, SvgShapeConverter A_1)
    {
        PageSizeItem item=A_1.aakd(A_0);
        List<PageSizeItem> list=new List<PageSizeItem>();
        list.Add(item);
        return list;
    }

    /// <summary>
    /// An explicit BaseDirectory wins. Otherwise a FileStream input supplies its own folder. Any
    /// other stream gets an empty directory.
    /// </summary>
    private SvgShapeConverter CreateConverter(Stream A_0)
    {
        string directory=string.Empty;
        if (string.IsNullOrEmpty(BaseDirectory))
        {
            if (A_0 is FileStream)
            {
                directory=Path.GetDirectoryName((A_0 as FileStream).Name);
            }
        }
        else
        {
            directory=BaseDirectory;
        }
        FontResolver4 resolver=new ResourceResolver(directory);
        SvgShapeConverter converter=new SvgShapeConverter(resolver);
        return converter;
    }

    /// <summary>
    /// Used by SvgShapeConverter to load the bytes behind a FontSpec's ylz string, through Resolve
    /// or __n5feceb66ffc86f38d952786c.
    /// </summary>
    internal class ResourceResolver : FontResolver4
    {
        /// <summary>
        /// -1 means Download leaves WebRequest.Timeout at its default.
        /// </summary>
        private int timeout=-1;
        internal string BasePath;
        internal ICredentials Credentials;
        internal ResourceResolver(string A_0)
        {
            BasePath=A_0;
        }

        /// <summary>
        /// Despite the name, the test is only whether the string begins with "../". LoadResource
        /// sends such strings to Download.
        /// </summary>
        internal static bool IsUrl(string A_0)
        {
            if (A_0==null)
            {
                return false;
            }
            return A_0.IndexOf("../")==0;
        }

        /// <summary>
        /// True only when the string begins with a backslash-style "..\" prefix.
        /// </summary>
        internal static bool IsFileUri(string A_0)
        {
            if (A_0==null)
            {
                return false;
            }
            return A_0.IndexOf("..\\")==0;
        }

        internal static bool IsAbsolutePath(string A_0)
        {
            if (A_0==null)
            {
                return false;
            }
            if (A_0.IndexOf("http://")==0)
            {
                return true;
            }
            return A_0.IndexOf("https://")==0;
        }

        private static string StripFileScheme(string A_0)
        {
            if (A_0==null)
            {
                return null;
            }
            string text=A_0.Trim();
            if (!text.StartsWith("file:"))
            {
                return text;
            }
            text=text.Substring(5);
            text=text.TrimStart(new char[]
            {
                '/',
                '\\'
            });
            text=text.Replace("\\","/");
            return text;
        }

        /// <summary>
        /// Removes at most one trailing separator, so "dir//" becomes "dir/".
        /// </summary>
        internal static string TrimTrailingSeparator(string A_0)
        {
            if (A_0==null)
            {
                return null;
            }
            string text=A_0.Trim();
            if (text==string.Empty)
            {
                return string.Empty;
            }
            if (text[text.Length-1]=='/' || text[text.Length-1]=='\\')
            {
                return text.Substring(0,text.Length-1);
            }
            return text;
        }

        /// <summary>
        /// An all-blank input is returned untrimmed. A trailing separator is only added when the
        /// string contains a "../" or "..\" sequence, for example "..\x" becomes "..\x\".
        /// </summary>
        internal static string NormalizePath(string A_0)
        {
            if (A_0==null)
            {
                return null;
            }
            string text=A_0.Trim();
            if (text.Length==0)
            {
                return A_0;
            }
            char c=text[text.Length-1];
            if (c=='/' || c=='\\')
            {
                return text;
            }
            if (A_0.IndexOf("../")>-1)
            {
                text+="/";
            }
            else if (A_0.IndexOf("..\\")>-1)
            {
                text+="\\";
            }
            return text;
        }

        /// <summary>
        /// Removes at most one leading separator, so the result can be appended directly after a
        /// base ending in a separator.
        /// </summary>
        internal static string TrimLeadingSeparator(string A_0)
        {
            if (A_0==null)
            {
                return null;
            }
            string text=A_0.Trim();
            if (text==string.Empty)
            {
                return string.Empty;
            }
            if (text[0]=='/' || text[0]=='\\')
            {
                return text.Substring(1);
            }
            return text;
        }

        /// <summary>
        /// Each leading "../" or "..\" strips one trailing segment from the base. If the base runs
        /// out of separators, LastIndexOfAny returns -1, Substring throws, and the catch returns an
        /// empty string. A reference with no leading "../" or "..\" is joined to BasePath, ignoring
        /// A_1. For example, BasePath "C:/docs/" with "a.png" gives "C:/docs/a.png".
        /// </summary>
        private string CombinePath(string A_0, string A_1)
        {
            string result;
            string text=A_0;
            try
            {
                string text2=TrimTrailingSeparator(A_1);
                char[] array=new char[]
                {
                    '\\',
                    '/'
                };
                if (text.IndexOf("../")==0)
                {
                    while (text.IndexOf("../")==0)
                    {
                        text=text.Substring(3);
                        text2=text2.Substring(0,text2.LastIndexOfAny(array));
                    }
                }
                else if (text.IndexOf("..\\")==0)
                {
                    while (text.IndexOf("..\\")==0)
                    {
                        text=text.Substring(3);
                        text2=text2.Substring(0,text2.LastIndexOfAny(array));
                    }
                }
                else
                {
                    text2=BasePath;
                }
                result=NormalizePath(text2)+TrimLeadingSeparator(text);
            }
            catch
            {
                result=string.Empty;
            }
            return result;
        }

        /// <summary>
        /// A null or empty reference yields an empty DocumentSource without any I/O. After
        /// combining, the result is checked again with IsUrl, so a combined path that still starts
        /// with "../" is downloaded.
        /// </summary>
        private DocumentSource LoadResource(string A_0)
        {
            if (A_0==null || A_0==string.Empty)
            {
                return new DocumentSource((byte[])null, (Encoding)null);
            }
            if (IsUrl(A_0))
            {
                return Download(A_0);
            }
            string path;
            if (IsAbsolutePath(A_0))
            {
                path=StripFileScheme(A_0);
                return LoadFile(path);
            }
            path=CombinePath(A_0,BasePath);
            if (IsUrl(path))
            {
                return Download(path);
            }
            return LoadFile(path);
        }

        /// <summary>
        /// FileShare.ReadWrite lets the file be opened while another handle is writing to it. An
        /// empty file yields an empty array.
        /// </summary>
        public static byte[] ReadFileBytes(string filePath)
        {
            byte[] array;
            using (FileStream fileStream=new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                int offset=0;
                long length=fileStream.Length;
                // The array length is an int, so larger files are rejected before allocation.
                if (length > int.MaxValue)
                {
                    throw new IOException("The file exceeds the maximum size of "+int.MaxValue.ToString()+" bytes.");
                }
                int count=(int)length;
                array=new byte[count];
                // Read may return fewer bytes than requested, so the loop continues until the
                // known length is filled. A zero return before that point means the file shrank
                // and is reported as an error.
                while (count>0)
                {
                    int num=fileStream.Read(array,offset,count);
                    if (num==0)
                    {
                        throw new InvalidOperationException("Unexpected end of file.");
                    }
                    offset+=num;
                    count-=num;
                }
            }
            return array;
        }

        /// <summary>
        /// Copies until Read returns 0, in chunks of the scratch buffer's length, so no total
        /// length is needed in advance.
        /// </summary>
        public static byte[] ReadStreamBytes(Stream stream)
        {
            byte[] array;
            byte[] array2=new byte[801];
            using (MemoryStream memoryStream=new MemoryStream())
            {
                int num2;
                while ((num2=stream.Read(array2,0,array2.Length))>0)
                {
                    memoryStream.Write(array2,0,num2);
                }
                array=memoryStream.ToArray();
            }
            return array;
        }

        /// <summary>
        /// Any read failure leaves the empty source and passes the exception to its whl instead of
        /// throwing.
        /// </summary>
        private DocumentSource LoadFile(string A_0)
        {
            DocumentSource source=new DocumentSource((byte[])null, (Encoding)null);
            try
            {
                byte[] binary=ReadFileBytes(A_0);
                source=new DocumentSource(binary, (Encoding)null);
            }
            catch (Exception exception)
            {
                source.whl(exception);
            }
            return source;
        }

        /// <summary>
        /// The response's ContentType is passed to whi. A byte count that differs from a positive
        /// ContentLength is reported through whl while the data is kept. An unknown length skips
        /// that check.
        /// </summary>
        private DocumentSource Download(string A_0)
        {
            Stream stream=null;
            WebResponse webResponse=null;
            DocumentSource source=new DocumentSource((byte[])null, (Encoding)null);
            try
            {
                try
                {
                    WebRequest webRequest=WebRequest.Create(A_0);
                    if (Credentials!=null)
                    {
                        webRequest.Credentials=Credentials;
                    }
                    if (timeout>=0)
                    {
                        webRequest.Timeout=timeout;
                    }
                    webResponse=webRequest.GetResponse();
                    stream=webResponse.GetResponseStream();
                    byte[] array=ReadStreamBytes(stream);
                    source=new DocumentSource(array, (Encoding)null);
                    source.whi(webResponse.ContentType);
                    if (webResponse.ContentLength>0L && array.Length!=webResponse.ContentLength)
                    {
                        source.whl(new ApplicationException("Received "+array.Length+" bytes, expected "+webResponse.ContentLength));
                    }
                }
                catch (Exception exception)
                {
                    source.whl(exception);
                }
            }
            finally
            {
                // Closing errors are swallowed so they cannot replace the result or an exception
                // already passed to whl.
                if (stream!=null)
                {
                    try
                    {
                        stream.Close();
                    }
                    catch
                    {
                    }
                }
                if (webResponse!=null)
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
            return source;
        }

        /// <summary>
        /// A_0 is unused. Any exception from ylz or loading becomes an empty DocumentSource.
        /// </summary>
        internal DocumentSource Resolve(object A_0, FontSpec A_1)
        {
            DocumentSource empty=new DocumentSource((byte[])null, (Encoding)null);
            try
            {
                return LoadResource(A_1.ylz());
            }
            catch (Exception)
            {
                return empty;
            }
        }

        /// <summary>
        /// Leading spaces and tabs are ignored when detecting a data: URI. Other references go
        /// through Resolve, and the result is rebuilt from whh and whm.
        /// </summary>
        public DocumentSource __n5feceb66ffc86f38d952786c(object A_0, FontSpec A_1)
        {
            DocumentSource result;
            if (A_1.ylz().TrimStart(new char[] { ' ', '\t' }).StartsWith("data:"))
            {
                // Only base64 data URIs match. Any other data: form yields zero bytes, while
                // malformed base64 makes FromBase64String throw FormatException, which is not
                // caught here.
                Regex regex=new Regex("data:[^,]*;base64,(?<data>.*)", RegexOptions.IgnoreCase);
                Match match=regex.Match(A_1.ylz());
                byte[] bytes;
                if (match.Success)
                {
                    bytes=Convert.FromBase64String(match.Groups["data"].Value);
                }
                else
                {
                    bytes=new byte[0];
                }
                result=new DocumentSource(bytes);
            }
            else
            {
                FontSpec spec=new FontSpec(A_1.ylz());
                DocumentSource source=Resolve(A_0, spec);
                result=new DocumentSource(source.whh(), source.whm());
            }
            return result;
        }
    }
}
