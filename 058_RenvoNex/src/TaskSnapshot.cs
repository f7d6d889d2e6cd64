/// <summary>
/// Holds an editable, detached copy of a task's fields and converts it back to an ExchangeTask or
/// to a list of field updates. The internal constructor copies values from an ExchangeTask, but
/// only those its Specified flags mark as present; the public constructor leaves every field at its
/// default. Dates use DateTime.MinValue to mean "not set", and empty strings are treated as absent.
/// ToExchangeTask builds a fresh ExchangeTask from the fields. GetChanges compares this snapshot
/// with an earlier one and returns set or delete entries, taking every value from a task built by
/// ToExchangeTask.
/// </summary>
internal sealed class TaskSnapshot
{
    private string subject;
    /// <summary>
    /// Start, due and complete dates stay DateTime.MinValue when unset; ToExchangeTask and
    /// GetChanges both read MinValue as "no date", so a real MinValue date cannot be stored.
    /// </summary>
    private System.DateTime startDate;
    private System.DateTime dueDate;
    private System.DateTime completeDate;
    private AccessLevel status;
    private BodyPart2 importance;
    private float percentComplete;
    private int actualWork;
    private int totalWork;
    private string billingInformation;
    private string body;
    /// <summary>
    /// Besides its accessors and the GetChanges comparison, this flag decides the body format: true
    /// means the body is Text, false means HTML, both when reading from and when writing to an
    /// ExchangeTask.
    /// </summary>
    private bool reminderSet;
    private string mileage;
    /// <summary>
    /// Starts as an empty collection rather than null, but SetCompanies can put null here, so both
    /// ToExchangeTask and GetChanges check for null before reading it.
    /// </summary>
    private System.Collections.Specialized.StringCollection companies = new System.Collections.Specialized.StringCollection();
    private RecurrenceBase recurrence;
    private RenvoNex.AttachmentCollection attachments = new RenvoNex.AttachmentCollection();
    /// <summary>
    /// DateTime.MinValue here means no reminder; any later value makes ToExchangeTask switch the
    /// reminder on.
    /// </summary>
    private System.DateTime reminderDueBy;
    private string owner;

    public TaskSnapshot()
    {
    }

    /// <summary>
    /// Fields whose Specified flag is false on the source are not touched and keep their defaults.
    /// For example, a task with no due date leaves dueDate at MinValue.
    /// </summary>
    internal TaskSnapshot(ExchangeTask task)
    {
        if (task == null)
        {
            throw new System.ArgumentNullException("task");
        }
        this.subject = task.GetBody();
        this.totalWork = task.nya();
        this.actualWork = task.nzi();
        this.mileage = task.nyh();
        // The body and its format are copied only when GetFolder returns a body part; with none,
        // body stays null and reminderSet stays false.
        if (task.GetFolder() != null)
        {
            this.body = task.GetFolder().Value;
            if (task.GetFolder().BodyType1 == BodyFormat.Text)
            {
                this.reminderSet = true;
            }
        }
        if (task.Companies != null)
        {
            // AddRange appends to the collection created at the field, which is still empty here,
            // so the result holds exactly the source's entries.
            this.companies.AddRange(task.Companies);
        }
        if (task.CompleteDateSpecified)
        {
            this.completeDate = task.nyb();
        }
        if (task.DueDateSpecified)
        {
            this.dueDate = task.nyk();
        }
        if (task.StartDateSpecified)
        {
            this.startDate = task.nze();
        }
        this.billingInformation = task.nza();
        // The double value is narrowed to float, so very precise percentages can lose digits.
        // GetChanges later compares the float exactly.
        this.percentComplete = (float) task.nzb();
        if (task.ImportanceSpecified)
        {
            // No default branch: an importance value outside these three leaves the field at its
            // default enum value.
            switch (task.GetImportance())
            {
                case ImportanceLevel2.High:
                    this.importance = BodyPart2.High;
                    break;

                case ImportanceLevel2.Low:
                    this.importance = BodyPart2.Low;
                    break;

                case ImportanceLevel2.Normal:
                    this.importance = BodyPart2.Normal;
                    break;
            }
        }
        // Recurrence is copied only when nyx() is true, IsRecurringSpecified is set and nzd()
        // returns a rule; otherwise the field stays null, which GetChanges turns into a delete
        // entry.
        if (task.nyx() && task.IsRecurringSpecified && task.nzd() != null)
        {
            this.recurrence = task.nzd().gou();
        }
        if (task.StatusSpecified)
        {
            // The cast is numeric, so it relies on the source enum and AccessLevel sharing
            // underlying values.
            this.status = (AccessLevel) task.nzg();
        }
        // The due time is kept only when the reminder is both specified and switched on. A
        // reminder that is off therefore arrives as MinValue, the same as no reminder.
        if (task.ReminderIsSetSpecified && task.GetReminderIsSet() && task.ReminderDueBySpecified)
        {
            this.SetReminderDueBy(task.GetReminderDueBy());
        }
        this.owner = task.GetRecipient().rzx();
    }

