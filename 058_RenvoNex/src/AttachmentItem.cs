/*
 * Builds attachments from strings or streams, either through constructors that hand their
 * arguments straight to the base type or through static Load factories that start from an empty
 * instance and then set its content.
 */
using System;
using System.Text;
using System.IO;
using RenvoNex;

internal class AttachmentItem: Attachment4
{
	#region Constructor
	public AttachmentItem(string text)
		: base(text)
	{ }

	public AttachmentItem(string text, string mediaType)
		: base(text, mediaType)
	{ }

	public AttachmentItem(string text, ContentType contentType)
		: base(text, contentType)
	{ }

	public AttachmentItem(Stream text)
		: base(text)
	{ }

	public AttachmentItem(Stream text, string mediaType)
		: base(text, mediaType)
	{ }

	public AttachmentItem(Stream text, ContentType contentType)
		: base(text, contentType)
	{ }

	internal AttachmentItem()
	{ }

	internal AttachmentItem(MimeBodyPart objDef)
		: base(objDef)
	{ }
	#endregion
/// <summary>
/// Reads and writes the base Location directly, so both property names always see the same value.
/// </summary>
public Uri ContentLocation
{
get
{
return (base.Location);
}
set
{
base.Location = value;
}
}
	public static AttachmentItem Load(string text)
	{
		AttachmentItem objdef = new AttachmentItem();
		// Passes no encoding and an empty media type, leaving those choices to SetTextContent.
		objdef.SetTextContent(text, null, string.Empty);
		return objdef;
	}
	public static AttachmentItem Load(string text, Encoding encoding, string mediaType)
	{
		AttachmentItem objdef = new AttachmentItem();
		objdef.SetTextContent(text, encoding, mediaType);
		return objdef;
	}
	public static AttachmentItem Load(string text, ContentType contentType)
	{
		AttachmentItem objdef = new AttachmentItem();
		objdef.SetStringContent(text, contentType);
		return objdef;
	}
	internal AttachmentItem Create()
	{
		AttachmentItem result = new AttachmentItem();
		// Only Body is set on the new instance; no other state of this one is carried over.
		result.Body = this.Body.Clone2();
		return result;
	}
}
