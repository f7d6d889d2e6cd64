// The names the MailMessage2 -> OutlookMessage2 conversion (OutlookMessage2.Loading/.PropertyWriting/.MailBodies/.Attachments) calls
// MailMessage2's members by; each forwards to the member that holds the data.
using System.Collections.Generic;
using System.Text;
using RenvoNex;

internal partial class MailMessage2
{
	/// <summary>
	/// The message's alternate views (text/plain, text/html, text/rtf, text/calendar parts, each
	/// with its linked parts), typed as the Attachment3 views the conversion reads. A snapshot:
	/// the conversion only reads it.
	/// </summary>
	internal List<Attachment3> GetBodyParts()
	{
		List<Attachment3> result = new List<Attachment3>();
		foreach (MimeEntity2 item in AlternateViews2())
		{
			Attachment3 view = item as Attachment3;
			if (view != null)
				result.Add(view);
		}
		return result;
	}

	internal List<Attachment3> GetParts()
	{
		return GetBodyParts();
	}

	internal List<Attachment3> GetMimeParts()
	{
		return GetBodyParts();
	}

	internal Encoding GetBodyEncoding()
	{
		return BodyEncoding2();
	}

	/// <summary>
	/// The Cc list: the collection the public MailMessage.Cc reads and writes (ReplyToAddresses;
	/// the address accessors here are named off by one: BccAddresses is To, ToAddresses Bcc,
	/// CcAddresses Reply-To).
	/// </summary>
	internal MailAddressCollection CarbonCopyAddresses()
	{
		return ReplyToAddresses();
	}

	/// <summary>The attachment parts (Items(): the Attachment3 list).</summary>
	internal ItemCollection3 GetAttachments()
	{
		return Items();
	}
}