    public string GetSubject()
    {
        return this.subject;
    }

    public void SetSubject(string value)
    {
        this.subject = value;
    }

    public System.DateTime GetStartDate()
    {
        return this.startDate;
    }

    public void SetStartDate(System.DateTime value)
    {
        this.startDate = value;
    }

    public System.DateTime GetDueDate()
    {
        return this.dueDate;
    }

    public void SetDueDate(System.DateTime value)
    {
        this.dueDate = value;
    }

    public System.DateTime GetCompleteDate()
    {
        return this.completeDate;
    }

    public void SetCompleteDate(System.DateTime value)
    {
        this.completeDate = value;
    }

    public AccessLevel GetStatus()
    {
        return this.status;
    }

    public void SetStatus(AccessLevel value)
    {
        this.status = value;
    }

    public BodyPart2 GetImportance()
    {
        return this.importance;
    }

    public void SetImportance(BodyPart2 value)
    {
        this.importance = value;
    }

    public float GetPercentComplete()
    {
        return this.percentComplete;
    }

    public void SetPercentComplete(float value)
    {
        this.percentComplete = value;
    }

    public int GetActualWork()
    {
        return this.actualWork;
    }

    public void SetActualWork(int value)
    {
        this.actualWork = value;
    }

    public int GetTotalWork()
    {
        return this.totalWork;
    }

    public void SetTotalWork(int value)
    {
        this.totalWork = value;
    }

    public string GetBillingInformation()
    {
        return this.billingInformation;
    }

    public void SetBillingInformation(string value)
    {
        this.billingInformation = value;
    }

    public string GetBody()
    {
        return this.body;
    }

    public void SetBody(string value)
    {
        this.body = value;
    }

    public string GetMileage()
    {
        return this.mileage;
    }

    public void SetMileage(string value)
    {
        this.mileage = value;
    }

    public System.Collections.Specialized.StringCollection GetCompanies()
    {
        return this.companies;
    }

    public void SetCompanies(System.Collections.Specialized.StringCollection value)
    {
        this.companies = value;
    }

    public RecurrenceBase GetRecurrence()
    {
        return this.recurrence;
    }

    public void SetRecurrence(RecurrenceBase value)
    {
        this.recurrence = value;
    }

    public RenvoNex.AttachmentCollection GetAttachments()
    {
        return this.attachments;
    }

    public void SetAttachments(RenvoNex.AttachmentCollection value)
    {
        this.attachments = value;
    }

    public System.DateTime GetReminderDueBy()
    {
        return this.reminderDueBy;
    }

    public void SetReminderDueBy(System.DateTime value)
    {
        this.reminderDueBy = value;
    }

    public bool GetReminderSet()
    {
        return this.reminderSet;
    }

    public void SetReminderSet(bool value)
    {
        this.reminderSet = value;
    }

    public string GetOwner()
    {
        return this.owner;
    }

    public void SetOwner(string value)
    {
        this.owner = value;
    }

