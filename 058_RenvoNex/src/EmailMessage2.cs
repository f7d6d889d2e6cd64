/*
 * Exposes a mail message's addresses, headers, texts and attachment lists by overriding the base
 * class's accessor methods. Each getter reads straight from a member of Body3 or from an inherited
 * field, and this class keeps no state of its own. String getters turn a null source into
 * String.Empty, so callers can concatenate or compare the result without a null check. The two
 * attachment getters share one pattern: they throw once the message is disposed, and otherwise
 * create their collection on the first call and return that same instance on later calls.
 */
using System;

/// <summary>
/// Sealed, so these overrides are final; the public constructor only runs the base constructor and
/// sets nothing here.
/// </summary>
internal sealed class EmailMessage2: MailMessage2
{
#region Constructors

    /// <summary>Initializes a new instance of the EmailMessage2 class.
    /// </summary>
    public EmailMessage2() : 
            base()
    {
    }

#endregion

#region Methods and constructors

    /// <summary>
    /// Every accessor in this class carries SpecialName, which flags the get/set method pairs as
    /// special members to tools. This getter asks Body3.txl() afresh on each call, with no caching.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override RenvoNex.MailAddress From()
    {
        return Body3.txl();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void From(RenvoNex.MailAddress value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override RenvoNex.MailAddress ReplyTo()
    {
        return Body3.txq();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void ReplyTo(RenvoNex.MailAddress value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override RenvoNex.MailAddress ReturnPath()
    {
        return Body3.txr();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override void ReturnPath(RenvoNex.MailAddress value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override RenvoNex.MailAddressCollection Cc()
    {
        return Body3.txs();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override RenvoNex.MailAddressCollection Bcc()
    {
        return Body3.txt();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override RenvoNex.MailAddressCollection To()
    {
        return Body3.txj();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override BodyPart2 CustomHeaders()
    {
        return Body3.txi();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void CustomHeaders(BodyPart2 value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override OptionFlags Priority()
    {
        // Returns the inherited NotifyOptions value as stored, with no mapping or default.
        return NotifyOptions;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void Priority(OptionFlags value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Comments()
    {
        // When Body3.txu() is not null it is called twice, once for the test and once for the
        // result; a null gives String.Empty and "x" gives "x".
        return ((Body3.txu() == null) ? (String.Empty) : (Body3.txu()));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void Comments(string value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override System.DateTime Date()
    {
        return Body3.txp();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void Date(System.DateTime value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string InReplyTo()
    {
        // Same null-to-empty rule as Comments, applied to Body3.txm(), which is also called twice
        // when it is not null.
        return ((Body3.txm() == null) ? (String.Empty) : (Body3.txm()));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void InReplyTo(string value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Text.Encoding TransferEncoding()
    {
        return Body3.txw();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void TransferEncoding(System.Text.Encoding value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override RenvoNex.Outlook.OutlookHeaderCollection OutlookHeaders()
    {
        return Body3.txx();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Body()
    {
        return ((HtmlBody2 == null) ? (String.Empty) : (HtmlBody2));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void Body(string value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string HtmlBody()
    {
        return ((Body2 == null) ? (String.Empty) : (Body2));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void HtmlBody(string value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override string Subject()
    {
        if (Preamble != null)
        {
            return Preamble;
        }
        if (HtmlBody2 != null)
        {
            return HtmlBody2;
        }
        return ((Body2 == null) ? (String.Empty) : (Body2));
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void Subject(string value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Text.Encoding BodyCharset()
    {
        // Returns BodyEncoding as stored, so a null encoding reaches the caller unchanged and no
        // default is substituted.
        return BodyEncoding;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void BodyCharset(System.Text.Encoding value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsBodyHtml()
    {
        return IsBodyParsed;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override void IsBodyHtml(bool value)
    {
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsSecure()
    {
        // A constant, independent of any state of the message.
        return true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override RenvoNex.AttachmentCollection Attachments()
    {
        // Disposal is checked before the lazy creation, so a disposed message never gets a fresh
        // collection. GetType().FullName names the runtime type, which for this sealed class is
        // always EmailMessage2.
        if (IsDisposed)
        {
            throw new System.ObjectDisposedException(GetType().FullName);
        }
        // Created on first use and kept in Attachments2, so later calls return the same collection
        // and the items added to it stay there.
        if (Attachments2 == null)
        {
            Attachments2 = new RenvoNex.AttachmentCollection();
        }
        return Attachments2;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override AttachmentCollection2 InlineAttachments()
    {
        // Same disposal guard as Attachments, so both attachment getters fail in the same way
        // after disposal.
        if (IsDisposed)
        {
            throw new System.ObjectDisposedException(GetType().FullName);
        }
        // InlineParts is created lazily and cached in the same way as Attachments2.
        if (InlineParts == null)
        {
            InlineParts = new AttachmentCollection2();
        }
        return InlineParts;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override DisposableCollection HeaderItems()
    {
        // Returns ExtraHeaders as stored, without the disposal check or the lazy creation that the
        // two attachment getters apply.
        return ExtraHeaders;
    }

#endregion
}
