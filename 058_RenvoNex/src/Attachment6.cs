using System;
using System.Text;
using System.IO;
using RenvoNex;

/// <summary>
/// Base class of the attachments of a message.
/// </summary>
internal abstract class Attachment6 : IDisposable
{
    internal bool isDisposed;
    internal MimePart mimePart = new MimePart();

    #region constructors and destructor

    internal Attachment6()
    {
    }

    internal Attachment6(MimePart part)
    {
        if (part == null)
            throw new ArgumentNullException("part");

        // Any existing part is adopted as is; a null part is rejected instead of falling back to
        // the empty part the field starts with.
        mimePart = part;
    }

    internal Attachment6(Stream stream, string mediaType, string name)
    {
        mimePart.SetNamedBody(stream, mediaType, name);
    }

    /// <summary>
    /// Initializes a new instance of <see cref="Attachment6"/> class and attach a
    /// file.
    /// </summary>
    /// <param name="fileName">The name of the file to be attach.</param>
    protected Attachment6(string fileName)
    {
        LoadFromFile(fileName, string.Empty);
    }

    /// <summary>
    /// Initializes a new instance of <see cref="Attachment6"/> class and attach a
    /// file.
    /// </summary>
    /// <param name="fileName">The name of the file to be attach.</param>
    /// <param name="name">The name displayed in the attachment area.</param>
    protected Attachment6(string fileName, string name)
    {
        LoadFromFile(fileName, name);
    }

    /// <summary>
    /// Initializes a new instance of <see cref="Attachment6"/> class and attach a
    /// file with content type property.
    /// </summary>
    /// <param name="fileName">The name of the file to be attach.</param>
    /// <param name="contentType">The content type of the attachment, such as "image/jpeg".</param>
    protected Attachment6(string fileName, ContentType contentType)
    {
        LoadFromFile(fileName, contentType);
    }

    /// <summary>
    /// Initializes a new instance of <see cref="Attachment6"/> class and 
    /// use the data in the specified stream to create the attachment.
    /// </summary>
    /// <param name="stream">The stream contains the attachment data.</param> 
    protected Attachment6(Stream stream)
    {
        mimePart.SetBodyStream(stream);
    }

    /// <summary>
    /// Initializes a new instance of <see cref="Attachment6"/> class and
    /// attach the data in the specified stream to the attachment name.
    /// </summary>
    /// <param name="stream">The stream contains the attachment data.</param>
    /// <param name="name">The name displayed in the attachment area.</param>
    protected Attachment6(Stream stream, string name)
    {
        mimePart.SetNamedBody(stream, null, name);
    }

    /// <summary>
    /// Initializes a new instance of <see cref="Attachment6"/> class with the
    /// data in the specified stream and the specified content type.
    /// </summary>
    /// <param name="stream">The stream contains the attachment data.</param>
    /// <param name="contentType">The content type of the attachment,such as "image/jpeg".</param>
    protected Attachment6(Stream stream, ContentType contentType)
    {
        mimePart.SetBodyWithContentType(stream, contentType);
    }

    /// <summary>
    /// Releases all resources used by the <see cref="Attachment6"/>.
    /// </summary>
    public void Dispose()
    {
        this.Dispose4(true);
    }

    /// <summary>
    /// Releases the resources used by the <see cref="Attachment6"/>.
    /// </summary>
    protected virtual void Dispose4(bool disposing)
    {            
        // The flag is set before the part is disposed, so a second Dispose call does nothing. A
        // call with disposing false never releases the part.
        if (disposing && !isDisposed)
        {
            isDisposed = true;
            mimePart.Dispose();
        }            
    }
    #endregion
    #region properties
    
    /// <summary>
    /// Represents the data stream of attachment.
    /// </summary>
    public Stream ContentStream()
    {
        if(isDisposed)
            throw new ObjectDisposedException(this.GetType().FullName);

        return mimePart.BodyStream();
    }

    /// <summary>
    /// Sets the data stream of attachment.
    /// </summary>
    public void SetContentStream(Stream value)
    {
        if(isDisposed)
            throw new ObjectDisposedException(this.GetType().FullName);
        if(value == null)
            throw new ArgumentNullException("value", "The content stream of attachment can not be null.");

        mimePart.SetBodyStream(value);
    }
    
