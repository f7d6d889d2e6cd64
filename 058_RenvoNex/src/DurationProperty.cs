using System;

/// <summary>
/// Defines the duration property.
/// </summary>
internal class DurationProperty : CalendarProperty
{
	/// <summary>
	/// Holds the duration as a TimeSpanValue; it is also the source of the property's text form.
	/// </summary>
	private TimeSpanValue m_ts;

	/// <summary>
	/// Initializes a new instance of the <see cref="DurationProperty"/> class.
	/// </summary>
	public DurationProperty() : base("DURATION")
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DurationProperty"/> class.
	/// </summary>
	/// <param name="value">A text representation of the duration.</param>
	public DurationProperty(ParameterList parameters, string value) : base("DURATION", parameters)
	{
		// Goes through the Value setter so the text is parsed into a duration by SetText.
		this.Value = value;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DurationProperty"/> class.
	/// </summary>
	public DurationProperty(TimeSpanValue timeSpan) : base("DURATION")
	{
		this.m_ts = timeSpan;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DurationProperty"/> class.
	/// </summary>
	public DurationProperty(ParameterList parameters, TimeSpanValue timeSpan) : base("DURATION", parameters)
	{
		this.WriteDuration(timeSpan);
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DurationProperty"/> class.
	/// </summary>
	public DurationProperty(System.DateTime start, System.DateTime end) : base("DURATION")
	{
		this.WriteDuration(new TimeSpanValue(start, end));
	}

	/// <summary>
	/// Gets the duration.
	/// </summary>
	internal TimeSpanValue ReadDuration()
	{
		return this.m_ts;
	}
	
	/// <summary>
	/// Gets or sets the duration.
	/// </summary>
	public TimeSpanValue Duration
	{
		get
		{
			return ReadDuration();
		}
		set
		{
			WriteDuration(value);
		}
	}
	
	/// <summary>
	/// Sets the duration from its text representation.
	/// </summary>
	protected internal override void SetText(string value)
	{
		// Replaces the stored duration by parsing the text; whatever TimeSpanValue accepts defines
		// the accepted format.
		this.m_ts = new TimeSpanValue(value);
	}

	/// <summary>
	/// Gets the text representation of the duration.
	/// </summary>
	protected internal override string GetText()
	{
		// Throws if no duration was ever set, since the field is then null.
		return this.m_ts.ToString();
	}

	/// <summary>
	/// Sets the duration.
	/// </summary>
	internal void WriteDuration(TimeSpanValue timeSpan)
	{
		this.m_ts = timeSpan;
	}
}
