/*
 * Holds an editable task and converts it to and from a TaskData2 object. The internal constructor
 * copies values out of a TaskData2, reading most optional ones only when their Specified flag is
 * set. BuildTask does the reverse, treating DateTime.MinValue and empty strings as absent and
 * leaving those fields unset. BuildUpdates compares this instance with an earlier TaskItem2 and,
 * reusing the converted values from BuildTask, emits one SetItemField or DeleteField per affected
 * property, each addressed by an ItemPropertyPath. The earlier state must be a separate instance,
 * since the comparison is done property by property.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using RenvoNex;

/// <summary>
/// The properties are plain storage with no validation; every conversion rule lives in the
/// constructor, BuildTask and BuildUpdates.
/// </summary>
internal sealed class TaskItem2
{
    #region Fields

    private string subject;
    private DateTime startDate;
    /// <summary>
    /// DateTime.MinValue, the default, marks the date as absent; BuildTask sends it only when it is
    /// greater than MinValue, and BuildUpdates sends a DeleteField when it changes back to
    /// MinValue.
    /// </summary>
    private DateTime dueDate;
    private DateTime completeDate;
    /// <summary>
    /// Converted to and from the wire value by a plain numeric cast in both directions, so the two
    /// enums are matched by their underlying numbers and not by their names.
    /// </summary>
    private ImportFlags status;
    private PriorityLevel3 importance;
    /// <summary>
    /// Stored as float but widened to double by BuildTask and narrowed from double by the
    /// constructor, so a wire value may lose precision on the way in.
    /// </summary>
    private float percentComplete;
    private int totalWork;
    private int actualWork;
    private string owner;
    private string body;
    /// <summary>
    /// Only the constructor sets this to true, when the incoming body type is Text; BuildTask
    /// writes Html for any body unless this is true.
    /// </summary>
    private bool isPlainText;
    private string location;
    /// <summary>
    /// Starts as an empty collection, but the setter accepts null, which is why BuildTask and
    /// BuildUpdates both test for null before counting.
    /// </summary>
    private StringCollection companies = new StringCollection();
    /// <summary>
    /// Null means the task does not recur; BuildUpdates then always emits a DeleteField for the
    /// recurrence path.
    /// </summary>
    private RecurrenceRuleBase recurrence;
    private AttachmentCollection attachments = new AttachmentCollection();
    /// <summary>
    /// MinValue means no reminder; any later value switches the reminder on in both BuildTask and
    /// BuildUpdates.
    /// </summary>
    private DateTime reminderDueBy;
    private string externalId;
    #endregion
    #region Constructors

    /// <summary>
    /// Every field keeps its default, so all dates are MinValue and BuildTask leaves them unset.
    /// </summary>
    public TaskItem2() {
    }

    /// <summary>
    /// Fields whose source value is unspecified keep their defaults, such as MinValue for dates and
    /// an empty companies collection. A null argument throws ArgumentNullException instead of
    /// producing an empty task.
    /// </summary>
    internal TaskItem2(TaskData2 task) {
        if (task != null) {

            subject = task.bok();
            actualWork = task.nxg();
            totalWork = task.nyo();
            location = task.nxn();

            // Body is copied only when bop() returns an item; isPlainText stays false for any body
            // type other than Text.
            if (task.bop() != null) {
                body = task.bop().Value;
                if (task.bop().BodyType1 == DeliveryMode.Text) {
                    isPlainText = true;
                }
            }

            if (task.Companies != null)
                companies.AddRange(task.Companies);

            // An unspecified date is not copied, so the field stays MinValue and counts as absent
            // later on.
            if (task.CompleteDateSpecified)
                completeDate = task.nxh();

            if (task.DueDateSpecified)
                dueDate = task.nxq();

            if (task.StartDateSpecified)
                startDate = task.nyk();

            owner = task.nyg();

            // The percentage is copied without checking a Specified flag.
            percentComplete = (float)task.nyh();
            // Only the three listed levels are mapped; any other value leaves importance at its
            // default.
            if (task.ImportanceSpecified) {
                switch (task.bpb()) {
                    case MessageLevel.Low:
                        importance = PriorityLevel3.Low;
                        break;
                    case MessageLevel.High:
                        importance = PriorityLevel3.High;
                        break;
                    case MessageLevel.Normal:
                        importance = PriorityLevel3.Normal;
                        break;
                }
            }

            // Recurrence is rebuilt only when nyd() is true, IsRecurringSpecified is set and nyj()
            // returns an object; otherwise the field stays null and the task counts as
            // non-recurring.
            if (task.nyd() && task.IsRecurringSpecified) {
                if (task.nyj() != null) {
                    recurrence = task.nyj().BuildRange();
                }
            }

            if (task.StatusSpecified)
                status = (ImportFlags)task.nym();

            // The reminder time is taken only when the reminder flag is specified, bqo() returns
            // true and the due-by time is specified. It goes through the ReminderDueBy property,
            // not the field, and has the same effect.
            if (task.ReminderIsSetSpecified && task.bqo()) {
                if (task.ReminderDueBySpecified) {
                    ReminderDueBy = task.bqk();
                }
            }

            // The external id is read from bof() without a Specified check.
            externalId = task.bof().rzd();
        }
        else {
            throw new ArgumentNullException("task");
        }
    }

    #endregion
    #region Public & Attribute Methods

    public string Subject {
        get { return subject; }
        set {
            subject = value;
        }
    }

    public DateTime StartDate {
        get { return startDate; }
        set {
            startDate = value;
        }
    }

    public DateTime DueDate {
        get { return dueDate; }
        set {
            dueDate = value;
        }
    }

    public DateTime CompleteDate {
        get { return completeDate; }
        set {
            completeDate = value;
        }
    }

    public ImportFlags Status {
        get { return status; }
        set {
            status = value;
        }
    }

    public PriorityLevel3 Importance {
        get { return importance; }
        set {
            importance = value;
        }
    }

    public float PercentComplete {
        get { return percentComplete; }
        set {
            percentComplete = value;
        }
    }

    public int TotalWork {
        get { return totalWork; }
        set {
            totalWork = value;
        }
    }

    public int ActualWork {
        get { return actualWork; }
        set {
            actualWork = value;
        }
    }

    public string Owner {
        get { return owner; }
        set {
            owner = value;
        }
    }

    public string Body {
        get { return body; }
        set {
            body = value;
        }
    }

    public string Location {
        get { return location; }
        set {
            location = value;
        }
    }

    public StringCollection Companies {
        get { return companies; }
        set {
            companies = value;
        }
    }

    public RecurrenceRuleBase Recurrence {
        get { return recurrence; }
        set {
            recurrence = value;
        }
    }

    public AttachmentCollection Attachments {
        get { return attachments; }
        set {
            attachments = value;
        }
    }

    public DateTime ReminderDueBy {
        get { return reminderDueBy; }
        set {
            reminderDueBy = value;
        }
    }

    public bool IsPlainText {
        get { return isPlainText; }
        set {
            isPlainText = value;
        }
    }

    public string ExternalId {
        get { return externalId; }
        set {
            externalId = value;
        }
    }

    /// <summary>
    /// Builds a new TaskData2 from the current properties. Absent values (MinValue dates, empty
    /// body, empty companies, null recurrence) are left out. ActualWork, TotalWork, PercentComplete
    /// and Status are always marked as specified, so zero is sent as a real value. BuildUpdates
    /// relies on this output for its converted values.
    /// </summary>
    internal TaskData2 BuildTask() {
        TaskData2 taskData;
        taskData = new TaskData2();

        taskData.bol(Subject);

        // A null or empty body produces no ItemBody at all, so neither the text nor the body type
        // is sent.
        if (!string.IsNullOrEmpty(Body)) {
            taskData.bog(new ItemBody());
            taskData.bop().Value = Body;

            ItemBody itemBody;
            itemBody = taskData.bop();
            if (IsPlainText) {
                itemBody.BodyType1 = DeliveryMode.Text;
            }
            else {
                itemBody.BodyType1 = DeliveryMode.Html;
            }
        }

        // The work amounts carry their Specified flags unconditionally, so a zero TotalWork still
        // overwrites the stored value.
        taskData.nxh(ActualWork);
        taskData.ActualWorkSpecified = true;
        taskData.nxl(TotalWork);
        taskData.TotalWorkSpecified = true;
        taskData.nxo(Location);

        // The collection is copied into a fresh array, so later edits to Companies do not change
        // the built object.
        if (Companies != null && Companies.Count > 0) {
            taskData.Companies = new string[Companies.Count];
            Companies.CopyTo(taskData.Companies, 0);
        }

        // Strictly greater than MinValue, so the default date is treated as unset and its
        // Specified flag stays false.
        if (CompleteDate > DateTime.MinValue) {
            taskData.nxo(CompleteDate);
            taskData.CompleteDateSpecified = true;
        }
        if (DueDate > DateTime.MinValue) {
            taskData.nxh(DueDate);
            taskData.DueDateSpecified = true;
        }
        if (StartDate > DateTime.MinValue) {
            taskData.nxu(StartDate);
            taskData.StartDateSpecified = true;
        }

        taskData.nxh(Owner);
        // PercentComplete is widened from float to double for the wire object.
        taskData.nxu((double)PercentComplete);
        taskData.PercentCompleteSpecified = true;

        // Only the three named levels set ImportanceSpecified; any other value sends no
        // importance.
        switch (Importance) {
            case PriorityLevel3.Normal:
                taskData.boe(MessageLevel.Normal);
                taskData.ImportanceSpecified = true;
                break;
            case PriorityLevel3.Low:
                taskData.boe(MessageLevel.Low);
                taskData.ImportanceSpecified = true;
                break;
            case PriorityLevel3.High:
                taskData.boe(MessageLevel.High);
                taskData.ImportanceSpecified = true;
                break;
        }

        // Builds the recurrence pattern with CreateRule and then picks exactly one range type to
        // attach as Item1.
        if (Recurrence != null) {
            taskData.nxu(new Recurrence());
            taskData.nyj().Item = Recurrence.CreateRule();

            DateTime rangeStart;
            // The range start is read back through nxq() on the object being built, the same
            // getter the constructor reads the due date from. When that returns MinValue, today's
            // date is used. For example, with no date set and a recurrence ending on a given day,
            // the DateRangePattern starts today.
            if (taskData.nxq() == DateTime.MinValue) {
                rangeStart = DateTime.Today;
            }
            else {
                rangeStart = taskData.nxq();
            }

            // An until date takes priority over an interval; when both are set, only the end-dated
            // range is produced.
            if (Recurrence.GetUntil() != DateTime.MinValue) {
                DateRangePattern dateRange;
                dateRange = new DateRangePattern();
                dateRange.EndDate = Recurrence.GetUntil();
                dateRange.StartDate = rangeStart;
                taskData.nyj().Item1 = dateRange;
            }
            else if (Recurrence.GetInterval() != 0) {
                NumberedRecurrenceRange numberedRange;
                numberedRange = new NumberedRecurrenceRange();
                numberedRange.StartDate = rangeStart;
                numberedRange.abvf(Recurrence.GetInterval());
                taskData.nyj().Item1 = numberedRange;
            }
            else if (Recurrence.GetUntil() == DateTime.MinValue) {
                NoEndPattern noEnd;
                noEnd = new NoEndPattern();
                noEnd.StartDate = rangeStart;
                taskData.nyj().Item1 = noEnd;
            }
        }

        // Status is always sent, so the default enum value is written when nothing was set.
        taskData.nxu((ZoomLevel3)Status);
        taskData.StatusSpecified = true;

        // A reminder is sent as three settings together: the set flag true, both Specified flags,
        // and the due-by time through bql.
        if (ReminderDueBy > DateTime.MinValue) {
            taskData.bqp(true);
            taskData.ReminderIsSetSpecified = true;
            taskData.ReminderDueBySpecified = true;
            taskData.bql(ReminderDueBy);
        }
        return taskData;
    }

    /// <summary>
    /// Lists the field-level changes needed to turn originalTask into this task. The converted
    /// values come from a fresh BuildTask call, so each change carries exactly what a full build
    /// would send. Most fields produce a change only when they differ. Recurrence and companies
    /// always produce a change, either a set or a delete. Throws ArgumentNullException when
    /// originalTask is null.
    /// </summary>
    internal TaskChange[] BuildUpdates(TaskItem2 originalTask) {
        TaskData2 taskData;
        List<TaskChange> changeCollection;

        if (originalTask == null) {
            throw new ArgumentNullException("originalTask");
        }

        // Each change below copies its value out of this built object instead of converting the
        // property again, which keeps the body type, importance mapping and recurrence range
        // identical to BuildTask.
        taskData = BuildTask();
        changeCollection = new List<TaskChange>();

        // Integer fields have no delete branch; a change to zero is sent as a set with its
        // Specified flag.
        if (ActualWork != originalTask.ActualWork) {
            SetItemField actualWorkChange;
            actualWorkChange = new SetItemField();

            actualWorkChange.Item = new PropertyPath();
            (actualWorkChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskActualWork;

            actualWorkChange.Item1 = new TaskData2();
            (actualWorkChange.Item1 as TaskData2).nxh(taskData.nxg());
            (actualWorkChange.Item1 as TaskData2).ActualWorkSpecified = true;
            changeCollection.Add(actualWorkChange);
        }

        if (TotalWork != originalTask.TotalWork) {
            SetItemField totalWorkChange;
            totalWorkChange = new SetItemField();

            totalWorkChange.Item = new PropertyPath();
            (totalWorkChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskTotalWork;

            totalWorkChange.Item1 = new TaskData2();
            (totalWorkChange.Item1 as TaskData2).nxl(taskData.nyo());
            (totalWorkChange.Item1 as TaskData2).TotalWorkSpecified = true;
            changeCollection.Add(totalWorkChange);
        }

        // String comparison uses value equality, so null and "" count as different. Changing a
        // null location to "" therefore emits a DeleteField.
        if (Location != originalTask.Location) {
            if (string.IsNullOrEmpty(Location)) {
                DeleteField locationDelete;
                locationDelete = new DeleteField();

                locationDelete.Item = new PropertyPath();
                (locationDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskBillingInformation;
                changeCollection.Add(locationDelete);
            }
            else {
                SetItemField locationChange;
                locationChange = new SetItemField();

                locationChange.Item = new PropertyPath();
                (locationChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskBillingInformation;

                locationChange.Item1 = new TaskData2();
                (locationChange.Item1 as TaskData2).nxo(taskData.nxn());
                changeCollection.Add(locationChange);
            }
        }

        // A change to IsPlainText alone also triggers an update, because the body type travels
        // with the ItemBody copied from the built object. An empty body always becomes a delete,
        // whatever the flag says.
        if (Body != originalTask.Body || IsPlainText != originalTask.IsPlainText) {
            if (string.IsNullOrEmpty(Body)) {
                DeleteField bodyDelete;
                bodyDelete = new DeleteField();

                bodyDelete.Item = new PropertyPath();
                (bodyDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.ItemBody;
                changeCollection.Add(bodyDelete);
            }
            else {
                SetItemField bodyChange;
                bodyChange = new SetItemField();

                bodyChange.Item = new PropertyPath();
                (bodyChange.Item as PropertyPath).FieldURI = ItemPropertyPath.ItemBody;

                bodyChange.Item1 = new TaskData2();
                bodyChange.Item1.bog(taskData.bop());
                changeCollection.Add(bodyChange);
            }
        }

        // Emitted regardless of originalTask, so every update rewrites or removes the recurrence,
        // even when it is unchanged.
        if (Recurrence != null) {
            SetItemField recurrenceChange;
            recurrenceChange = new SetItemField();

            recurrenceChange.Item = new PropertyPath();
            (recurrenceChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskRecurrence;

            recurrenceChange.Item1 = new TaskData2();
            (recurrenceChange.Item1 as TaskData2).nxu(taskData.nyj());
            changeCollection.Add(recurrenceChange);
        }
        else {
            DeleteField recurrenceDelete;
            recurrenceDelete = new DeleteField();

            recurrenceDelete.Item = new PropertyPath();
            (recurrenceDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskRecurrence;
            changeCollection.Add(recurrenceDelete);
        }

        // Also independent of originalTask: a non-empty collection is always re-sent in full, and
        // an empty or null one always produces a DeleteField.
        if (Companies != null && Companies.Count >= 1) {
            SetItemField companiesChange;
            companiesChange = new SetItemField();

            companiesChange.Item = new PropertyPath();
            (companiesChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskCompanies;

            companiesChange.Item1 = new TaskData2();
            (companiesChange.Item1 as TaskData2).Companies = taskData.Companies;
            changeCollection.Add(companiesChange);
        }
        else {
            DeleteField companiesDelete;
            companiesDelete = new DeleteField();

            companiesDelete.Item = new PropertyPath();
            (companiesDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskCompanies;
            changeCollection.Add(companiesDelete);
        }

        // A date moved back to MinValue becomes a DeleteField; any other change sends the
        // converted date with DueDateSpecified set.
        if (DueDate != originalTask.DueDate) {
            if (DueDate == DateTime.MinValue) {
                DeleteField dueDateDelete;
                dueDateDelete = new DeleteField();

                dueDateDelete.Item = new PropertyPath();
                (dueDateDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskDueDate;
                changeCollection.Add(dueDateDelete);
            }
            else {
                SetItemField dueDateChange;
                dueDateChange = new SetItemField();

                dueDateChange.Item = new PropertyPath();
                (dueDateChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskDueDate;

                dueDateChange.Item1 = new TaskData2();
                (dueDateChange.Item1 as TaskData2).nxh(taskData.nxq());
                (dueDateChange.Item1 as TaskData2).DueDateSpecified = true;
                changeCollection.Add(dueDateChange);
            }
        }

        // Follows the same pattern as the other strings: changes to null or empty delete the
        // field, and other changes send the converted value from the built object.
        if (Owner != originalTask.Owner) {
            if (string.IsNullOrEmpty(Owner)) {
                DeleteField ownerDelete;
                ownerDelete = new DeleteField();

                ownerDelete.Item = new PropertyPath();
                (ownerDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskMileage;
                changeCollection.Add(ownerDelete);
            }
            else {
                SetItemField ownerChange;
                ownerChange = new SetItemField();

                ownerChange.Item = new PropertyPath();
                (ownerChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskMileage;

                ownerChange.Item1 = new TaskData2();
                (ownerChange.Item1 as TaskData2).nxh(taskData.nyg());
                changeCollection.Add(ownerChange);
            }
        }

        // Compared as exact floats, so any difference in the stored value, however small, produces
        // a change.
        if (PercentComplete != originalTask.PercentComplete) {
            SetItemField percentChange;
            percentChange = new SetItemField();

            percentChange.Item = new PropertyPath();
            (percentChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskPercentComplete;

            percentChange.Item1 = new TaskData2();
            (percentChange.Item1 as TaskData2).nxu(taskData.nyh());
            (percentChange.Item1 as TaskData2).PercentCompleteSpecified = true;
            changeCollection.Add(percentChange);
        }

        // Importance has no delete branch. If the new value is not one of the three mapped levels,
        // the change carries whatever bpb() returns from the built object, which did not set an
        // importance.
        if (Importance != originalTask.Importance) {
            SetItemField importanceChange;
            importanceChange = new SetItemField();

            importanceChange.Item = new PropertyPath();
            (importanceChange.Item as PropertyPath).FieldURI = ItemPropertyPath.ItemImportance;

            importanceChange.Item1 = new TaskData2();
            importanceChange.Item1.boe(taskData.bpb());
            importanceChange.Item1.ImportanceSpecified = true;
            changeCollection.Add(importanceChange);
        }

        // Status changes are always sent as a set with StatusSpecified, matching BuildTask, which
        // always specifies status.
        if (Status != originalTask.Status) {
            SetItemField statusChange;
            statusChange = new SetItemField();

            statusChange.Item = new PropertyPath();
            (statusChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskStatus;

            statusChange.Item1 = new TaskData2();
            (statusChange.Item1 as TaskData2).nxu(taskData.nym());
            (statusChange.Item1 as TaskData2).StatusSpecified = true;
            changeCollection.Add(statusChange);
        }

        // Same rules as the due date: MinValue means delete, and any other change sends the
        // converted date with its flag.
        if (StartDate != originalTask.StartDate) {
            if (StartDate == DateTime.MinValue) {
                DeleteField startDateDelete;
                startDateDelete = new DeleteField();

                startDateDelete.Item = new PropertyPath();
                (startDateDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskStartDate;
                changeCollection.Add(startDateDelete);
            }
            else {
                SetItemField startDateChange;
                startDateChange = new SetItemField();

                startDateChange.Item = new PropertyPath();
                (startDateChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskStartDate;

                startDateChange.Item1 = new TaskData2();
                (startDateChange.Item1 as TaskData2).nxu(taskData.nyk());
                (startDateChange.Item1 as TaskData2).StartDateSpecified = true;
                changeCollection.Add(startDateChange);
            }
        }

        if (CompleteDate != originalTask.CompleteDate) {
            if (CompleteDate == DateTime.MinValue) {
                DeleteField completeDateDelete;
                completeDateDelete = new DeleteField();

                completeDateDelete.Item = new PropertyPath();
                (completeDateDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskCompleteDate;
                changeCollection.Add(completeDateDelete);
            }
            else {
                SetItemField completeDateChange;
                completeDateChange = new SetItemField();

                completeDateChange.Item = new PropertyPath();
                (completeDateChange.Item as PropertyPath).FieldURI = ItemPropertyPath.TaskCompleteDate;

                completeDateChange.Item1 = new TaskData2();
                (completeDateChange.Item1 as TaskData2).nxo(taskData.nxh());
                (completeDateChange.Item1 as TaskData2).CompleteDateSpecified = true;
                changeCollection.Add(completeDateChange);
            }
        }

        // The reminder is turned off by setting the ItemReminderIsSet flag to false, not by
        // deleting the due-by time.
        if (ReminderDueBy != originalTask.ReminderDueBy) {
            if (ReminderDueBy == DateTime.MinValue) {
                SetItemField reminderOffChange;
                reminderOffChange = new SetItemField();

                reminderOffChange.Item = new PropertyPath();
                (reminderOffChange.Item as PropertyPath).FieldURI = ItemPropertyPath.ItemReminderIsSet;

                reminderOffChange.Item1 = new TaskData2();
                reminderOffChange.Item1.bqp(false);
                reminderOffChange.Item1.ReminderIsSetSpecified = true;
                changeCollection.Add(reminderOffChange);
            }
            else {
                // ReminderDueBySpecified is copied from the built object; it is true here because
                // BuildTask sets it for any time after MinValue.
                SetItemField reminderChange;
                reminderChange = new SetItemField();

                reminderChange.Item = new PropertyPath();
                (reminderChange.Item as PropertyPath).FieldURI = ItemPropertyPath.ItemReminderDueBy;

                reminderChange.Item1 = new TaskData2();
                reminderChange.Item1.bql(taskData.bqk());
                reminderChange.Item1.ReminderDueBySpecified = taskData.ReminderDueBySpecified;
                changeCollection.Add(reminderChange);
                // When the original had no reminder, the new time alone would not enable it, so a
                // second change sets the reminder flag to true. For example, moving from MinValue
                // to a real time yields two changes: due-by, then is-set.
                if (originalTask.ReminderDueBy == DateTime.MinValue) {
                    SetItemField reminderOnChange;
                    reminderOnChange = new SetItemField();

                    reminderOnChange.Item = new PropertyPath();
                    (reminderOnChange.Item as PropertyPath).FieldURI = ItemPropertyPath.ItemReminderIsSet;

                    reminderOnChange.Item1 = new TaskData2();
                    reminderOnChange.Item1.bqp(true);
                    reminderOnChange.Item1.ReminderIsSetSpecified = true;
                    changeCollection.Add(reminderOnChange);
                }
            }
        }

        // Subject is the last change in the list; an empty or null subject is removed with a
        // DeleteField instead of being set to empty.
        if (Subject != originalTask.Subject) {
            if (string.IsNullOrEmpty(Subject)) {
                DeleteField subjectDelete;
                subjectDelete = new DeleteField();

                subjectDelete.Item = new PropertyPath();
                (subjectDelete.Item as PropertyPath).FieldURI = ItemPropertyPath.ItemSubject;
                changeCollection.Add(subjectDelete);
            }
            else {
                SetItemField subjectChange;
                subjectChange = new SetItemField();

                subjectChange.Item = new PropertyPath();
                (subjectChange.Item as PropertyPath).FieldURI = ItemPropertyPath.ItemSubject;

                subjectChange.Item1 = new TaskData2();
                subjectChange.Item1.bol(taskData.bok());
                changeCollection.Add(subjectChange);
            }
        }

        // Returns an empty array only when originalTask matches on every compared field and the
        // recurrence and companies changes are not emitted; since those two always add an entry,
        // the result has at least two changes.
        return changeCollection.ToArray();
    }

    #endregion
}
