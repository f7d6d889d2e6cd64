// Written from its callers (ImapFetchParser, MailMessage2's body-part search): a multipart part of a message's
// structure, holding its child parts in order.
using System;
using System.Collections.Generic;

internal class MessageView : MessagePart
{
	private readonly List<MessagePart> parts = new List<MessagePart>();

	internal List<MessagePart> Parts()
	{
		return parts;
	}

	internal List<MessagePart> GetChildParts()
	{
		return parts;
	}

	/// <summary>
	/// The first part, at any depth, whose file name is the given one (case ignored).
	/// </summary>
	internal MessagePart FindAttachmentByName(string name)
	{
		foreach (MessagePart part in parts)
		{
			MessageView view = part as MessageView;
			MessagePart found = view != null
				? view.FindAttachmentByName(name)
				: (string.Equals(part.GetFileName(), name, StringComparison.OrdinalIgnoreCase) ? part : null);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The first part, at any depth, whose Content-ID is the given one, with or without its angle brackets.
	/// </summary>
	internal MessagePart FindAttachmentByContentId(string contentId)
	{
		string wanted = (contentId ?? string.Empty).Trim('<', '>');
		foreach (MessagePart part in parts)
		{
			MessageView view = part as MessageView;
			MessagePart found = view != null
				? view.FindAttachmentByContentId(contentId)
				: (part.ContentId() != null && part.ContentId().Trim('<', '>') == wanted ? part : null);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
