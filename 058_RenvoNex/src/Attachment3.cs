using System;
using System.IO;
using System.Text;
using RenvoNex;

internal class Attachment3 : MimeEntity2
{
    internal object Tag;

    private DisposableItemList parts;

    public Attachment3(string content) : base(content)
    {
        // Each constructor and loader clears fag on the header object returned by zf() once base
        // setup is done.
        this.zf().fag = false;
    }

    public Attachment3(string content, string contentType) : base(content, contentType)
    {
        this.zf().fag = false;
    }

    public Attachment3(string content, ContentType contentType) : base(content, contentType)
    {
        this.zf().fag = false;
    }

    public Attachment3(Stream stream) : base(stream)
    {
        this.zf().fag = false;
    }

    public Attachment3(Stream stream, string contentType) : base(stream, contentType)
    {
        this.zf().fag = false;
    }

    public Attachment3(Stream stream, ContentType contentType) : base(stream, contentType)
    {
        this.zf().fag = false;
    }

    internal Attachment3()
    {
        this.zf().fag = false;
    }

    internal Attachment3(BasePart part) : base(part)
    {
        this.zf().fag = false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DisposableItemList GetParts()
    {
        // Throws once disposed, even when the part list was never created.
        if (this.yu)
        {
            throw new ObjectDisposedException(this.GetType().FullName);
        }
        // The list is created lazily, so an attachment that never asks for parts holds none; Clone
        // and Dispose check the field directly for that reason.
        if (this.parts == null)
        {
            this.parts = new DisposableItemList();
        }
        return this.parts;
    }

    /// <summary>
    /// Gets a Uri corresponding to the Content-Location header.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public System.Uri GetContentLocation()
    {
        return this.zd();
    }

    /// <summary>
    /// Sets a Uri corresponding to the Content-Location header.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetContentLocation(System.Uri value)
    {
        this.ze(value);
    }

    internal Attachment3 Clone()
    {
        Attachment3 copy = new Attachment3();
        if (this.parts != null)
        {
            // Each child part is copied through yt() into a new list, so the copy holds its own
            // part objects, not shared ones.
            copy.parts = new DisposableItemList();
            for (int i = 0; i < this.parts.Count; i++)
            {
                copy.parts.Add(this.parts[i].CreateCopy());
            }
        }
        // The header object is duplicated through fbh() before fag is cleared, so the change does
        // not reach the source attachment.
        copy.yv = this.yv.fbh();
        copy.yv.fag = false;
        return copy;
    }

    /// <summary>
    /// Creates a new instance of the Attachment3 class from the specified
    /// MIME encoded content.</summary>
    /// <param name="content">The MIME encoded content</param>
    /// <returns>An initialized attachment.</returns>
    public static Attachment3 LoadText(string content)
    {
        Attachment3 attachment = new Attachment3();
        // Loads with a null encoding and an empty name; LoadEncoded is the overload that passes
        // both.
        attachment.zb(content, null, "", default(SyncState3));
        // Cleared after zb() runs, since the header object it applies to is set during loading.
        attachment.zf().fag = false;
        return attachment;
    }

    /// <summary>
    /// Creates a new instance of the Attachment3 class from the specified
    /// MIME encoded content.</summary>
    /// <param name="content">The MIME encoded content</param>
    /// <returns>An initialized attachment.</returns>
    public static Attachment3 LoadEncoded(string content, Encoding encoding, string name)
    {
        Attachment3 attachment = new Attachment3();
        attachment.zb(content, encoding, name, default(SyncState3));
        attachment.zf().fag = false;
        return attachment;
    }

    /// <summary>
    /// Creates a new instance of the Attachment3 class from the specified
    /// MIME encoded content.</summary>
    /// <param name="content">The MIME encoded content</param>
    /// <returns>An initialized attachment.</returns>
    public static Attachment3 LoadTyped(string content, ContentType contentType)
    {
        Attachment3 attachment = new Attachment3();
        attachment.ze(content, contentType, default(SyncState3));
        attachment.zf().fag = false;
        return attachment;
    }

    /// <summary>
    /// Creates a new instance of the Attachment3 class from the specified
    /// MIME encoded content.</summary>
    /// <param name="content">The MIME encoded content</param>
    /// <returns>An initialized attachment.</returns>
    public static Attachment3 LoadTypedEncoded(string content, ContentType contentType, SyncState3 state)
    {
        Attachment3 attachment = new Attachment3();
        attachment.ze(content, contentType, state);
        attachment.zf().fag = false;
        return attachment;
    }

    protected override void Dispose(bool disposing)
    {
        // A second Dispose call returns early, so child parts are disposed at most once from here.
        if (this.yu)
        {
            return;
        }
        // Child parts are disposed only on an explicit Dispose, not when called from a finalizer.
        if (disposing && this.parts != null)
        {
            this.parts.Dispose();
        }
        // The base class still runs after the child parts are released.
        base.Dispose(disposing);
    }
}
