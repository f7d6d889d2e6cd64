/*
 * Splits a parsed MIME tree into a plain-text body, an HTML body, alternate views, linked
 * resources and attachments, and stamps an evaluation warning into body text. ResolveMultipartBody
 * treats a group's first child as the body candidate and sends it to ScanMultipart or
 * ExtractBodyParts by media type. Those walkers call one another and share the textPart and
 * htmlPart refs, so the first suitable text/plain and text/html parts found become the bodies and
 * later ones become attachments. ToMimeBytes builds the message and serializes its body to a byte
 * array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.IO;

internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder, ISerializable, IEnumerable<MailMessage2> {
	/// <summary>
	/// Rewrites a part's body with the warning added and re-encodes it with the part's charset, or
	/// with UTF-8, which is then also set on the part. It leaves the part unchanged when the part
	/// is null or read-only, when IsLicenseValid returns false, or when the warning is already
	/// present, so repeated calls add it only once.
	/// </summary>
	private void WriteBody(MimePart part) {
		byte[] bytes;
		string warning, text;
		Encoding encoding;
		int index;
		if (part == null)
			return;
		if (part.IsReadOnly)
			return;
		InitializeLicense();
		if (!IsLicenseValid())
			return;
		warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
		text = part.ReadAsString();
		encoding = Encoding.UTF8;
		if (part.GetCharset() != null) {
			encoding = part.GetCharset();
		} else {
			part.SetCharset(Encoding.UTF8);
		}
		if (text.Contains(warning))
			return;
		// HTML is detected case-insensitively, and the last "<body" is used. Example: for
		// "<html><BODY class=x>Hi", "<BODY" starts at 6, its ">" is at 19, and the paragraph goes
		// in at 20, just before "Hi".
		if (!System.String.IsNullOrEmpty(text.Trim()) && text.ToLower().Contains("<body")) {
			index = text.ToLower().LastIndexOf("<body");
			if (index > (-1))
				index = text.IndexOf(">", index);
			// When no ">" follows "<body", IndexOf returns -1. The index is reset to 0, so the
			// insertion lands after the first character.
			if (index < 0)
				index = 0;
			text = text.Insert(index + 1, System.String.Format("<p style=\"color:red;font-size:20px;\">{0}</p>", warning));
		} else {
			// Text with no body tag gets the warning as a leading line, separated by CRLF.
			text = warning + "\r\n" + text;
		}
		bytes = encoding.GetBytes(text);
		part.SetBodyBytes(bytes);
	}
	/// <summary>
	/// Applies the same guards and insertion rule as WriteBody to a string and returns the result.
	/// No charset handling is involved.
	/// </summary>
	internal string InsertEvaluationWarning(string html) {
		string warning;
		int index;
		InitializeLicense();
		if (!IsLicenseValid())
			return html;
		warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
		if (html.Contains(warning)) return html;
		if (!System.String.IsNullOrEmpty(html.Trim()) && html.ToLower().Contains("<body")) {
			index = html.ToLower().LastIndexOf("<body");
			if (index > (-1))
				index = html.IndexOf(">", index);
			if (index < 0)
				index = 0;
			html = html.Insert(index + 1, System.String.Format("<p style=\"color:red;font-size:20px;\">{0}</p>", warning));
		} else {
			html = warning + "\r\n" + html;
		}
		return html;
	}
	/// <summary>
	/// Replaces the first ExtraHeaders entry whose media type matches case-insensitively. The old
	/// entry's children are moved onto the new part first, and the new part is appended when
	/// nothing matches.
	/// </summary>
	private void AddPartByMediaType(string mediaType, MimePart2 part) {
		int index;
		for (index = 0; index < ExtraHeaders.Count; index++) {
			if (string.Compare(ExtraHeaders[index].ContentType().MediaType, mediaType, true) != 0)
				continue;
			if (ExtraHeaders[index].Children() != null) {
				foreach (Attachment2 child in ExtraHeaders[index].Children()) {
					part.Children().Add(child);
				}
			}
			ExtraHeaders[index] = part;
			return;
		}
		ExtraHeaders.Add(part);
	}
	private void ResolveMultipartBody(VCardGroup group, ref ContentInfo2 textPart, ref ContentInfo2 htmlPart) {
		int index;
		string mediaType;
		ContentInfo2 first;
		if (group.Children().Count < 1)
			return;
		first = group.Children()[0];
		mediaType = first.GetContentType().MediaType;
		if (mediaType == "multipart/related") {
			ScanMultipart((VCardGroup)first, ref textPart, ref htmlPart);
		} else if (mediaType == "multipart/alternative") {
			ExtractBodyParts((VCardGroup)first, ref textPart, ref htmlPart);
		} else if (mediaType == "text/html") {
			if (htmlPart != null || (first.GetDisposition() != null && first.GetDisposition().GetDispositionType().Equals("Attachment", System.StringComparison.OrdinalIgnoreCase))) {
				AddAttachment(first);
			} else {
				htmlPart = first;
			}
		} else if (!mediaType.StartsWith("text/", System.StringComparison.OrdinalIgnoreCase)) {
			AddAttachment(first);
		} else if (textPart != null || (first.GetDisposition() != null && first.GetDisposition().GetDispositionType().Equals("Attachment", System.StringComparison.OrdinalIgnoreCase))) {
			AddAttachment(first);
		} else {
			textPart = first;
		}
		// Index 0 was handled above. For later children, a nested group is flattened one level and
		// its direct children become attachments.
		for (index = 1; index < group.Children().Count; index++) {
			if (group.Children()[index] is VCardGroup) {
				foreach (ContentInfo2 child in ((VCardGroup)group.Children()[index]).Children()) {
					AddAttachment(child);
				}
			} else {
				AddAttachment(group.Children()[index]);
			}
		}
	}
	/// <summary>
	/// Walks an alternative group. Nested mixed groups recurse back into ResolveMultipartBody, and
	/// related groups become a new alternate view filled by CollectMultipartParts.
	/// </summary>
	private void ExtractBodyParts(VCardGroup group, ref ContentInfo2 textPart, ref ContentInfo2 htmlPart) {
		MimePart2 view;
		string mediaType;
		foreach (ContentInfo2 part in group.Children()) {
			mediaType = part.GetContentType().MediaType;
			if (mediaType == "multipart/mixed") {
				ResolveMultipartBody((VCardGroup)part, ref textPart, ref htmlPart);
				continue;
			}
			if (mediaType == "multipart/related") {
				view = new MimePart2();
				view.SetContentType(part.GetContentType());
				view.SetContentId(part.GetContentId());
				view.SetTransferEncoding(part.GetTransferEncoding());
				CollectMultipartParts((VCardGroup)part, view, ref textPart, ref htmlPart);
				AlternateViews().Add(view);
				continue;
			}
			if (mediaType == "text/plain") {
				if (textPart != null || (part.GetDisposition() != null && part.GetDisposition().GetDispositionType().Equals("Attachment", System.StringComparison.OrdinalIgnoreCase))) {
					AddAttachment(part);
					continue;
				}
				textPart = part;
				continue;
			}
			if (mediaType == "text/html") {
				if (htmlPart != null || (part.GetDisposition() != null && part.GetDisposition().GetDispositionType().Equals("Attachment", System.StringComparison.OrdinalIgnoreCase))) {
					AddAttachment(part);
					continue;
				}
				htmlPart = part;
				continue;
			}
			// Any other media type becomes an alternate view that copies only the content type,
			// content id and transfer encoding.
			view = new MimePart2();
			view.SetContentType(part.GetContentType());
			view.SetContentId(part.GetContentId());
			view.SetTransferEncoding(part.GetTransferEncoding());
			AlternateViews().Add(view);
		}
	}
	/// <summary>
	/// Unlike the other walkers, this one ignores disposition: a text part fills an empty body slot
	/// or else becomes an attachment. Every other part becomes a header-only node under the view.
	/// </summary>
	private void CollectMultipartParts(VCardGroup group, MimePart2 view, ref ContentInfo2 textPart, ref ContentInfo2 htmlPart) {
		string mediaType;
		foreach (ContentInfo2 part in group.Children()) {
			mediaType = part.GetContentType().MediaType;
			if (mediaType == "text/plain") {
				if (textPart != null) {
					AddAttachment(part);
				} else {
					textPart = part;
				}
				continue;
			}
			if (mediaType == "text/html") {
				if (htmlPart != null) {
					AddAttachment(part);
				} else {
					htmlPart = part;
				}
				continue;
			}
			AddMimeNode(part, view.Children());
		}
	}
	private void AddMimeNode(ContentInfo2 part, AttachmentCollection2 collection) {
		Attachment2 node = new Attachment2();
		node.SetContentId(part.GetContentId());
		node.SetContentType(part.GetContentType());
		node.SetTransferEncoding(part.GetTransferEncoding());
		collection.Add(node);
	}
	/// <summary>
	/// The name is taken from the part only when none is present after the disposition has been
	/// attached.
	/// </summary>
	private void AddAttachment(ContentInfo2 part) {
		AttachmentPart attachment = new AttachmentPart();
		attachment.SetContentType(part.GetContentType());
		attachment.Part().AttachedObject(part.GetDisposition());
		attachment.SetTransferEncoding(part.GetTransferEncoding());
		if (string.IsNullOrEmpty(attachment.GetName())) {
			attachment.SetName(part.GetName());
		}
		Attachments().Add(attachment.ToAttachment());
	}
	/// <summary>
	/// BuildMessage runs first so Body3 reflects the current state. The stream is disposed in the
	/// finally block even if writing throws.
	/// </summary>
	private byte[] ToMimeBytes() {
		BuildMessage();
		MemoryStream stream = new MemoryStream();
		byte[] result;
		try {
			MimeWriter writer = new MimeWriter(stream);
			(this.Body3.Body()).WriteTo(writer, false);
			writer.Finish();
			result = stream.ToArray();
		} finally {
			if (stream != null)
				((IDisposable)stream).Dispose();
		}
		return result;
	}
	private void ScanMultipart(VCardGroup group, ref ContentInfo2 textPart, ref ContentInfo2 htmlPart) {
		foreach (ContentInfo2 part in group.Children()) {
			string mediaType = part.GetContentType().MediaType;
			if (mediaType == "multipart/alternative") {
				ExtractBodyParts((VCardGroup)part, ref textPart, ref htmlPart);
				continue;
			}
			if (mediaType == "text/plain") {
				if (textPart != null || (part.GetDisposition() != null && part.GetDisposition().GetDispositionType().Equals("Attachment", System.StringComparison.OrdinalIgnoreCase))) {
					AddAttachment(part);
					continue;
				}
				textPart = part;
				continue;
			}
			if (mediaType == "text/html") {
				if (htmlPart != null || (part.GetDisposition() != null && part.GetDisposition().GetDispositionType().Equals("Attachment", System.StringComparison.OrdinalIgnoreCase))) {
					AddAttachment(part);
					continue;
				}
				htmlPart = part;
				continue;
			}
			if (part.GetDisposition() == null && mediaType.StartsWith("application/")) {
				AddAttachment(part);
				continue;
			}
			if (part.GetDisposition() != null && part.GetDisposition().GetDispositionType().Equals("Attachment", System.StringComparison.OrdinalIgnoreCase)) {
				AddAttachment(part);
				continue;
			}
			AddMimeNode(part, LinkedResources());
		}
	}
}
