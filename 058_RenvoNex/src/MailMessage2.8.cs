/*
 * Assembles the message's MIME tree from its body text (Preamble), any complete TNEF encoder, the
 * alternate views, the inline parts and the attachments, and stores it in Body3.Body. It then
 * walks that tree to write each leaf and to prune attachments beyond nodeTotal. BuildMessage picks
 * one of three shapes: no views and no attachments; attachments without views; or alternate views.
 * contentHandle is shared between builds and is replaced each time. nodeCounter must be reset
 * before FlattenParts runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using RenvoNex;

internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder, ISerializable, IEnumerable<MailMessage2>
{
	private void BuildMessage()
	{
		MimeEntity2.EnsureInitialized();

		//Reply-To and Sender follow the From address only when requested.
		if (Priority == OptionFlags.SenderFromAddress)
		{
			// When Priority is SenderFromAddress, both headers copy From. Otherwise they are set
			// to null, so values from an earlier build do not persist.
			Body3.ReplyTo = Body3.From;
			Body3.Sender = Body3.From;
		}
		else
		{
			Body3.ReplyTo = null;
			Body3.Sender = null;
		}

		// The previous build's content part is disposed first, because every branch below may
		// overwrite the field.
		if (contentHandle != null)
		{
			contentHandle.Dispose();
			contentHandle = null;
		}

		if (AlternateViews.Count == 0 && Attachments.Count == 0)
		{
			//A single body, optionally with inline resources.
			if (!disposed && encoder != null && encoder.IsComplete)
			{
				MimePart2 tnefPart = new MimePart2();
				MemoryStream stream = new MemoryStream();
				encoder.WriteTnef(stream);
				tnefPart.SetTnefContent(stream.ToArray());
				contentHandle = tnefPart;
			}
			else if (!string.IsNullOrEmpty(Preamble))
			{
				// IsBodyParsed selects "text/html". Otherwise null is passed as the media type.
				contentHandle = MimePart2.Load(Preamble, BodyEncoding, IsBodyParsed ? "text/html" : null);
			}

			// With a body, the inline parts join it in a Related entity whose "type" parameter
			// records the body's media type. Without a body, they go into a Mixed entity. With no
			// body and no inline parts, Body3.Body is left as it was.
			if (InlineParts.Count > 0)
			{
				if (contentHandle != null)
				{
					MimeEntity2 related = new MimeEntity2(SignedResultCode.Related);
					related.ContentType.Parameters["type"] = contentHandle.ContentType.MediaType;
					related.ContentEncoding = contentHandle.Part.ContentEncoding;
					related.Parts.Add((MimeEntity3)contentHandle.Part);

					foreach (Attachment2 inlinePart in InlineParts)
					{
						inlinePart.Reset();
						related.Parts.Add((MimeEntity3)inlinePart.Part);
					}

					Body3.Body = (MimeEntity3)related;
				}
				else
				{
					MimeEntity2 mixed = new MimeEntity2(SignedResultCode.Mixed);

					foreach (Attachment2 inlinePart in InlineParts)
					{
						inlinePart.Reset();
						mixed.Parts.Add((MimeEntity3)inlinePart.Part);
					}

					Body3.Body = (MimeEntity3)mixed;
				}
			}
			else if (contentHandle != null)
			{
				Body3.Body = (MimeEntity3)contentHandle.Part;
			}
		}
		else if (AlternateViews.Count == 0 && Attachments.Count > 0)
		{
			//An encrypted message is carried by its pkcs7 attachment alone.
			string contentType = Body3.Headers["Content-Type"];
			string disposition = Body3.Headers["Content-Disposition"];

			// Both headers must be present, and the disposition match ignores case. The first
			// attachment with either pkcs7-mime spelling becomes the whole body. The early return
			// skips the nodeCounter reset and FlattenParts. If no attachment matches, the normal
			// Mixed layout follows.
			if (contentType != null && disposition != null
				&& (contentType.IndexOf("application/x-pkcs7-mime") != -1 || contentType.IndexOf("application/pkcs7-mime") != -1)
				&& disposition.IndexOf("Attachment", StringComparison.OrdinalIgnoreCase) != -1)
			{
				foreach (Attachment attachment in Attachments)
				{
					AttachmentPart part = attachment.InnerPart;
					if (part != null
						&& (part.ContentType.MediaType == "application/x-pkcs7-mime" || part.ContentType.MediaType == "application/pkcs7-mime"))
					{
						Body3.Body = (MimeEntity3)part.Part;
						return;
					}
				}
			}

			MimeEntity2 mixed = new MimeEntity2(SignedResultCode.Mixed);

			// A text part always leads the Mixed entity, empty when Preamble is empty.
			if (string.IsNullOrEmpty(Preamble))
				contentHandle = MimePart2.Load(string.Empty);
			else
				contentHandle = MimePart2.Load(Preamble, BodyEncoding, IsBodyParsed ? "text/html" : null);

			if (InlineParts.Count > 0)
			{
				MimeEntity2 related = new MimeEntity2(SignedResultCode.Related);
				related.ContentType.Parameters["type"] = contentHandle.ContentType.MediaType;
				related.ContentEncoding = contentHandle.Part.ContentEncoding;
				related.Parts.Add((MimeEntity3)contentHandle.Part);

				foreach (Attachment2 inlinePart in InlineParts)
				{
					inlinePart.Reset();
					related.Parts.Add((MimeEntity3)inlinePart.Part);
				}

				mixed.Parts.Add((MimeEntity3)related);
			}
			else
			{
				mixed.Parts.Add((MimeEntity3)contentHandle.Part);
			}

			foreach (Attachment attachment in Attachments)
			{
				AttachmentPart part = attachment.InnerPart;
				// Attachments without an InnerPart are skipped.
				if (part == null)
					continue;

				part.Reset();
				// Embedded messages are given EightBit transfer encoding.
				if (part.Part.ContentType.MediaType == "message/rfc822")
					part.Part.SetTransferEncoding(global::TransferEncoding.EightBit);

				mixed.Parts.Add((MimeEntity3)part.Part);
			}

			Body3.Body = (MimeEntity3)mixed;
		}
		else
		{
			//Alternative views, possibly signed, with inline resources and attachments.
			string signedType = Body3.Headers["Content-Type"];
			MimeEntity2 signedEntity = null;

			// The signed wrapper copies the header's content type. It is used only if a
			// pkcs7-signature attachment is found below.
			if (signedType != null && signedType.IndexOf("multipart/signed") != -1)
			{
				signedEntity = new MimeEntity2(SignedResultCode.Mixed);
				signedEntity.SetBodyWithContentType(null, new ContentType(signedType));
			}

			MimeEntity2 alternative = new MimeEntity2(SignedResultCode.Alternative);

			// The Preamble text becomes the first alternative, ahead of AlternateViews.
			if (!string.IsNullOrEmpty(Preamble))
			{
				contentHandle = MimePart2.Load(Preamble, BodyEncoding, IsBodyParsed ? "text/html" : null);
				alternative.Parts.Add((MimeEntity3)contentHandle.Part);
			}

			foreach (MimePart2 view in AlternateViews)
			{
				if (view == null)
					continue;

				view.Reset();
				// A view with children becomes a Related entity: the view first, then its
				// resources.
				if (view.Children.Count > 0)
				{
					MimeEntity2 related = new MimeEntity2(SignedResultCode.Related);
					related.ContentType.Parameters["type"] = view.ContentType.MediaType;
					related.ContentEncoding = view.Part.ContentEncoding;
					related.Parts.Add((MimeEntity3)view.Part);

					foreach (Attachment2 resource in view.Children)
					{
						resource.Reset();
						related.Parts.Add((MimeEntity3)resource.Part);
					}

					alternative.Parts.Add((MimeEntity3)related);
				}
				else
				{
					alternative.Parts.Add((MimeEntity3)view.Part);
				}
			}

			if (InlineParts.Count > 0)
			{
				MimeEntity2 related = new MimeEntity2(SignedResultCode.Related);

				// A lone alternative is placed in Related directly rather than as a one-child
				// container. For example, one HTML view plus two inline images gives a Related
				// entity of three parts.
				if (alternative.Parts.Count == 1)
				{
					related.Parts.Add(alternative.Parts[0]);
					related.ContentEncoding = alternative.Parts[0].ContentEncoding;
					related.ContentType.Parameters["type"] = alternative.Parts[0].ContentType.MediaType;
				}
				else
				{
					related.Parts.Add((MimeEntity3)alternative);
					related.ContentEncoding = alternative.ContentEncoding;
					related.ContentType.Parameters["type"] = alternative.ContentType.MediaType;
				}

				foreach (Attachment2 inlinePart in InlineParts)
				{
					inlinePart.Reset();
					related.Parts.Add((MimeEntity3)inlinePart.Part);
				}

				alternative = related;
			}

			if (Attachments.Count > 0)
			{
				MimePart signature = null;
				MimeEntity2 mixed = new MimeEntity2(SignedResultCode.Mixed);
				mixed.Parts.Add(alternative.Parts.Count == 1 ? alternative.Parts[0] : (MimeEntity3)alternative);

				foreach (Attachment attachment in Attachments)
				{
					if (attachment == null)
						continue;

					AttachmentPart part = attachment.InnerPart;
					if (part == null)
						continue;

					// Signature attachments are kept out of Mixed, and only the last one seen is
					// kept. If no signed wrapper exists, the signature is dropped.
					if (part.ContentType.MediaType != "application/pkcs7-signature")
					{
						part.Reset();
						if (part.Part.ContentType.MediaType == "message/rfc822")
							part.Part.SetTransferEncoding(global::TransferEncoding.EightBit);

						mixed.Parts.Add((MimeEntity3)part.Part);
					}
					else
					{
						signature = part.Part;
					}
				}

				if (signedEntity != null && signature != null)
				{
					signedEntity.Parts.Add((MimeEntity3)mixed);
					signedEntity.Parts.Add((MimeEntity3)signature);
					Body3.Body = (MimeEntity3)signedEntity;
				}
				else
				{
					Body3.Body = (MimeEntity3)mixed;
				}
			}
			else if (alternative.Parts.Count == 1 && string.IsNullOrEmpty(Preamble)
				&& !(IsBodyParsed && Preamble != string.Empty) && string.IsNullOrEmpty(Body2))
			{
				Body3.Body = alternative.Parts[0];
			}
			else
			{
				Body3.Body = (MimeEntity3)alternative;
			}
		}

		// The count restarts so the nodeTotal limit applies per build. If the body is not a
		// MimePart, the cast yields null and nothing is walked.
		nodeCounter = 0;
		FlattenParts(GetHeaders().Body as MimePart);
	}

	/// <summary>
	/// Walks the tree depth first, passing leaves to WriteBody and recursing into containers.
	/// Attachment children are counted in visit order across the whole tree. Once the count reaches
	/// nodeTotal, later attachments are removed, and i is decremented so the child shifted into
	/// slot i is not skipped. With nodeTotal 2 and attachments a, b and c, a is counted as 1, b as
	/// 2, and c is removed. Non-attachment parts are never removed.
	/// </summary>
	private void FlattenParts(MimePart node)
	{
		if (node == null)
			return;

		if (!(node is MimeEntity2))
		{
			// A root that is not a container is written directly and not counted.
			WriteBody(node);
			return;
		}

		MimeEntity2 entity = node as MimeEntity2;
		for (int i = 0; i < entity.Parts.Count; i++)
		{
			MimePart child = entity.Parts[i] as MimePart;

			//Counted parts beyond the limit are dropped.
			if (nodeCounter >= nodeTotal && child.IsAttachment)
			{
				entity.Parts.Remove((MimeEntity3)child);
				i--;
				continue;
			}

			if (child.IsAttachment)
				nodeCounter++;

			if (child is MimeEntity2)
				FlattenParts(child);
			else
				WriteBody(child);
		}
	}
}
