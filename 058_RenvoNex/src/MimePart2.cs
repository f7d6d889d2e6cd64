/// <summary>
/// Wraps a MIME part with a lazily created collection of child parts, a Tag slot and static Load
/// helpers that parse text into a part. Each constructor and Load clears the part's IsModified
/// flag, so a newly built or parsed part starts unmodified. Clone copies each child and the
/// underlying part. Disposal releases the children before the base part.
/// </summary>
internal class MimePart2 : Attachment6 {
    internal object Tag;
    /// <summary>
    /// Stays null until Children() or Clone() creates it.
    /// </summary>
    private AttachmentCollection2 parts;

    
    public MimePart2(string mediaType)
        : base(mediaType) {
        this.Part().IsModified = false;
    }

    
    public MimePart2(string mediaType, string mediaSubtype)
        : base(mediaType, mediaSubtype) {
        this.Part().IsModified = false;
    }

    
    public MimePart2(string mediaType, RenvoNex.ContentType contentType)
        : base(mediaType, contentType) {
        this.Part().IsModified = false;
    }

    
    public MimePart2(System.IO.Stream stream)
        : base(stream) {
        this.Part().IsModified = false;
    }

    
    public MimePart2(System.IO.Stream stream, string mediaType)
        : base(stream, mediaType) {
        this.Part().IsModified = false;
    }

    
    public MimePart2(System.IO.Stream stream, RenvoNex.ContentType contentType)
        : base(stream, contentType) {
        this.Part().IsModified = false;
    }

    internal MimePart2()
        : base() {
        this.Part().IsModified = false;
    }

    internal MimePart2(MimePart Encoding) : base(Encoding)
    {
        this.Part().IsModified = false;
    }

    
    /// <summary>
    /// Throws once disposed; otherwise creates an empty collection on first call and returns that
    /// same instance afterwards.
    /// </summary>
    public AttachmentCollection2 Children() {
        if (this.isDisposed) {
            throw new System.ObjectDisposedException(this.GetType().FullName);
        }
        if (this.parts == null) {
            this.parts = new AttachmentCollection2();
        }
        return this.parts;
    }

    
    public System.Uri GetContentLocation() {
        return this.ContentLocation();
    }

    public void SetContentLocation2(System.Uri value) {
        this.SetContentLocation(value);
    }

    /// <summary>
    /// Copies each child through CopyTo() and clones the underlying part, marking the clone
    /// unmodified. Tag is not copied, so it is null on the clone.
    /// </summary>
    internal MimePart2 Clone() {
        MimePart2 clone = new MimePart2();
        if ((null != this.parts)) {
            clone.parts = new AttachmentCollection2();
            for (int i = 0; (i < this.parts.Count); i = (i + 1)) {
                clone.parts.Add(this.parts[i].CopyTo());
            }
        }
        clone.mimePart = this.mimePart.Clone();
        clone.mimePart.IsModified = false;
        return clone;
    }

    
    /// <summary>
    /// Parses with the default encoding, an empty charset and TransferEncoding.Off.
    /// </summary>
    public static MimePart2 Load(string toParse) {
        MimePart2 entity = new MimePart2();
        entity.SetContent(toParse, default(System.Text.Encoding), "", TransferEncoding.Off);
        entity.Part().IsModified = false;
        return entity;
    }

    
    public static MimePart2 Load(string toParse, System.Text.Encoding defEncoding, string defCharset) {
        MimePart2 entity = new MimePart2();
        entity.SetContent(toParse, defEncoding, defCharset, TransferEncoding.Off);
        entity.Part().IsModified = false;
        return entity;
    }

    
    public static MimePart2 Load(string toParse, RenvoNex.ContentType contentTypeIn) {
        MimePart2 entity = new MimePart2();
        entity.SetContent(toParse, contentTypeIn, TransferEncoding.Off);
        entity.Part().IsModified = false;
        return entity;
    }

    
    /// <summary>
    /// Unlike the other overloads, this one passes the caller's TransferEncoding through to
    /// SetContent.
    /// </summary>
    public static MimePart2 Load(string toParse, RenvoNex.ContentType contentTypeIn, TransferEncoding options) {
        MimePart2 entity = new MimePart2();
        entity.SetContent(toParse, contentTypeIn, options);
        entity.Part().IsModified = false;
        return entity;
    }

    
    /// <summary>
    /// Does nothing if already disposed. Children are disposed only when disposing is true, and the
    /// base Dispose4 runs in both cases.
    /// </summary>
    protected override void Dispose10(bool disposing) {
        if (this.isDisposed) {
            return;
        }
        if (((null != this.parts)
                    && disposing)) {
            this.parts.Dispose();
        }
        base.Dispose4(disposing);
    }
}
