// Written from its callers (MessageHeaders, MimeReader, MailPart, MimePart, OutlookHeaderCollection, MailHtmlRenderer, MailMessage2):
// the text of each mail header id, the usual spelling of a header name and whether a header may appear only once.
using System;
using RenvoNex.Implementation.Messages;

internal static class HeaderNames
{
	// Indexed by MailHeaderID (and the same codes of ErrorCode4).
	private static readonly string[] Names =
	{
		"Bcc", "Cc", "Comments", "Content-Description", "Content-Disposition", "Content-ID", "Content-Location",
		"Content-Transfer-Encoding", "Content-Type", "Date", "From", "Importance", "In-Reply-To", "Keywords", "Max",
		"Message-ID", "MIME-Version", "Priority", "References", "Reply-To", "Resent-Bcc", "Resent-Cc", "Resent-Date",
		"Resent-From", "Resent-Message-ID", "Resent-Sender", "Resent-To", "Sender", "Subject", "To", "X-Priority",
		"X-Receiver", "X-Sender", "Disposition-Notification-To", "Return-Receipt-To", "Sensitivity", "X-Mailer",
		"Content-Class", "X-MSMail-Priority",
	};

	// Headers that hold one value: setting one replaces the value it had.
	private static readonly bool[] Single =
	{
		true, true, false, true, true, true, true,
		true, true, true, true, true, true, false, false,
		true, true, true, true, true, false, false, false,
		false, false, false, false, true, true, true, true,
		false, true, true, true, true, true,
		true, true,
	};

	internal static string GetName(ErrorCode4 id)
	{
		return Names[(int)id];
	}

	internal static string ilm(ErrorCode4 id)
	{
		return Names[(int)id];
	}

	internal static string GetName(MailHeaderID id)
	{
		return Names[(int)id];
	}

	internal static string gks(MailHeaderID id)
	{
		return Names[(int)id];
	}

	/// <summary>
	/// The usual spelling of a known header name ("content-type" gives "Content-Type"); other names are returned as given.
	/// </summary>
	internal static string ilm(string name)
	{
		int index = IndexOf(name);
		return index < 0 ? name : Names[index];
	}

	internal static bool ilp(string name)
	{
		return IsUniqueHeader(name);
	}

	internal static bool IsUniqueHeader(string name)
	{
		int index = IndexOf(name);
		return index >= 0 && Single[index];
	}

	private static int IndexOf(string name)
	{
		if (name == null)
			return -1;
		for (int i = 0; i < Names.Length; i++)
		{
			if (string.Equals(Names[i], name, StringComparison.OrdinalIgnoreCase))
				return i;
		}
		return -1;
	}
}