    /// <summary>
    /// Builds a new task each call; the snapshot itself is never changed, so repeated calls give
    /// equal but separate objects.
    /// </summary>
    internal ExchangeTask ToExchangeTask()
    {
        ExchangeTask task = new ExchangeTask();
        task.SetBody(this.GetSubject());
        // An empty or null body writes no body part at all, and the format is chosen from
        // reminderSet.
        if (!string.IsNullOrEmpty(this.GetBody()))
        {
            BodyPart bodyPart = new BodyPart();
            bodyPart.Value = this.body;
            bodyPart.BodyType1 = this.reminderSet ? BodyFormat.Text : BodyFormat.HTML;
            task.SetFolder(bodyPart);
        }
        // Work values and percent complete are always written and flagged specified, so a zero is
        // sent as an explicit zero rather than left out.
        task.nyb(this.GetTotalWork());
        task.ActualWorkSpecified = true;
        task.nyf(this.GetActualWork());
        task.TotalWorkSpecified = true;
        task.nyi(this.GetMileage());
        // Companies are copied element by element into a new array only when there is at least
        // one. Otherwise the task's Companies property is not assigned.
        if (this.GetCompanies() != null && this.GetCompanies().Count > 0)
        {
            task.Companies = new string[this.GetCompanies().Count];
            for (int i = 0; i < this.GetCompanies().Count; i++)
            {
                task.Companies[i] = this.GetCompanies()[i];
            }
        }
        // Dates are written and flagged only when strictly later than MinValue; a MinValue date
        // leaves both the value and its Specified flag unset.
        if (this.GetCompleteDate() > System.DateTime.MinValue)
        {
            task.nyi(this.GetCompleteDate());
            task.CompleteDateSpecified = true;
        }
        if (this.GetDueDate() > System.DateTime.MinValue)
        {
            task.nyb(this.GetDueDate());
            task.DueDateSpecified = true;
        }
        if (this.GetStartDate() > System.DateTime.MinValue)
        {
            task.nyo(this.GetStartDate());
            task.StartDateSpecified = true;
        }
        task.nyb(this.GetBillingInformation());
        task.nyo((double) this.GetPercentComplete());
        task.PercentCompleteSpecified = true;
        // Only the three known importance values are written and flagged. Any other value leaves
        // importance unspecified on the new task.
        if (this.GetImportance() == BodyPart2.High)
        {
            task.SetImportance(ImportanceLevel2.High);
            task.ImportanceSpecified = true;
        }
        else
        {
            if (this.GetImportance() == BodyPart2.Low)
            {
                task.SetImportance(ImportanceLevel2.Low);
                task.ImportanceSpecified = true;
            }
            else
            {
                if (this.GetImportance() == BodyPart2.Normal)
                {
                    task.SetImportance(ImportanceLevel2.Normal);
                    task.ImportanceSpecified = true;
                }
            }
        }
        // The rule pattern comes from BuildRule, and the range is picked in this order: an Until
        // date gives an end-date range, otherwise a non-zero interval gives a numbered range,
        // otherwise an open range. For example, with Until at MinValue, GetInterval returning 5
        // and nyk() giving MinValue, the result is a PositionedItem starting today with Position
        // 5.
        if (this.GetRecurrence() != null)
        {
            task.nyo(new RecurrenceRule2());
            task.nzd().Item = this.GetRecurrence().BuildRule();
            // nyk() is read from the task being built, so the result depends on the fields written
            // above; moving this block earlier can change the start date. When it gives MinValue,
            // today's date is used.
            System.DateTime rangeStart = task.nyk() == System.DateTime.MinValue ? System.DateTime.Today : task.nyk();
            if (this.GetRecurrence().GetUntil() != System.DateTime.MinValue)
            {
                EndDateRange endRange = new EndDateRange();
                endRange.EndDate = this.GetRecurrence().GetUntil();
                endRange.StartDate = rangeStart;
                task.nzd().Item1 = endRange;
            }
            else
            {
                if (this.GetRecurrence().GetInterval() != 0)
                {
                    PositionedItem numberedRange = new PositionedItem();
                    numberedRange.StartDate = rangeStart;
                    numberedRange.Position = this.GetRecurrence().GetInterval();
                    task.nzd().Item1 = numberedRange;
                }
                else
                {
                    CalendarRangeRequest openRange = new CalendarRangeRequest();
                    openRange.StartDate = rangeStart;
                    task.nzd().Item1 = openRange;
                }
            }
        }
        // Status is always written and flagged. The numeric cast relies on AccessLevel and
        // TimeZoneKind sharing underlying values.
        task.nyo((TimeZoneKind) this.GetStatus());
        task.StatusSpecified = true;
        // A reminder time later than MinValue sets three things together: the reminder is switched
        // on, its flag is marked specified, and the due time is stored with its own flag.
        if (this.GetReminderDueBy() > System.DateTime.MinValue)
        {
            task.SetReminderIsSet(true);
            task.ReminderIsSetSpecified = true;
            task.ReminderDueBySpecified = true;
            task.SetReminderDueBy(this.GetReminderDueBy());
        }
        return task;
    }

