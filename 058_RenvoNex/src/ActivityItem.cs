/*
 * Reads an Outlook activity message into an in-memory item whose message class is "IPM.Activity"
 * or a subclass of it. The constructor pulls owner, notes, start and end times, duration, activity
 * type and document status from the message's properties. Address, label and message class are
 * fixed at that point. The other fields stay open to setters, and the start and end setters check
 * the times' order and recompute duration as end minus start. The parameterless constructor leaves
 * every field at its default.
 */
using System;
using RenvoNex.Outlook;

internal sealed class ActivityItem : IMailAddressInfo
{
	private readonly string address;
	private readonly string label;
	private readonly string messageClass;
	private string notes;
	private string owner;
	private DateTime startTime;
	private DateTime endTime;
	private TimeSpan duration;
	private OutlookDocumentStatus status;
	private ViewOptions activityType;

	public ActivityItem()
	{
	}

	internal ActivityItem(OutlookMessage2 msg)
	{
		if (msg == null)
		{
			throw new ArgumentNullException("msg");
		}
		// Matches case-insensitively: "IPM.Activity" and "IPM.Activity.Custom" pass, while
		// "IPM.ActivityX" is rejected.
		if (!msg.GetMessageClass().Equals("IPM.Activity", StringComparison.OrdinalIgnoreCase)
			&& !msg.GetMessageClass().StartsWith("IPM.Activity.", StringComparison.OrdinalIgnoreCase))
		{
			throw new ArgumentException("Unexpected message", "msg");
		}
		SetOwner(msg.ReadString(msg.ReadPropertyLong(EncodingCode.LogTypeDesc)));
		SetNotes(msg.ReadString(msg.ReadPropertyLong(EncodingCode.LogType)));
		// The return values are ignored and the fields start at DateTime.MinValue, so the times
		// read here are also the fallback for the duration below.
		msg.TryGetDateTime(msg.ReadPropertyLong(EncodingCode.LogStart), ref startTime);
		msg.TryGetDateTime(msg.ReadPropertyLong(EncodingCode.LogEnd), ref endTime);
		int minutes = 0;
		msg.TryGetInt(msg.ReadPropertyLong(EncodingCode.LogDuration), ref minutes);
		// A stored positive minute count wins. Zero or a negative count falls back to end minus
		// start, so 9:00 to 10:30 gives 90 minutes, and two unset times give zero.
		if (minutes > 0)
		{
			duration = TimeSpan.FromMinutes(minutes);
		}
		else
		{
			// This relies on the start and end times read above, so those reads must come first.
			duration = GetEndTime().Subtract(GetStartTime());
		}
		int type = 0;
		msg.TryGetInt(msg.ReadPropertyLong(EncodingCode.LogFlags), ref type);
		// The raw integer is cast with no check, so a value the enum does not define is kept as it
		// is.
		activityType = (ViewOptions)type;
		status = ReadStatus(msg);
		address = msg.__n25fc0e7096fc653718202dc3();
		label = msg.__nb17ef6d19c7a5b1ee83b907c();
		messageClass = msg.GetMessageClass();
	}

	public string GetMessageClass()
	{
		return messageClass;
	}

	// The interface's first member is the message class (TaskItem.DisplayName returns its itemClass the same way).
	string IMailAddressInfo.DisplayName()
	{
		return messageClass;
	}

	public string Address()
	{
		return address;
	}

	public string Label()
	{
		return label;
	}

	public string GetNotes()
	{
		return notes;
	}

	public void SetNotes(string value)
	{
		notes = value;
	}

	public string GetOwner()
	{
		return owner;
	}

	public void SetOwner(string value)
	{
		owner = value;
	}

	public DateTime GetStartTime()
	{
		return startTime;
	}

	/// <summary>
	/// The check is skipped while the end is still DateTime.MinValue, so a start can be set first.
	/// The recomputed duration is then MinValue minus the start, a negative span, until an end is
	/// set.
	/// </summary>
	public void SetStartTime(DateTime value)
	{
		// Once an end time is set, a start later than it is rejected.
		if (endTime != DateTime.MinValue && value > endTime)
		{
			throw new ArgumentException("The end time should be greater than the start time.");
		}
		startTime = value;
		// Duration is recomputed from end minus start.
		duration = GetEndTime().Subtract(value);
	}

	public DateTime GetEndTime()
	{
		return endTime;
	}

	public void SetEndTime(DateTime value)
	{
		// This check rejects an end earlier than the current start, mirroring the start setter.
		if (value < startTime)
		{
			throw new ArgumentException("The end time should be greater than the start time.");
		}
		endTime = value;
		// For example, a start of 14:00 and an end of 15:15 give a duration of 75 minutes.
		duration = GetEndTime().Subtract(GetStartTime());
	}

	public TimeSpan GetDuration()
	{
		return duration;
	}

	public OutlookDocumentStatus GetStatus()
	{
		return status;
	}

	public void SetStatus(OutlookDocumentStatus value)
	{
		status = value;
	}

	public ViewOptions GetActivityType()
	{
		return activityType;
	}

	public void SetActivityType(ViewOptions value)
	{
		activityType = value;
	}

	/// <summary>
	/// Combines four boolean properties into flags, and a missing value counts as false. A saved
	/// and printed document gives Saved | Printed.
	/// </summary>
	private OutlookDocumentStatus ReadStatus(OutlookMessage2 msg)
	{
		OutlookDocumentStatus result = OutlookDocumentStatus.None;
		if (msg.ReadBool(msg.ReadPropertyLong(EncodingCode.LogDocumentSaved)).GetValueOrDefault())
		{
			result |= OutlookDocumentStatus.Saved;
		}
		if (msg.ReadBool(msg.ReadPropertyLong(EncodingCode.LogDocumentRouted)).GetValueOrDefault())
		{
			result |= OutlookDocumentStatus.Routed;
		}
		if (msg.ReadBool(msg.ReadPropertyLong(EncodingCode.LogDocumentPrinted)).GetValueOrDefault())
		{
			result |= OutlookDocumentStatus.Printed;
		}
		if (msg.ReadBool(msg.ReadPropertyLong(EncodingCode.LogDocumentPosted)).GetValueOrDefault())
		{
			result |= OutlookDocumentStatus.Posted;
		}
		return result;
	}
}
