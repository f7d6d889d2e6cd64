/*
 * Models a fixed set of mail header kinds as shared instances, each told apart by its own Guid,
 * and maps each one to the header's name text. Static field initializers create every instance
 * first, then the static constructor registers each one with its name in a shared table. ToString
 * and the implicit string conversion read that table, while Equals and GetHashCode compare only
 * the Guid, which is how the table finds an instance.
 */
using System;
using System.Collections;

/// <summary>
/// Each header kind exists as one shared instance reached through a static property; == is not
/// overloaded, so it compares references, while Equals compares Guids.
/// </summary>
internal sealed class MailHeaderType
{
	/// <summary>
	/// Identity of the header kind; Equals and GetHashCode use only this value.
	/// </summary>
	private Guid uniqueId;

	/// <summary>
	/// Shared map from header instance to its name text, filled once in the static constructor and
	/// read by ToString.
	/// </summary>
	private static Hashtable names;

	/// <summary>
	/// Each static field gets a distinct Guid, so no two kinds compare equal and the Add calls
	/// below never meet a duplicate key, which would throw ArgumentException.
	/// </summary>
	private static MailHeaderType inReplyTo = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722600}"));

	private static MailHeaderType xMailer = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722601}"));

	private static MailHeaderType xConfirmReadingTo = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722602}"));

	private static MailHeaderType references = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722603}"));

	private static MailHeaderType to = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722604}"));

	private static MailHeaderType subject = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722605}"));

	private static MailHeaderType replyTo = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722606}"));

	private static MailHeaderType sender = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722607}"));

	private static MailHeaderType returnPath = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722608}"));

	private static MailHeaderType received = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722609}"));

	private static MailHeaderType newsgroups = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB72260A}"));

	private static MailHeaderType mimeVersion = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB72260B}"));

	private static MailHeaderType messageId = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB72260C}"));

	private static MailHeaderType followupTo = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB72260D}"));

	private static MailHeaderType from = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB72260E}"));

	private static MailHeaderType date = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB72260F}"));

	private static MailHeaderType contentTransferEncoding = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722610}"));

	private static MailHeaderType contentType = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722611}"));

	private static MailHeaderType comments = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722612}"));

	private static MailHeaderType cc = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722613}"));

	private static MailHeaderType bcc = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722614}"));

	private static MailHeaderType approvedBy = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722615}"));

	private static MailHeaderType apparentlyTo = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722616}"));

	private static MailHeaderType importanceType = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722617}"));

	private static MailHeaderType sensitivity = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722618}"));

	private static MailHeaderType dispositionNotificationTo = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722619}"));

	private static MailHeaderType returnReceiptTo = new MailHeaderType(new Guid("{83E7B4E7-D446-4113-90A7-878AFB722620}"));

	/// <summary>
	/// Runs after all the static field initializers above, so every instance passed to Add is
	/// already built; Hashtable.Add throws on a null key.
	/// </summary>
	static MailHeaderType()
	{
		// The keys are header objects, not strings, so the comparer's case rules never apply; for
		// non-string keys it falls back to the objects' own Equals and GetHashCode, which match by
		// Guid.
		names = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
		names.Add(xMailer, "X-Mailer");
		names.Add(apparentlyTo, "Apparently-To");
		names.Add(approvedBy, "Approved-By");
		names.Add(bcc, "Bcc");
		names.Add(cc, "Cc");
		names.Add(comments, "Comments");
		names.Add(contentTransferEncoding, "Content-Transfer-Encoding");
		names.Add(contentType, "Content-Type");
		names.Add(date, "Date");
		names.Add(followupTo, "Followup-To");
		names.Add(from, "From");
		names.Add(inReplyTo, "In-Reply-To");
		names.Add(messageId, "Message-ID");
		names.Add(mimeVersion, "MIME-Version");
		names.Add(newsgroups, "Newsgroups");
		names.Add(received, "Received");
		names.Add(references, "References");
		names.Add(replyTo, "Reply-To");
		names.Add(returnPath, "Return-Path");
		names.Add(sender, "Sender");
		names.Add(subject, "Subject");
		names.Add(to, "To");
		names.Add(xConfirmReadingTo, "X-Confirm-Reading-To");
		names.Add(importanceType, "Importance");
		names.Add(sensitivity, "Sensitivity");
		names.Add(dispositionNotificationTo, "Disposition-Notification-To");
		names.Add(returnReceiptTo, "Return-Receipt-To");
	}

	/// <summary>
	/// Private, so only the static fields above create instances, and the given Guid is the whole
	/// identity.
	/// </summary>
	private MailHeaderType(Guid uniqueID)
	{
		uniqueId = uniqueID;
	}

	public static MailHeaderType ApparentlyTo
	{
		get
		{
			return apparentlyTo;
		}
	}

	public static MailHeaderType ApprovedBy
	{
		get
		{
			return approvedBy;
		}
	}

	public static MailHeaderType Bcc
	{
		get
		{
			return bcc;
		}
	}

	public static MailHeaderType Cc
	{
		get
		{
			return cc;
		}
	}

	public static MailHeaderType DispositionNotificationTo
	{
		get
		{
			return dispositionNotificationTo;
		}
	}

	public static MailHeaderType ReturnReceiptTo
	{
		get
		{
			return returnReceiptTo;
		}
	}

	public static MailHeaderType Comments
	{
		get
		{
			return comments;
		}
	}

	public static MailHeaderType ContentType
	{
		get
		{
			return contentType;
		}
	}

	public static MailHeaderType ContentTransferEncoding
	{
		get
		{
			return contentTransferEncoding;
		}
	}

	public static MailHeaderType Date
	{
		get
		{
			return date;
		}
	}

	public static MailHeaderType From
	{
		get
		{
			return from;
		}
	}

	public static MailHeaderType FollowupTo
	{
		get
		{
			return followupTo;
		}
	}

	public static MailHeaderType InReplyTo
	{
		get
		{
			return inReplyTo;
		}
	}

	public static MailHeaderType MessageId
	{
		get
		{
			return messageId;
		}
	}

	public static MailHeaderType MimeVersion
	{
		get
		{
			return mimeVersion;
		}
	}

	public static MailHeaderType Newsgroups
	{
		get
		{
			return newsgroups;
		}
	}

	public static MailHeaderType Received
	{
		get
		{
			return received;
		}
	}

	public static MailHeaderType ReturnPath
	{
		get
		{
			return returnPath;
		}
	}

	public static MailHeaderType Sender
	{
		get
		{
			return sender;
		}
	}

	public static MailHeaderType ReplyTo
	{
		get
		{
			return replyTo;
		}
	}

	public static MailHeaderType Subject
	{
		get
		{
			return subject;
		}
	}

	public static MailHeaderType To
	{
		get
		{
			return to;
		}
	}

	public static MailHeaderType References
	{
		get
		{
			return references;
		}
	}

	public static MailHeaderType XMailer
	{
		get
		{
			return xMailer;
		}
	}

	public static MailHeaderType XConfirmReadingTo
	{
		get
		{
			return xConfirmReadingTo;
		}
	}

	public static MailHeaderType ImportanceType
	{
		get
		{
			return importanceType;
		}
	}

	public static MailHeaderType Sensitivity
	{
		get
		{
			return sensitivity;
		}
	}

	/// <summary>
	/// Lets an instance stand where a string is expected and gives the same text as ToString; for
	/// example, ContentType becomes "Content-Type". A null instance throws NullReferenceException.
	/// </summary>
	public static implicit operator string(MailHeaderType headerType)
	{
		return headerType.ToString();
	}

	/// <summary>
	/// Two instances are equal only when both are header kinds with the same Guid; null or any
	/// other type gives false.
	/// </summary>
	public override bool Equals(object o)
	{
		MailHeaderType other = o as MailHeaderType;
		if (other == null)
		{
			return false;
		}
		return uniqueId == other.uniqueId;
	}

	/// <summary>
	/// Hashes the Guid alone, matching Equals, so equal kinds land in the same table bucket.
	/// </summary>
	public override int GetHashCode()
	{
		return uniqueId.GetHashCode();
	}

	/// <summary>
	/// Looks the instance up in the name table: a registered kind returns its header name, so From
	/// gives "From", and one not in the table falls back to its Guid in brackets.
	/// </summary>
	public override string ToString()
	{
		if (names.Contains(this))
		{
			return names[this] as string;
		}
		return "[HeaderType: " + uniqueId + "]";
	}
}