    /// <summary>
    /// The content id of the attachment for using displayed in message body area.
    /// </summary>
    public string ContentId()
    {
        string id = mimePart.GetContentId();

        if(!string.IsNullOrEmpty(id))
        {
            // Angle brackets are stripped only when they wrap the whole id, so "<abc>" returns
            // "abc" while "a<b" comes back unchanged.
            if(id.Length >= 2 && id[0] == '<' && id[id.Length - 1] == '>')
            {
                return id.Substring(1, id.Length - 2);
            }

            return id;
        }

        //if no content-id then use guid as content-id
        Guid guid = Guid.NewGuid();
        id = guid.ToString();
        SetContentId(id);

        return id;
    }

    /// <summary>
    /// Sets the content id of the attachment.
    /// </summary>
    public void SetContentId(string value)
    {
        // Null or empty clears the header. A bare value is wrapped, so "abc" is stored as "<abc>".
        // An already wrapped value is kept, and any other use of '<' or '>' throws.
        if (string.IsNullOrEmpty(value))
        {
            mimePart.SetContentId(null);
        }
        else if(value.IndexOfAny(new char[] {'<', '>'}) == -1) 
        {
            mimePart.SetContentId("<" + value + ">");
        }
        else if (value.StartsWith("<") && value.EndsWith(">"))
        {
            mimePart.SetContentId(value);
        }
        else
        {
            throw new ArgumentException("Invalid '&lt;' or '&gt;' character.", "value");
        }
    }

    /// <summary>
    /// Represents the content type of the attachment.
    /// </summary>
    public ContentType ContentType()
    {
        return mimePart.GetContentType();
    }

    /// <summary>
    /// Sets the content type of the attachment.
    /// </summary>
    public void SetContentType(ContentType value)
    {
        mimePart.SetContentType(value);
    }

    /// <summary>
    /// Content-transfer encoding that used to send the data of the attachment.
    /// </summary>
    public TransferEncoding TransferEncoding()
    {
        return mimePart.GetTransferEncoding();
    }

    /// <summary>
    /// Sets the content-transfer encoding of the attachment.
    /// </summary>
    public void SetTransferEncoding(TransferEncoding value)
    {
        mimePart.SetTransferEncoding(value);
    }

    internal Uri ContentLocation()
    {
        Uri uri;
        // An unparsable location yields null rather than an exception.
        if(!Uri.TryCreate(mimePart.GetContentLocation(), UriKind.RelativeOrAbsolute, out uri))
        {
            return null;
        }

        return uri;
    }

    internal void SetContentLocation(Uri value)
    {
        // Absolute URIs are stored in canonical form, relative ones exactly as they were given.
        mimePart.SetContentLocation(value == null ? null : (value.IsAbsoluteUri ? value.AbsoluteUri : value.OriginalString));
    }

    internal MimePart Part()
    {
        return this.mimePart;
    }
    
    /// <summary>
    /// The old part is replaced without being disposed.
    /// </summary>
    internal void SetPart(MimePart value)
    {
        this.mimePart = value;
    }
    #endregion

