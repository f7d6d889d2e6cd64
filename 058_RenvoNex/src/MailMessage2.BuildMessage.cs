/*
 * Builds the message's MIME tree in Headers.Body from the body text, the views in
 * AlternateViewList(), the resources in AlternateViews and the attachments, and copies the
 * contents of a TNEF message into alternate views. BuildMessage picks one of three layouts: no
 * views and no attachments, attachments only, or at least one view. It then resets parseStep and
 * passes the finished body to ExtractBodies. CurrentPart is shared state: BuildMessage disposes it
 * at the start and rebuilds it from the body. ReplaceContentIdReferences rewrites a reference to
 * "cid:" form when the entry links to a file: URI.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Collections.Generic;
using RenvoNex;

internal partial class MailMessage2 : IDisposable, IMailMessage, IMailbocydaRel, ISerializable, IEnumerable<MailMessage2>
{

	/// <summary>
	/// Adds the TNEF message's compressed body as a text/rtf alternate view and its text body as a
	/// UTF-8 text/html view, copying its attachments into Attachments() on the way. A null input
	/// throws.
	/// </summary>
	void ExtractTnefBody(TnefMessage tnefMessage)
	{
		if (tnefMessage == null)
		{
			throw new ArgumentNullException("tnefAttachment");
		}
		byte[] rtfBody = tnefMessage.ExtractCompressedBody();
		tnefMessage.ExtractAttachments(Attachments());
		byte[] htmlBody = tnefMessage.GetTextBody();
		if (rtfBody != null)
		{
			Attachment3 rtfPart = new Attachment3(new MemoryStream(rtfBody), "text/rtf");
			AlternateViewList().Add(rtfPart);
		}
		if (htmlBody != null)
		{
			ContentType contentType = new ContentType("text/html; charset=UTF-8");
			Attachment3 htmlPart = new Attachment3(new MemoryStream(htmlBody), contentType);
			AlternateViewList().Add(htmlPart);
			// A Body3 that is already set is kept, so the HTML text only fills an empty body.
			if (string.IsNullOrEmpty(Body3))
			{
				Body3 = Encoding.UTF8.GetString(htmlBody);
			}
		}
	}

	/// <summary>
	/// Returns the text unchanged when it is null or empty, when the entry has no link, or when the
	/// link is relative or not a file: URI. For example, with ContentId "logo", every occurrence of
	/// reference becomes "cid:logo".
	/// </summary>
	string ReplaceContentIdReferences(string text, ContentEntry entry, string reference)
	{
		if (string.IsNullOrEmpty(text) == false)
		{
			if (entry.ContentLink() != null)
			{
				if (entry.ContentLink().IsAbsoluteUri == true)
				{
					if (entry.ContentLink().AbsoluteUri.StartsWith("file:"))
					{
						text = text.Replace(reference, "cid:" + entry.ContentId());
					}
				}
			}
		}
		return text;
	}


	void BuildMessage()
	{
		Attachment3 bodyPart = null;
		MemoryStream memoryStream = null;

		MimeBundle.Initialize();
		// Only SyncFlags.OnSuccess copies Sender into ReplyTo and Organizer; any other value
		// clears both.
		switch (this.GetItems())
		{
			default:
				Headers.ReplyTo = null;
				Headers.Organizer = null;
				break;

			case SyncFlags.OnSuccess:
				{
					Headers.ReplyTo = Headers.Sender;
					Headers.Organizer = Headers.Sender;
					break;
				}
		}

		// Disposing the previous part lets each call start from a newly built body part.
		if (CurrentPart != null)
		{
			CurrentPart.Dispose();
			CurrentPart = null;
		}

		if (AlternateViewList().Count == 0 && Attachments().Count == 0)
		{
			// A locked or unset BodyStream is ignored; otherwise its serialized attributes become
			// the raw content of the body part.
			if (IsStreamLocked == false)
			{
				if (BodyStream != null)
				{
					if (BodyStream.IsSet == true)
					{
						bodyPart = new Attachment3();
						memoryStream = new MemoryStream();
						BodyStream.WriteAttributes(memoryStream);
						bodyPart.SetContent(memoryStream.ToArray());
						CurrentPart = bodyPart;
					}
				}
			}

			// The Body2 text is the fallback; a null content type is passed unless IsBodyHtml2 is
			// true.
			if (CurrentPart == null)
			{
				if (string.IsNullOrEmpty(Body2) == false)
				{
					CurrentPart = Attachment3.LoadEncoded(Body2, BodyEncoding,
						(IsBodyHtml2 == true) ? "text/html" : null);
				}
			}

			// With resources present, the body becomes the root of a multipart/related bundle,
			// which copies the root's media type into "type" and the root's content id.
			if (AlternateViews.Count > 0)
			{
				if (CurrentPart != null)
				{
					MimeBundle bundle = new MimeBundle(ResponseStatus.Related);
					bundle.GetMimeType().Parameters["type"] = CurrentPart.GetContentType().MediaType;
					bundle.SetContentId(CurrentPart.GetEntity().GetContentId());
					bundle.Parts().Add(CurrentPart.GetEntity());

					foreach (ContentEntry entry in AlternateViews)
					{
						entry.Prepare();
						bundle.Parts().Add(entry.GetEntity());
					}

					Headers.Body = bundle;
				}
				else
				{
					// With no body part, the resources alone go into a mixed bundle, skipping null
					// entries.
					MimeBundle bundle = new MimeBundle(ResponseStatus.Mixed);

					foreach (ContentEntry entry in AlternateViews)
					{
						if (entry == null)
						{
							continue;
						}
						entry.Prepare();
						bundle.Parts().Add(entry.GetEntity());
					}

					Headers.Body = bundle;
				}
			}
			else
			{
				if (CurrentPart != null)
				{
					Headers.Body = CurrentPart.GetEntity();
				}
			}
		}
		else if (AlternateViewList().Count == 0 && Attachments().Count > 0)
		{
			// An S/MIME message needs a pkcs7-mime Content-Type, plus a Content-Disposition
			// containing "attachment" in any case.
			string strContentType = Headers.Headers["Content-Type"];
			string strContentDisposition = Headers.Headers["Content-Disposition"];
			AttachmentPart attachmentPart = null;

			if (strContentType != null)
			{
				if (strContentDisposition != null)
				{
					if ((strContentType.IndexOf("application/x-pkcs7-mime") != -1) || (strContentType.IndexOf("application/pkcs7-mime") != -1))
					{
						if (strContentDisposition.IndexOf("Attachment", StringComparison.OrdinalIgnoreCase) != -1)
						{
							foreach (Attachment status in Attachments())
							{
								attachmentPart = status.GetStore();

								if (attachmentPart == null)
								{
									continue;
								}

								if ((attachmentPart.GetContentType().MediaType != "application/x-pkcs7-mime") &&
									(attachmentPart.GetContentType().MediaType != "application/pkcs7-mime"))
								{
									continue;
								}

								// The first pkcs7-mime attachment becomes the whole body, and the
								// early return skips the parseStep reset and ExtractBodies below.
								Headers.Body = attachmentPart.GetEntity();
								return;
							}
						}
					}
				}
			}

			MimeBundle Mixed = new MimeBundle(ResponseStatus.Mixed);

			// Create body

			if (string.IsNullOrEmpty(Body2))
			{
				// An empty text part keeps the body as the first part of the mixed bundle even
				// when Body2 is empty.
				CurrentPart = Attachment3.LoadText(string.Empty);
			}
			else
			{
				CurrentPart = Attachment3.LoadEncoded(Body2, BodyEncoding,
					(IsBodyHtml2 == true) ? "text/html" : null);
			}

			if (AlternateViews.Count > 0)
			{
				MimeBundle Related = new MimeBundle(ResponseStatus.Related);
				Related.GetMimeType().Parameters["type"] = CurrentPart.GetContentType().MediaType;
				Related.SetContentId(CurrentPart.GetEntity().GetContentId());
				Related.Parts().Add(CurrentPart.GetEntity());

				foreach (ContentEntry Resource in AlternateViews)
				{
					Resource.Prepare();
					Related.Parts().Add(Resource.GetEntity());
				}

				Mixed.Parts().Add(Related);
			}
			else
			{
				Mixed.Parts().Add(CurrentPart.GetEntity());
			}

			foreach (Attachment status in Attachments())
			{
				AttachmentPart part = status.GetStore();

				if (part == null)
				{
					continue;
				}

				part.Prepare();

				// Embedded message/rfc822 attachments are forced to 8-bit transfer encoding.
				if (part.GetEntity().GetMimeType().MediaType == "message/rfc822")
				{
					part.GetEntity().SetTransferEncoding(SyncState3.EightBit);
				}

				Mixed.Parts().Add(part.GetEntity());
			}

			Headers.Body = Mixed;
		}
		else
		{
			string strContentType = Headers.Headers["Content-Type"];
			MimeBundle Signed = null;

			if (strContentType != null)
			{
				// A multipart/signed header starts a bundle that is created as Mixed and then
				// loaded with the existing Content-Type value.
				if (strContentType.IndexOf("multipart/signed") != -1)
				{
					Signed = new MimeBundle(ResponseStatus.Mixed);
					Signed.Load(null, new ContentType(strContentType));
				}
			}

			// Create body

			MimeBundle Alternative = new MimeBundle(ResponseStatus.Alternative);

			// Adding the body text first puts it ahead of every view in the alternative bundle.
			if (string.IsNullOrEmpty(Body2) == false)
			{
				CurrentPart = Attachment3.LoadEncoded(Body2, BodyEncoding,
					(IsBodyHtml2 == true) ? "text/html" : null);
				Alternative.Parts().Add(CurrentPart.GetEntity());
			}

			foreach (Attachment3 view in AlternateViewList())
			{
				if (view == null)
				{
					continue;
				}

				view.Prepare();

				// A view with its own parts is wrapped in a related bundle whose root is the view
				// itself.
				if (view.GetParts().Count > 0)
				{
					MimeBundle viewRelated = new MimeBundle(ResponseStatus.Related);
					viewRelated.GetMimeType().Parameters["type"] = view.GetContentType().MediaType;
					viewRelated.SetContentId(view.GetEntity().GetContentId());
					viewRelated.Parts().Add(view.GetEntity());

					foreach (ContentEntry Resource in view.GetParts())
					{
						Resource.Prepare();
						viewRelated.Parts().Add(Resource.GetEntity());
					}

					Alternative.Parts().Add(viewRelated);
				}
				else
				{
					Alternative.Parts().Add(view.GetEntity());
				}
			}

			if (AlternateViews.Count > 0)
			{
				MimeBundle Related = new MimeBundle(ResponseStatus.Related);

				// A one-part alternative is unwrapped, so the related bundle takes that part's
				// content id and media type directly.
				if (Alternative.Parts().Count == 1)
				{
					Related.Parts().Add(Alternative.Parts()[0]);
					Related.SetContentId(Alternative.Parts()[0].GetContentId());
					Related.GetMimeType().Parameters["type"] = Alternative.Parts()[0].GetMimeType().MediaType;
				}
				else
				{
					Related.Parts().Add(Alternative);
					Related.SetContentId(Alternative.GetContentId());
					Related.GetMimeType().Parameters["type"] = Alternative.GetMimeType().MediaType;
				}

				foreach (ContentEntry Resource in AlternateViews)
				{
					Resource.Prepare();
					Related.Parts().Add(Resource.GetEntity());
				}

				Alternative = Related;
			}

			// Add signed attachment

			if (Attachments().Count > 0)
			{
				AsciiValidator signature = null;
				AttachmentPart part = null;
				MimeBundle Mixed = new MimeBundle(ResponseStatus.Mixed);
				// A single alternative part is added alone rather than wrapped.
				AsciiValidator mimeBody = Alternative.Parts().Count == 1 ?
					Alternative.Parts()[0] : Alternative;

				Mixed.Parts().Add(mimeBody);

				foreach (Attachment status in Attachments())
				{
					if (status == null)
					{
						continue;
					}

					part = status.GetStore();

					if (part == null)
					{
						continue;
					}

					// The signature is held back from the mixed bundle; if several exist, the last
					// one wins.
					if (part.GetContentType().MediaType == "application/pkcs7-signature")
					{
						signature = part.GetEntity();
						continue;
					}

					part.Prepare();

					if (part.GetEntity().GetMimeType().MediaType == "message/rfc822")
					{
						part.GetEntity().SetTransferEncoding(SyncState3.EightBit);
					}

					Mixed.Parts().Add(part.GetEntity());
				}

				// Signed is used only when both the header and a signature exist, giving [Mixed,
				// signature]. Otherwise the signature is dropped and Mixed becomes the body.
				if (Signed != null && signature != null)
				{
					Signed.Parts().Add(Mixed);
					Signed.Parts().Add(signature);
					Headers.Body = Signed;
				}
				else
				{
					Headers.Body = Mixed;
				}
			}
			else
			{
				// The bundle is kept when it does not hold exactly one part or Body2 has text.
				// Example: one view, Body2 null, IsBodyHtml2 false and Body3 empty reaches the
				// last branch, which uses part [0] alone.
				if (Alternative.Parts().Count != 1 || string.IsNullOrEmpty(Body2) == false)
				{
					Headers.Body = Alternative;
				}
				else
				{
					if (this.IsBodyHtml2 == true && Body2 == string.Empty)
					{
						Headers.Body = Alternative;
					}
					else
					{
						if (string.IsNullOrEmpty(Body3) == false)
						{
							Headers.Body = Alternative;
						}
						else
						{
							Headers.Body = Alternative.Parts()[0];
						}
					}
				}
			}
		}

		// parseStep is reset before ExtractBodies, which receives null when the body is not a
		// BasePart.
		parseStep = 0;

		ExtractBodies(GetHeaders().Body as
			BasePart);
		return;
	}
}
