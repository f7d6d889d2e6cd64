/*
 * Defines a fixed set of named action kinds as shared static instances, each pairing a primary
 * name with a secondary name. The static constructor builds every instance through the decoder
 * with the same key. All of them share one primary name and differ only in the secondary name,
 * which None leaves empty. The properties hand out those shared instances, so callers compare
 * kinds by reference rather than building new ones.
 */
using LanvoDex.Actions;

internal class ActionKind
{
	private string primaryName;

	private string secondaryName;

	private static readonly ActionKind nextPage;

	private static readonly ActionKind previousPage;

	private static readonly ActionKind firstPage;

	private static readonly ActionKind lastPage;

	private static readonly ActionKind none;

	/// <summary>
	/// Blocks parameterless construction; the protected constructor stays available to subclasses.
	/// </summary>
	private ActionKind()
	{
	}

	protected ActionKind(string primaryName, string secondaryName)
	{
		this.primaryName = primaryName;
		this.secondaryName = secondaryName;
	}

	internal static ActionKind NextPage
	{
		get
		{
			return nextPage;
		}
	}

	internal static ActionKind PreviousPage
	{
		get
		{
			return previousPage;
		}
	}

	internal static ActionKind FirstPage
	{
		get
		{
			return firstPage;
		}
	}

	internal static ActionKind LastPage
	{
		get
		{
			return lastPage;
		}
	}

	internal static ActionKind None
	{
		get
		{
			return none;
		}
	}

	internal string PrimaryName
	{
		get
		{
			return primaryName;
		}
	}

	internal string SecondaryName
	{
		get
		{
			return secondaryName;
		}
	}

	static ActionKind()
	{
		int num = 8;
		nextPage = new ActionKind(PdfNamedAction.DecodeString("Ę\u009cĀćȘ", num), PdfNamedAction.DecodeString("ŒŃ˂Đ̃҄ӅȚôµàĖûéÝ", num));
		previousPage = new ActionKind(PdfNamedAction.DecodeString("Ę\u009cĀćȘ", num), PdfNamedAction.DecodeString("ŒŃ˂Đ̃҄ӅȚôÕßìûæÝ", num));
		firstPage = new ActionKind(PdfNamedAction.DecodeString("Ę\u009cĀćȘ", num), PdfNamedAction.DecodeString("ŒŃ˂Đ̃҄ӅțõÐæ÷ëâ", num));
		lastPage = new ActionKind(PdfNamedAction.DecodeString("Ę\u009cĀćȘ", num), PdfNamedAction.DecodeString("ŒŃ˂Đ̃҄ӅȚôåóϰ÷éáû", num));
		// None keeps the common primary name but has an empty secondary name.
		none = new ActionKind(PdfNamedAction.DecodeString("Ę\u009cĀćȘ", num), string.Empty);
	}
}
