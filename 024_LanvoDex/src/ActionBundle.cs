/*
 * Holds a destination, a content list and an action, and hands them out as item or entry arrays or
 * writes them for a page. WriteContents first writes the numbering link found for the destination
 * at the given index, then has the content list write itself at the same index.
 */
using System;
using System.Collections;

internal class ActionBundle : ActionBase2
{
	private ActionTarget destination;
	private ActionList contents;
	private ActionTarget action;

	public ActionTarget Destination
	{
		get
		{
			return destination;
		}
		set
		{
			destination = value;
		}
	}

	public ActionList Contents
	{
		get
		{
			return contents;
		}
		set
		{
			contents = value;
		}
	}

	public ActionTarget Action
	{
		get
		{
			return action;
		}
		set
		{
			action = value;
		}
	}

	/// <summary>
	/// Builds exactly one item, pairing a string from PdfNamedAction.b with the action field cast
	/// to ActionOwner.
	/// </summary>
	public ActionItem[] ToItems()
	{
		int num = 13;
		return new ActionItem[1] { new ActionItem(LanvoDex.Actions.PdfNamedAction.b(string.Empty, num), (ActionOwner)action) };
	}

	/// <summary>
	/// Always returns two entries, destination first and contents second, each paired with a string
	/// from PdfNamedAction.b.
	/// </summary>
	public ActionEntry[] ToEntries()
	{
		int num = 8;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b(string.Empty, num), (ActionBase2)destination));
		arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b(string.Empty, num), (ActionBase2)contents));
		return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
	}

	internal void WriteContents(ContentWriter4 writer, PageContext page, int index)
	{
		if (Destination != null)
		{
			ResourceMap resourceMap = (ResourceMap)page.tiw()[Destination.alux()];
			// When the lookup gives null, only the destination part is skipped; the contents below
			// are still written.
			if (resourceMap != null)
			{
				((NumberingLink)resourceMap.arzj()[index]).vke(writer, page);
			}
		}
		if (contents != null)
		{
			contents.xpy(writer, page, index);
		}
	}
}
