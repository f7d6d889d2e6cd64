/*
 * Holds an activity-log message (class IPM.Activity or IPM.Activity.*, compared
 * case-insensitively) as separate fields. These are the log type and description, start and end
 * times, duration, flags, document status, and the message's own body, subject and class. The
 * constructor reads them once through named properties found with FindValueById. After that, the
 * log fields can be changed through paired getter and setter methods, but body, subject and class
 * stay read-only. The time setters keep the duration equal to end minus start.
 */
using RenvoNex.Outlook;
using System;

internal sealed class PageCache : IAttachmentHost
{
	private readonly string body;

	private readonly string subject;

	private readonly string messageClass;

	private string logSubject;

	private string logBody;

	private DateTime startTime;

	private DateTime endTime;

	private TimeSpan duration;

	private OutlookDocumentStatus status;

	private ActivityType kind;

	/// <summary>
	/// Leaves every field at its default: null strings, DateTime.MinValue times, zero duration and
	/// no status flags.
	/// </summary>
	public PageCache()
	{
	}

	internal PageCache(OutlookMessage msg)
	{
		if (msg == null)
		{
			throw new ArgumentNullException("msg");
		}
		if (!msg.GetMessageClass().Equals("IPM.Activity", StringComparison.OrdinalIgnoreCase) && !msg.GetMessageClass().StartsWith("IPM.Activity.", StringComparison.OrdinalIgnoreCase))
		{
			throw new ArgumentException("Unexpected message", "msg");
		}
		Body2(msg.ReadRawString(msg.FindValueById(ErrorCode2.LogTypeDescription)));
		Subject2(msg.ReadRawString(msg.FindValueById(ErrorCode2.LogType)));
		// The reads write straight into the fields by reference, so they bypass the ordering
		// checks in StartTime2 and EndTime2.
		msg.TryReadDateTime(msg.FindValueById(ErrorCode2.LogStart), ref startTime);
		msg.TryReadDateTime(msg.FindValueById(ErrorCode2.LogEnd), ref endTime);
		int minutes = 0;
		msg.TryReadInt(msg.FindValueById(ErrorCode2.LogDuration), ref minutes);
		TimeSpan timeSpan;
		// A positive stored minute count takes priority. Otherwise the duration is end minus
		// start; for example, 09:00 to 10:30 with a stored count of 0 gives 1h30m.
		if (minutes > 0)
		{
			timeSpan = TimeSpan.FromMinutes(minutes);
		}
		else
		{
			timeSpan = EndTime2().Subtract(StartTime2());
		}
		duration = timeSpan;
		int flags = 0;
		msg.TryReadInt(msg.FindValueById(ErrorCode2.LogFlags), ref flags);
		// The raw integer is cast to ActivityType without any range check, so values outside the
		// enum are kept unchanged.
		kind = (ActivityType)flags;
		status = ReadStatus(msg);
		body = msg.GetBodyText();
		subject = msg.GetSubject();
		messageClass = msg.GetMessageClass();
	}

	public string MessageClass()
	{
		return messageClass;
	}

	public string Body()
	{
		return body;
	}

	public string Subject()
	{
		return subject;
	}

	public string Subject2()
	{
		return logSubject;
	}

	public void Subject2(string value)
	{
		logSubject = value;
	}

	public string Body2()
	{
		return logBody;
	}

	public void Body2(string value)
	{
		logBody = value;
	}

	public DateTime StartTime2()
	{
		return startTime;
	}

	public void StartTime2(DateTime value)
	{
		// Once an end time is set, a start later than it is rejected; duration is recomputed as
		// end minus start.
		if (endTime != DateTime.MinValue && value > endTime)
		{
			throw new ArgumentException("The end time should be greater than the start time.");
		}
		startTime = value;
		duration = EndTime2().Subtract(value);
	}

	public DateTime EndTime2()
	{
		return endTime;
	}

	public void EndTime2(DateTime value)
	{
		// Rejects any end earlier than the current start time; duration is recomputed from the new
		// end.
		if (value < startTime)
		{
			throw new ArgumentException("The end time should be greater than the start time.");
		}
		endTime = value;
		duration = EndTime2().Subtract(StartTime2());
	}

	public TimeSpan Duration2()
	{
		return duration;
	}

	public OutlookDocumentStatus Status2()
	{
		return status;
	}

	public void Status2(OutlookDocumentStatus value)
	{
		status = value;
	}

	public ActivityType Kind2()
	{
		return kind;
	}

	public void Kind2(ActivityType value)
	{
		kind = value;
	}

	/// <summary>
	/// Combines four nullable booleans into one flag set. A flag is set only when its value is
	/// present and true, so a missing property and false both leave it clear. For example, saved
	/// true and printed missing gives Saved alone.
	/// </summary>
	private OutlookDocumentStatus ReadStatus(OutlookMessage msg)
	{
		OutlookDocumentStatus outlookDocumentStatus = OutlookDocumentStatus.None;
		long num = msg.FindValueById(ErrorCode2.LogDocumentSaved);
		bool? val = msg.ReadNullableBool(num);
		if (val.HasValue)
		{
			if (val.GetValueOrDefault())
			{
				outlookDocumentStatus |= OutlookDocumentStatus.Saved;
			}
		}
		num = msg.FindValueById(ErrorCode2.LogDocumentRouted);
		bool? val2 = msg.ReadNullableBool(num);
		if (val2.HasValue)
		{
			if (val2.GetValueOrDefault())
			{
				outlookDocumentStatus |= OutlookDocumentStatus.Routed;
			}
		}
		num = msg.FindValueById(ErrorCode2.LogDocumentPrinted);
		bool? val3 = msg.ReadNullableBool(num);
		if (val3.HasValue)
		{
			if (val3.GetValueOrDefault())
			{
				outlookDocumentStatus |= OutlookDocumentStatus.Printed;
			}
		}
		num = msg.FindValueById(ErrorCode2.LogDocumentPosted);
		bool? val4 = msg.ReadNullableBool(num);
		if (val4.HasValue)
		{
			if (val4.GetValueOrDefault())
			{
				outlookDocumentStatus |= OutlookDocumentStatus.Posted;
			}
		}
		return outlookDocumentStatus;
	}
}
