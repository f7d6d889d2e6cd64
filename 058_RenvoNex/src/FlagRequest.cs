/*
 * Holds the description, dates, note and flag state of one flag request; the longer constructors
 * chain to shorter ones, so the description check runs before the date order check.
 */
using System;

/// <summary>
/// A couple of properties that describes a flag request
/// </summary>
internal sealed class FlagRequest
{
	string description;
	string note;
	System.DateTime startDate;
	System.DateTime dueDate;
	System.DateTime closeDate;
	System.DateTime updatedDate;

	bool isFlagged;

	public FlagRequest()
	{}

	public FlagRequest(string flagRequest)
	{
		if(string.IsNullOrEmpty(flagRequest) == true)
		{
			throw new ArgumentException("The flag description can't be null or empty", "flagRequest");
		}

		this.description = flagRequest;
	}

	public FlagRequest(string flagRequest, DateTime start, DateTime due) : this(flagRequest)
	{
		// A start of DateTime.MinValue counts as unset and skips the check; otherwise a due date
		// earlier than the start throws, while equal dates pass.
		if(start != DateTime.MinValue && due < start)
		{
			throw new ArgumentException("The start date should be less than the due date.");
		}

		this.startDate = start;
		this.dueDate = due;
	}

	public FlagRequest(string flagRequest, DateTime start, DateTime due, DateTime reminder) : this(flagRequest, start, due)
	{
		// The reminder argument is stored as the close date.
		this.closeDate = reminder;
	}

	public string Description
	{
		get {return this.description;}
		set {this.description = value;}
	}

	public DateTime StartDate
	{
		get {return this.startDate;}
		set {this.startDate = value;}
	}

	public DateTime DueDate
	{
		get {return this.dueDate;}
		set {this.dueDate = value;}
	}

	public DateTime CloseDate
	{
		get {return this.closeDate;}
		set {this.closeDate = value;}
	}

	public string Note
	{
		get {return this.note;}
		set {this.note = value;}
	}

	public DateTime UpdatedDate
	{
		get {return this.updatedDate;}
		set {this.updatedDate = value;}
	}

	public bool IsFlagged
	{
		get {return this.isFlagged;}
		// Only code in the same assembly can change the flag state.
		internal set {this.isFlagged = value;}
	}
}
