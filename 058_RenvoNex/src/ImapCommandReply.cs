/*
 * Splits a tagged IMAP reply into its completion text, its type and the untagged lines before it,
 * taking the last response line as the completion.
 */
using System;
using System.Collections.Specialized;
using RenvoNex;
using RenvoNex.Implementation.Imap;

internal sealed class ImapCommandReply
{
	private string tag;

	private ImapCommandReplyType replyType;

	private string text;

	private StringCollection lines = new StringCollection();

	internal ImapCommandReply()
	{
	}

	internal ImapCommandReply(string replyTag, ImapResponseLine[] responseLines)
	{
		if (responseLines == null)
		{
			throw new ArgumentNullException("lines");
		}
		tag = replyTag;
		if (responseLines.Length < 1)
		{
			// An empty array leaves text null and the reply type at its default.
			return;
		}
		ImapResponseLine result = responseLines[responseLines.Length - 1];
		text = result.ToString();
		switch (result.TagType())
		{
		case CommandTagType.PlusTag:
			replyType = ImapCommandReplyType.ContinuationRequest;
			// Drops the first two characters.
			text = Text().Substring(2);
			break;
		case CommandTagType.IdentifierTag:
		{
			// Skips the tag and one space, then the status word and its space: tag "A1" with OK
			// gives 6, so "A1 OK done" leaves "done". Any other status skips only the tag and
			// space.
			int num = result.Tag().Length + 1;
			switch (result.Status())
			{
			case ImapStatusCode.Ok:
				replyType = ImapCommandReplyType.Success;
				num += 3;
				break;
			case ImapStatusCode.No:
				replyType = ImapCommandReplyType.Failure;
				num += 3;
				break;
			case ImapStatusCode.Bad:
				replyType = ImapCommandReplyType.Error;
				num += 4;
				break;
			}
			text = Text().Substring(num);
			break;
		}
		}
		for (int i = 0; i < responseLines.Length - 1; i++)
		{
			Lines().Add(responseLines[i].ToString());
		}
	}

	public string Tag()
	{
		return tag;
	}

	public ImapCommandReplyType ReplyType()
	{
		return replyType;
	}

	public string Text()
	{
		return text;
	}

	public StringCollection Lines()
	{
		return lines;
	}
}
