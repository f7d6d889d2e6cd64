/*
 * Stamps an evaluation notice into inline text parts of a built MIME tree and trims attachments
 * beyond a limit. It also walks a parsed message view to pick the plain and HTML body parts and
 * sends every other part to attachment collections. ExtractBodies recurses through MimeBundle
 * nodes and hands each leaf to InjectWarning. parseStep is not a local, so its count carries
 * across nested bundles. FindBodyParts, ScanAlternativeParts and ScanRelatedParts call each other
 * by multipart type, passing plainPart and htmlPart by reference, so the first match fills each
 * slot and later candidates become attachments.
 */
using System;
using System.IO;
using System.Text;

internal partial class MailMessage2
{
	private void ExtractBodies (BasePart part)
	{
		if (part == null)
			return;

		if (!(part is MimeBundle)) {
			InjectWarning (part);
			return;
		}

		var bundle = part as MimeBundle;
		// GetChildren() is read again on each pass because removal shrinks the list, and i-- keeps
		// the next child from being skipped. Example with Limit 2 and three attachments: the first
		// two raise parseStep from 0 to 2, and the third is removed.
		for (int i = 0; i < bundle.GetChildren ().Count; i++) {
			var child = bundle.GetChildren ()[i] as BasePart;
			if (parseStep >= Limit && child.IsAttachment) {
				bundle.GetChildren ().Remove ((AsciiValidator)child);
				i--;
				continue;
			}

			// Only attachments that are kept are counted toward Limit.
			if (child.IsAttachment)
				parseStep++;

			if (child is MimeBundle)
				ExtractBodies (child);
			else
				InjectWarning (child);
		}
	}

	private void InjectWarning (BasePart part)
	{
		if (part == null || part.IsAttachment)
			return;

		// InitializeLicense runs before every IsLicensed check, and the part is left unchanged
		// when IsLicensed returns false.
		InitializeLicense ();
		if (!IsLicensed ())
			return;

		string warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
		string text = part.GetText ();
		Encoding encoding = Encoding.UTF8;
		// The text is re-encoded with the part's own encoding. When the part has none, UTF-8 is
		// both used and assigned to the part, so the new bytes match the declared encoding.
		if (part.ContentEncoding () != null)
			encoding = part.ContentEncoding ();
		else
			part.ContentEncoding (Encoding.UTF8);

		// Text that already holds the notice is skipped, so repeated calls do not stack copies.
		if (text.Contains (warning))
			return;

		// For "<html><body class=x>Hi", "<body" is found at 6 and its ">" at 19, so the paragraph
		// is inserted at 20, right after the tag. If no ">" follows, index becomes 0 and the
		// insert lands after the first character.
		if (!string.IsNullOrEmpty (text.Trim ()) && text.ToLower ().Contains ("<body")) {
			int index = text.ToLower ().LastIndexOf ("<body");
			if (index > -1)
				index = text.IndexOf (">", index);
			if (index < 0)
				index = 0;
			text = text.Insert (index + 1, string.Format ("<p style=\"color:red;font-size:20px;\">{0}</p>", warning));
		} else {
			// Text without a body tag gets the notice as a first line, followed by CRLF.
			text = string.Concat (warning, "\r\n", text);
		}

		part.SetData (encoding.GetBytes (text));
	}

	/// <summary>
	/// Applies the same insertion rules as InjectWarning but returns the string and leaves encoding
	/// to the caller.
	/// </summary>
	internal string AppendEvaluationWarning (string text)
	{
		InitializeLicense ();
		if (!IsLicensed ())
			return text;

		string warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
		if (text.Contains (warning))
			return text;

		if (!string.IsNullOrEmpty (text.Trim ()) && text.ToLower ().Contains ("<body")) {
			int index = text.ToLower ().LastIndexOf ("<body");
			if (index > -1)
				index = text.IndexOf (">", index);
			if (index < 0)
				index = 0;
			text = text.Insert (index + 1, string.Format ("<p style=\"color:red;font-size:20px;\">{0}</p>", warning));
		} else {
			text = warning + "\r\n" + text;
		}

		return text;
	}

	private byte[] RenderToBytes ()
	{
		// BuildMessage runs first so Headers.Body is current. Flush comes before ToArray so that
		// output still held by the writer reaches the stream.
		BuildMessage ();
		using (var stream = new MemoryStream ()) {
			var writer = new LineWrapWriter (stream);
			Headers.Body.WriteTo (writer, false);
			writer.Flush ();
			return stream.ToArray ();
		}
	}

	/// <summary>
	/// Replaces the first attachment whose media type matches, ignoring case, after moving that
	/// entry's parts into the new attachment. With no match, the new attachment is appended.
	/// </summary>
	private void CollectPartsByType (string mediaType, Attachment3 attachment)
	{
		for (int i = 0; i < Attachments2.Count; i++) {
			if (string.Compare (Attachments2[i].GetContentType ().MediaType, mediaType, true) != 0)
				continue;

			if (Attachments2[i].GetParts () != null) {
				foreach (ContentEntry entry in Attachments2[i].GetParts ())
					attachment.GetParts ().Add (entry);
			}

			Attachments2[i] = attachment;
			return;
		}

		Attachments2.Add (attachment);
	}

