/*
 * Wraps a single MIME body part as an attachment. Constructors and setters fill the part from
 * files, streams or strings, choosing a character set and transfer encoding, while properties
 * expose its content id, type, location and stream. WriteContentTo and SaveToStream rewind the
 * part's content stream, copy it out in fixed-size chunks, then seek back to the start so the
 * content can be read again. Dispose4 sets a flag and disposes the part, and the stream accessor,
 * WriteContentTo and SaveToStream check that flag. A stream wrapper at the end runs a callback
 * only on its first Close call.
 */
#region Usings




using System;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using RenvoNex;

#endregion

/// <summary>
/// Every member reads or writes the single MimeBodyPart held in Body, so assigning Part swaps the
/// content, headers and encodings seen by all of them at once.
/// </summary>
internal abstract class Attachment4 : IDisposable
{
    #region Fields

    /// <summary>
    /// Only Dispose4 sets this. ContentStream, WriteContentTo and SaveToStream throw
    /// ObjectDisposedException once it is true, while the header properties and setters do not
    /// check it.
    /// </summary>
    internal bool IsDisposed;

    /// <summary>
    /// Created inline so the loading constructors can call Body methods straight away. The
    /// MimeBodyPart constructor replaces this instance with the caller's part.
    /// </summary>
    internal MimeBodyPart Body = new MimeBodyPart();

    #endregion

    #region Constructors

    internal Attachment4()
    {
    }

    internal Attachment4(MimeBodyPart part)
    {
        // Rejecting null here keeps Body non-null for objects built from an existing part.
        if (part == null) {
            throw new ArgumentNullException("part");
        }
        Body = part;
    }

    internal Attachment4(Stream stream, string fileName, string name)
    {
        Body.SetContentWithHeaders(stream, fileName, name);
    }

    protected Attachment4(string fileName)
    {
        // Passes an empty name, so LoadFromFile hands the part a null file name and an empty name.
        LoadFromFile(fileName, string.Empty);
    }

    protected Attachment4(string fileName, string name)
    {
        LoadFromFile(fileName, name);
    }

    protected Attachment4(string fileName, ContentType contentType)
    {
        LoadFromFileTyped(fileName, contentType);
    }

    protected Attachment4(Stream stream)
    {
        Body.SetContent(stream);
    }

    protected Attachment4(Stream stream, string name)
    {
        Body.SetContentWithHeaders(stream, null, name);
    }

    protected Attachment4(Stream stream, ContentType contentType)
    {
        Body.SetContentWithType(stream, contentType);
    }

    #endregion

    #region Properties

