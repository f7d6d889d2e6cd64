/// <summary>
///     Represents an email attachment.
/// </summary>
internal class MimePart : Attachment4, IMailItem, IContentPart {

	#region Members

	/// <summary>
	///     Stores in which text encoding the name of the attachment is written.
	/// </summary>
	private System.Text.Encoding nameEncoding;

	/// <summary>
	///     Stores the encoding force set by the user.
	/// </summary>
	private System.Text.Encoding forcedEncoding;

	#endregion

	#region .Ctor

	/// <summary>
	///     Instantiates a new instance of the <see cref="MimePart" /> class.
	/// </summary>
	/// <param name="fileName">A <see cref="System.String" /> containing the name of the file for the attachment.</param>
	public MimePart(string fileName) : base(fileName) {
		// The name is set after the base constructor so it goes through SetParamValue and is
		// header-encoded like any other name.
		this.Name = Attachment4.GetFileName(fileName);
		// Every constructor ends by marking headers as encoded, so the part is treated as carrying
		// already-encoded header values.
		this.Part.hasEncodedHeaders = true;
	}

	/// <summary>
	///     Instantiates a new instance of the <see cref="MimePart" /> class.
	/// </summary>
	/// <param name="fileName">A <see cref="System.String" /> containing the name of the file for the attachment.</param>
	/// <param name="mediaType">A <see cref="System.String" />  representing a MIME media type.</param>
	public MimePart(string fileName, string mediaType) :
			base(fileName, mediaType) {
		this.Name = Attachment4.GetFileName(fileName);
		this.Part.hasEncodedHeaders = true;
	}

	/// <summary>
	///     Instantiates a new instance of the <see cref="MimePart" /> class.
	/// </summary>
	/// <param name="fileName">A <see cref="System.String" /> containing the name of the file for the attachment.</param>
	/// <param name="mediaType">A  ContentType object representing a MIME media type.</param>
	public MimePart(string fileName, RenvoNex.ContentType mediaType) : base(fileName, mediaType) {
		if (mediaType != null) {
			if (!string.IsNullOrEmpty(mediaType.CharSet)) {
				// Read before the name is set so that SetParamValue encodes the name in the
				// declared charset rather than UTF-8.
				this.nameEncoding = System.Text.Encoding.GetEncoding(mediaType.CharSet);
			}
		}

		// mediaType is dereferenced here without the null test used above, so a null mediaType
		// reaches this line only if the base constructor accepts it.
		if (string.IsNullOrEmpty(mediaType.Name)) {
			this.Name = Attachment4.GetFileName(fileName);
		} else {
			this.Name = mediaType.Name;
		}
		this.Part.hasEncodedHeaders = true;
	}

	/// <summary>
	///     Instantiates a new instance of the <see cref="MimePart" /> class.
	/// </summary>
	/// <param name="contentStream">A <see cref="System.IO.Stream" /> containing the content for the attachment.</param>
	/// <param name="name">A <see cref="System.String" />  representing the name of the attachment.</param>
	public MimePart(System.IO.Stream contentStream, string name)
		: base(contentStream, null, null) {
		this.Name = name;
		this.Part.hasEncodedHeaders = true;
	}

	/// <summary>
	///     Instantiates a new instance of the <see cref="MimePart" /> class.
	/// </summary>
	/// <param name="contentStream">A <see cref="System.IO.Stream" /> containing the content for the attachment.</param>
	/// <param name="name">A <see cref="System.String" />  representing the name of the attachment.</param>
	/// <param name="mediaType">A <see cref="System.String" />  representing a MIME media type.</param>
	public MimePart(System.IO.Stream contentStream, string name, string mediaType)
		: base(contentStream, null, mediaType) {
		// A null name keeps whatever name the base constructor derived from the stream and media
		// type.
		if (name != null) this.Name = name;
		this.Part.hasEncodedHeaders = true;
	}

	/// <summary>
	///     Instantiates a new instance of the <see cref="MimePart" /> class.
	/// </summary>
	/// <param name="contentStream">A <see cref="System.IO.Stream" /> containing the content for the attachment.</param>
	/// <param name="mediaType">A ContentType object representing a MIME media type.</param>
	public MimePart(System.IO.Stream contentStream, RenvoNex.ContentType mediaType)
		: base(contentStream, mediaType) {
		this.Part.hasEncodedHeaders = true;
	}

	/// <summary>
	///    Default Constructor.
	/// </summary>
	internal MimePart() {
		this.Part.hasEncodedHeaders = true;
	}