	internal void FindBodyParts (MessageView view, ref MessagePart plainPart, ref MessagePart htmlPart)
	{
		if (view.GetChildParts ().Count < 1)
			return;

		// Only the first child can become a body. A text part fills its empty slot unless its
		// disposition type is "Attachment"; any non-text first part becomes an attachment.
		MessagePart first = view.GetChildParts ()[0];
		string mediaType = first.GetContentType ().MediaType;

		if (mediaType == "multipart/related") {
			CollectBodyParts ((MessageView)first, ref plainPart, ref htmlPart);
		} else if (mediaType == "multipart/alternative") {
			ScanAlternativeParts ((MessageView)first, ref plainPart, ref htmlPart);
		} else if (mediaType == "text/html") {
			if (htmlPart == null && (first.GetDisposition () == null || !first.GetDisposition ().GetDispositionType ().Equals ("Attachment", StringComparison.OrdinalIgnoreCase)))
				htmlPart = first;
			else
				AddAttachment (first);
		} else if (!mediaType.StartsWith ("text/", StringComparison.OrdinalIgnoreCase)) {
			AddAttachment (first);
		} else {
			if (plainPart == null && (first.GetDisposition () == null || !first.GetDisposition ().GetDispositionType ().Equals ("Attachment", StringComparison.OrdinalIgnoreCase)))
				plainPart = first;
			else
				AddAttachment (first);
		}

		// Remaining children are attachments. A nested view is opened one level deep, and its
		// direct children are added one by one.
		for (int i = 1; i < view.GetChildParts ().Count; i++) {
			if (view.GetChildParts ()[i] is MessageView) {
				foreach (MessagePart child in ((MessageView)view.GetChildParts ()[i]).GetChildParts ())
					AddAttachment (child);
			} else {
				AddAttachment (view.GetChildParts ()[i]);
			}
		}
	}

	private void ScanAlternativeParts (MessageView view, ref MessagePart plainPart, ref MessagePart htmlPart)
	{
		// multipart/mixed recurses into FindBodyParts. multipart/related is copied into an
		// Attachment3 whose parts ScanRelatedParts fills. Any other non-text type is copied the
		// same way without children.
		foreach (MessagePart part in view.GetChildParts ()) {
			string mediaType = part.GetContentType ().MediaType;
			Attachment3 related;

			switch (mediaType) {
			case "multipart/mixed":
				FindBodyParts ((MessageView)part, ref plainPart, ref htmlPart);
				break;
			case "multipart/related":
				related = new Attachment3 ();
				related.Set (part.GetContentType ());
				related.SetBody (part.GetBody ());
				related.Set (part.GetTransferEncoding ());
				ScanRelatedParts ((MessageView)part, related, ref plainPart, ref htmlPart);
				GetAttachmentParts ().Add (related);
				break;
			case "text/plain":
				if (plainPart == null && (part.GetDisposition () == null || !part.GetDisposition ().GetDispositionType ().Equals ("Attachment", StringComparison.OrdinalIgnoreCase)))
					plainPart = part;
				else
					AddAttachment (part);
				break;
			case "text/html":
				if (htmlPart == null && (part.GetDisposition () == null || !part.GetDisposition ().GetDispositionType ().Equals ("Attachment", StringComparison.OrdinalIgnoreCase)))
					htmlPart = part;
				else
					AddAttachment (part);
				break;
			default:
				related = new Attachment3 ();
				related.Set (part.GetContentType ());
				related.SetBody (part.GetBody ());
				related.Set (part.GetTransferEncoding ());
				GetAttachmentParts ().Add (related);
				break;
			}
		}
	}

	private void ScanRelatedParts (MessageView view, Attachment3 related, ref MessagePart plainPart, ref MessagePart htmlPart)
	{
		// Unlike ScanAlternativeParts, this method does not check disposition. Non-text types
		// become ContentEntry items inside related rather than top-level attachments.
		foreach (MessagePart part in view.GetChildParts ()) {
			string mediaType = part.GetContentType ().MediaType;
			switch (mediaType) {
			case "text/plain":
				if (plainPart != null)
					AddAttachment (part);
				else
					plainPart = part;
				break;
			case "text/html":
				if (htmlPart != null)
					AddAttachment (part);
				else
					htmlPart = part;
				break;
			default:
				AddPartEntry (part, related.GetParts ());
				break;
			}
		}
	}

	private void AddPartEntry (MessagePart part, DisposableItemList entries)
	{
		var entry = new ContentEntry ();
		entry.SetBody (part.GetBody ());
		entry.Set (part.GetContentType ());
		entry.Set (part.GetTransferEncoding ());
		entries.Add (entry);
	}

	private void AddAttachment (MessagePart part)
	{
		// The part's own file name is used only when the copied headers give none.
		var attachment = new AttachmentPart ();
		attachment.Set (part.GetContentType ());
		attachment.Writer.SetContentDisposition (part.GetDisposition ());
		attachment.Set (part.GetTransferEncoding ());
		if (string.IsNullOrEmpty (attachment.FileName ()))
			attachment.FileName (part.GetFileName ());

		Attachments ().Add (attachment.ToAttachment ());
	}
}