    public Stream ContentStream
    {
        get
        {
            if (IsDisposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
            return Body.GetContentStream();
        }
        set
        {
            if (IsDisposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
            if (value == null) {
                throw new ArgumentNullException("value",
                                                "The content stream of attachment can not be null.");
            }
            Body.SetContent(value);
        }
    }

    public string ContentId
    {
        get
        {
            string contentId = Body.ContentId;
            // With no stored id, a new GUID string is saved through the setter, which adds angle
            // brackets, and the bare GUID is returned, so repeated reads give the same value.
            if (string.IsNullOrEmpty(contentId)) {
                Guid g = Guid.NewGuid();
                contentId = g.ToString();
                ContentId = contentId;
                return contentId;
            }
            // Strips one pair of surrounding brackets, so a stored "<abc>" is returned as "abc".
            // The index checks are reached only for non-empty ids.
            if ((contentId[0] == '<') && (contentId[contentId.Length - 1] == '>')
                && (contentId.Length >= 2)) {
                return contentId.Substring(1, contentId.Length - 2);
            }
            return contentId;
        }
        set
        {
            const string invalidChars = "<>";
            // Null or empty clears the id. "abc" is stored as "<abc>", "<abc>" is stored
            // unchanged, and "a<b" throws because a bracket appears without wrapping the whole
            // value.
            if (!string.IsNullOrEmpty(value)) {
                if (value.StartsWith("<") && value.EndsWith(">")) {
                    Body.ContentId = value;
                    return;
                } else if (-1 != value.IndexOfAny(invalidChars.ToCharArray())) {
                    throw new ArgumentException("Invalid '&lt;' or '&gt;' character.", "value");
                } else {
                    Body.ContentId = "<" + value + ">";
                    return;
                }
            }
            Body.ContentId = null;
        }
    }

    public ContentType ContentType
    {
        get
        {
            return Body.ContentType;
        }
        set
        {
            Body.ContentType = value;
        }
    }

    public RenvoNex.Mime.TransferEncoding TransferEncoding
    {
        get
        {
            return Body.GetTransferEncoding();
        }
        set
        {
            Body.SetTransferEncoding(value);
        }
    }

    internal Uri Location
    {
        get
        {
            Uri location;
            // Returns null when the stored location does not parse as a relative or absolute URI.
            if (!Uri.TryCreate(Body.ContentLocation, UriKind.RelativeOrAbsolute, out location)) {
                return null;
            }
            return location;
        }
        set
        {
            if (value != null) {
                // Absolute URIs are stored in normalized AbsoluteUri form, and relative ones keep
                // the text they were created from.
                if (value.IsAbsoluteUri) {
                    Body.ContentLocation = value.AbsoluteUri;
                } else {
                    Body.ContentLocation = value.OriginalString;
                }
            } else {
                Body.ContentLocation = null;
            }
        }
    }

    internal MimeBodyPart Part
    {
        get
        {
            return Body;
        }
        set
        {
            Body = value;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Validates the name, then opens the file for reading with read sharing allowed and gives the
    /// open stream to Body. The stream is not closed here.
    /// </summary>
    internal void LoadFromFileTyped(string fileName, ContentType contentType)
    {
        if (fileName == null) {
            throw new ArgumentNullException("fileName");
        }
        if (fileName == string.Empty) {
            throw new ArgumentException(
                string.Format("'{0}' can not be an empty string.", "fileName"), "fileName");
        }
        Stream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        Body.SetContentWithType(s, contentType);
    }

    /// <summary>
    /// Same checks and file opening as LoadFromFileTyped, but the part gets a null file name and
    /// the caller's name instead of a content type.
    /// </summary>
    internal void LoadFromFile(string fileName, string name)
    {
        if (fileName == null) {
            throw new ArgumentNullException("fileName");
        }
        if (fileName == string.Empty) {
            throw new ArgumentException(
                string.Format("'{0}' can not be an empty string.", "fileName"), "fileName");
        }
        Stream s = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
        Body.SetContentWithHeaders(s, null, name);
    }

    internal virtual void WriteContentTo(Stream stream)
    {
        if (IsDisposed) {
            throw new ObjectDisposedException(GetType().FullName);
        }
        // Rewinding first makes the copy start at byte zero whatever was read before. The final
        // Seek leaves the stream at the start for the next reader.
        Body.RewindContent();
        Stream str = Body.GetContentStream();
        byte[] buf = new byte[1024];
        int size = 0;
        while ((size = str.Read(buf, 0, 1024)) > 0) {
            stream.Write(buf, 0, size);
        }
        str.Seek(0, SeekOrigin.Begin);
    }

    /// <summary>
    /// Closes any existing content first. Without a charset, text accepted by
    /// IsValidEncodedWordText is encoded as ASCII and anything else as UTF-8. A named charset must
    /// be known to CodePageLookup or this throws. The chosen charset is not written into type.
    /// </summary>
    internal void SetStringContent(string contentString, ContentType type)
    {
        if (contentString == null) {
            throw new ArgumentNullException("contentString");
        }
        if (Body.GetContentStream() != null) {
            Body.GetContentStream().Close();
        }
        Encoding enc;
        if (type == null || type.CharSet == null) {
            if (MailPart.IsValidEncodedWordText(contentString, false)) {
                enc = Encoding.ASCII;
            } else {
                enc = Encoding.UTF8;
            }
        } else {
            if (!CodePageLookup.TryGetEncodingByName(type.CharSet, out enc)) {
                throw new ArgumentException(
                    string.Format("'{0}' is not a supported encoding name.", type.CharSet));
            }
        }
        byte[] buf = enc.GetBytes(contentString);
        Body.SetContentWithType(new MemoryStream(buf), type);
        // Unicode encodings get Base64 and every other encoding gets 7-bit, so UTF-8 text becomes
        // Base64 and ASCII text stays 7-bit.
        Body.SetTransferEncoding(MailPart.IsUnicodeEncoding(enc) ? RenvoNex.Mime.TransferEncoding.Base64 : RenvoNex.Mime.TransferEncoding.Bit7);
    }

    /// <summary>
    /// Chooses the encoding like SetStringContent, except that an unknown charset falls back to
    /// UTF-8 instead of throwing, and the caller's transfer encoding is applied unchanged.
    /// </summary>
    internal void SetStringContentEncoded(string contentString, ContentType type,
                     RenvoNex.Mime.TransferEncoding encoding)
    {
        if (contentString == null) {
            throw new ArgumentNullException("contentString");
        }
        if (Body.GetContentStream() != null) {
            Body.GetContentStream().Close();
        }
        Encoding enc;
        if (type == null || type.CharSet == null) {
            if (MailPart.IsValidEncodedWordText(contentString, false)) {
                enc = Encoding.ASCII;
            } else {
                enc = Encoding.UTF8;
            }
        } else {
            if (!CodePageLookup.TryGetEncodingByName(type.CharSet, out enc)) {
                enc = Encoding.UTF8;
            }
        }
        byte[] buf = enc.GetBytes(contentString);
        Body.SetContentWithType(new MemoryStream(buf), type);
        Body.SetTransferEncoding(encoding);
    }

    /// <summary>
    /// A null or empty type defaults to text/plain. The charset parameter always comes from the
    /// encoding's BodyName, so a caller's UTF-8 encoding gives "utf-8".
    /// </summary>
    internal void SetTextContent(string text, Encoding encoding, string type)
    {
        if (Body.GetContentStream() != null) {
            Body.GetContentStream().Close();
        }
        ContentType contentType;
        if (string.IsNullOrEmpty(type)) {
            type = "text/plain";
        }
        contentType = new ContentType(type);
        if (encoding != null)
        {
            contentType.CharSet = encoding.BodyName;
            byte[] Data = encoding.GetBytes(text);
            Body.SetContentWithType(new MemoryStream(Data), contentType);
            Body.SetEncoding(encoding);
            Body.SetTransferEncoding(MailPart.IsUnicodeEncoding(encoding) ? RenvoNex.Mime.TransferEncoding.Base64 : RenvoNex.Mime.TransferEncoding.Bit7);
        }
        else
        {
            // With no encoding given, text accepted by IsValidEncodedWordText is sent as ASCII and
            // other text as UTF-8. After that choice the steps match the branch above.
            if (MailPart.IsValidEncodedWordText(text, false))
            {
                encoding = Encoding.ASCII;
            }
            else
            {
                encoding = Encoding.UTF8;
            }
            contentType.CharSet = encoding.BodyName;
            byte[] Data = encoding.GetBytes(text);

            Body.SetContentWithType(new MemoryStream(Data), contentType);
            Body.SetEncoding(encoding);
            Body.SetTransferEncoding(MailPart.IsUnicodeEncoding(encoding) ? RenvoNex.Mime.TransferEncoding.Base64 : RenvoNex.Mime.TransferEncoding.Bit7);
        }
    }

    /// <summary>
    /// Builds the content type and picks the encoding exactly like SetTextContent, but uses the
    /// caller's transfer encoding instead of deriving Base64 or 7-bit.
    /// </summary>
    internal void SetTextBody(string text, Encoding encoding,
                     string type, RenvoNex.Mime.TransferEncoding tranferEncoding)
    {
        if (Body.GetContentStream() != null) {
            Body.GetContentStream().Close();
        }
        if (string.IsNullOrEmpty(type)) {
            type = "text/plain";
        }
        ContentType contentType = new ContentType(type);
        if (encoding != null) {
            contentType.CharSet = encoding.BodyName;
            byte[] buf = encoding.GetBytes(text);
            Body.SetContentWithType(new MemoryStream(buf), contentType);
            Body.SetEncoding(encoding);
            Body.SetTransferEncoding(tranferEncoding);
        } else {
            if (MailPart.IsValidEncodedWordText(text, false)) {
                encoding = Encoding.ASCII;
            } else {
                encoding = Encoding.UTF8;
            }
            contentType.CharSet = encoding.BodyName;
            byte[] buf = encoding.GetBytes(text);
            Body.SetContentWithType(new MemoryStream(buf), contentType);
            Body.SetEncoding(encoding);
            Body.SetTransferEncoding(tranferEncoding);
        }
    }

    internal void SetTnefData(byte[] data)
    {
        if (Body.GetContentStream() != null) {
            Body.GetContentStream().Close();
        }
        // Replaces the content with the given bytes under a fixed type and name, sent with binary
        // transfer encoding.
        ContentType type = new ContentType("application/ms-tnef");
        type.Name = "winmail.dat";
        Body.SetContentWithType(new MemoryStream(data), type);
        Body.SetTransferEncoding(RenvoNex.Mime.TransferEncoding.Binary);
    }

    /// <summary>
    /// Writes the value as given, skipping the bracket wrapping and validation done by the
    /// ContentId setter.
    /// </summary>
    internal void SetRawContentId(string path)
    {
        Body.ContentId = path;
    }

    /// <summary>
    /// Rewinds the content so the next read starts at the beginning.
    /// </summary>
    internal virtual void Flush()
    {
        Body.RewindContent();
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
        // Passes true, so the body part is disposed on the first call.
        this.Dispose4(true);
    }

    #endregion

    internal static string GetFileName(string fileName)
    {
        // Searches backward from the last character for a backslash or colon and keeps what
        // follows. "C:\dir\a.txt" gives "a.txt" and "d:a.txt" gives "a.txt". A forward slash is
        // not a separator, so "dir/a.txt" comes back unchanged.
        int idx = fileName.LastIndexOfAny(new[] {'\\', ':'}, fileName.Length - 1, fileName.Length);
        return (idx >= 0) ? fileName.Substring(idx + 1, fileName.Length - idx - 1) : fileName;
    }

    public virtual void SaveToFile(string fileName)
    {
        if (string.IsNullOrEmpty(fileName)) {
            throw new ArgumentException("fileName");
        }
        // FileMode.Create overwrites an existing file, and the using block closes the file even if
        // SaveToStream throws.
        using (FileStream fs = new FileStream(fileName, FileMode.Create)) {
            this.SaveToStream(fs);
        }
    }

    public virtual void SaveToStream(Stream stream)
    {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }
        if (IsDisposed) {
            throw new ObjectDisposedException(GetType().FullName);
        }
        Body.RewindContent();
        byte[] buffer = new byte[512];
        int bytesRead = 0;
        // Reads up to 128 leading bytes as a signature. Bytes not filled by a short read stay
        // zero.
        byte[] fileSig = new byte[128];
        Body.GetContentStream().Read(fileSig, 0, 128);
        Stream ff = Body.GetContentStream();
        long offset;
        // When TextCodec.IsJpegData accepts the signature, the copy starts 128 bytes in, so those
        // bytes are not written. Otherwise it starts at zero.
        if (TextCodec.IsJpegData(fileSig)) {
            offset = 128;
        } else {
            offset = 0;
        }
        ff.Seek(offset, SeekOrigin.Begin);
        while ((bytesRead = Body.GetContentStream().Read(buffer, 0, 512)) > 0) {
            stream.Write(buffer, 0, bytesRead);
        }
        // Resets the position so later reads see the whole content again.
        Body.GetContentStream().Seek(0, SeekOrigin.Begin);
    }

    protected virtual void Dispose4(bool disposing)
    {
        // The flag is set before disposing the part, so only the first disposing call takes
        // effect. A call with false does nothing.
        if ((!IsDisposed) && disposing) {
            IsDisposed = true;
            Body.Dispose();
        }
    }
}

/// <summary>
/// A stream wrapper that notifies its owner when it is closed, for callers that need to react to
/// the close.
/// </summary>
internal class CloseNotifyStream : StreamWrapper
{
    #region Fields

    private EventHandler closedHandler;

    private int closeCount;

    #endregion

    #region Constructors

    internal CloseNotifyStream(Stream fs, EventHandler handler)
        : base(fs)
    {
        closedHandler = handler;
    }

    #endregion

    #region Methods

    public override void Close()
    {
        // Interlocked.Increment lets only the call that raises the count to one invoke the
        // handler, so repeated or concurrent Close calls notify at most once.
        if (Interlocked.Increment(ref closeCount) == 1) {
            if (closedHandler != null) {
                closedHandler(this, new EventArgs());
            }
        }
    }

    #endregion
}
