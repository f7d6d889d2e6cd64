/*
 * Reads mbox data message by message and appends each message to an Inbox folder, which is created
 * under the root of a new unencrypted PST file. The PST file is then returned.
 */
using RenvoNex.Outlook;
using System;
using System.IO;

internal static class MailboxImporter
{
	public static PstFile LoadPstFile(string mboxFileName, string pstFileName)
	{
		// The file stream is disposed only after LoadFromStream returns, so the whole mailbox is
		// read before the file closes.
		using (FileStream mboxStream = new FileStream(mboxFileName, FileMode.Open, FileAccess.Read))
		{
			return LoadFromStream(mboxStream, pstFileName);
		}
	}

	public static PstFile LoadFromStream(Stream mboxrdDataStream, string pstFileName)
	{
		if (mboxrdDataStream == null)
		{
			throw new ArgumentNullException("mboxrdDataStream");
		}
		if (string.IsNullOrEmpty(pstFileName))
		{
			throw new ArgumentException("PST file name can't be null or empty", "pstFileName");
		}
		PstFile pstFile = PstFile.CreateFile(pstFileName, EncryptionMode.None);
		OutlookFolder inbox = pstFile.RootFolder().AddFolder("Inbox");
		using (MboxReader reader = new MboxReader(mboxrdDataStream, false))
		{
			MailMessage2 message;
			// A null result from ReadNextMessage ends the loop. An empty stream yields a PST with
			// an empty Inbox.
			while ((message = reader.ReadNextMessage()) != null)
			{
				inbox.AppendMessage(OutlookMessage.FromSourceWithFormat(message, AttachmentKind.Regular));
			}
		}
		return pstFile;
	}
}