    #region methods
    /// <summary>
    /// Copy the data of the attachment content stream to the output stream.
    /// </summary>
    /// <param name="stream">The stream to which to copy the content.</param>
    internal virtual void CopyContentTo(Stream stream)
    {
        Stream input;     
        byte[] buffer;
        int bytesRead;
        
        if(isDisposed)
            throw new ObjectDisposedException(GetType().FullName);

        // The part is rewound before reading and the body is sought back to 0 afterwards, so
        // repeated copies each see the whole content.
        mimePart.Rewind();
        input = mimePart.BodyStream();
        buffer = new byte[1024];    
        bytesRead = 0;

        while((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            stream.Write(buffer, 0, bytesRead);

        input.Seek(0, SeekOrigin.Begin);
    }

    /// <summary>
    /// Save the data of the attachment to the specified stream.
    /// </summary>
    /// <param name="stream">The stream to which to save the content.</param>
    public virtual void SaveToStream(Stream stream)
    {
        byte[] buffer;
        byte[] header;
        Stream input;

        if (stream == null)
            throw new ArgumentNullException("stream");
        if (isDisposed)
            throw new ObjectDisposedException(GetType().FullName);

        mimePart.Rewind();
        buffer = new byte[512];
        int bytesRead = 0;
        header = new byte[128];
        // The first 128 bytes are read only to test for a JPEG header. For a JPEG, output starts
        // at offset 128, so those bytes are skipped; any other content is written from offset 0.
        mimePart.BodyStream().Read(header, 0, 128);

        input = mimePart.BodyStream();
        input.Seek(TextTransforms.IsJpegFile(header) ? 128L : 0L, SeekOrigin.Begin);

        while ((bytesRead = mimePart.BodyStream().Read(buffer, 0, buffer.Length)) > 0)
            stream.Write(buffer, 0, bytesRead);

        // The body is left at position 0 for the next reader.
        mimePart.BodyStream().Seek(0, SeekOrigin.Begin);
    }

    /// <summary>
    /// Save the data of the attachment to the specified file.
    /// </summary>
    /// <param name="fileName">The name of file.</param>
    public virtual void SaveToFile(string fileName)
    {
        if (string.IsNullOrEmpty(fileName))
        {
            throw new ArgumentException("fileName");
        }

        // FileMode.Create truncates an existing file.
        using (FileStream output = new FileStream(fileName, FileMode.Create))
        {
            this.SaveToStream(output);
        }
    }

    /// <summary>
    /// Copy the data of specified string to the attachment content stream.
    /// </summary>
    /// <param name="contentString">The string for filling the attachment.</param>
    /// <param name="contentType">The type of content.</param>
    internal void SetContent(string contentString, ContentType contentType)
    {
        Encoding encoding;

        if (contentString == null)
            throw new ArgumentNullException("contentString");

        // The previous body stream is closed before it is replaced.
        if (this.mimePart.BodyStream() != null)
        {
            this.mimePart.BodyStream().Close();
        }

        // An explicit charset must be known, otherwise this throws. Without one, pure ASCII text
        // is encoded as ASCII and anything else as UTF-8.
        if (contentType != null && contentType.CharSet != null)
        {
            if (!CodePageLookup.TryGetEncodingByName(contentType.CharSet, out encoding))
            {
                throw new ArgumentException(string.Format("'{0}' is not a supported encoding name.",
                                                          contentType.CharSet));
            }
        }
        else if (MimeEntity3.IsAscii(contentString, false))
        {
            encoding = Encoding.ASCII;
        }
        else
        {
            encoding = Encoding.GetEncoding("utf-8");
        }

        byte[] buffer = encoding.GetBytes(contentString);
        this.mimePart.SetBodyWithContentType(new MemoryStream(buffer), contentType);
        // Seven-bit encodings are marked SevenBit; all others get the default transfer encoding.
        this.mimePart.SetTransferEncoding(MimeEntity3.IsSevenBitEncoding(encoding)
            ? global::TransferEncoding.SevenBit
            : global::TransferEncoding.Default);
    }

    /// <summary>
    /// Copy the data of specified string to the attachment content stream.
    /// </summary>
    /// <param name="contentString">The string for filling the attachment.</param>
    /// <param name="contentType">The type of content.</param>
    /// <param name="transferEncoding">The transfer encoding type of the attachment.</param>
    internal void SetContent(string contentString, ContentType contentType, TransferEncoding transferEncoding)
    {
        Encoding encoding;

        if (contentString == null)
            throw new ArgumentNullException("contentString");

        if (this.mimePart.BodyStream() != null)
        {
            this.mimePart.BodyStream().Close();
        }

        // Unlike the overload above, an unknown charset falls back to UTF-8 instead of throwing.
        if (contentType != null && contentType.CharSet != null)
        {
            if (!CodePageLookup.TryGetEncodingByName(contentType.CharSet, out encoding))
            {
                encoding = Encoding.UTF8;
            }
        }
        else if (MimeEntity3.IsAscii(contentString, false))
        {
            encoding = Encoding.ASCII;
        }
        else
        {
            encoding = Encoding.GetEncoding("utf-8");
        }

        byte[] buffer = encoding.GetBytes(contentString);
        this.mimePart.SetBodyWithContentType(new MemoryStream(buffer), contentType);
        // The caller's transfer encoding is applied whatever the text contains.
        this.mimePart.SetTransferEncoding(transferEncoding);
    }

    /// <summary>
    /// Copy the data of specified string to the attachment content stream.
    /// </summary>
    /// <param name="contentString">The string for filling the attachment.</param>
    /// <param name="encoding">The text encoding.</param>
    /// <param name="mediaSubtype">The media type of the content.</param>
    internal void SetContent(string contentString, Encoding encoding, string mediaSubtype)
    {
        ContentType fileContentType;

        if (this.mimePart.BodyStream() != null)
        {
            this.mimePart.BodyStream().Close();
        }

        //It should be text data
        if (string.IsNullOrEmpty(mediaSubtype))
            mediaSubtype = "text/plain";

        fileContentType = new ContentType(mediaSubtype);

        // A null encoding is chosen from the content: ASCII when every character fits, otherwise
        // UTF-8. The chosen encoding's BodyName is then written as the charset, so the header
        // always matches the bytes.
        if (encoding == null)
        {
            if (MimeEntity3.IsAscii(contentString, false))
            {
                encoding = Encoding.ASCII;
            }
            else
            {
                encoding = Encoding.GetEncoding("utf-8");
            }
        }

        fileContentType.CharSet = encoding.BodyName;

        // A null contentString is not checked here, so it reaches GetBytes.
        byte[] buffer = encoding.GetBytes(contentString);
        this.mimePart.SetBodyWithContentType(new MemoryStream(buffer), fileContentType);
        this.mimePart.SetEncoding(encoding);
        this.mimePart.SetTransferEncoding(MimeEntity3.IsSevenBitEncoding(encoding)
            ? global::TransferEncoding.SevenBit
            : global::TransferEncoding.Default);
    }

    /// <summary>
    /// Copy the data of specified string to the attachment content stream.
    /// </summary>
    /// <param name="contentString">The string for filling the attachment.</param>
    /// <param name="encoding">The text encoding.</param>
    /// <param name="mediaSubtype">The media type of the content.</param>
    /// <param name="transferEncoding">The transfer encoding type of the attachment.</param>
    internal void SetContent(string contentString, Encoding encoding, string mediaSubtype, TransferEncoding transferEncoding)
    {
        ContentType fileContentType;

        if (this.mimePart.BodyStream() != null)
        {
            this.mimePart.BodyStream().Close();
        }

        //It should be text data
        if (string.IsNullOrEmpty(mediaSubtype))
            mediaSubtype = "text/plain";

        fileContentType = new ContentType(mediaSubtype);

        if (encoding == null)
        {
            if (MimeEntity3.IsAscii(contentString, false))
            {
                encoding = Encoding.ASCII;
            }
            else
            {
                encoding = Encoding.GetEncoding("utf-8");
            }
        }

        fileContentType.CharSet = encoding.BodyName;

        byte[] buffer = encoding.GetBytes(contentString);
        this.mimePart.SetBodyWithContentType(new MemoryStream(buffer), fileContentType);
        this.mimePart.SetEncoding(encoding);
        this.mimePart.SetTransferEncoding(transferEncoding);//force to the specified transferEncoding, regardless it is ASCII or not
    }

    internal void SetTnefContent(byte[] data)
    {
        ContentType contentType;

        if(this.mimePart.BodyStream() != null)
        {
            this.mimePart.BodyStream().Close();
        }

        // The content is fixed as application/ms-tnef named winmail.dat, and is always sent as
        // Base64.
        contentType = new ContentType("application/ms-tnef");
        contentType.Name = "winmail.dat";
        this.mimePart.SetBodyWithContentType(new MemoryStream(data), contentType);
        this.mimePart.SetTransferEncoding(global::TransferEncoding.Base64);
    }

    /// <summary>
    /// The value is stored verbatim, with no angle-bracket wrapping or validation, unlike
    /// SetContentId.
    /// </summary>
    internal void SetRawContentId(string value)
    {
        mimePart.SetContentId(value);
    }

    internal virtual void Reset()
    {
        mimePart.Rewind();
    }

    internal static string GetFileName(string fullPath)
    {
        // The search covers the whole string backwards for the last '\' or ':'. Example:
        // "C:\a\b.txt" gives "b.txt". A separator at index 0 is stripped too, and '/' is not
        // treated as a separator.
        int start = fullPath.LastIndexOfAny(new char[] {'\\', ':'}, fullPath.Length - 1, fullPath.Length);
        if (start >= 0)
        {
            return fullPath.Substring(start + 1, fullPath.Length - start - 1);
        }

        return fullPath;
    }

    internal void LoadFromFile(string fileName, ContentType contentType)
    {
        Stream stream;

        if (fileName == null)
            throw new ArgumentNullException("fileName");
        if (string.Empty == fileName)
            throw new ArgumentException(string.Format(
                "'{0}' can not be an empty string.", "fileName"), "fileName");

        // The file stays open with shared read access and is handed to the part, which owns it
        // from then on.
        stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        this.mimePart.SetBodyWithContentType(stream, contentType);
    }

    internal void LoadFromFile(string fileName, string name)
    {
        Stream stream;

        if (fileName == null)
            throw new ArgumentNullException("fileName");
        if (string.Empty == fileName)
            throw new ArgumentException(string.Format(
                "'{0}' can not be an empty string.", "fileName"), "fileName");
                   
        stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        // A null media type is passed, so the part decides the type; the name is what appears in
        // the attachment area.
        this.mimePart.SetNamedBody(stream, null, name);
    }

    #endregion
}