	/// <summary>
	///     Takes an attachment object.
	/// </summary>
	/// <param name="attachment">An attachment object.</param>
	internal MimePart(Attachment3 attachment) {
		if (attachment == null)
			throw new System.ArgumentNullException("attachment");

		RenvoNex.ContentType mediaType = null;
		System.IO.MemoryStream contentStream = null;
		if (!string.IsNullOrEmpty(attachment.MediaType)) {
			mediaType = new RenvoNex.ContentType(attachment.MediaType);
		}

		// An item attachment's content comes from its item id, whose value is Base64 and is
		// decoded to raw bytes; an item without an id gives empty content.
		if (attachment as ItemAttachment != null) {
			var item = ((ItemAttachment)attachment).Item;

			if (item.GetItemId() != null) {
				contentStream =
						new System.IO.MemoryStream(
								System.Convert.FromBase64String(item.GetItemId().Value));
			} else {
				contentStream = new System.IO.MemoryStream();
			}

			// A message item is always sent as message/rfc822, replacing any media type the
			// attachment declared, and is named from its trimmed topic with an .eml suffix.
			if (item is Message2) {
				mediaType = new RenvoNex.ContentType("message/rfc822");

				if (item.GetItemId() != null && !string.IsNullOrEmpty(item.GetItemId().CharacterSet)) {
					mediaType.CharSet = item.GetItemId().CharacterSet;
				}

				if (!string.IsNullOrEmpty(item.GetConversationTopic())) {
					mediaType.Name =
							string.Format("{0}.eml", item.GetConversationTopic().Trim(' '));
				}
			}
		} else if (attachment as FileAttachment != null) {
			var fileAttachment = (FileAttachment)attachment;

			// Creates Stream.
			contentStream = new System.IO.MemoryStream(fileAttachment.Content);
		} else {
			contentStream = new System.IO.MemoryStream();
		}

		// Check to see if known content.
		if (mediaType != null) {
			Part.SetContentWithType(contentStream, mediaType);
		} else {
			Part.SetContentWithHeaders(contentStream, null, null);
			Name = attachment.Name;
		}

		// Covers a media type that carried no name, so the part never ends up nameless when the
		// attachment has one.
		if (string.IsNullOrEmpty(Name)) {
			Name = attachment.Name;
		}

		if (!string.IsNullOrEmpty(attachment.ContentId)) {
			ContentId = attachment.ContentId;
		}

		if (!string.IsNullOrEmpty(attachment.ContentLocation)) {
			Part.ContentLocation = attachment.ContentLocation;
		}

		Part.hasEncodedHeaders = true;
	}

	/// <summary>
	///     Instantiates a new instance of the <see cref="MimePart"/> class.
	/// </summary>
	/// <param name="part">The body part holding the content.</param>
	internal MimePart(MimeBodyPart part)
		: base(part) {
		this.Part.hasEncodedHeaders = true;
	}

	#endregion

	#region Properties

	/// <summary>
	///     Gets or Sets the name to display for the Attachment.
	/// </summary>
	/// <value>A <see cref="System.String" /> value containing the name to be displayed for the attachment.</value>
	/// <remarks>
	///     The client application can display the name associated with the attachment
	///     if we need to transmit its content as a part of the message.
	/// </remarks>
	public string Name
	{
		get
		{
			// Returns the decoded text when the stored value is an encoded word, otherwise the
			// stored value unchanged.
			var name = GetParamValue();
			if (MailPart.ContainsEncodedWord(name))
			{
				return MailPart.DecodeHeaderValue(name);
			}
			else
			{
				return name;
			}
		}
		set
		{
			SetParamValue(value);
		}
	}

	/// <summary>
	///     Gets the encoding used for the name of the attachment
	/// </summary>
	public System.Text.Encoding BodyEncoding {
		get {
			// The raw header value is read because the decoded Name no longer carries its charset.
			var name = GetRawParamValue();

			// An encoded name carries its own charset.
			if (MailPart.ContainsEncodedWord(name)) {
				// A charset found in the header overrides and overwrites the remembered encoding
				// on every read.
				nameEncoding = MailPart.ExtractCharset(name);
			}
			return this.nameEncoding;
		}
		set {
			this.nameEncoding = value;
			// Re-encoding the current name applies the new encoding to the stored header value at
			// once.
			this.SetParamValue(this.Name);
		}
	}

	/// <summary>
	///     Gets the content disposition of the attachment, creating it when missing.
	/// </summary>
	public CategoryItem Body2 {
		get {
			// The getter creates and attaches an empty disposition when none exists, so reading it
			// changes the part.
			CategoryItem disposition = this.Part.GetContentDisposition();

			if (disposition == null) {
				disposition = new CategoryItem();
				this.Part.SetContentDisposition(disposition);
			}

			return disposition;
		}
	}

	public System.Text.Encoding OverrideEncoding {
		get {
			// A forced encoding wins; without one the name encoding is used, which may be null.
			return this.forcedEncoding ?? this.nameEncoding;
		}
		set {
			this.forcedEncoding = value;
		}
	}

	#endregion

	#region Methods (Private helpers for Name)

