using System;
using System.ComponentModel;
using RenvoNex.Outlook;

internal sealed partial class TaskItem : IAttachmentHost
{
	/// <summary>
	/// A new task has message class "IPM.Task", zero progress and work, unset (MinValue) dates, and
	/// a fresh empty detail record.
	/// </summary>
	public TaskItem()
	{
		this.messageClass = "IPM.Task";
		this.details = new OutlookTaskRecord();
	}

	internal TaskItem(OutlookMessage2 msg)
	{
		int num;
		if (msg == null)
		{
			throw new ArgumentNullException("msg");
		}
		// The prefix check already admits the exact class, so the Equals test only short-circuits
		// the common case; derived classes such as "IPM.Task.X" are accepted.
		if (!msg.GetMessageClass().Equals("IPM.Task", StringComparison.OrdinalIgnoreCase) && !msg.GetMessageClass().StartsWith("IPM.Task", StringComparison.OrdinalIgnoreCase))
		{
			throw new ArgumentException(string.Format("Unexpected messageImpl class (it should be MUST be \"{0}\" or begin with \"{0}\")", "IPM.Task"), "msg");
		}
		byte[] array = msg.ReadBytes(msg.FindValueById((ErrorCode2)33026));
		if (array != null)
		{
			// The stored value is a fraction of one, so 0.5 becomes 50; the cast truncates, so
			// 0.999 becomes 99. A stored value above 1 or below 0 makes the PercentComplete setter
			// throw and aborts construction.
			num = (int)(BitConverter.ToDouble(array, 0) * 100.0);
		}
		else
		{
			num = 0;
		}
		// Assigned through the property so the 0..100 range check also guards data read from the
		// file.
		this.PercentComplete = num;
		// TryReadInt writes straight into the backing fields, so values read here skip the setter
		// range checks that ActualWork and TotalWork enforce.
		msg.TryReadInt(msg.FindValueById((ErrorCode2)33040), ref this.actualWork);
		msg.TryReadInt(msg.FindValueById((ErrorCode2)33041), ref this.totalWork);
		msg.TryReadDateTime(msg.FindValueById((ErrorCode2)33029), ref this.createdDate);
		// Start and completed dates are written to their fields directly, so a file whose
		// completed date precedes its start date loads without the ordering check the setters
		// apply.
		msg.TryReadDateTime(msg.FindValueById((ErrorCode2)33028), ref this.startDate);
		msg.TryReadDateTime(msg.FindValueById((ErrorCode2)33039), ref this.dateCompleted);
		msg.TryReadDateTime(msg.FindValueById((ErrorCode2)33045), ref this.dueDate);
		byte[] array2 = msg.ReadBytes(msg.FindValueById((ErrorCode2)33046));
		// When the recurrence blob is absent, Body stays null rather than holding an empty
		// pattern.
		if (array2 != null)
		{
			this.body = RecurrenceRuleCodec.DecodeRecurrenceRule(array2);
		}
		msg.TryReadInt(msg.FindValueById((ErrorCode2)33050), ref this.history);
		// Details is built from the message after the scalar fields, and is never null here or
		// from the parameterless constructor, matching the rule the Details setter keeps.
		this.details = new OutlookTaskRecord(msg);
		msg.TryReadInt(msg.FindValueById((ErrorCode2)33025), ref this.status);
		msg.TryReadInt(msg.FindValueById((ErrorCode2)34072), ref this.mode);
		msg.TryReadInt(msg.FindValueById((ErrorCode2)33043), ref this.state);
		msg.TryReadInt(msg.FindValueById((ErrorCode2)33066), ref this.delegationState);
		this.permissions = this.ReadPermissions(msg);
		// Subject is taken from the body text and Owner from the message subject; the fields keep
		// that mapping as the code reads them.
		this.subject = msg.GetBodyText();
		this.owner = msg.GetSubject();
		this.messageClass = msg.GetMessageClass();
	}

	/// <summary>Gets the message class.</summary>
	/// <returns>Message class.</returns>
	public string MessageClass
	{
		get
		{
			return this.messageClass;
		}
	}

