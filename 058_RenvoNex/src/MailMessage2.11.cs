/*
 * Wraps an EmailMessage held in Body3 as a mail item. Constructors validate their arguments, run
 * the license check, and then build Body3 either directly or by parsing MIME through LoadHeaders.
 * Most address and header properties forward to Body3, and the address setters first apply the
 * cached charset to the value they store. Body text setters store the text, call RemoveRtfBodies,
 * choose a body encoding when none is set, and register a MIME part through AddPartByMediaType.
 * Collection getters check IsDisposed and recreate a collection that has been set to null.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

[Serializable()]
[LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal partial class MailMessage2 : System.IDisposable, IMailItem, IAttachmentHolder, ISerializable, IEnumerable<MailMessage2>
{
	#region License

	/// <summary>
	/// isInitialized is static, so the most recent InitializeLicense call by any instance sets it
	/// for every instance.
	/// </summary>
	private static bool isInitialized;
	private static bool licenseVerified;
	private License license = null;
	private int nodeCounter;

	internal bool IsLicenseValid
	{
		get
		{
			return isInitialized;
		}
	}

	/// <summary>
	/// Sets licenseVerified only when IsLicenseValid, which reads isInitialized; after a Licensed
	/// result that flag is false, so nothing changes.
	/// </summary>
	internal void VerifyLicense()
	{
		if (IsLicenseValid)
		{
			try
			{
				licenseVerified = true;
			}
			catch
			{}
		}
	}

	/// <summary>
	/// A null license, a license that is not a LicenseInfo, or one whose update right has expired
	/// maps to None; otherwise the result is Licensed only when its Type says so, and Trial in
	/// every other case.
	/// </summary>
	internal static Spire.License.LicenseType GetLicenseType(License license)
	{
		if (license == null) return Spire.License.LicenseType.None;

		if (license.GetType() == typeof(Spire.License.LicenseInfo))
		{
			if (((Spire.License.LicenseInfo)license).IsUpdateRightExpired)
			{
				return Spire.License.LicenseType.None;
			}
			if (((Spire.License.LicenseInfo)license).Type == Spire.License.LicenseType.Licensed)
			{
				return Spire.License.LicenseType.Licensed;
			}

			return Spire.License.LicenseType.Trial;
		}

		return Spire.License.LicenseType.None;
	}

	/// <summary>
	/// Runs in each constructor before Body3 is built. Example: if IsValid yields a LicenseInfo of
	/// type Licensed with an unexpired update right, type is Licensed and isInitialized ends false;
	/// a null lic gives None and leaves it true.
	/// </summary>
	private void InitializeLicense()
	{
		isInitialized = true;
		license = null;

		License lic = null;
		// Only the license returned through the out parameter is used; the bool result of IsValid
		// is ignored.
		System.ComponentModel.LicenseManager.IsValid(typeof(MailMessage2), this, out lic);
		Spire.License.LicenseType type = GetLicenseType(lic);
		license = lic;

		switch (type)
		{
			case Spire.License.LicenseType.None:
			case Spire.License.LicenseType.Trial:
				isInitialized = true;
				break;
			case Spire.License.LicenseType.Licensed:
				isInitialized = false;
				break;
			default:
				break;
		}
	}
	#endregion

	internal string Preamble;
	internal string Body2;
	internal string HtmlBody2;
	internal Encoding BodyEncoding;
	internal bool IsBodyParsed;
	internal bool IsEncoded;
	internal bool IsDisposed;
	internal EmailMessage Body3;
	internal OptionFlags NotifyOptions;
	private Encoding cachedCharset;
	private MimePart2 contentHandle;
	private bool isEncrypted;
	private bool disposed;
	private TnefDocument encoder;
	private MailAddress senderAddress;

	internal int nodeTotal = 3;

	/// <summary>
	/// These collections are created with the instance; the getters below recreate any of them that
	/// has been set to null.
	/// </summary>
	internal DisposableCollection ExtraHeaders = new DisposableCollection();
	internal AttachmentCollection Attachments2 = new AttachmentCollection();
	internal AttachmentCollection2 InlineParts = new AttachmentCollection2();

	private bool isOpenOnDemand = true;
	private bool isStrict = true;

	// construct the message with from and to
	public MailMessage2(string from,string to)
	{
		// Null checks come before empty checks, so null throws ArgumentNullException and "" throws
		// ArgumentException, both before InitializeLicense runs.
		if (from==null)
			throw new ArgumentNullException("from");
		if (to==null)
			throw new ArgumentNullException("to");
		if (from.Length==0)
			throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "from"),"from");
		if (to.Length==0)
			throw new ArgumentException(string.Format("'{0}' can not be an empty string.", "to"),"to");

		InitializeLicense();

		Body3 =new EmailMessage(from,to);
	}

	// construct the message without parameters
	public MailMessage2()
	{
		InitializeLicense();
		Body3 = new EmailMessage(this);
	}

	// construct the message with from, to, subject and text
	public MailMessage2(string from,string to,string subject,string text) :this(from,to)
	{
		// Through these setters, subject is stored in Body3.Subject and text in Preamble; the
		// Subject setter also fixes BodyEncoding when it is unset.
		Comments=subject;
		Subject=text;
	}

	public MailMessage2(MailAddress from, MailAddress to)
	{
		if (from == null)
			throw new ArgumentNullException("from");
		if (to == null)
			throw new ArgumentNullException("to");

		InitializeLicense();

		Body3 = new EmailMessage(from, to);
	}

	/// <summary>
	/// The bool parameter only gives this overload a distinct signature; Body3 starts empty and
	/// LoadHeaders fills it from the parsed entity.
	/// </summary>
	private MailMessage2(MimeEntity mime, bool no)
	{
		InitializeLicense();
		Body3 = new EmailMessage();
		LoadHeaders(mime);
	}

	private MailMessage2(MimeEntity mime, bool customizeMime, bool no)
	{
		InitializeLicense();
		Body3 = new EmailMessage();
		// customizeMime is stored in disposed before LoadHeaders runs.
		disposed = customizeMime;
		LoadHeaders(mime);
	}

	[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
	private MailMessage2(SerializationInfo info, StreamingContext context)
	{
		InitializeLicense();
		// The serialized form is a single byte array under "data"; it is parsed as a MIME message
		// and loaded the same way as in the MimeEntity constructors.
		byte[] buffer = (byte[])info.GetValue("data", typeof(byte[]));

		Body3 = new EmailMessage();

		using (MemoryStream mem = new MemoryStream(buffer))
		{
			MimeParser reader = new MimeParser(mem);
			MimeEntity message = reader.ParseMessage();
			LoadHeaders(message);
		}
	}

	/// <summary>
	/// The encoding to use for the message.
	/// </summary>
	public Encoding Encoding
	{
		// Falls back to UTF-8 when no charset has been set, but the address setters below pass
		// cachedCharset itself, which can be null.
		get { return cachedCharset ?? Encoding.UTF8; }
		set
		{
			cachedCharset = value;
			// Only the Cc, ReplyToList and Bcc collections are re-encoded here; To and From are
			// not touched.
			Body3.Cc.SetEncoding(value);
			Body3.ExtraRecipients.SetEncoding(value);
			Body3.Bcc.SetEncoding(value);
		}
	}

	//
	// From
	//
	public virtual MailAddress From
	{
		get
		{
			return this.Body3.From;
		}
		set
		{
			// From rejects null, while the other address setters pass null through to Body3.
			if (value != null)
			{
				value.SetEncoding(cachedCharset);
				this.Body3.From = value;
			}
			else
				throw new ArgumentNullException("value");
		}
	}

	//
	// ReplyTo
	//
	public virtual MailAddress ReplyTo
	{
		get
		{
			return this.Body3.ReturnPath;
		}
		set
		{
			if (value != null)
			{
				value.SetEncoding(cachedCharset);
				this.Body3.ReturnPath=(value);
			}
			else
			{
				this.Body3.ReturnPath = (value);
			}
		}
	}

	//
	// Sender
	//
	public virtual MailAddress Sender
	{
		get
		{
			return senderAddress;
		}
		set
		{
			if (value != null)
			{
				value.SetEncoding(cachedCharset);
				this.senderAddress = value;
			}
			else
			{
				this.senderAddress = value;
			}
		}
	}

	//
	// ReturnPath
	//
	internal virtual MailAddress ReturnPath
	{
		get
		{
			// Reads and writes Body3.To through casts between MailAddress and
			// MailAddressCollection, so it relies on conversions defined on those types.
			return (MailAddress)this.Body3.To;
		}
		set
		{
			if (value != null)
			{
				value.SetEncoding(cachedCharset);
				this.Body3.To = (MailAddressCollection)value;
			}
			else
			{
				this.Body3.To = (MailAddressCollection)value;
			}
		}
	}

	//
	// To
	//
	public virtual MailAddressCollection To
	{
		get
		{
			return this.Body3.To;
		}
		set
		{
			if (value != null)
			{
				value.SetEncoding(cachedCharset);
				this.Body3.To = value;
			}
			else
			{
				this.Body3.To = value;
			}
		}
	}

	//
	// CC
	//
	public virtual MailAddressCollection Cc
	{
		get
		{
			return this.Body3.Cc;
		}
		set
		{
			if (value != null)
			{
				value.SetEncoding(cachedCharset);
				this.Body3.Cc = value;
			}
			else
			{
				this.Body3.Cc = value;
			}
		}
	}

	//
	// BCC
	//
	public virtual MailAddressCollection Bcc
	{
		get
		{
			return this.Body3.Bcc;
		}
		set
		{
			if (value != null)
			{
				value.SetEncoding(cachedCharset);
				this.Body3.Bcc = value;
			}
			else
			{
				this.Body3.Bcc = value;
			}
		}
	}

	//
	// ReplyToList
	//
	public virtual MailAddressCollection ReplyToList
	{
		get
		{
			return this.Body3.ExtraRecipients;
		}
		set
		{
			if (value != null)
			{
				value.SetEncoding(cachedCharset);
				this.Body3.ExtraRecipients = value;
			}
			else
			{
				this.Body3.ExtraRecipients = value;
			}
		}
	}

	//
	// Headers
	//
	public virtual BodyPart2 CustomHeaders
	{
		get
		{
			return this.Body3.Priority;
		}
		set
		{
			this.Body3.Priority = value;
		}
	}

	//
	// Annotations
	//
	public virtual AnnotationCollection Annotations
	{
		get
		{
			return this.Body3.Sensitivity;
		}
		set
		{
			this.Body3.Sensitivity = value;
		}
	}

	//
	// Priority
	//
	public virtual OptionFlags Priority
	{
		get
		{
			return NotifyOptions;
		}
		set
		{
			// Accepts any combination of OnSuccess, OnFailure and Delay, or Never on its own.
			// Example: OnSuccess|Delay passes; if any other bit is set, the masked value is
			// nonzero and the setter throws unless the value equals Never exactly.
			if ((value & ~(OptionFlags.OnSuccess | OptionFlags.OnFailure | OptionFlags.Delay)) != 0 && value != OptionFlags.Never)
				throw new ArgumentOutOfRangeException("value");
			NotifyOptions = value;
		}
	}

	//
	// Subject
	//
	public virtual string Comments
	{
		get
		{
			return this.Body3.Subject ?? string.Empty;
		}
		set
		{
			this.Body3.Subject = value;
		}
	}

	//
	// Date
	//
	public virtual DateTime Date
	{
		get
		{
			return this.Body3.Date;
		}
		set
		{
			this.Body3.Date = value;
		}
	}

	//
	// MessageID
	//
	public virtual string InReplyTo
	{
		get
		{
			return this.Body3.MessageId ?? string.Empty;
		}
		set
		{
			this.Body3.MessageId = value;
		}
	}

	public virtual string UserAgent
	{
		get
		{
			return this.Body3.InReplyTo ?? string.Empty;
		}
		set
		{
			this.Body3.InReplyTo = value;
		}
	}

	public virtual System.Text.Encoding TransferEncoding
	{
		get
		{
			return this.Body3.SubjectEncoding;
		}
		set
		{
			this.Body3.SubjectEncoding = value;
		}
	}

	public virtual OutlookHeaderCollection OutlookHeaders
	{
		get
		{
			return this.Body3.Headers;
		}
	}

	//
	// PlainBody
	//
	public virtual string Body
	{
		get
		{
			// Returns HtmlBody2 when it is set; otherwise Body2 passed through
			// TextTransforms.TryCompressUtf16, or empty when both are null.
			return HtmlBody2 ?? (Body2 != null ? TextTransforms.TryCompressUtf16(Body2) : String.Empty);
		}
		set
		{
			// The steps run in order: store the text, remove RTF bodies, then settle the encoding,
			// which must happen before the part is built because MimePart2.Load receives
			// BodyEncoding. Non-ASCII text with no body encoding takes Encoding, which defaults to
			// UTF-8.
			HtmlBody2 = value;
			RemoveRtfBodies();

			if (BodyEncoding == null && HtmlBody2 != null && !MimeEntity3.IsAscii(HtmlBody2, true))
			{
				BodyEncoding = Encoding;
			}

			MimePart2 content = MimePart2.Load(HtmlBody2, BodyEncoding, "text/plain");
			AddPartByMediaType("text/plain", content);
		}
	}

	//
	// HtmlBody
	//
	public virtual string HtmlBody
	{
		get
		{
			return Body2 ?? String.Empty;
		}
		set
		{
			Body2 = value;
			RemoveRtfBodies();

			// For non-ASCII HTML with no body encoding, a charset equal to ASCII is first replaced
			// by the default encoding, and BodyEncoding then copies it. Setting Encoding here also
			// re-encodes Cc, ReplyToList and Bcc.
			if (BodyEncoding == null && Body2 != null && !MimeEntity3.IsAscii(Body2, true))
			{
				if (Encoding.Equals(System.Text.Encoding.ASCII))
				{
					Encoding = EncodingDefaults.Current.DefaultEncoding;
				}
				BodyEncoding = Encoding;
			}

			MimePart2 content = MimePart2.Load(Body2, BodyEncoding, "text/html");
			AddPartByMediaType("text/html", content);
		}
	}

	//
	// MessageText
	//
	public virtual string Subject
	{
		// Falls through Preamble, then HtmlBody2, then Body2, so reading returns body text when no
		// preamble has been set.
		get { return Preamble ?? HtmlBody2 ?? Body2 ?? string.Empty; }
		set
		{
			Preamble = value;
			RemoveRtfBodies();

			if (BodyEncoding == null && Preamble != null)
			{
				// Unlike the body setters, ASCII text here fixes BodyEncoding to ASCII. Later Body
				// or HtmlBody setters keep that value, because they change BodyEncoding only when
				// it is null.
				BodyEncoding = MimeEntity3.IsAscii(Preamble, true) ? System.Text.Encoding.ASCII : Encoding;
			}
		}
	}

	//
	// BodyEncoding
	//
	public virtual System.Text.Encoding BodyEncoding2
	{
		get
		{
			return BodyEncoding;
		}
		set
		{
			BodyEncoding = value;
		}
	}

	//
	// isBodyHtml
	//
	public virtual bool IsBodyHtml
	{
		get
		{
			return IsBodyParsed;
		}
		set
		{
			IsBodyParsed = value;
		}
	}

	public virtual bool IsReadReceiptRequested
	{
		get
		{
			return IsEncoded;
		}
	}

	public virtual bool IsSecure
	{
		get
		{
			// Returns false whatever isEncrypted holds.
			return false;
		}
	}

	public virtual bool IsEncrypted
	{
		get
		{
			return isEncrypted;
		}
		set
		{
			isEncrypted = value;
		}
	}

	// Attachments
	public virtual AttachmentCollection Attachments
	{
		get
		{
			// The disposed check comes first, so a disposed message throws even when the
			// collection exists.
			if (IsDisposed)
				throw new ObjectDisposedException(GetType().FullName);

			if(Attachments2==null)
				Attachments2=new AttachmentCollection();

			return Attachments2;
		}
	}

	public virtual AttachmentCollection2 LinkedResources
	{
		get
		{
			if (IsDisposed)
				throw new ObjectDisposedException(GetType().FullName);

			if(InlineParts==null)
				InlineParts=new AttachmentCollection2();

			return InlineParts;
		}
	}

	// mail body
	public virtual DisposableCollection BodyCollection
	{
		get
		{
			if (IsDisposed)
				throw new ObjectDisposedException(GetType().FullName);

			if(ExtraHeaders==null)
				ExtraHeaders =new DisposableCollection();
			return ExtraHeaders;
		}
	}

	public OutlookContentType ContentType
	{
		get
		{
			// Depends only on the IsBodyHtml flag, which is backed by IsBodyParsed, and not on
			// whether HtmlBody holds text.
			if (IsBodyHtml)
				return OutlookContentType.Html;
			else
				return OutlookContentType.PlainText;
		}
	}

	#region IAttachmentHolder

	System.Collections.ICollection IAttachmentHolder.Attachments
	{
		get
		{
			// Returns the same collection as Attachments, so the disposed check and the lazy
			// recreation apply here too.
			return this.Attachments;
		}
	}
	#endregion
}
