using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using RenvoNex;
using RenvoNex.Outlook;

internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder, ISerializable, IEnumerable<MailMessage2>
{
	/// <summary>
	/// Dispatches the first child through one media-type table and every later child through a
	/// second table, so the first child is read as the message body and the others mostly as
	/// attachments; a nested multipart/mixed re-enters this method with TMessageDataOnly false, so
	/// the caller's flag only reaches the first level.
	/// </summary>
	private void CollectAttachments(MimeEntity3 TReviewPart, bool TMessageDataOnly)
	{
		if (TReviewPart == null)
			return;
		if (!(TReviewPart is MimeEntity2))
			return;

		Collection<MimeEntity3> owner = ((MimeEntity2)TReviewPart).fcp();
		if (owner == null || owner.Count < 1)
			return;

		// A part with no content type gets application/octet-stream, and fbh stores it back on the
		// part, so later reads of the same part see that value.
		ContentType contentType = owner[0].fbg();
		if (contentType == null)
		{
			contentType = new ContentType("application/octet-stream");
			owner[0].fbh(contentType);
		}
		// The media type is lowercased because every key in these tables is lowercase, which makes
		// the lookups case-insensitive.
		string mediaType = contentType.MediaType.ToLower();

		// The table is built on the first call and kept in the static KeywordTables, so later
		// calls reuse it.
		if (KeywordTables.KeyTableDm == null)
		{
			var m = new Dictionary<string, int>(6);
			m.Add("multipart/report", 0);
			m.Add("multipart/related", 1);
			m.Add("multipart/alternative", 2);
			m.Add("multipart/mixed", 3);
			m.Add("text/plain", 4);
			m.Add("text/html", 5);
			KeywordTables.KeyTableDm = m;
		}

		int id;
		if (KeywordTables.KeyTableDm.TryGetValue(mediaType, out id))
		{
			switch (id)
			{
				case 0:
					LoadSubparts(owner[0]);
					break;
				case 1:
					CollectInlineParts(owner[0]);
					break;
				case 2:
					ParseBodyParts(owner[0]);
					break;
				case 3:
					CollectAttachments(owner[0], false);
					break;
				case 4:
					SetBodyText(owner[0] as MimePart, false, null);
					break;
				case 5:
					LoadBody(owner[0] as MimePart, false, null);
					break;
			}
		}
		else if (mediaType.StartsWith("text/"))
		{
			SetBodyText(owner[0] as MimePart, false, null);
		}
		else
		{
			// Any other first child, for example image/png, goes to ProcessMessagePart. This is
			// the only call here that passes the caller's TMessageDataOnly through.
			ProcessMessagePart(owner[0] as MimePart, TMessageDataOnly);
		}

		// Starts at 1 because the first child was handled above.
		for (int i = 1; i < owner.Count; i++)
		{
			ContentType contentType_0 = owner[i].fbg();
			if (contentType_0 == null)
			{
				contentType_0 = new ContentType("application/octet-stream");
				owner[i].fbh(contentType_0);
			}
			string mediaType_1 = contentType_0.MediaType.ToLower();

			// This second table holds a different set of types: text/html and multipart/report are
			// absent. A later text/html child therefore ends up in ProcessMessagePart as an
			// attachment and not as a body.
			if (KeywordTables.KeyTableDn == null)
			{
				var n = new Dictionary<string, int>(6);
				n.Add("multipart/parallel", 0);
				n.Add("multipart/related", 1);
				n.Add("multipart/mixed", 2);
				n.Add("multipart/alternative", 3);
				n.Add("multipart/appledouble", 4);
				n.Add("text/plain", 5);
				KeywordTables.KeyTableDn = n;
			}

			int id_2;
			if (!KeywordTables.KeyTableDn.TryGetValue(mediaType_1, out id_2))
			{
				ProcessMessagePart(owner[i] as MimePart, false);
				continue;
			}

			switch (id_2)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				{
					// A nested multipart here is opened only one level deep, and each child is
					// sent to ProcessMessagePart whatever its own type is.
					Collection<MimeEntity3> arrayData = ((MimeEntity2)owner[i]).fcp();
					if (arrayData != null && arrayData.Count >= 1)
					{
						foreach (MimePart sectionObject in arrayData)
							ProcessMessagePart(sectionObject, false);
					}
					break;
				}
				case 5:
				{
					// The disposition type is compared to "Attachment" without regard to case; any
					// other part falls through to the name test.
					ContentDisposition textDisposition = owner[i].fbf().xx("Content-Disposition") as ContentDisposition;
					// Example: a text/plain part with an attachment disposition is added as an
					// attachment. With any other disposition or none, it becomes body text if its
					// content type has no Name, and an attachment if it has one, such as
					// "notes.txt".
					if (textDisposition != null && textDisposition.fqg().Equals("Attachment", StringComparison.OrdinalIgnoreCase))
					{
						Attachments().Add(new AttachmentPart(owner[i] as MimePart).ToAttachment());
					}
					else if (string.IsNullOrEmpty(owner[i].fbg().Name))
					{
						SetBodyText(owner[i] as MimePart, false, null);
					}
					else
					{
						Attachments().Add(new AttachmentPart(owner[i] as MimePart).ToAttachment());
					}
					break;
				}
				default:
				{
					ProcessMessagePart(owner[i] as MimePart, false);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Plain and HTML children become bodies through TNotesMessages, and every other child is added
	/// to TNotesMessages.Children() as an Attachment2.
	/// </summary>
	private void CollectBodies(MimeEntity3 TReviewPart, MimePart2 TNotesMessages)
	{
		if (TReviewPart == null)
			return;
		if (!(TReviewPart is MimeEntity2))
			return;

		Collection<MimeEntity3> owner = ((MimeEntity2)TReviewPart).fcp();
		if (owner == null || owner.Count < 1)
			return;

		foreach (MimePart Data1Range in owner)
		{
			ContentType contentType = Data1Range.fbg();
			if (contentType == null)
			{
				contentType = new ContentType("application/octet-stream");
				Data1Range.fbh(contentType);
			}

			string Hexed = contentType.MediaType.ToLower();
			switch (Hexed)
			{
				case "text/plain":
				{
					SetBodyText(Data1Range, false, TNotesMessages);
					break;
				}
				case "text/html":
				{
					LoadBody(Data1Range, false, TNotesMessages);
					break;
				}
				default:
				{
					TNotesMessages.Children().Add(new Attachment2(Data1Range));
					break;
				}
			}
		}
	}

	private void RemoveRtfBodies()
	{
		MimePart2 attachment = null;

		// Looks for the first entry whose media type is text/rtf, ignoring case, and skips null
		// entries. The loop breaks before removing, so the collection is not changed while it is
		// being enumerated, and only that first match is removed.
		foreach (MimePart2 sectionObject in __n4e07408562bedb8b60ce05c1())
		{
			if (sectionObject == null)
				continue;
			if (string.Compare(sectionObject.ContentType().MediaType, "text/rtf", StringComparison.OrdinalIgnoreCase) == 0)
			{
				attachment = sectionObject;
				break;
			}
		}

		if (attachment != null)
			__n4e07408562bedb8b60ce05c1().Remove(attachment);
	}

	private void CollectInlineParts(MimeEntity3 TReviewPart)
	{
		if (TReviewPart == null)
			return;
		if (!(TReviewPart is MimeEntity2))
			return;

		Collection<MimeEntity3> owner = ((MimeEntity2)TReviewPart).fcp();
		if (owner == null || owner.Count < 1)
			return;

		foreach (MimePart Data1Range in owner)
		{
			ContentType contentType_1 = Data1Range.fbg();
			if (contentType_1 == null)
			{
				contentType_1 = new ContentType("application/octet-stream");
				Data1Range.fbh(contentType_1);
			}

			string contentType = contentType_1.MediaType.ToLower();
			// Inside this switch, continue moves on to the next child of the foreach, so body
			// types never reach the disposition test below.
			switch (contentType)
			{
				case "multipart/alternative":
					ParseBodyParts(Data1Range);
					continue;
				case "text/plain":
					SetBodyText(Data1Range, false, null);
					continue;
				case "text/html":
					LoadBody(Data1Range, false, null);
					continue;
			}

			ContentDisposition disposition = Data1Range.fbf().xx("Content-Disposition") as ContentDisposition;

			bool isAttachment;
			if (disposition == null)
				isAttachment = contentType.StartsWith("application/");
			else
				isAttachment = disposition.fqg().Equals("Attachment", StringComparison.OrdinalIgnoreCase);

			if (isAttachment)
				ProcessMessagePart(Data1Range, false);
			else
				LinkedResources().Add(new Attachment2(Data1Range));
		}
	}

	private string GetFileName(MimePart part)
	{
		if (part == null)
			throw new ArgumentNullException("part");

		ContentType contentType = part.fbg();
		// The base name numbers from the current attachment count. Example: with 2 attachments the
		// base is "ATT00003".
		string fileName = string.Format("ATT{0:D5}", Attachments2.Count + 1);

		if (contentType == null || contentType.MediaType == null)
		{
			fileName += ".dat";
			return fileName;
		}

		string requestValueFromInternet = contentType.MediaType.ToLower();

		if (KeywordTables.acdo == null)
		{
			var ference = new Dictionary<string, int>(6);
			ference.Add("application/octet-stream", 0);
			ference.Add("message/rfc822", 1);
			ference.Add("text/plain", 2);
			ference.Add("image/gif", 3);
			ference.Add("image/png", 4);
			ference.Add("image/jpeg", 5);
			KeywordTables.acdo = ference;
		}

		int id;
		if (!KeywordTables.acdo.TryGetValue(requestValueFromInternet, out id))
			id = -1;

		switch (id)
		{
			case 0:
			{
				fileName += ".bin";
				break;
			}
			case 1:
			{
				EncodedText name = null;
				// For an embedded message, the headers of the inner message are parsed and its
				// Subject becomes the file name. The stream is rewound before parsing and again in
				// finally, so later readers start at position 0. A parse failure is swallowed, and
				// the ATT name is kept.
				if (part.BodyStream() != null && part.BodyStream().Length > 0)
				{
					part.Rewind();
					try
					{
						MimeParser TMessage = new MimeParser(part.BodyStream());
						OutlookHeaderCollection outlookHeaders = TMessage.ReadHeaders();
						part.Rewind();
						name = outlookHeaders.xx(AttributeKeys.img(SearchScope.Subject)) as EncodedText;
					}
					catch
					{
					}
					finally
					{
						part.Rewind();
					}
				}

				if (name != null && !string.IsNullOrEmpty(name.Text))
				{
					fileName = name.Text;
				}
				fileName += ".eml";
				break;
			}
			case 2:
			{
				fileName += ".txt";
				break;
			}
			case 3:
			{
				fileName += ".gif";
				break;
			}
			case 4:
			{
				fileName += ".png";
				break;
			}
			case 5:
			{
				fileName += ".jpg";
				break;
			}
			default:
			{
				// The extension for an unlisted type is the subtype, taken from the media type in
				// its original case. Example: "audio/mpeg" gives "ATT00003.mpeg", and a value with
				// no slash gives ".dat".
				int slash = contentType.MediaType.IndexOf('/');
				if (slash > -1)
					fileName = fileName + "." + contentType.MediaType.Substring(slash + 1);
				else
					fileName += ".dat";
				break;
			}
		}

		return fileName;
	}

	private void ProcessMessagePart(MimePart TMessagePart, bool TMessageDataOnly)
	{
		if (TMessagePart == null)
			return;

		AttachmentPart attachment;
		if (TMessageDataOnly)
		{
			// When TMessageDataOnly is true, the attachment is built only from the body stream and
			// tw(). The Content-ID header and the disposition file name are therefore copied over
			// by hand below.
			attachment = new AttachmentPart(TMessagePart.BodyStream(), TMessagePart.fbg().tw());
		}
		else
		{
			attachment = new AttachmentPart(TMessagePart);
		}

		if (TMessageDataOnly)
		{
			string content = TMessagePart.fbf()[AttributeKeys.img(SearchScope.ContentId)];

			if (string.IsNullOrEmpty(attachment.__n5feceb66ffc86f38d952786c()))
			{
				ContentDisposition disposition = TMessagePart.AttachedObject();
				if (disposition != null && !string.IsNullOrEmpty(disposition.fqj()))
				{
					attachment.__n5feceb66ffc86f38d952786c(disposition.fqj());
				}
			}

			if (!string.IsNullOrEmpty(content))
			{
				attachment.Part().fbf()[AttributeKeys.img(SearchScope.ContentId)] = content;
			}
		}

		// GetFileName runs only when no name came from the part or its disposition. It runs before
		// the TNEF check, so a TNEF part is named too.
		if (string.IsNullOrEmpty(attachment.__n5feceb66ffc86f38d952786c()))
		{
			attachment.__n5feceb66ffc86f38d952786c(GetFileName(TMessagePart));
		}

		// A TNEF part, while this object is not disposed, is expanded through AddTnefParts and
		// kept in encoder. It is never added to Attachments itself.
		if (TnefDocument.IsTnefAttachment(TMessagePart) && !disposed)
		{
			TnefDocument A_3 = new TnefDocument(attachment);
			this.AddTnefParts(A_3);
			encoder = A_3;
			return;
		}

		Attachments().Add(attachment.ToAttachment());
	}
}
