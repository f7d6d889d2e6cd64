using System;

internal sealed class ScheduleSlot
{
	private TimeSpan startOffset;

	private string label;

	private string name;

	private TimeSpan endOffset;

	/// <summary>
	/// The rule that gives the change dates; null until SetRule is called.
	/// </summary>
	private ScheduleRule rule;

	/// <summary>
	/// From and to bound the period the slot covers; both stay unset until SetFrom and SetTo are
	/// called.
	/// </summary>
	private ZonedDateTime from;

	private ZonedDateTime to;

	/// <summary>
	/// Both offsets start at zero so an unset slot adds no shift.
	/// </summary>
	internal ScheduleSlot()
	{
		this.SetStartOffset(TimeSpan.Zero);
		this.SetEndOffset(TimeSpan.Zero);
	}

	public TimeSpan GetStartOffset()
	{
		return this.startOffset;
	}

	internal void SetStartOffset(TimeSpan value)
	{
		this.startOffset = value;
	}

	public string GetLabel()
	{
		return this.label;
	}

	internal void SetLabel(string value)
	{
		this.label = value;
	}

	public string GetName()
	{
		return this.name;
	}

	internal void SetName(string value)
	{
		this.name = value;
	}

	public TimeSpan GetEndOffset()
	{
		return this.endOffset;
	}

	internal void SetEndOffset(TimeSpan value)
	{
		this.endOffset = value;
	}

	public ScheduleRule GetRule()
	{
		return this.rule;
	}

	internal void SetRule(ScheduleRule value)
	{
		this.rule = value;
	}

	internal ZonedDateTime GetFrom()
	{
		return this.from;
	}

	internal void SetFrom(ZonedDateTime value)
	{
		this.from = value;
	}

	internal ZonedDateTime GetTo()
	{
		return this.to;
	}

	internal void SetTo(ZonedDateTime value)
	{
		this.to = value;
	}
}
