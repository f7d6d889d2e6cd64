/*
 * Holds a follow-up flag's description, category, and start, due, completed and reminder dates.
 * The constructors require a non-empty description and, when a start date is given, a due date
 * that is not before it. The property setters change fields without those checks, and IsFlagged
 * can only be set inside the assembly.
 */
using System;

internal sealed class TaskFlag
{
	public TaskFlag()
	{
	}

	public TaskFlag(string description)
	{
		if (string.IsNullOrEmpty(description))
		{
			throw new ArgumentException("The flag description can't be null or empty", "flagRequest");
		}
		this.description = description;
	}

	public TaskFlag(string description, DateTime startDate, DateTime dueDate) : this(description)
	{
		// DateTime.MinValue means no start date and skips the check. Equal start and due dates
		// pass, while a due date one day before the start throws.
		if (startDate != DateTime.MinValue && (dueDate < startDate || startDate > dueDate))
		{
			throw new ArgumentException("The start date should be less than the due date.");
		}
		this.startDate = startDate;
		this.dueDate = dueDate;
	}

	public TaskFlag(string description, DateTime startDate, DateTime dueDate, DateTime completedDate) : this(description, startDate, dueDate)
	{
		// The completion date is stored without any check against the other dates.
		this.completedDate = completedDate;
	}

	public string Description
	{
		get
		{
			return this.description;
		}
		set
		{
			this.description = value;
		}
	}

	public DateTime StartDate
	{
		get
		{
			return this.startDate;
		}
		set
		{
			this.startDate = value;
		}
	}

	public DateTime DueDate
	{
		get
		{
			return this.dueDate;
		}
		set
		{
			this.dueDate = value;
		}
	}

	public DateTime CompletedDate
	{
		get
		{
			return this.completedDate;
		}
		set
		{
			this.completedDate = value;
		}
	}

	public string Category
	{
		get
		{
			return this.category;
		}
		set
		{
			this.category = value;
		}
	}

	public DateTime ReminderDate
	{
		get
		{
			return this.reminderDate;
		}
		set
		{
			this.reminderDate = value;
		}
	}

	public bool IsFlagged
	{
		get
		{
			return this.isFlagged;
		}
		internal set
		{
			this.isFlagged = value;
		}
	}

	private string description;

	private string category;

	private DateTime startDate;

	private DateTime dueDate;

	private DateTime completedDate;

	private DateTime reminderDate;

	private bool isFlagged;
}
