/*
 * Represents a mail message whose headers live in a MailMessageHeaders envelope and whose bodies,
 * attachments, embedded resources and alternate views live in fields of this partial class. Every
 * constructor first runs InitializeLicense, which asks LicenseManager for a license through the
 * class's LicenseProvider attribute and sets the static initialized flag, shared by all instances.
 * Each constructor then builds the envelope, either from addresses or from parsed MIME content.
 * Header accessors forward to envelope members, often ones with a different name, and address
 * setters first hand the message encoding to the address or collection. Body setters store the
 * text, remove RTF bodies and choose a body encoding only while none is set; the plain and HTML
 * setters also add a MIME part of their type.
 */
using RenvoNex;
using Spire.License;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Text;

[Serializable, LicenseProviderAttribute(typeof(Spire.License.LicenseProvider))]
internal partial class EmailMessage : IDisposable, IMailItem, IAttachable, ISerializable, IEnumerable<EmailMessage>
{
	/// <summary>
	/// True only while the static initialized flag is set, so the answer reflects the most recent
	/// InitializeLicense call made by any instance.
	/// </summary>
	[SpecialName]
	internal bool IsLicenseValid()
	{
		if (!EmailMessage.initialized)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Sets the static licenseNotified flag, shared by all instances, but only while IsLicenseValid
	/// reports true; otherwise it does nothing.
	/// </summary>
	internal void MarkLicenseVerified()
	{
		if (this.IsLicenseValid())
		{
			try
			{
				EmailMessage.licenseNotified = true;
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Maps a license to a LicenseType. Null, or any object whose exact runtime type is not
	/// LicenseInfo (subclasses fail the GetType comparison), gives None. A LicenseInfo with
	/// IsUpdateRightExpired gives None, one of type Expirable gives Expirable, and any other gives
	/// Valid.
	/// </summary>
	internal static LicenseType GetLicenseType(System.ComponentModel.License A_0)
	{
		if (A_0 == null)
		{
			return LicenseType.None;
		}
		if (A_0.GetType() == typeof(LicenseInfo))
		{
			if (((LicenseInfo)A_0).IsUpdateRightExpired)
			{
				return LicenseType.None;
			}
			if (((LicenseInfo)A_0).Type == LicenseType.Expirable)
			{
				return LicenseType.Expirable;
			}
			return LicenseType.Valid;
		}
		return LicenseType.None;
	}

	/// <summary>
	/// The flag is set to true before the lookup, so an unrecognised LicenseType leaves it true.
	/// Only an Expirable result clears it. Because the flag is static, constructing one message
	/// with an expirable license makes IsLicenseValid false for every instance until another
	/// construction sets it back.
	/// </summary>
	private void InitializeLicense()
	{
		EmailMessage.initialized = true;
		this.license = null;
		System.ComponentModel.License license;
		// LicenseManager finds the provider through the LicenseProviderAttribute on the class;
		// only the out license is used here, and the boolean result is not read.
		LicenseManager.IsValid(typeof(EmailMessage), this, out license);
		LicenseType licenseType = EmailMessage.GetLicenseType(license);
		this.license = license;
		switch (licenseType)
		{
		case LicenseType.Valid:
			EmailMessage.initialized = true;
			return;
		case LicenseType.None:
			EmailMessage.initialized = true;
			return;
		case LicenseType.Expirable:
			EmailMessage.initialized = false;
			return;
		}
	}

	/// <summary>
	/// Static, so one value is shared by every EmailMessage instance.
	/// </summary>
	private static bool initialized;

	private static bool licenseNotified;

	private System.ComponentModel.License license;

	private int partIndex;

	internal int partCount = 3;

	internal string BodyHtml;

	internal string Body;

	internal string Preamble;

	internal Encoding bodyEncoding;

	internal bool IsHtml;

	internal bool isRead;

	internal bool IsClosed;

	internal MailMessageHeaders Envelope;

	internal RenvoNex.Implementation.Messages.DeliveryNotificationOptions deliveryNotification;

	/// <summary>
	/// Despite its name, this field backs GetAlternateViews.
	/// </summary>
	internal AlternateViewCollection Recipients = new AlternateViewCollection();

	internal AttachmentCollection Attachments = new AttachmentCollection();

	/// <summary>
	/// Backs GetEmbeddedResources.
	/// </summary>
	internal DisposableItemCollection Attachments2 = new DisposableItemCollection();

	private bool isEnabled = true;

	private bool isTracked = true;

	private Encoding encoding;

	private MimePart3 alternateView;

	private bool isSubmitted;

	private bool isDisposed;

	private TnefMessage mapiProvider;

	private MailAddress sender;

	/// <summary>
	/// Checks arguments in a fixed order: a null from, then a null to (both ArgumentNullException),
	/// then an empty from, then an empty to (both ArgumentException). License setup and the
	/// envelope are built only when all four checks pass.
	/// </summary>
	public EmailMessage(string A_0, string A_1)
	{
		if (A_0 != null)
		{
			if (A_1 != null)
			{
				if (A_0.Length == 0)
				{
					throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "from"), "from");
				}
				if (A_1.Length == 0)
				{
					throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "to"), "to");
				}
				this.InitializeLicense();
				this.Envelope = new MailMessageHeaders(A_0, A_1);
				return;
			}
			throw new ArgumentNullException("to");
		}
		throw new ArgumentNullException("from");
	}

