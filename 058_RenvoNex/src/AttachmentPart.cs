/// <summary>
/// Wraps a MIME part as a mail attachment that is built from a file, a stream, a string or an
/// existing attachment object, and always marks the part as an attachment. The attachment name is
/// stored in the part's headers rather than in a field: the file name in the content disposition
/// takes precedence, and the content-type name is the fallback. Names with non-ASCII characters are
/// written as encoded words using the body encoding, or UTF-8 when none is set. Reading the name
/// decodes it again. BodyEncoding and Name are linked, because setting the encoding rewrites the
/// stored name with that encoding.
/// </summary>
internal class AttachmentPart : Attachment6, IMailItem, IBodyPart {
	private System.Text.Encoding encoding;
	private System.Text.Encoding customEncoding;
	#region Constructors
	#region public
	#region ContentFile
	public AttachmentPart(string fileName) : base(fileName) {
		this.Name = Attachment6.GetFileName(fileName);
		this.Part.IsAttachment = true;
	}
	public AttachmentPart(string fileName, string mediaType) : base(fileName, mediaType) {
		this.Name = Attachment6.GetFileName(fileName);
		this.Part.IsAttachment = true;
	}
	public AttachmentPart(string fileName, RenvoNex.ContentType contentType) : base(fileName, contentType) {
		// A charset on the content type becomes the body encoding, and ApplyName later uses it to
		// encode non-ASCII names.
		if(contentType != null && !string.IsNullOrEmpty(contentType.CharSet))
			encoding = System.Text.Encoding.GetEncoding(contentType.CharSet);
		if(contentType == null || string.IsNullOrEmpty(contentType.Name))
			this.Name = Attachment6.GetFileName(fileName);
		else
			this.Name = contentType.Name;
		this.Part.IsAttachment = true;
	}
	#endregion
	#region ContentStream
	public AttachmentPart(System.IO.Stream contentStream, string name) : base(contentStream, null, null) {
		this.Name = name;
		this.Part.IsAttachment = true;
	}
	public AttachmentPart(System.IO.Stream contentStream, string name, string mediaType) : base(contentStream, null, mediaType) {
		// A null name leaves whatever name the base constructor produced.
		if(name != null)
			this.Name = name;
		this.Part.IsAttachment = true;
	}
	public AttachmentPart(System.IO.Stream contentStream, RenvoNex.ContentType contentType) : base(contentStream, contentType) { this.Part.IsAttachment = true; }
	#endregion
	#endregion
	#region internal
	#region
	internal AttachmentPart() { this.Part.IsAttachment = true; }
	/// <summary>
	/// Converts an Attachment5 by copying its content into a memory stream, so the new part does
	/// not depend on the source attachment's stream.
	/// </summary>
	internal AttachmentPart(Attachment5 attachment) {
		if(attachment == null)
			throw new System.ArgumentNullException("attachment");
		RenvoNex.ContentType cts = null;
		if(!string.IsNullOrEmpty(attachment.ContentType))
			cts = new RenvoNex.ContentType(attachment.ContentType);
		System.IO.MemoryStream stm = null;
		if(attachment is FileAttachment) {
			FileAttachment atcfl = (FileAttachment)attachment;
			stm = new System.IO.MemoryStream(atcfl.Content);
		} else if(attachment is ItemAttachment) {
			MessageItem atcmsg = ((ItemAttachment)attachment).Item;
			if(atcmsg.GetSensitivity() != null)
				stm = new System.IO.MemoryStream(System.Convert.FromBase64String(atcmsg.GetSensitivity().Value));
			else
				stm = new System.IO.MemoryStream();
			// For a DraftMailItem, any parsed content type is replaced with message/rfc822, and
			// the name is built from the trimmed GetBody text. For example, " Report " becomes
			// "Report.eml".
			if(atcmsg is DraftMailItem) {
				cts = new RenvoNex.ContentType("message/rfc822");
				if(atcmsg.GetSensitivity() != null && !string.IsNullOrEmpty(atcmsg.GetSensitivity().CharacterSet))
					cts.CharSet = atcmsg.GetSensitivity().CharacterSet;
				if(!string.IsNullOrEmpty(atcmsg.GetBody()))
					cts.Name = string.Format("{0}.eml", atcmsg.GetBody().Trim(' '));
			}
		} else {
			stm = new System.IO.MemoryStream();
		}
		// Without a content type the body is set with no name, so the attachment's own Name is
		// applied directly.
		if(cts != null) {
			mimePart.SetBodyWithContentType(stm, cts);
		} else {
			mimePart.SetNamedBody(stm, null, null);
			this.Name = attachment.Name;
		}
		// This is a fallback for the case where the content type carried no name.
		if(string.IsNullOrEmpty(this.Name))
			this.Name = attachment.Name;
		if(!string.IsNullOrEmpty(attachment.ContentId))
			SetContentId(attachment.ContentId);
		if(!string.IsNullOrEmpty(attachment.ContentLocation))
			this.Part.SetContentLocation(attachment.ContentLocation);
		this.Part.IsAttachment = true;
	}
	#endregion
	internal AttachmentPart(MimePart part) : base(part) { this.Part.IsAttachment = true; }
	#endregion
	#endregion
	#region Properties
	public string Name {
		get {
			// The resolved value may be an encoded word, and it is decoded here so callers see
			// plain text.
			string str = ResolveName();
			if(MimeEntity3.IsEncodedWord(str))
				return MimeEntity3.DecodeWord(str);
			return str;
		}
		set { this.ApplyName(value); }
	}
	public System.Text.Encoding BodyEncoding {
		get {
			// The raw parameter is read before any decoding, so an encoded-word name reveals the
			// charset it was written with, and that charset then replaces the stored encoding.
			string str = GetNameParameter();
			if(MimeEntity3.IsEncodedWord(str))
				encoding = MimeEntity3.GetWordEncoding(str);
			return encoding;
		}
		set {
			encoding = value;
			// Reapplies the decoded name so that a non-ASCII name is re-encoded with the new
			// encoding.
			this.ApplyName(Name);
		}
	}
	public ContentDisposition Disposition {
		get {
			ContentDisposition hdr = Part.AttachedObject;
			// The disposition header is created on first access and stored on the part, so changes
			// made through the returned object persist.
			if(hdr == null) {
				hdr = new ContentDisposition();
				Part.AttachedObject = hdr;
			}
			return hdr;
		}
	}
	/// <summary>
	/// Falls back to the body encoding until a custom one is set.
	/// </summary>
	public System.Text.Encoding CustomEncoding { get { return customEncoding ?? encoding; } set { customEncoding = value; } }
	#endregion
	#region Methods
	public static AttachmentPart Create(string content, string name) {
		AttachmentPart atc = new AttachmentPart();
		atc.SetContent(content, null, string.Empty);
		// The name is applied after SetContent, so ApplyName works on the content type that
		// SetContent left on the part.
		atc.Name = name;
		atc.Part.IsAttachment = true;
		return atc;
	}
	public static AttachmentPart Create(string content, string name, System.Text.Encoding contentEncoding, string mediaType) {
		AttachmentPart atc = new AttachmentPart();
		atc.SetContent(content, contentEncoding, mediaType);
		atc.Name = name;
		atc.Part.IsAttachment = true;
		return atc;
	}
	public static AttachmentPart Create(string content, RenvoNex.ContentType contentType) {
		AttachmentPart atc = new AttachmentPart();
		atc.SetContent(content, contentType);
		atc.Name = contentType.Name;
		atc.Part.IsAttachment = true;
		return atc;
	}
	internal AttachmentPart Clone() {
		AttachmentPart ret = new AttachmentPart();
		ret.encoding = this.encoding;
		ret.mimePart = this.mimePart.Clone();
		ret.mimePart.IsAttachment = true;
		return ret;
	}
	#region private
	#region
	/// <summary>
	/// Returns the disposition file name if it is present, otherwise the content-type name,
	/// otherwise an empty string. fromDisposition tells ApplyName which header to update.
	/// </summary>
	private string ResolveName(out bool fromDisposition) {
		ContentDisposition hdr = Part.AttachedObject;
		if(hdr != null && !string.IsNullOrEmpty(hdr.FileName)) {
			fromDisposition = true;
			return hdr.FileName;
		}
		fromDisposition = false;
		if(Part.ContentType != null && !string.IsNullOrEmpty(Part.ContentType.Name)) {
			return Part.ContentType.Name;
		}
		return string.Empty;
	}
	/// <summary>
	/// Uses the same precedence as ResolveName but returns the raw parameter value, which may still
	/// be an encoded word.
	/// </summary>
	private string GetNameParameter() {
		ContentDisposition hdr = Part.AttachedObject;
		if(hdr != null && !string.IsNullOrEmpty(hdr.FileName)) {
			return hdr.Parameters["filename"];
		} else if(Part.ContentType != null && !string.IsNullOrEmpty(Part.ContentType.Name)) {
			return Part.ContentType.Parameters["name"];
		}
		return string.Empty;
	}
	#endregion
	private string ResolveName() {
		bool omm;
		return ResolveName(out omm);
	}
	private void ApplyName(string name) {
		bool omm;
		RenvoNex.ContentType ct;
		this.ResolveName(out omm);
		// ASCII names are stored unchanged; only non-ASCII names are encoded.
		if(!string.IsNullOrEmpty(name) && !MimeEntity3.IsAscii(name, true)) {
			System.Text.Encoding em = encoding ?? System.Text.Encoding.GetEncoding("utf-8");
			name = MimeEntity3.EncodeWord(name, em, MimeEntity3.ChooseWordEncoding(em));
		}
		ct = Part.ContentType;
		// When the name came from the disposition, the content-type name is updated only if one
		// already exists, so this path never adds a name parameter.
		if(omm) {
			Part.AttachedObject.FileName = name;
			if(ct != null && !string.IsNullOrEmpty(ct.Name))
				ct.Name = name;
			return;
		}
		// A part without a content type gets application/octet-stream so that the name has a
		// header to live in.
		if(ct == null) {
			ct = new RenvoNex.ContentType("application/octet-stream");
			Part.ContentType = ct;
		}
		ct.Name = name;
	}
	#endregion
	public RenvoNex.Attachment ToAttachment() { return new RenvoNex.Attachment(this); }
	#endregion
}
