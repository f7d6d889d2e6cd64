using System.Collections.Generic;
using System.Runtime.CompilerServices;
using WelriTec.Formatting;

/// <summary>
/// Tracks the list id and level written into paragraph properties; the id is stored through
/// FrameHeight and the level through TableCellSpacing.
/// </summary>
internal class ListStyleTracker
{
	internal ListStyleTracker(ListIdProvider provider, ParagraphProperties2 paragraphProperties)
	{
		this.listIdProvider = provider;
		this.properties = paragraphProperties;
	}

	[SpecialName]
	public byte Level()
	{
		return this.properties.TableCellSpacing;
	}

	/// <summary>
	/// Setting the level also remembers it, so RestoreLevel can bring it back.
	/// </summary>
	[SpecialName]
	public void Level(byte value)
	{
		this.properties.TableCellSpacing = value;
		this.savedLevel = this.properties.TableCellSpacing;
	}

	[SpecialName]
	internal Dictionary<string, short> CustomStyleIds()
	{
		return this.customStyleIds;
	}

#if LISTSTYLETRACKER_SAVELEVEL_UNUSED // SaveLevel/RestoreLevel/SaveListId are named by nothing; the provider has no argument-less id calls
	/// <summary>
	/// Takes a fresh id from the provider, keeps it for RestoreLevel, and restarts at level 0.
	/// </summary>
	public void SaveLevel()
	{
		this.properties.FrameHeight = this.listIdProvider.loy();
		this.savedListId = this.properties.FrameHeight;
		this.properties.TableCellSpacing = (byte)0;
	}

	public void RestoreLevel()
	{
		this.properties.FrameHeight = this.savedListId;
		this.properties.TableCellSpacing = this.savedLevel;
	}

	public void SaveListId()
	{
		this.properties.FrameHeight = this.listIdProvider.lpb();
		this.savedListId = this.properties.FrameHeight;
		this.properties.TableCellSpacing = (byte)0;
	}
#endif

	public void IncrementLevel()
	{
		// The byte cast wraps: decrementing level 0 gives 255, and incrementing 255 gives 0.
		this.Level((byte)(this.Level() + 1));
	}

	public void DecrementLevel()
	{
		this.Level((byte)(this.Level() - 1));
	}

	public void Reset()
	{
		this.properties.FrameHeight = (short)0;
		this.properties.TableCellSpacing = (byte)0;
	}

	/// <summary>
	/// An LFO style name reuses its cached id, or gets one from the provider and is cached. Without
	/// one, a known custom style name reuses its id; an unknown one leaves the current id
	/// unchanged.
	/// </summary>
	internal void ApplyListStyle(ListContext context, ListFormat listFormat, IParentNode parent)
	{
		string lfoStyleName = listFormat.LFOStyleName;
		if (lfoStyleName != null)
		{
			if (this.lfoStyleIds.ContainsKey(lfoStyleName))
			{
				this.properties.FrameHeight = this.lfoStyleIds[lfoStyleName];
			}
			else
			{
				this.properties.FrameHeight = this.listIdProvider.loy(context, listFormat, parent);
				this.lfoStyleIds.Add(lfoStyleName, this.properties.FrameHeight);
			}
		}
		else if (this.customStyleIds.ContainsKey(listFormat.CustomStyleName))
		{
			this.properties.FrameHeight = this.customStyleIds[listFormat.CustomStyleName];
		}
		this.properties.TableCellSpacing = (byte)listFormat.ListLevelNumber;
	}

	internal int ResolveListId(ListContext context, ListFormat listFormat, IParentNode parent, bool apply)
	{
		short listId = this.listIdProvider.loz(context, listFormat, parent);
		if (apply)
		{
			this.properties.FrameHeight = listId;
			this.properties.TableCellSpacing = (byte)listFormat.ListLevelNumber;
		}
		// The first id seen for an LFO style name is kept; later ids are not cached for it. Custom
		// style names always take the latest id.
		if (listFormat.LFOStyleName != null && !this.lfoStyleIds.ContainsKey(listFormat.LFOStyleName))
		{
			this.lfoStyleIds.Add(listFormat.LFOStyleName, listId);
		}
		if (this.customStyleIds.ContainsKey(listFormat.CustomStyleName))
		{
			this.customStyleIds[listFormat.CustomStyleName] = listId;
		}
		else
		{
			this.customStyleIds.Add(listFormat.CustomStyleName, listId);
		}
		return (int)listId;
	}

	internal int CreateStyleId(ListContext context, ListFormat listFormat, IParentNode parent)
	{
		short listId = this.listIdProvider.loz(context, listFormat, parent);
		// Dictionary.Add throws if this custom style name is already present.
		this.customStyleIds.Add(listFormat.CustomStyleName, listId);
		return (int)listId;
	}

	/// <summary>
	/// With apply false the properties are unchanged and only their current level is remembered.
	/// </summary>
	internal void SetLevel(byte level, bool apply)
	{
		if (apply)
		{
			this.properties.TableCellSpacing = level;
		}
		this.savedLevel = this.properties.TableCellSpacing;
	}

	[SpecialName]
	internal ParagraphProperties2 Writer()
	{
		return this.properties;
	}

	private ListIdProvider listIdProvider;

	private ParagraphProperties2 properties;

	private short savedListId;

	private byte savedLevel;

	private Dictionary<string, short> lfoStyleIds = new Dictionary<string, short>();

	private Dictionary<string, short> customStyleIds = new Dictionary<string, short>();
}
