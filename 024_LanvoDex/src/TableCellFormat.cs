/*
 * Holds a cell's justification, leader and border and exposes them as named attribute pairs with
 * no child nodes. The byte constructor maps numeric codes onto the two enums. Both enum fields
 * start as NullValue, so codes the switches do not list leave them unset, while the border starts
 * null until SetBorder is called.
 */
using System;
using System.Collections;
using System.ComponentModel;

internal class TableCellFormat : TableElement
{
	private TableBorder border;

	public WtabJCValue GetJustification()
	{
		return this.justification;
	}

	public void SetJustification(WtabJCValue value)
	{
		this.justification = value;
	}

	public TableBorder GetBorder()
	{
		return this.border;
	}

	public void SetBorder(TableBorder value)
	{
		this.border = value;
	}

	internal TableCellFormat()
	{
	}

	/// <summary>
	/// Code 0 maps to Left, not Clear, so Clear is never produced here; for example,
	/// justificationCode 3 gives Decimal, and 6 or higher keeps NullValue.
	/// </summary>
	internal TableCellFormat(byte justificationCode, byte leaderCode)
	{
		switch (justificationCode)
		{
		case 0:
			this.justification = WtabJCValue.Left;
			break;
		case 1:
			this.justification = WtabJCValue.Center;
			break;
		case 2:
			this.justification = WtabJCValue.Right;
			break;
		case 3:
			this.justification = WtabJCValue.Decimal;
			break;
		case 4:
			this.justification = WtabJCValue.Bar;
			break;
		case 5:
			this.justification = WtabJCValue.List;
			break;
		}
		// Leader codes 0 to 5 map in enum order; for example, leaderCode 9 keeps NullValue.
		switch (leaderCode)
		{
		case 0:
			this.leader = WtabTLCValue.None;
			break;
		case 1:
			this.leader = WtabTLCValue.Dot;
			break;
		case 2:
			this.leader = WtabTLCValue.Hyphen;
			break;
		case 3:
			this.leader = WtabTLCValue.Underscore;
			break;
		case 4:
			this.leader = WtabTLCValue.Heavy;
			break;
		case 5:
			this.leader = WtabTLCValue.Middle_dot;
			break;
		}
	}

	/// <summary>
	/// Always returns three pairs in fixed order, including NullValue entries and a null border.
	/// </summary>
	public AttributePair[] GetAttributes()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new AttributePair("qgk", this.justification));
		arrayList.Add(new AttributePair("qgl", this.leader));
		arrayList.Add(new AttributePair("qgm", this.border));
		return (AttributePair[])arrayList.ToArray(typeof(AttributePair));
	}

	/// <summary>
	/// Returns an empty array rather than null, so callers can loop over it without a check.
	/// </summary>
	public TableNode[] GetChildren()
	{
		return new TableNode[0];
	}

	/// <summary>
	/// NullValue serves as the unset marker, kept apart from the real Clear value.
	/// </summary>
	private WtabJCValue justification = WtabJCValue.NullValue;

	private WtabTLCValue leader = WtabTLCValue.NullValue;

	internal enum WtabJCValue
	{
		[Description("clear")]
		Clear,
		[Description("left")]
		Left,
		[Description("center")]
		Center,
		[Description("right")]
		Right,
		[Description("decimal")]
		Decimal,
		[Description("bar")]
		Bar,
		[Description("list")]
		List,
		[Description("null value")]
		NullValue
	}

	internal enum WtabTLCValue
	{
		[Description("none")]
		None,
		[Description("dot")]
		Dot,
		[Description("hyphen")]
		Hyphen,
		[Description("underscore")]
		Underscore,
		[Description("heavy")]
		Heavy,
		[Description("middle-dot")]
		Middle_dot,
		[Description("null value")]
		NullValue
	}
}