	public string Subject
	{
		get
		{
			return this.subject;
		}
	}

	public string Owner
	{
		get
		{
			return this.owner;
		}
	}

	/// <summary>Gets or sets the percent of work completed.</summary>
	/// <returns>The percent of work completed.</returns>
	public int PercentComplete
	{
		get
		{
			return this.percentComplete;
		}
		set
		{
			if (value < 0 || value > 100)
			{
				throw new ArgumentException("The value should be greater than or equal to 0 and less than or equal to 100");
			}
			this.percentComplete = value;
		}
	}

	/// <summary>Gets or sets the actual work spent on the task.</summary>
	public int ActualWork
	{
		get
		{
			return this.actualWork;
		}
		set
		{
			// The upper bound is exclusive, so the largest accepted value is 1525252318; the
			// message mentions only the lower bound.
			if (value < 0 || value >= 1525252319)
			{
				throw new ArgumentException("The value should be greater than or equal to 0");
			}
			this.actualWork = value;
		}
	}

	/// <summary>Gets or sets the estimated work it takes to complete the task.</summary>
	public int TotalWork
	{
		get
		{
			return this.totalWork;
		}
		set
		{
			if (value < 0 || value >= 1525252319)
			{
				throw new ArgumentException("The value should be greater than or equal to 0.");
			}
			this.totalWork = value;
		}
	}

	public DateTime CreatedDate
	{
		get
		{
			return this.createdDate;
		}
		set
		{
			this.createdDate = value;
		}
	}

	/// <summary>Gets or sets the start date of the task.</summary>
	/// <returns>The start date of the task.</returns>
	public DateTime StartDate
	{
		get
		{
			return this.startDate;
		}
		set
		{
			// DateTime.MinValue means "not set": either date can be assigned freely while the
			// other is still unset. Equal start and completed dates are allowed.
			if (this.dateCompleted != DateTime.MinValue && value > this.dateCompleted)
			{
				throw new ArgumentException("The start date should be less than the date completed.");
			}
			this.startDate = value;
		}
	}

