/*
 * Builds an in-memory task either blank or from an Outlook message, and exposes its fields through
 * get/set pairs that validate their input. The message constructor resolves each named property
 * with ReadPropertyLong and reads it with a typed reader, storing most values straight into fields
 * without setter checks. Percent complete is the exception, since it goes through
 * SetPercentComplete. The setters enforce several rules: percent must be 0 to 100, work values
 * must be non-negative and under a fixed bound, start must not be later than completion, enum
 * values must be named members, and the body must be non-null.
 */
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal sealed partial class TaskItem
    : IMailAddressInfo
{
    /// <summary>
    /// Exchange-specific item class name for task item.
    /// </summary>
    private const string TaskItemClass = "IPM.Task";
    
    /// <summary>
    /// Set only by the message constructor, so a task made with the default constructor keeps null
    /// here and in label.
    /// </summary>
    private readonly string address;
    
    private readonly string label;
    
    private readonly string itemClass;
    
    private readonly ContentFlags2 options;
    
    private int percentComplete = 0;
    
    private int totalWork = 0;
    
    private int actualWork = 0;
    
    /// <summary>
    /// DateTime.MinValue marks a date as unset; SetStartDate and SetDateCompleted compare against
    /// it before checking the order of the two dates.
    /// </summary>
    private System.DateTime dueDate = System.DateTime.MinValue;
    
    private System.DateTime startDate = System.DateTime.MinValue;
    
    private System.DateTime dateCompleted = System.DateTime.MinValue;
    
    private System.DateTime reminderTime = System.DateTime.MinValue;
    
    /// <summary>
    /// The raw integers for history, status, mode, state and delegation state are kept here and
    /// cast to their enums only by the getters.
    /// </summary>
    private int history;
    
    private TaskData body;
    
    private RecurrencePatternBase extendedData;
    
    private int status;
    
    private int mode;
    
    private int state;
    
    private int delegationState;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="TaskItem" /> class with default
    /// values.
    /// </summary>
    public TaskItem()
    {
        // Uses the same literal as TaskItemClass, so a blank task reports the base task class.
        itemClass = "IPM.Task";
        body = new TaskData();
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="TaskItem" /> class using a
    /// <see cref="OutlookMessage2" /> object.
    /// </summary>
    /// <param name="msg">
    /// The source <see cref="OutlookMessage2" /> object.
    /// </param>
    /// <exception cref="System.ArgumentException">
    /// <paramref name="msg" /> is not "IPM.Task" or doesn't begin with "IPM.Task".
    /// </exception>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="msg" /> is <c>null</c>.
    /// </exception>
    internal TaskItem(OutlookMessage2 msg)
    {
        if (msg == null)
        {
            throw new System.ArgumentNullException("msg");
        }
        // Comparison is ordinal and case-insensitive, so "ipm.task" is accepted, and so is any
        // class with that prefix, such as "IPM.Task.Custom".
        if (!msg.GetMessageClass().Equals(TaskItemClass, System.StringComparison.OrdinalIgnoreCase)
            && !msg.GetMessageClass().StartsWith(TaskItemClass, System.StringComparison.OrdinalIgnoreCase))
        {
            string message = string.Format("Unexpected messageImpl class (it should be MUST be \"{0}\" or begin with " +
                          "\"{0}\")", TaskItemClass);
            throw new System.ArgumentException(message, "msg");
        }
        
        // The percent property is stored as an 8-byte double fraction; BitConverter reads it from
        // offset 0 in machine byte order.
        byte[] percentData = msg.GetBytes2(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.PercentComplete));
        int percent;
        if (percentData != null)
        {
            // The cast truncates rather than rounds: 0.25 gives 25, and 0.999 gives 99.9, which
            // becomes 99. A fraction above 1.0, such as 1.5, becomes 150, and SetPercentComplete
            // then throws from inside the constructor.
            percent = (int)(System.BitConverter.ToDouble(percentData, 0) * 100d);
        }
        else
        {
            percent = 0;
        }
        SetPercentComplete(percent);
        
        msg.TryGetInt(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskActualEffort), ref totalWork);
        // This reads TaskEstimatedEffort into actualWork while the line above reads
        // TaskActualEffort into totalWork; OutlookTask.ActualWork reads GetTotalWork and
        // OutlookTask.TotalWork reads GetActualWork, so the public values come out in place.
        msg.TryGetInt(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskEstimatedEffort), ref actualWork);
        // The field initializers give 0 or MinValue before this body runs, so those values are
        // what remain for any property a TryGet call does not write.
        msg.TryGetDateTime(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskDueDate), ref dueDate);
        msg.TryGetDateTime(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskStartDate), ref startDate);
        msg.TryGetDateTime(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskDateCompleted), ref dateCompleted);
        msg.TryGetDateTime(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskLastUpdate), ref reminderTime);
        
        byte[] recurrenceData = msg.GetBytes2(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskRecurrence));
        // When there is no recurrence blob, extendedData stays null.
        if (recurrenceData != null)
        {
            extendedData = RecurrenceRuleCodec.DecodeRecurrenceRule(recurrenceData);
        }
        
        msg.TryGetInt(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskHistory), ref history);
        // Replaces nothing here, because the field has no initializer; this is the body's only
        // assignment on this path.
        body = new TaskData(msg);
        msg.TryGetInt(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskStatus), ref status);
        msg.TryGetInt(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskMode), ref mode);
        msg.TryGetInt(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskState), ref state);
        msg.TryGetInt(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskAcceptanceState), ref delegationState);
        
        // options, address and label are readonly, so they can only be filled in a constructor,
        // and these three are set nowhere else.
        options = ReadOptions(msg);
        address = msg.__n25fc0e7096fc653718202dc3();
        label = msg.__nb17ef6d19c7a5b1ee83b907c();
        itemClass = msg.GetMessageClass();
    }
    
    public string DisplayName()
    {
        return itemClass;
    }
    
    public string Address()
    {
        return address;
    }
    
    public string Label()
    {
        return label;
    }
    
    public int GetPercentComplete()
    {
        return percentComplete;
    }
    
    /// <summary>
    /// Both ends are inclusive: 0 and 100 are stored, while -1 or 101 throws.
    /// </summary>
    public void SetPercentComplete(int value)
    {
        if (value >= 0 && value <= 100)
        {
            percentComplete = value;
            return;
        }
        throw new System.ArgumentException("The value should be greater than or equal to 0 and less than or equal to 100");
    }
    
    public int GetTotalWork()
    {
        return totalWork;
    }
    
    public void SetTotalWork(int value)
    {
        // Accepts 0 up to, but not including, the fixed bound; a negative value or the bound
        // itself throws, though the message names only the lower limit.
        if (value >= 0 && value < 1525252319)
        {
            totalWork = value;
            return;
        }
        throw new System.ArgumentException("The value should be greater than or equal to 0");
    }
    
    public int GetActualWork()
    {
        return actualWork;
    }
    
    public void SetActualWork(int value)
    {
        if (value >= 0 && value < 1525252319)
        {
            actualWork = value;
            return;
        }
        throw new System.ArgumentException("The value should be greater than or equal to 0.");
    }
    
    public System.DateTime GetDueDate()
    {
        return dueDate;
    }
    
    public void SetDueDate(System.DateTime value)
    {
        dueDate = value;
    }
    
    public System.DateTime GetStartDate()
    {
        return startDate;
    }
    
    public void SetStartDate(System.DateTime value)
    {
        // The check applies only once a completion date is set. Equal dates are allowed: a start
        // of the 5th with completion on the 5th passes, while a start of the 6th throws.
        if (dateCompleted != System.DateTime.MinValue && value > dateCompleted)
        {
            throw new System.ArgumentException("The start date should be less than the date completed.");
        }
        startDate = value;
    }
    
    public System.DateTime GetDateCompleted()
    {
        return dateCompleted;
    }
    
    public void SetDateCompleted(System.DateTime value)
    {
        // Mirrors SetStartDate: a completion earlier than an already-set start throws, while
        // equality or an unset start passes.
        if (startDate != System.DateTime.MinValue && value < startDate)
        {
            throw new System.ArgumentException("The date completed should be greater than the start date.");
        }
        dateCompleted = value;
    }
    
    public System.DateTime GetReminderTime()
    {
        return reminderTime;
    }
    
    public void SetReminderTime(System.DateTime value)
    {
        reminderTime = value;
    }
    
    public RecurrencePatternBase GetExtendedData()
    {
        return extendedData;
    }
    
    public void SetExtendedData(RecurrencePatternBase value)
    {
        extendedData = value;
    }
    
    internal RenvoNex.Outlook.OutlookTaskHistory GetHistory()
    {
        // Returns whatever integer was read or set, even one that is not a named member of the
        // enum; only the setter checks definition.
        return (RenvoNex.Outlook.OutlookTaskHistory)history;
    }
    
    internal void SetHistory(RenvoNex.Outlook.OutlookTaskHistory value)
    {
        // Enum.IsDefined accepts only values equal to a named member, so unnamed integers cast to
        // the enum throw InvalidEnumArgumentException.
        if (!System.Enum.IsDefined(typeof(RenvoNex.Outlook.OutlookTaskHistory), value))
        {
            throw new System.ComponentModel.InvalidEnumArgumentException("Unexpected enum value");
        }
        history = (int)value;
    }
    
    public TaskData GetBody()
    {
        return body;
    }
    
    public void SetBody(TaskData value)
    {
        // A null body is rejected, so after any successful call GetBody returns a non-null value,
        // on top of what the constructors assign.
        if (value != null)
        {
            body = value;
            return;
        }
        throw new System.ArgumentNullException("value");
    }
    
    public RenvoNex.Outlook.OutlookTaskStatus GetStatus()
    {
        return (RenvoNex.Outlook.OutlookTaskStatus)status;
    }
    
    public void SetStatus(RenvoNex.Outlook.OutlookTaskStatus value)
    {
        if (System.Enum.IsDefined(typeof(RenvoNex.Outlook.OutlookTaskStatus), value))
        {
            status = (int)value;
            return;
        }
        throw new System.ComponentModel.InvalidEnumArgumentException("Unexpected enum value");
    }
    
    public RenvoNex.Outlook.OutlookTaskMode GetMode()
    {
        return (RenvoNex.Outlook.OutlookTaskMode)mode;
    }
    
    public void SetMode(RenvoNex.Outlook.OutlookTaskMode value)
    {
        if (System.Enum.IsDefined(typeof(RenvoNex.Outlook.OutlookTaskMode), value))
        {
            mode = (int)value;
            return;
        }
        throw new System.ComponentModel.InvalidEnumArgumentException("Unexpected enum value");
    }
    
    public RenvoNex.Outlook.OutlookTaskState GetState()
    {
        return (RenvoNex.Outlook.OutlookTaskState)state;
    }
    
    public void SetState(RenvoNex.Outlook.OutlookTaskState value)
    {
        if (System.Enum.IsDefined(typeof(RenvoNex.Outlook.OutlookTaskState), value))
        {
            state = (int)value;
            return;
        }
        throw new System.ComponentModel.InvalidEnumArgumentException("Unexpected enum value");
    }
    
    public RenvoNex.Outlook.OutlookTaskDelegationState GetDelegationState()
    {
        return (RenvoNex.Outlook.OutlookTaskDelegationState)delegationState;
    }
    
    public void SetDelegationState(RenvoNex.Outlook.OutlookTaskDelegationState value)
    {
        if (!System.Enum.IsDefined(typeof(RenvoNex.Outlook.OutlookTaskDelegationState), value))
        {
            throw new System.ComponentModel.InvalidEnumArgumentException("Unexpected enum value");
        }
        delegationState = (int)value;
    }
    
    public ContentFlags2 GetOptions()
    {
        return options;
    }
    
    /// <summary>
    /// Each of the seven boolean task properties sets its own bit, and bits for absent or false
    /// properties stay clear. For example, a completed recurring task yields Value1 | Value8.
    /// </summary>
    private ContentFlags2 ReadOptions(OutlookMessage2 msg)
    {
        ContentFlags2 flags = 0;
        
        // The explicit == true comparison keeps each test tied to a true result from ReadBool; any
        // other result leaves the bit unset.
        if (msg.ReadBool(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskComplete)) == true)
        {
            flags |= ContentFlags2.Value1;
        }
        if (msg.ReadBool(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskAccepted)) == true)
        {
            flags |= ContentFlags2.Value2;
        }
        if (msg.ReadBool(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskUpdates)) == true)
        {
            flags |= ContentFlags2.Value4;
        }
        if (msg.ReadBool(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskFRecurring)) == true)
        {
            flags |= ContentFlags2.Value8;
        }
        if (msg.ReadBool(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskStatusOnComplete)) == true)
        {
            flags |= ContentFlags2.Value16;
        }
        if (msg.ReadBool(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskDeadOccurrence)) == true)
        {
            flags |= ContentFlags2.Value32;
        }
        if (msg.ReadBool(msg.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskResetReminder)) == true)
        {
            flags |= ContentFlags2.Value64;
        }
        
        return flags;
    }
}
