/*
 * Writes one message's fields to the writer as a fixed sequence of calls and closes with ᜎ(); the
 * received and opened dates go through WriteDate, which leaves out unset values.
 */
using System;

internal class MessagePropertyWriter
{
	private MessagePropertyWriter()
	{
	}

	public static void Write(sprṋ writer, string text1, string text2, string text3, string text4, string text5, string text6, string text7, DateTime sentDate, DateTime receivedDate, DateTime openedDate, string text8)
	{
		writer.ᜈ("Title");
		writer.ᜇ("mailedFrom", "mailedFrom");
		writer.ᜇ("sender", "sender");
		writer.ᜇ("recipient", "recipient");
		writer.ᜇ("recipientAddress", "recipientAddress");
		writer.ᜇ("subject", "subject");
		writer.ᜉ("Title", text1);
		writer.ᜉ("Title", text2);
		writer.ᜉ("Title", text3);
		writer.ᜉ("Title", text4);
		writer.ᜉ("Title", text5);
		writer.ᜉ("Title", text6);
		writer.ᜈ("Title", text7);
		writer.ᜀ("sentDate", sentDate);
		WriteDate(writer, "receivedDate", receivedDate);
		WriteDate(writer, "openedDate", openedDate);
		writer.ᜉ("Title", text8);
		writer.ᜎ();
	}

	private static void WriteDate(sprṋ writer, string name, DateTime date)
	{
		// default(DateTime) has Year 1, so an unset date writes nothing; sentDate bypasses this
		// check and is always written.
		if (date.Year > 1)
		{
			writer.ᜊ("trackSareg:" + name);
			writer.ᜇ("trackSareg", "trackSareg");
			writer.ᜅ(yd.ᜄ(date));
			writer.ᜐ();
		}
	}
}