	/// <summary>
	///     Returns the value from Media type.
	/// </summary>
	/// <param name="valueEncoded">Is the value encoded (and we need to do something) ?</param>
	/// <returns>The value.</returns>
	private string GetParamValue(out bool valueEncoded) {
		// The disposition filename takes precedence over the content type name; valueEncoded
		// reports which one held the value so the setter writes back to the same place.
		CategoryItem disposition = this.Part.GetContentDisposition();

		// For attachment name or it's encoded or in file name param only.
		if (disposition != null && !string.IsNullOrEmpty(disposition.FileName)) {
			valueEncoded = true;
			return disposition.FileName;
		}

		// It's just normal string on ContentType object.
		valueEncoded = false;

		RenvoNex.ContentType ct = this.Part.ContentType;
		if (ct != null && !string.IsNullOrEmpty(ct.Name)) return ct.Name;
		else return string.Empty;
	}

	/// <summary>
	///     Returns the raw parameter value as it is written in the headers.
	/// </summary>
	/// <returns>The value.</returns>
	private string GetRawParamValue() {
		CategoryItem disposition = this.Part.GetContentDisposition();

		if (disposition != null && !string.IsNullOrEmpty(disposition.FileName)) {
			// Returns the parameter text as written, unlike FileName, so an encoded word stays
			// intact for charset extraction.
			return disposition.Parameters["filename"];
		}

		RenvoNex.ContentType ct = this.Part.ContentType;
		if (ct != null && !string.IsNullOrEmpty(ct.Name)) return ct.Parameters["name"];
		else return string.Empty;
	}

	/// <summary>
	///     Returns the value from Media type.
	/// </summary>
	/// <returns>The value.</returns>
	private string GetParamValue()
	{
		bool tempVar;
		return GetParamValue(out tempVar);
	}

	/// <summary>
	///     Sets the value on Media type.
	/// </summary>
	/// <param name="value">The value</param>
	private void SetParamValue(string value)
	{
		bool valueEncoded;
		// Only the location flag is needed; it decides where the new value is stored below.
		this.GetParamValue(out valueEncoded);
		RenvoNex.ContentType contentType;

		// Encode the value unless it is already a valid encoded word.
		if (!string.IsNullOrEmpty(value) && !MailPart.IsValidEncodedWordText(value, true))
		{
			System.Text.Encoding encoding = this.nameEncoding;

			// Finally, if we don't known the encoding, we set the encoding as utf-8, which 
			// widly supported by email system. It means if we don't know how to send the name
			// in other language, we use utf-8.
			if (encoding == null)
			{
				encoding = System.Text.Encoding.GetEncoding("utf-8");
			}

			// An empty or null value is stored as is; a value already in encoded-word form is not
			// encoded twice.
			value = MailPart.EncodeHeaderText(value, encoding, MailPart.IsUnicodeEncoding(encoding));
		}

		contentType = this.Part.ContentType;

		// Set the name.
		if (valueEncoded)
		{
			this.Part.GetContentDisposition().FileName = value;

			// Keeps the content type name in step with the filename, but only if it already had
			// one.
			if (contentType != null && !string.IsNullOrEmpty(contentType.Name))
			{
				contentType.Name = value;
			}
		}
		else
		{
			// A part with no content type gets application/octet-stream so that the name has
			// somewhere to live.
			if (contentType == null)
			{
				RenvoNex.ContentType created;
				this.Part.ContentType = created = new RenvoNex.ContentType(
						"application/octet-stream");
				contentType = created;
			}

			// Set the name to ContentType
			contentType.Name = value;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	///     Creates a text attachment with the given name.
	/// </summary>
	public static MimePart Create(string content, string name)
	{
		MimePart part = new MimePart();
		part.SetTextContent(content, null, string.Empty);
		part.Name = name;
		part.Part.hasEncodedHeaders = true;
		return part;
	}

	/// <summary>
	///     Creates a text attachment with the given name, encoding and media type.
	/// </summary>
	public static MimePart Create(string content, string name, System.Text.Encoding contentEncoding, string mediaType)
	{
		MimePart part = new MimePart();
		part.SetTextContent(content, contentEncoding, mediaType);
		part.Name = name;
		part.Part.hasEncodedHeaders = true;
		return part;
	}

	/// <summary>
	///     Creates a text attachment with the given content type.
	/// </summary>
	public static MimePart Create(string content, RenvoNex.ContentType contentType)
	{
		MimePart part = new MimePart();
		part.SetStringContent(content, contentType);
		// contentType must not be null, since its name is read here.
		part.Name = contentType.Name;
		part.Part.hasEncodedHeaders = true;
		return part;
	}

	/// <summary>
	///     Creates a copy of this attachment.
	/// </summary>
	/// <returns>An exact copy of this attachment.</returns>
	internal MimePart Clone()
	{
		MimePart clone = new MimePart();
		// The forced encoding is not copied, so the clone falls back to the name encoding.
		clone.nameEncoding = this.nameEncoding;
		clone.Part = this.Part.Clone2();
		clone.Part.hasEncodedHeaders = true;
		return clone;
	}

	/// <summary>
	///     Creates a public attachment wrapping this one.
	/// </summary>
	/// <returns>The attachment.</returns>
	public RenvoNex.Attachment CreateAttachment()
	{
		return new RenvoNex.Attachment(this);
	}

	#endregion
}