    /// <summary>
    /// Each entry is either an ItemChoiceWrapper that pairs a FieldUri with an ExchangeTask
    /// carrying only that one value, or a DeleteItemField that names the FieldUri alone. Most
    /// fields produce an entry only when they differ from originalTask, but recurrence and
    /// companies always produce one. Because of this, the result is never empty.
    /// </summary>
    internal ItemContainerBase[] GetChanges(TaskSnapshot originalTask)
    {
        if (originalTask == null)
        {
            throw new System.ArgumentNullException("originalTask");
        }
        // All new values are read back from this built task rather than from the fields, so they
        // carry the same conversions and Specified handling as a full ToExchangeTask.
        ExchangeTask task = this.ToExchangeTask();
        System.Collections.Generic.List<ItemContainerBase> list = new System.Collections.Generic.List<ItemContainerBase>();
        if (this.GetTotalWork() != originalTask.GetTotalWork())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskActualWork;
            ExchangeTask value = new ExchangeTask();
            value.nyb(task.nya());
            value.ActualWorkSpecified = true;
            ItemChoiceWrapper change = new ItemChoiceWrapper();
            change.Item = field;
            change.Item1 = value;
            list.Add(change);
        }
        if (this.GetActualWork() != originalTask.GetActualWork())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskTotalWork;
            ExchangeTask value = new ExchangeTask();
            value.nyf(task.nzi());
            value.TotalWorkSpecified = true;
            ItemChoiceWrapper change = new ItemChoiceWrapper();
            change.Item = field;
            change.Item1 = value;
            list.Add(change);
        }
        // String != compares by value in C#. A change from null to "" still counts as a change and
        // produces a delete entry, because IsNullOrEmpty treats both as absent.
        if (this.GetMileage() != originalTask.GetMileage())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskBillingInformation;
            if (string.IsNullOrEmpty(this.GetMileage()))
            {
                DeleteItemField deletion = new DeleteItemField();
                deletion.Item = field;
                list.Add(deletion);
            }
            else
            {
                ExchangeTask value = new ExchangeTask();
                value.nyi(task.nyh());
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
            }
        }
        // A change to reminderSet alone also rewrites the body, because that flag decides whether
        // the body is sent as Text or HTML.
        if (this.GetBody() != originalTask.GetBody() || this.GetReminderSet() != originalTask.GetReminderSet())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.ItemBody;
            if (string.IsNullOrEmpty(this.GetBody()))
            {
                DeleteItemField deletion = new DeleteItemField();
                deletion.Item = field;
                list.Add(deletion);
            }
            else
            {
                ExchangeTask value = new ExchangeTask();
                value.SetFolder(task.GetFolder());
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
            }
        }
        // A recurrence is sent whenever one exists, even if unchanged; with none, a delete is sent
        // even if the original had none either.
        if (this.GetRecurrence() != null)
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskRecurrence;
            ExchangeTask value = new ExchangeTask();
            value.nyo(task.nzd());
            ItemChoiceWrapper change = new ItemChoiceWrapper();
            change.Item = field;
            change.Item1 = value;
            list.Add(change);
        }
        else
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskRecurrence;
            DeleteItemField deletion = new DeleteItemField();
            deletion.Item = field;
            list.Add(deletion);
        }
        // Same pattern as recurrence: at least one company sends the whole array, and an empty or
        // null collection sends a delete.
        if (this.GetCompanies() != null && this.GetCompanies().Count >= 1)
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskCompanies;
            ExchangeTask value = new ExchangeTask();
            value.Companies = task.Companies;
            ItemChoiceWrapper change = new ItemChoiceWrapper();
            change.Item = field;
            change.Item1 = value;
            list.Add(change);
        }
        else
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskCompanies;
            DeleteItemField deletion = new DeleteItemField();
            deletion.Item = field;
            list.Add(deletion);
        }
        // Clearing a date to MinValue sends a delete rather than a MinValue value. The start-date
        // and complete-date blocks below follow the same rule.
        if (this.GetDueDate() != originalTask.GetDueDate())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskDueDate;
            if (this.GetDueDate() == System.DateTime.MinValue)
            {
                DeleteItemField deletion = new DeleteItemField();
                deletion.Item = field;
                list.Add(deletion);
            }
            else
            {
                ExchangeTask value = new ExchangeTask();
                value.nyb(task.nyk());
                value.DueDateSpecified = true;
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
            }
        }
        if (this.GetBillingInformation() != originalTask.GetBillingInformation())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskMileage;
            if (string.IsNullOrEmpty(this.GetBillingInformation()))
            {
                DeleteItemField deletion = new DeleteItemField();
                deletion.Item = field;
                list.Add(deletion);
            }
            else
            {
                ExchangeTask value = new ExchangeTask();
                value.nyb(task.nza());
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
            }
        }
        // The comparison is an exact float comparison, so any difference, however small, produces
        // an update.
        if (this.GetPercentComplete() != originalTask.GetPercentComplete())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskPercentComplete;
            ExchangeTask value = new ExchangeTask();
            value.nyo(task.nzb());
            value.PercentCompleteSpecified = true;
            ItemChoiceWrapper change = new ItemChoiceWrapper();
            change.Item = field;
            change.Item1 = value;
            list.Add(change);
        }
        if (this.GetImportance() != originalTask.GetImportance())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.ItemImportance;
            ExchangeTask value = new ExchangeTask();
            value.SetImportance(task.GetImportance());
            value.ImportanceSpecified = true;
            ItemChoiceWrapper change = new ItemChoiceWrapper();
            change.Item = field;
            change.Item1 = value;
            list.Add(change);
        }
        if (this.GetStatus() != originalTask.GetStatus())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskStatus;
            ExchangeTask value = new ExchangeTask();
            value.nyo(task.nzg());
            value.StatusSpecified = true;
            ItemChoiceWrapper change = new ItemChoiceWrapper();
            change.Item = field;
            change.Item1 = value;
            list.Add(change);
        }
        if (this.GetStartDate() != originalTask.GetStartDate())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskStartDate;
            if (this.GetStartDate() == System.DateTime.MinValue)
            {
                DeleteItemField deletion = new DeleteItemField();
                deletion.Item = field;
                list.Add(deletion);
            }
            else
            {
                ExchangeTask value = new ExchangeTask();
                value.nyo(task.nze());
                value.StartDateSpecified = true;
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
            }
        }
        if (this.GetCompleteDate() != originalTask.GetCompleteDate())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.TaskCompleteDate;
            if (this.GetCompleteDate() == System.DateTime.MinValue)
            {
                DeleteItemField deletion = new DeleteItemField();
                deletion.Item = field;
                list.Add(deletion);
            }
            else
            {
                ExchangeTask value = new ExchangeTask();
                value.nyi(task.nyb());
                value.CompleteDateSpecified = true;
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
            }
        }
        // Clearing the reminder sends only a ReminderIsSet=false entry and leaves the stored due
        // time in place. Setting a time sends the new due time, and if the original had none it
        // also sends ReminderIsSet=true. For example, going from MinValue to 09:00 adds two
        // entries in that order.
        if (this.GetReminderDueBy() != originalTask.GetReminderDueBy())
        {
            if (this.GetReminderDueBy() == System.DateTime.MinValue)
            {
                FieldUri field = new FieldUri();
                field.FieldURI = FieldUri2.ItemReminderIsSet;
                ExchangeTask value = new ExchangeTask();
                value.SetReminderIsSet(false);
                value.ReminderIsSetSpecified = true;
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
            }
            else
            {
                FieldUri field = new FieldUri();
                field.FieldURI = FieldUri2.ItemReminderDueBy;
                ExchangeTask value = new ExchangeTask();
                value.SetReminderDueBy(task.GetReminderDueBy());
                // The flag is copied from the built task, which ToExchangeTask marked specified
                // because this branch only runs for a time later than MinValue.
                value.ReminderDueBySpecified = task.ReminderDueBySpecified;
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
                if (originalTask.GetReminderDueBy() == System.DateTime.MinValue)
                {
                    FieldUri setField = new FieldUri();
                    setField.FieldURI = FieldUri2.ItemReminderIsSet;
                    ExchangeTask setValue = new ExchangeTask();
                    setValue.SetReminderIsSet(true);
                    setValue.ReminderIsSetSpecified = true;
                    ItemChoiceWrapper setChange = new ItemChoiceWrapper();
                    setChange.Item = setField;
                    setChange.Item1 = setValue;
                    list.Add(setChange);
                }
            }
        }
        // The subject value is read through GetBody on the built task, matching how ToExchangeTask
        // stores it with SetBody.
        if (this.GetSubject() != originalTask.GetSubject())
        {
            FieldUri field = new FieldUri();
            field.FieldURI = FieldUri2.ItemSubject;
            if (string.IsNullOrEmpty(this.GetSubject()))
            {
                DeleteItemField deletion = new DeleteItemField();
                deletion.Item = field;
                list.Add(deletion);
            }
            else
            {
                ExchangeTask value = new ExchangeTask();
                value.SetBody(task.GetBody());
                ItemChoiceWrapper change = new ItemChoiceWrapper();
                change.Item = field;
                change.Item1 = value;
                list.Add(change);
            }
        }
        // Entries appear in the order of the checks above, not in field declaration order.
        return list.ToArray();
    }
}
