/*
 * Splits a reply array into its final status line and the lines before it. The last reply supplies
 * the state and a text with its leading prefix and status word cut off. Every earlier reply is
 * kept as a string in ExtraLines.
 */
using System;
using System.Collections.Specialized;

internal sealed class TaggedResponse
{
	private string tag;

	private AlignMode state;

	private string text;

	private StringCollection extraLines = new StringCollection();

	internal TaggedResponse()
	{
	}

	internal TaggedResponse(string tag, ImapResponse[] lines)
	{
		if (lines == null)
		{
			throw new ArgumentNullException("lines");
		}
		this.tag = tag;
		// An empty array leaves state and text at their defaults, and no extra lines are added.
		if (lines.Length < 1)
		{
			return;
		}
		ImapResponse item = lines[lines.Length - 1];
		text = item.ToString();
		switch (item.Origin())
		{
		case LoadStage.Tagged:
			// The cut covers the prefix, a space, the status word and its trailing space. For
			// example, "A1 OK done" with prefix "A1" gives 2 + 1 + 3 = 6, so the text becomes
			// "done". A tagged kind other than these three keeps the default state.
			int num = item.Prefix().Length + 1;
			switch (item.Kind())
			{
			case ServiceOperation.Bad:
				state = AlignMode.Bad;
				num += 4;
				break;
			case ServiceOperation.Ok:
				state = AlignMode.Ok;
				num += 3;
				break;
			case ServiceOperation.No:
				state = AlignMode.No;
				num += 3;
				break;
			}
			text = Text().Substring(num);
			break;
		case LoadStage.Continuation:
			state = AlignMode.Continuation;
			// The first two characters of the continuation line are dropped; replies of any other
			// origin keep their full text.
			text = Text().Substring(2);
			break;
		}
		for (int i = 0; i < lines.Length - 1; i++)
		{
			ExtraLines().Add(lines[i].ToString());
		}
	}

	public string Tag()
	{
		return tag;
	}

	public AlignMode State()
	{
		return state;
	}

	public string Text()
	{
		return text;
	}

	public StringCollection ExtraLines()
	{
		return extraLines;
	}
}
