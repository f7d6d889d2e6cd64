/*
 * Holds four margin values in local fields that are separate from the base node's raw left, top,
 * right and bottom positions. The GetX and SetX overrides forward to the base raw accessors. The
 * Left, Top, Right and Bottom properties read and write the local fields. Both setter families
 * clear the refresh flag and turn off a per-side flag: horizontal-auto for left, vertical-auto for
 * top, and fixed for right and bottom. They differ on the collapsed flag: the overrides clear it
 * and the properties set it. ApplyDefaults picks its styling from whether the environment's puf()
 * value is text-based.
 */
using System.Drawing;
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

internal class CellMargins : ViewNode
{
	internal int LeftMargin;
	internal int TopMargin;
	internal int RightMargin;
	internal int BottomMargin;
	internal byte[] RawData;
	private bool isEnabled;
	private string caption;
	internal void ApplyDefaults()
	{
		// In the text-based case the surface is hidden, the layer colour type is set to Custom,
		// and neither gray is applied.
		if (ShapeCollection2.IsTextBased(base.GetEnvironment().puf()))
		{
			this.GetSurface().SetVisible(false);
			this.GetLayer().ColorType(ColorKind.Custom);
			return;
		}
		// In the other case the surface is mid gray (128,128,128) with ascending order and the
		// layer is light gray (192,192,192).
		this.GetSurface().aoko(Color.FromArgb(128, 128, 128));
		this.GetSurface().aoko(SortOrder3.Ascending);
		this.GetLayer().DisplayColor(Color.FromArgb(192, 192, 192));
	}
	internal CellMargins(SheetContext context) : base(context)
	{
		base.SetStyleSheet(ErrorCode3.DivideByZero);
	}
	public override int GetLeft()
	{
		return this.GetLeftRaw();
	}
	public override void SetLeft(int value)
	{
		this.SetLeftRaw(value);
		// Writing a position through an override leaves the node uncollapsed; the same edit
		// through the Left property collapses it instead.
		this.SetNeedsRefresh(false);
		this.IsHorizontalAuto = false;
		this.SetIsCollapsed(false);
	}
	public override int GetTop()
	{
		return this.GetTopRaw();
	}
	public override void SetTop(int value)
	{
		this.SetTopRaw(value);
		this.SetNeedsRefresh(false);
		this.IsVerticalAuto = false;
		this.SetIsCollapsed(false);
	}
	public override int GetRight()
	{
		return this.GetRightRaw();
	}
	public override void SetRight(int value)
	{
		this.SetRightRaw(value);
		this.SetNeedsRefresh(false);
		this.IsFixed = false;
		this.SetIsCollapsed(false);
	}
	public override int GetBottom()
	{
		return this.GetBottomRaw();
	}
	public override void SetBottom(int value)
	{
		this.SetBottomRaw(value);
		this.SetNeedsRefresh(false);
		this.IsFixed = false;
		this.SetIsCollapsed(false);
	}
	public int Left
	{
		get
		{
			return this.LeftMargin;
		}
		set
		{
			this.LeftMargin = value;
			this.SetNeedsRefresh(false);
			this.IsHorizontalAuto = false;
			// Unlike SetLeft, which clears the collapsed flag, this setter sets it to true.
			this.SetIsCollapsed(true);
		}
	}
	public int Top
	{
		get
		{
			return this.TopMargin;
		}
		set
		{
			this.TopMargin = value;
			this.SetNeedsRefresh(false);
			this.IsVerticalAuto = false;
			this.SetIsCollapsed(true);
		}
	}
	public int Bottom
	{
		get
		{
			return this.BottomMargin;
		}
		set
		{
			this.BottomMargin = value;
			this.SetNeedsRefresh(false);
			this.IsFixed = false;
			this.SetIsCollapsed(true);
		}
	}
	public int Right
	{
		get
		{
			return this.RightMargin;
		}
		set
		{
			this.RightMargin = value;
			this.SetNeedsRefresh(false);
			this.IsFixed = false;
			this.SetIsCollapsed(true);
		}
	}
	/// <summary>
	/// Writes all four fields without the refresh, auto or collapsed changes that the individual
	/// property setters make.
	/// </summary>
	internal void SetAll(int left, int top, int right, int bottom)
	{
		this.LeftMargin = left;
		this.TopMargin = top;
		this.RightMargin = right;
		this.BottomMargin = bottom;
	}
	/// <summary>
	/// isEnabled is read only through IsEnabled5 and written only through IsEnabled4.
	/// </summary>
	internal bool IsEnabled5
	{
		get
		{
			return this.isEnabled;
		}
	}
	internal bool IsEnabled4
	{
		set
		{
			this.isEnabled = value;
		}
	}
	internal string Caption
	{
		get
		{
			return this.caption;
		}
		set
		{
			this.caption = value;
		}
	}
	/// <summary>
	/// Copies only the four margins, read through the properties, which return the same fields;
	/// RawData, caption and isEnabled keep their current values.
	/// </summary>
	internal void CopyFrom(CellMargins source)
	{
		base.CopyFrom(source);
		this.LeftMargin = source.Left;
		this.TopMargin = source.Top;
		this.RightMargin = source.Right;
		this.BottomMargin = source.Bottom;
	}
}
