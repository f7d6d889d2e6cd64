/*
 * Converts an mbox-format stream into a new PST store that holds all of its messages in one
 * "Inbox" folder under the root. OpenPstFile opens a path read-only, hands the stream to
 * ReadPstStream and disposes it once the store has been returned.
 */
using System;
using System.IO;
using RenvoNex.Outlook;

internal static class PstLoader
{
	public static PstFile OpenPstFile(string pstFile, string pstFileName)
	{
		using (FileStream mboxStream = new FileStream(pstFile, FileMode.Open, FileAccess.Read))
		{
			return ReadPstStream(mboxStream, pstFileName);
		}
	}

	public static PstFile ReadPstStream(Stream mboxrdDataStream, string pstFileName)
	{
		if (mboxrdDataStream == null)
		{
			throw new ArgumentNullException("mboxrdDataStream");
		}
		if (string.IsNullOrEmpty(pstFileName))
		{
			throw new ArgumentException("PST file name can't be null or empty", "pstFileName");
		}
		PstFile store = PstFile.CreateFile(pstFileName, VisibilityLevel.Default);
		OutlookFolder folder = store.RootFolder().AddFolder("Inbox");
		using (MboxReader reader = new MboxReader(mboxrdDataStream, false))
		{
			MailMessage2 message;
			// Reads messages until the reader returns null, parsing each one and adding it to the
			// folder in stream order.
			while ((message = reader.__n5feceb66ffc86f38d952786c()) != null)
			{
				folder.AddMessage(OutlookMessage2.ParseMessageWithOptions(message, ResultOrder.Sequential));
			}
			return store;
		}
	}
}
