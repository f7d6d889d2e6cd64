using System;
using System.Linq;

//
// Summary:
//     Represents time duration (contiguous span) in Exchange.
internal sealed class TimeRange
{
	private DateTime startTime;
	private DateTime endTime;
	//
	// Summary:
	//     Initializes a new instance of the TimeRange class.
	public TimeRange()
	{
	}
	//
	// Summary:
	//     Initializes a new instance of the TimeRange class.
	//
	// Parameters:
	//   duration:
	//     Contiguous time duration in Exchange schema.
	//
	// Exceptions:
	//   System.ArgumentNullException:
	//     Thrown when duration is null.
	internal TimeRange(Duration duration)
	{
		if (duration == null)
		{
			throw new ArgumentNullException("duration");
		}
		this.startTime = duration.StartTime;
		this.endTime = duration.EndTime;
	}
	//
	// Summary:
	//     Initializes a new instance of the TimeRange class.
	//
	// Parameters:
	//   dateRange:
	//     Time duration in Exchange schema.
	internal TimeRange(DateRangeType dateRange)
	{
		// A side whose Specified flag is false stays at DateTime.MinValue. ToDateRange treats
		// MinValue as unspecified, so such a side round-trips as unspecified.
		if (dateRange != null)
		{
			if (dateRange.StartDateTimeSpecified)
			{
				this.startTime = dateRange.StartDateTime;
			}
			if (dateRange.EndDateTimeSpecified)
			{
				this.endTime = dateRange.EndDateTime;
			}
		}
		else
		{
			throw new ArgumentNullException("dateRange");
		}
	}
	//
	// Summary:
	//     Gets or sets the start time of time duration.
	public DateTime StartTime
	{
		get
		{
			return this.startTime;
		}
		set
		{
			this.startTime = value;
		}
	}

	//
	// Summary:
	//     Gets or sets the end time of time duration.
	public DateTime EndTime
	{
		get
		{
			return this.endTime;
		}
		set
		{
			this.endTime = value;
		}
	}
	//
	// Summary:
	//     Returns a date range in Exchange schema, populated from the current object.
	internal DateRangeType ToDateRange()
	{
		DateRangeType dateRange = new DateRangeType();
		// MinValue means unset, so a range from new TimeRange() gives a DateRangeType with both
		// Specified flags false.
		if (this.StartTime != DateTime.MinValue)
		{
			dateRange.StartDateTime = this.StartTime;
			dateRange.StartDateTimeSpecified = true;
		}
		if (this.EndTime != DateTime.MinValue)
		{
			dateRange.EndDateTime = this.EndTime;
			dateRange.EndDateTimeSpecified = true;
		}
		return dateRange;
	}
	//
	// Summary:
	//     Returns a duration in Exchange schema with both times in UTC.
	internal Duration ToDuration()
	{
		// Both ends are converted with ToUniversalTime. A value of Kind Unspecified is treated as
		// local time. Unlike ToDateRange, MinValue ends are still written here.
		Duration duration = new Duration();
		duration.StartTime = this.StartTime.ToUniversalTime();
		duration.EndTime = this.EndTime.ToUniversalTime();
		return duration;
	}
}
