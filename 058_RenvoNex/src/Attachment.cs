using System;
using System.IO;
using System.Text;
using RenvoNex;

/// <summary>
/// Normal file attachment or inline data.
/// </summary>
internal class AttachmentPart : MimeEntity2, IMailMessage
{
    #region Fields

    private Encoding encoding;
    private Encoding headerEncoding;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentPart"/> class.
    /// </summary>
    /// <param name="fileName">The file to attach to this attachment.</param>
    public AttachmentPart(string fileName)
        : base(fileName)
    {
        // The display name is taken from the path, so a full path never becomes the attachment
        // name.
        Name = MimeEntity2.GetFileName(fileName);
        // Every constructor sets this flag, so each part built here is written as an attachment
        // whatever path created it.
        Writer.IsAttachment = true;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentPart"/> class.
    /// </summary>
    /// <param name="fileName">The file to attach to this attachment.</param>
    /// <param name="mediaType">The MIME content type of this attachment.</param>
    public AttachmentPart(string fileName, string mediaType)
        : base(fileName, mediaType)
    {
        Name = MimeEntity2.GetFileName(fileName);
        Writer.IsAttachment = true;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentPart"/> class.
    /// </summary>
    /// <param name="fileName">The file to attach to this attachment.</param>
    /// <param name="contentType">The MIME content type of this attachment.</param>
    public AttachmentPart(string fileName, ContentType contentType)
        : base(fileName, contentType)
    {
        // A charset on the content type fixes the encoding later used for a non-ASCII file name;
        // an unknown charset name makes Encoding.GetEncoding throw here.
        if (contentType != null && !string.IsNullOrEmpty(contentType.CharSet))
        {
            this.encoding = Encoding.GetEncoding(contentType.CharSet);
        }
        // A name given on the content type wins over the file's own name; the path is used only
        // when the content type is null or has no name.
        if (contentType == null || string.IsNullOrEmpty(contentType.Name))
        {
            Name = MimeEntity2.GetFileName(fileName);
        }
        else
        {
            Name = contentType.Name;
        }
        Writer.IsAttachment = true;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentPart"/> class.
    /// </summary>
    /// <param name="data">The MIME data to create this attachment from.</param>
    /// <param name="name">Name of this attachment. Data is stored in data stream.</param>
    public AttachmentPart(Stream data, string name)
        : base(data, (string)null)
    {
        Name = name;
        Writer.IsAttachment = true;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentPart"/> class.
    /// </summary>
    /// <param name="data">The MIME data to create this attachment from.</param>
    /// <param name="name">Name of this attachment. Data is stored in data stream.</param>
    /// <param name="transferEncoding">The MIME content type of this attachment.</param>
    public AttachmentPart(Stream data, string name, string transferEncoding)
        : base(data, transferEncoding)
    {
        // A null name leaves whatever name the base constructor derived from the data.
        if (name != null)
        {
            Name = name;
        }
        Writer.IsAttachment = true;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentPart"/> class.
    /// </summary>
    /// <param name="data">The MIME data to create this attachment from.</param>
    /// <param name="contentType">The MIME content type of this attachment.</param>
    public AttachmentPart(Stream data, ContentType contentType)
        : base(data, contentType)
    {
        Writer.IsAttachment = true;
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="AttachmentPart"/> class.
    /// </summary>
    internal AttachmentPart()
    {
        Writer.IsAttachment = true;
    }
    /// <summary>
    /// Creates an attachment from a stored attachment: a file buffer, an item or an empty one.
    /// </summary>
    /// <param name="attachment">The stored attachment.</param>
    internal AttachmentPart(AttachmentBase attachment)
    {
        // Creates an attachment from a stored attachment: a file buffer, an item, or anything
        // else, which becomes an empty body.
        if (attachment == null)
        {
            throw new ArgumentNullException("attachment");
        }
        // A content type is built only when the stored attachment has one; it stays null
        // otherwise, and that choice decides which SetContent overload runs below.
        ContentType contentType = null;
        if (!string.IsNullOrEmpty(attachment.ContentType))
        {
            contentType = new ContentType(attachment.ContentType);
        }
        MemoryStream ms = null;
        if (attachment is FileAttachmentType)
        {
            FileAttachmentType fileAttachment = (FileAttachmentType)attachment;
            // The file buffer is wrapped, not copied, so the part reads the stored attachment's
            // own bytes.
            ms = new MemoryStream(fileAttachment.Content);
        }
        else
            if (attachment is ItemAttachmentType)
            {
                MessageItem item = ((ItemAttachmentType)attachment).Item;
                if (item.MimeContent != null)
                {
                    // Item MIME content is held as base64 text and is decoded into raw bytes
                    // before it becomes the body; invalid base64 throws FormatException here.
                    ms = new MemoryStream(Convert.FromBase64String(item.MimeContent.Value));
                }
                else
                {
                    // An item without MIME content still gets an empty stream, so SetContent
                    // always receives a non-null stream.
                    ms = new MemoryStream();
                }
                if (item is EmbeddedMessage)
                {
                    // An embedded message replaces any content type read from the stored
                    // attachment.
                    contentType = new ContentType("message/rfc822");
                    if (item.MimeContent != null)
                    {
                        if (!string.IsNullOrEmpty(item.MimeContent.CharacterSet))
                        {
                            contentType.CharSet = item.MimeContent.CharacterSet;
                        }
                    }
                    if (!string.IsNullOrEmpty(item.Subject))
                    {
                        // Spaces are trimmed from the subject, so a subject of " Report " gives
                        // the name "Report.eml".
                        contentType.Name = string.Format("{0}.eml", item.Subject.Trim(' '));
                    }
                }
            }
            else
            {
                ms = new MemoryStream();
            }
        if (contentType != null)
        {
            writer.Load(ms, contentType);
        }
        else
        {
            writer.Load(ms, (string)null, (string)null);
            // Without a content type the name must be set right after Load, because the name
            // is stored on a content type header that SetNameValue creates.
            Name = attachment.Name;
        }
        // Covers the case where a content type existed but carried no name: the stored
        // attachment's name is used instead.
        if (string.IsNullOrEmpty(Name))
        {
            Name = attachment.Name;
        }
        if (!string.IsNullOrEmpty(attachment.ContentId))
        {
            SetContentId(attachment.ContentId);
        }
        if (!string.IsNullOrEmpty(attachment.Description))
        {
            Writer.SetContentDescription(attachment.Description);
        }
        Writer.IsAttachment = true;
    }

    /// <summary>
    /// Creates an attachment from a parsed part.
    /// </summary>
    /// <param name="part">The part.</param>
    internal AttachmentPart(BasePart part)
        : base(part)
    {
        Writer.IsAttachment = true;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets or sets the file name of this attachment.
    /// </summary>
    /// <value>The name of the attachment.</value>
    public string Name
    {
        get
        {
            // The name is read from the disposition filename first and from the content type name
            // second; it is empty when neither is set.
            string name = GetNameValue();
            // Only ASCII text can hold an encoded-word, so a non-ASCII value is returned unchanged
            // and only ASCII values go through header decoding.
            if (!AsciiValidator.IsAscii(name))
            {
                return name;
            }
            return AsciiValidator.DecodeHeader(name);
        }
        set { SetNameValue(value); }
    }
    /// <summary>
    /// Gets or sets the character set used for the file name.
    /// </summary>
    /// <value>The character set.</value>
    public Encoding CharacterEncoding
    {
        get
        {
            // This uses the raw parameter value, so the charset can be read from an encoded name
            // such as one that starts with "=?utf-8?".
            string name = GetEncodedNameValue();
            if (AsciiValidator.IsAscii(name))
            {
                encoding = AsciiValidator.DetectEncoding(name);
            }
            return encoding;
        }
        set
        {
            // The name is written again so that it is re-encoded with the new charset.
            encoding = value;
            SetNameValue(Name);
        }
    }
    /// <summary>
    /// Gets the content disposition of this attachment.
    /// </summary>
    /// <value>The content disposition.</value>
    public ContentDisposition Disposition
    {
        get
        {
            ContentDisposition disposition = Writer.GetContentDisposition();
            // A missing disposition is created and stored on the part, so changes made through the
            // returned object take effect.
            if (disposition == null)
            {
                disposition = new ContentDisposition();
                Writer.SetContentDisposition(disposition);
            }
            return disposition;
        }
    }
    /// <summary>
    /// Gets or sets the MIME content encoding character set.
    /// </summary>
    /// <value>The character set.</value>
    public Encoding ContentEncoding
    {
        // The header encoding takes priority; when it is null the file-name encoding is used.
        get { return headerEncoding ?? encoding; }
        set { headerEncoding = value; }
    }

    // The header encoding the part's header set falls back on (IMailMessage): its content encoding.
    Encoding IMailMessage.GetEncoding()
    {
        return ContentEncoding;
    }

    /// <summary>
    /// Creates a text attachment.
    /// </summary>
    public static AttachmentPart CreateFromText(string text, string name)
    {
        AttachmentPart attachment = new AttachmentPart();
        // A null encoding and an empty subtype leave both choices to SetText.
        attachment.SetText(text, null, string.Empty);
        attachment.Name = name;
        attachment.Writer.IsAttachment = true;
        return attachment;
    }

    /// <summary>
    /// Creates a text attachment with the given encoding and media subtype.
    /// </summary>
    public static AttachmentPart CreateWithEncoding(string text, string name, Encoding textEncoding, string mediaSubtype)
    {
        AttachmentPart attachment = new AttachmentPart();
        attachment.SetText(text, textEncoding, mediaSubtype);
        attachment.Name = name;
        attachment.Writer.IsAttachment = true;
        return attachment;
    }

    /// <summary>
    /// Creates a text attachment with the given content type.
    /// </summary>
    public static AttachmentPart CreateFromContentType(string text, ContentType contentType)
    {
        AttachmentPart attachment = new AttachmentPart();
        attachment.SetContent(text, contentType);
        // contentType must not be null, because its Name is read after SetText.
        attachment.Name = contentType.Name;
        attachment.Writer.IsAttachment = true;
        return attachment;
    }

    /// <summary>
    /// Creates a copy of this attachment.
    /// </summary>
    internal AttachmentPart Clone()
    {
        AttachmentPart copy = new AttachmentPart();
        copy.encoding = encoding;
        // The writer is cloned and not shared, so later edits to the copy do not change this
        // attachment; headerEncoding is not copied.
        copy.yv = writer.fbh();
        copy.writer.IsAttachment = true;
        return copy;
    }

    /// <summary>
    /// Reports which header holds the name so that a rename updates the same header.
    /// </summary>
    private string GetNameValue(out bool fromDisposition)
    {
        ContentDisposition disposition = Writer.GetContentDisposition();
        if (disposition != null && !string.IsNullOrEmpty(disposition.FileName))
        {
            fromDisposition = true;
            return disposition.FileName;
        }
        fromDisposition = false;
        ContentType contentType = Writer.GetContentType();
        if (contentType == null || string.IsNullOrEmpty(contentType.Name))
        {
            return string.Empty;
        }
        return contentType.Name;
    }

    private string GetEncodedNameValue()
    {
        ContentDisposition disposition = Writer.GetContentDisposition();
        if (disposition != null && !string.IsNullOrEmpty(disposition.FileName))
        {
            // This returns the raw parameter text, unlike FileName, so an encoded-word comes back
            // still encoded.
            return disposition.Parameters["filename"];
        }
        ContentType contentType = Writer.GetContentType();
        if (contentType == null || string.IsNullOrEmpty(contentType.Name))
        {
            return string.Empty;
        }
        return contentType.Parameters["name"];
    }

    private string GetNameValue()
    {
        bool fromDisposition;
        return GetNameValue(out fromDisposition);
    }

    private void SetNameValue(string value)
    {
        bool fromDisposition;
        // Only the source flag is needed here; it is read before anything is changed.
        GetNameValue(out fromDisposition);
        // Non-ASCII names are stored as encoded-words; UTF-8 is used when no encoding has been
        // chosen.
        if (!string.IsNullOrEmpty(value) && !AsciiValidator.IsAscii(value, true))
        {
            Encoding nameEncoding = encoding ?? Encoding.GetEncoding("utf-8");
            value = AsciiValidator.EncodeHeader(value, nameEncoding, AsciiValidator.SelectTransferEncoding(nameEncoding));
        }
        ContentType contentType = Writer.GetContentType();
        if (fromDisposition)
        {
            // When the name came from the disposition, the content type name is updated only if it
            // already exists, so no new header is added.
            Writer.GetContentDisposition().SetFileName(value);
            if (contentType != null && !string.IsNullOrEmpty(contentType.Name))
            {
                contentType.Name = value;
            }
            return;
        }
        if (contentType == null)
        {
            // A part without a content type gets application/octet-stream so the name has a header
            // to live on.
            contentType = new ContentType("application/octet-stream");
            Writer.SetContentType(contentType);
        }
        contentType.Name = value;
    }

    /// <summary>
    /// Converts this part to a public attachment.
    /// </summary>
    public RenvoNex.Attachment ToAttachment()
    {
        return new RenvoNex.Attachment(this);
    }
    #endregion
}

/// <summary>
/// A piece of text with its position in the source.
/// </summary>
internal class TextSegment
{
    #region Fields
    /// <summary>
    /// Start and end are offsets into the source text, so the Text property can later differ from
    /// that span.
    /// </summary>
    private int _OriginalPosition;
    private int _OriginalEndPosition;
    private string _Content;
    private FieldFlags _FoldedLines;
    #endregion

    public TextSegment(FieldFlags foldedLines, string content, int originalPosition, int originalEndPosition)
    {
        _FoldedLines = foldedLines;
        _OriginalPosition = originalPosition;
        _OriginalEndPosition = originalEndPosition;
        _Content = content;
    }

    public int StartIndex { get { return _OriginalPosition; } }

    public int EndIndex { get { return _OriginalEndPosition; } }

    public string Text
    {
        get { return _Content; }
        set { _Content = value; }
    }

    public FieldFlags Owner
    {
        get { return _FoldedLines; }
        set { _FoldedLines = value; }
    }
}
