/*
 * Keeps an alignment mode, raw header and body bytes, a page collection and start and end indices
 * on top of a view node. Assigning Mode runs side effects before storing the value. Distributed
 * may lock the part and sets IsEnabled4 on the environment's pul() object. Any other value
 * switches the base's horizontal-auto, vertical-auto and fixed flags on. Items builds the page
 * collection on first read, while PeekItems and CopyFrom look at the field directly.
 */
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Converter.Security;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Styles;

internal partial class BinaryPart : ViewNode
{
	/// <summary>
	/// Starts as Right, so the first switch to Distributed sets isLocked.
	/// </summary>
	private AlignmentKind mode = AlignmentKind.Right;
	internal byte[] RawHeader;
	internal byte[] RawBody;
	private PageCollection pages;
	private int startIndex;
	private int endIndex;
	private bool isLocked;
	private bool isVisible;
	internal bool IsModified;
	public AlignmentKind Mode
	{
		get
		{
			return this.mode;
		}
		set
		{
			if (value == AlignmentKind.Distributed)
			{
				// Locks only when leaving Fill, Right or Left; nothing in this setter ever clears
				// isLocked again.
				if (this.mode == AlignmentKind.Fill || this.mode == AlignmentKind.Right || this.mode == AlignmentKind.Left)
				{
					this.isLocked = true;
				}
				base.GetEnvironment().pul().IsEnabled4 = true;
			}
			else
			{
				// Every value other than Distributed re-enables all three base auto flags, even if
				// the mode is unchanged.
				this.SetIsHorizontalAuto(true);
				this.SetIsVerticalAuto(true);
				this.SetIsFixedCore(true);
			}
			this.mode = value;
		}
	}
	/// <summary>
	/// Stores the mode without locking or touching the base flags, unlike the Mode setter.
	/// </summary>
	internal void SetModeDirect(AlignmentKind value)
	{
		this.mode = value;
	}
	public PageCollection Items
	{
		get
		{
			if (this.pages == null)
			{
				this.pages = new PageCollection(this.GetEnvironment());
			}
			return this.pages;
		}
	}
	internal int StartIndex
	{
		get
		{
			return this.startIndex;
		}
		set
		{
			this.startIndex = value;
		}
	}
	internal int EndIndex
	{
		get
		{
			return this.endIndex;
		}
		set
		{
			this.endIndex = value;
		}
	}
	/// <summary>
	/// May return null, because it never creates the collection the way Items does.
	/// </summary>
	internal PageCollection PeekItems()
	{
		return this.pages;
	}
	internal bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}
	internal void ClearItems()
	{
		this.pages = null;
	}
	internal void CopyFrom(BinaryPart source)
	{
		base.CopyFrom(source);
		this.mode = source.mode;
		this.isLocked = source.isLocked;
		// A null or empty source collection leaves this part's existing pages in place rather than
		// clearing them.
		if (source.pages != null)
		{
			if (source.pages.Count > 0)
			{
				this.pages = new PageCollection(this.GetEnvironment());
				this.pages.CopyFrom(source.pages);
			}
		}
	}
	internal BinaryPart(SheetContext context) : base(context)
	{
		// Takes IsEnabled from pum() only when one is present; otherwise the base value stays.
		if (context.pum() != null)
		{
			this.IsEnabled = context.pum().GetIsEnabled();
		}
		this.SetStyleSheet(ErrorCode3.Value);
	}
	internal bool IsVisible
	{
		get
		{
			return this.isVisible;
		}
		set
		{
			this.isVisible = value;
			// Marks the part modified on every assignment, including one that repeats the current
			// value.
			this.IsModified = true;
		}
	}
}