	public EmailMessage()
	{
		this.InitializeLicense();
		this.Envelope = new MailMessageHeaders(this);
	}

	/// <summary>
	/// After the two-address constructor, A_2 goes through SetMessageId, which writes
	/// Envelope.Subject, and A_3 goes through SetBodyText, which stores BodyHtml without adding a
	/// MIME part.
	/// </summary>
	public EmailMessage(string A_0, string A_1, string A_2, string A_3) : this(A_0, A_1)
	{
		this.SetMessageId(A_2);
		this.SetBodyText(A_3);
	}

	public EmailMessage(MailAddress A_0, MailAddress A_1)
	{
		if (A_0 != null)
		{
			if (A_1 != null)
			{
				this.InitializeLicense();
				this.Envelope = new MailMessageHeaders(A_0, A_1);
				return;
			}
			throw new ArgumentNullException("to");
		}
		throw new ArgumentNullException("from");
	}

	private EmailMessage(TaldarenContent A_0, bool A_1)
	{
		this.InitializeLicense();
		this.Envelope = new MailMessageHeaders();
		this.ReadHeaders(A_0);
	}

	/// <summary>
	/// A_1 is stored in isDisposed before the headers are read from the parsed content.
	/// </summary>
	private EmailMessage(TaldarenContent A_0, bool A_1, bool A_2)
	{
		this.InitializeLicense();
		this.Envelope = new MailMessageHeaders();
		this.isDisposed = A_1;
		this.ReadHeaders(A_0);
	}