	/// <summary>Gets or sets the date completed.</summary>
	/// <returns>The date the task was completed.</returns>
	public DateTime DateCompleted
	{
		get
		{
			return this.dateCompleted;
		}
		set
		{
			if (this.startDate != DateTime.MinValue && value < this.startDate)
			{
				throw new ArgumentException("The date completed should be greater than the start date.");
			}
			this.dateCompleted = value;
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

	public RecurrencePatternBase Body
	{
		get
		{
			return this.body;
		}
		set
		{
			this.body = value;
		}
	}

	/// <summary>Gets a task history update, if there is one.</summary>
	/// <returns>Provides the task history update.</returns>
	internal OutlookTaskHistory History
	{
		get
		{
			// The getter casts without validation, so an undefined number read from the file comes
			// back as an out-of-range enum value; only the setter rejects such values.
			return (OutlookTaskHistory)this.history;
		}
		set
		{
			if (Enum.IsDefined(typeof(OutlookTaskHistory), value))
			{
				this.history = (int)value;
				return;
			}
			throw new InvalidEnumArgumentException("Unexpected enum value");
		}
	}

	public OutlookTaskRecord Details
	{
		get
		{
			return this.details;
		}
		set
		{
			if (value != null)
			{
				this.details = value;
				return;
			}
			// Details must never become null; assigning null throws and leaves the previous record
			// in place.
			throw new ArgumentNullException("value");
		}
	}

	/// <summary>Gets the current status of the task.</summary>
	/// <returns>The current status of the task.</returns>
	public OutlookTaskStatus Status
	{
		get
		{
			return (OutlookTaskStatus)this.status;
		}
		set
		{
			if (Enum.IsDefined(typeof(OutlookTaskStatus), value))
			{
				this.status = (int)value;
				return;
			}
			throw new InvalidEnumArgumentException("Unexpected enum value");
		}
	}

	/// <summary>Gets or sets the task mode for a task item.</summary>
	/// <returns>The task mode for a task item.</returns>
	public OutlookTaskMode Mode
	{
		get
		{
			return (OutlookTaskMode)this.mode;
		}
		set
		{
			if (Enum.IsDefined(typeof(OutlookTaskMode), value))
			{
				this.mode = (int)value;
				return;
			}
			throw new InvalidEnumArgumentException("Unexpected enum value");
		}
	}

	/// <summary>Gets or sets the state of a task.</summary>
	/// <returns>The state of a task.</returns>
	public OutlookTaskState State
	{
		get
		{
			return (OutlookTaskState)this.state;
		}
		set
		{
			if (Enum.IsDefined(typeof(OutlookTaskState), value))
			{
				this.state = (int)value;
				return;
			}
			throw new InvalidEnumArgumentException("Unexpected enum value");
		}
	}

	/// <summary>Gets the ownership state of a task.</summary>
	/// <returns>The ownership state of a task.</returns>
	public OutlookTaskDelegationState DelegationState
	{
		get
		{
			return (OutlookTaskDelegationState)this.delegationState;
		}
		set
		{
			if (Enum.IsDefined(typeof(OutlookTaskDelegationState), value))
			{
				this.delegationState = (int)value;
				return;
			}
			throw new InvalidEnumArgumentException("Unexpected enum value");
		}
	}

	/// <summary>Gets an enumerated value that indicates the various settings of the task class properties in a single element for basic rendering of the task.</summary>
	/// <returns>Returns a value of the <see cref="FeatureFlags2" /> enumeration.</returns>
	public FeatureFlags2 Permissions
	{
		get
		{
			return this.permissions;
		}
	}

	/// <summary>
	/// Each property adds its bit only when present and true; a missing or false value leaves the
	/// bit clear, so a message with none of them yields 0. For example, the first and third
	/// properties true give 1 | 4 = 5.
	/// </summary>
	private FeatureFlags2 ReadPermissions(OutlookMessage2 msg)
	{
		FeatureFlags2 flags = 0;
		bool? flag = msg.ReadNullableBool(msg.FindValueById((ErrorCode2)33052));
		if (flag != null && flag == true)
		{
			flags |= (FeatureFlags2)1;
		}
		bool? flag2 = msg.ReadNullableBool(msg.FindValueById((ErrorCode2)33032));
		if (flag2 != null && flag2 == true)
		{
			flags |= (FeatureFlags2)2;
		}
		bool? flag3 = msg.ReadNullableBool(msg.FindValueById((ErrorCode2)33051));
		if (flag3 != null && flag3 == true)
		{
			flags |= (FeatureFlags2)4;
		}
		bool? flag4 = msg.ReadNullableBool(msg.FindValueById((ErrorCode2)33062));
		if (flag4 != null && flag4 == true)
		{
			flags |= (FeatureFlags2)8;
		}
		bool? flag5 = msg.ReadNullableBool(msg.FindValueById((ErrorCode2)33049));
		if (flag5 != null && flag5 == true)
		{
			flags |= (FeatureFlags2)16;
		}
		bool? flag6 = msg.ReadNullableBool(msg.FindValueById((ErrorCode2)33033));
		if (flag6 != null && flag6 == true)
		{
			flags |= (FeatureFlags2)32;
		}
		bool? flag7 = msg.ReadNullableBool(msg.FindValueById((ErrorCode2)33031));
		if (flag7 != null && flag7 == true)
		{
			flags |= (FeatureFlags2)64;
		}
		return flags;
	}

	private const string TaskMessageClass = "IPM.Task";

	private readonly string subject;

	private readonly string owner;

	private readonly string messageClass;

	private readonly FeatureFlags2 permissions;

	private int percentComplete;

	private int actualWork;

	private int totalWork;

	private DateTime createdDate;

	private DateTime startDate;

	private DateTime dateCompleted;

	private DateTime dueDate;

	private int history;

	private OutlookTaskRecord details;

	private int status;

	private int mode;

	private int state;

	private int delegationState;
}