	/// <summary>
	/// Restores a message from the "data" byte array in the SerializationInfo. The bytes are parsed
	/// as a MIME entity, and the headers are read from it into a fresh envelope.
	/// </summary>
	[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
	private EmailMessage(SerializationInfo A_0, StreamingContext A_1)
	{
		this.InitializeLicense();
		byte[] array = (byte[])A_0.GetValue("data", typeof(byte[]));
		this.Envelope = new MailMessageHeaders();
		using (MemoryStream memoryStream = new MemoryStream(array))
		{
			TaldarenContent value = new MimeReader(memoryStream).ParseEntity();
			this.ReadHeaders(value);
		}
	}

	/// <summary>
	/// Falls back to UTF-8 while no encoding has been set; the field itself stays null.
	/// </summary>
	[SpecialName]
	public Encoding GetEncoding()
	{
		if (this.encoding == null)
		{
			return Encoding.UTF8;
		}
		return this.encoding;
	}

	/// <summary>
	/// Also pushes the new encoding into the envelope's To, Cc and Bcc collections, so those
	/// collections follow later changes of the message encoding.
	/// </summary>
	[SpecialName]
	public void SetEncoding(Encoding A_0)
	{
		this.encoding = A_0;
		this.Envelope.To().wsz(A_0);
		this.Envelope.Cc().wsz(A_0);
		this.Envelope.Bcc().wsz(A_0);
	}

	[SpecialName]
	public virtual MailAddress GetSender()
	{
		return this.Envelope.From();
	}

	/// <summary>
	/// Passes the raw encoding field, which may be null, not the UTF-8 fallback from GetEncoding. A
	/// null address throws, unlike the other address setters, which accept null.
	/// </summary>
	[SpecialName]
	public virtual void SetSender(MailAddress A_0)
	{
		if (A_0 != null)
		{
			A_0.wto(this.encoding);
			this.Envelope.From(A_0);
			return;
		}
		throw new ArgumentNullException("value");
	}

	[SpecialName]
	public virtual MailAddress GetReplyTo()
	{
		return this.Envelope.Sender();
	}

	[SpecialName]
	public virtual void SetReplyTo(MailAddress A_0)
	{
		if (A_0 != null)
		{
			A_0.wto(this.encoding);
		}
		this.Envelope.Sender(A_0);
	}

	[SpecialName]
	public virtual MailAddress GetSenderAddress()
	{
		return this.sender;
	}

	[SpecialName]
	public virtual void SetSenderAddress(MailAddress A_0)
	{
		if (A_0 != null)
		{
			A_0.wto(this.encoding);
		}
		this.sender = A_0;
	}

	/// <summary>
	/// Reads Envelope.ReplyTo and casts it to MailAddress; SetTo casts the address the other way
	/// before storing it.
	/// </summary>
	[SpecialName]
	internal virtual MailAddress GetTo()
	{
		return (MailAddress)this.Envelope.ReplyTo();
	}

	[SpecialName]
	internal virtual void SetTo(MailAddress A_0)
	{
		if (A_0 != null)
		{
			A_0.wto(this.encoding);
		}
		this.Envelope.ReplyTo((MailAddressCollection)A_0);
	}

	[SpecialName]
	public virtual MailAddressCollection GetToCollection()
	{
		return this.Envelope.ReplyTo();
	}

	[SpecialName]
	public virtual void SetToCollection(MailAddressCollection A_0)
	{
		if (A_0 != null)
		{
			A_0.wsz(this.encoding);
		}
		this.Envelope.ReplyTo(A_0);
	}

	/// <summary>
	/// The Cc accessors read and write Envelope.To, and the reply-to collection accessors use
	/// Envelope.Cc.
	/// </summary>
	[SpecialName]
	public virtual MailAddressCollection GetCc()
	{
		return this.Envelope.To();
	}

	[SpecialName]
	public virtual void SetCc(MailAddressCollection A_0)
	{
		if (A_0 != null)
		{
			A_0.wsz(this.encoding);
		}
		this.Envelope.To(A_0);
	}

	[SpecialName]
	public virtual MailAddressCollection GetBcc()
	{
		return this.Envelope.Bcc();
	}

	[SpecialName]
	public virtual void SetBcc(MailAddressCollection A_0)
	{
		if (A_0 != null)
		{
			A_0.wsz(this.encoding);
		}
		this.Envelope.Bcc(A_0);
	}

	[SpecialName]
	public virtual MailAddressCollection GetReplyToCollection()
	{
		return this.Envelope.Cc();
	}

	[SpecialName]
	public virtual void SetReplyToCollection(MailAddressCollection A_0)
	{
		if (A_0 != null)
		{
			A_0.wsz(this.encoding);
		}
		this.Envelope.Cc(A_0);
	}

	[SpecialName]
	public virtual RenvoNex.Implementation.Messages.MailPriority GetPriority()
	{
		return this.Envelope.Priority();
	}

	[SpecialName]
	public virtual void SetPriority(RenvoNex.Implementation.Messages.MailPriority A_0)
	{
		this.Envelope.Priority(A_0);
	}

	[SpecialName]
	public virtual RenvoNex.Implementation.Messages.MailSensitivity GetSensitivity()
	{
		return this.Envelope.Sensitivity();
	}

	[SpecialName]
	public virtual void SetSensitivity(RenvoNex.Implementation.Messages.MailSensitivity A_0)
	{
		this.Envelope.Sensitivity(A_0);
	}

	[SpecialName]
	public virtual RenvoNex.Implementation.Messages.DeliveryNotificationOptions GetDeliveryNotification()
	{
		return this.deliveryNotification;
	}

	/// <summary>
	/// Never is accepted first, whatever its number. Any other value is stored only if, read as
	/// unsigned, it is at most 7: 5 is stored, 8 throws, and a negative value becomes a huge
	/// unsigned number and throws.
	/// </summary>
	[SpecialName]
	public virtual void SetDeliveryNotification(RenvoNex.Implementation.Messages.DeliveryNotificationOptions A_0)
	{
		if (A_0 == RenvoNex.Implementation.Messages.DeliveryNotificationOptions.Never)
		{
			this.deliveryNotification = A_0;
			return;
		}
		if ((uint)A_0 <= 7u)
		{
			this.deliveryNotification = A_0;
			return;
		}
		throw new ArgumentOutOfRangeException("value");
	}

	/// <summary>
	/// Backed by Envelope.Subject; a missing value comes back as an empty string, never null.
	/// </summary>
	[SpecialName]
	public virtual string GetMessageId()
	{
		return this.Envelope.Subject() ?? string.Empty;
	}

	[SpecialName]
	public virtual void SetMessageId(string A_0)
	{
		this.Envelope.Subject(A_0);
	}

	[SpecialName]
	public virtual DateTime GetDate()
	{
		return this.Envelope.Date();
	}

	[SpecialName]
	public virtual void SetDate(DateTime A_0)
	{
		this.Envelope.Date(A_0);
	}

	[SpecialName]
	public virtual string GetInReplyTo()
	{
		return this.Envelope.MessageId() ?? string.Empty;
	}

	[SpecialName]
	public virtual void SetInReplyTo(string A_0)
	{
		this.Envelope.MessageId(A_0);
	}

	[SpecialName]
	public virtual string GetReferences()
	{
		return this.Envelope.XMailer() ?? string.Empty;
	}

	[SpecialName]
	public virtual void SetReferences(string A_0)
	{
		this.Envelope.XMailer(A_0);
	}

	[SpecialName]
	public virtual Encoding GetHeaderEncoding()
	{
		return this.Envelope.SubjectEncoding();
	}

	[SpecialName]
	public virtual void SetHeaderEncoding(Encoding A_0)
	{
		this.Envelope.SubjectEncoding(A_0);
	}

	[SpecialName]
	public virtual RenvoNex.Outlook.OutlookHeaderCollection GetHeaders()
	{
		return this.Envelope.Headers();
	}

	/// <summary>
	/// Prefers Preamble, which SetTextBody fills. Otherwise it returns Body decoded through
	/// TextCodec.DecodeUnicodeSafe, or an empty string when both are null.
	/// </summary>
	[SpecialName]
	public virtual string GetBody()
	{
		string result;
		if ((result = this.Preamble) == null)
		{
			if (this.Body == null)
			{
				return string.Empty;
			}
			result = TextCodec.DecodeUnicodeSafe(this.Body);
		}
		return result;
	}

	/// <summary>
	/// An encoding is chosen only when none is set yet and the text fails IsValidEncodedWordText.
	/// The text/plain part is then rebuilt from Preamble and added by content type, even when
	/// Preamble is null.
	/// </summary>
	[SpecialName]
	public virtual void SetTextBody(string A_0)
	{
		this.Preamble = A_0;
		this.RemoveRtfBodies();
		if (this.bodyEncoding == null && this.Preamble != null && !MailPart.IsValidEncodedWordText(this.Preamble, true))
		{
			this.bodyEncoding = this.GetEncoding();
		}
		MimePart3 part = MimePart3.CreateFromTextWithEncoding(this.Preamble, this.bodyEncoding, "text/plain");
		this.AddPartByType("text/plain", part);
	}

	[SpecialName]
	public virtual string GetHtmlBody()
	{
		return this.Body ?? string.Empty;
	}

	[SpecialName]
	public virtual void SetHtmlBody(string A_0)
	{
		this.Body = A_0;
		this.RemoveRtfBodies();
		// When the message encoding equals ASCII, it is first replaced through SetEncoding, which
		// also updates the To, Cc and Bcc collections. The resulting encoding then becomes the
		// body encoding.
		if (this.bodyEncoding == null && this.Body != null && !MailPart.IsValidEncodedWordText(this.Body, true))
		{
			if (this.GetEncoding().Equals(Encoding.ASCII))
			{
				this.SetEncoding(EncodingDefaults.gaj.__n5feceb66ffc86f38d952786c());
			}
			this.bodyEncoding = this.GetEncoding();
		}
		MimePart3 part = MimePart3.CreateFromTextWithEncoding(this.Body, this.bodyEncoding, "text/html");
		this.AddPartByType("text/html", part);
	}

	/// <summary>
	/// Checks BodyHtml, then Preamble, then Body, and returns the first that is not null; if all
	/// three are null it returns an empty string.
	/// </summary>
	[SpecialName]
	public virtual string GetBodyText()
	{
		string result;
		if ((result = this.BodyHtml) == null && (result = this.Preamble) == null && (result = this.Body) == null)
		{
			result = string.Empty;
		}
		return result;
	}

	[SpecialName]
	public virtual void SetBodyText(string A_0)
	{
		this.BodyHtml = A_0;
		this.RemoveRtfBodies();
		// Text that passes IsValidEncodedWordText gets ASCII; other text gets the message
		// encoding, which is UTF-8 when none is set. Unlike the text and HTML setters, no MIME
		// part is added here.
		if (this.bodyEncoding == null && this.BodyHtml != null)
		{
			if (MailPart.IsValidEncodedWordText(this.BodyHtml, true))
			{
				this.bodyEncoding = Encoding.ASCII;
			}
			else
			{
				this.bodyEncoding = this.GetEncoding();
			}
		}
	}

	[SpecialName]
	public virtual Encoding GetBodyEncoding()
	{
		return this.bodyEncoding;
	}

	[SpecialName]
	public virtual void SetBodyEncoding(Encoding A_0)
	{
		this.bodyEncoding = A_0;
	}

	[SpecialName]
	public virtual bool GetIsBodyHtml()
	{
		return this.IsHtml;
	}

	[SpecialName]
	public virtual void SetIsBodyHtml(bool A_0)
	{
		this.IsHtml = A_0;
	}

	[SpecialName]
	public virtual bool IsRead()
	{
		return this.isRead;
	}

	[SpecialName]
	public virtual bool IsTemporary()
	{
		return false;
	}

	[SpecialName]
	public virtual bool IsSubmitted()
	{
		return this.isSubmitted;
	}

	[SpecialName]
	public virtual void SetSubmitted(bool A_0)
	{
		this.isSubmitted = A_0;
	}

	/// <summary>
	/// Throws once IsClosed is set. Otherwise, if the field was cleared to null, it creates a new
	/// empty collection and stores it, so callers never get null.
	/// </summary>
	[SpecialName]
	public virtual AttachmentCollection GetAttachments()
	{
		if (this.IsClosed)
		{
			throw new ObjectDisposedException(base.GetType().FullName);
		}
		AttachmentCollection attachmentCollection;
		if ((attachmentCollection = this.Attachments) == null)
		{
			AttachmentCollection created;
			this.Attachments = (created = new AttachmentCollection());
			attachmentCollection = created;
		}
		return attachmentCollection;
	}

	[SpecialName]
	public virtual DisposableItemCollection GetEmbeddedResources()
	{
		if (this.IsClosed)
		{
			throw new ObjectDisposedException(base.GetType().FullName);
		}
		DisposableItemCollection items;
		if ((items = this.Attachments2) == null)
		{
			DisposableItemCollection created;
			this.Attachments2 = (created = new DisposableItemCollection());
			items = created;
		}
		return items;
	}

	[SpecialName]
	public virtual AlternateViewCollection GetAlternateViews()
	{
		if (this.IsClosed)
		{
			throw new ObjectDisposedException(base.GetType().FullName);
		}
		AlternateViewCollection views;
		if ((views = this.Recipients) == null)
		{
			AlternateViewCollection created;
			this.Recipients = (created = new AlternateViewCollection());
			views = created;
		}
		return views;
	}

	/// <summary>
	/// Driven only by the IsHtml flag, not by which body fields hold text.
	/// </summary>
	[SpecialName]
	public RenvoNex.Outlook.OutlookContentType GetContentType()
	{
		if (!this.GetIsBodyHtml())
		{
			return RenvoNex.Outlook.OutlookContentType.PlainText;
		}
		return RenvoNex.Outlook.OutlookContentType.Html;
	}
}
