/*
 * Converts task data between an in-memory record and the web-service `ExchangeItem` type, in both
 * directions, and builds field-level update lists. The internal constructor reads an
 * `ExchangeItem` and honours its `*Specified` flags, so unset dates, importance and reminders keep
 * their defaults. `ToWebTask` does the reverse and builds a fresh `ExchangeItem` from the stored
 * fields. `GetChangedFields` calls `ToWebTask` once, compares each field with another
 * `TaskMapper`, and emits set or delete changes through two static helpers. Throughout,
 * `DateTime.MinValue` marks a date as absent, and a null or empty string marks a cleared text
 * field.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Serialization;
using RenvoNex;
using RenvoNex.Implementation.Webservice;
using Reference = RenvoNex.Implementation.Webservice.Reference;

#pragma warning disable
/// <summary>
/// Represents a Task object.
/// </summary>
internal sealed class TaskMapper
{
    private string _subject = null;
    /// <summary>
    /// Defaults to `DateTime.MinValue`, which means no start date. `ToWebTask` only sends the date
    /// when it is later than that, and `GetChangedFields` turns a change back to `MinValue` into a
    /// delete.
    /// </summary>
    private DateTime _startDate;
    private DateTime _dueDate;
    private DateTime _completeDate;
    private EwsTaskStatus _status;
    private RenvoNex.Implementation.Messages.MailPriority _importance;
    private float _percentComplete;
    private int _actualWork;
    private int _totalWork;
    private string _mileage;
    private string _body = null;
    private bool _isHtml = false;
    private string _billingInformation;
    /// <summary>
    /// Null means the task does not recur. In that case `GetChangedFields` always emits a delete of
    /// the recurrence field.
    /// </summary>
    private RecurrencePattern _recurrence;
    /// <summary>
    /// `DateTime.MinValue` means no reminder. `ToWebTask` sets the reminder flags only when this
    /// holds a later value.
    /// </summary>
    private DateTime _reminderDueBy;
    private string _categories;
    /// <summary>
    /// Starts as an empty collection, but `SetCompanies` can replace it with null, so every reader
    /// checks for null before using it.
    /// </summary>
    private StringCollection _companies = new StringCollection();
    private AttachmentCollection _attachments = new AttachmentCollection();

    /// <summary>
    /// Initializes a new instance of a Task object.
    /// </summary>
    public TaskMapper()
    {
    }

    /// <summary>
    /// Initializes a new instance of a Task object.
    /// </summary>
    /// <param name="task">Task.</param>
    internal TaskMapper(ExchangeItem task)
    {
        // A null item is rejected at once, before any field is touched.
        if (task == null)
            throw new ArgumentNullException("task");

        _subject = task.GetConversationTopic();
        _totalWork = task.GetActualWork();
        _actualWork = task.GetTotalWork();
        _billingInformation = task.GetBillingInformation();
        // The body is copied only when the item carries a body object. Otherwise `_body` stays
        // null and `_isHtml` stays false.
        if (task.GetParentFolderRef() != null)
        {
            _body = task.GetParentFolderRef().Value;

            // Only the HTML body type sets the flag; any other body type leaves it false.
            if (task.GetParentFolderRef().BodyType1 == Reference.BodyTypeType.HTML)
                _isHtml = true;
        }

        if (task.Companies != null)
        {
            // Appends to the collection created by the field initializer, so the result holds
            // exactly the item's companies.
            _companies.AddRange(task.Companies);
        }

        // When a date's flag is not specified, the field keeps `DateTime.MinValue`, which later
        // code treats as absent.
        if (task.CompleteDateSpecified)
            _completeDate = task.GetCompleteDate();

        if (task.DueDateSpecified)
            _dueDate = task.GetDueDate();

        if (task.StartDateSpecified)
            _startDate = task.GetStartDate();
        _mileage = task.GetMileage();
        _percentComplete = (float)task.GetPercentComplete();

        // Importance is read only when specified. A value outside the three handled cases leaves
        // `_importance` at the enum's default value.
        if (task.ImportanceSpecified)
        {
            switch (task.GetImportance())
            {
                case Reference.ImportanceChoicesType.Low:
                    _importance = RenvoNex.Implementation.Messages.MailPriority.Low;
                    break;

                case Reference.ImportanceChoicesType.High:
                    _importance = RenvoNex.Implementation.Messages.MailPriority.High;
                    break;

                case Reference.ImportanceChoicesType.Normal:
                    _importance = RenvoNex.Implementation.Messages.MailPriority.Normal;
                    break;
                default:
                    break;
            }
        }

        // A recurrence is kept only when the item reports recurring, `IsRecurringSpecified` is
        // true and a recurrence object exists. In every other case `_recurrence` stays null.
        if (task.GetIsRecurring())
        {
            if (task.IsRecurringSpecified && task.GetRecurrence() != null)
            {
                _recurrence = task.GetRecurrence().BuildSettings();
            }
        }

        // The cast converts by underlying value. `ToWebTask` casts back the same way, so the two
        // enums must keep matching values.
        if (task.StatusSpecified)
            _status = (EwsTaskStatus)task.GetStatus();

        // The reminder time is copied only when the reminder flag is specified and true, and the
        // due-by time is also specified. Otherwise `_reminderDueBy` stays `MinValue`.
        if (task.ReminderIsSetSpecified)
        {
            if (task.GetReminderIsSet() && task.ReminderDueBySpecified)
            {
                SetReminderDueBy(task.GetReminderDueBy());
            }
        }

        _categories = task.GetFolderId().GetId();
    }

    /// <summary>
    /// Gets the Task subject.
    /// </summary>
    public string GetSubject()
    {
        return _subject;
    }

    /// <summary>
    /// Sets the Task subject.
    /// </summary>
    public void SetSubject(string value)
    {
        _subject = value;
    }

    /// <summary>
    /// Gets the Task start date.
    /// </summary>
    public DateTime GetStartDate()
    {
        return _startDate;
    }

    /// <summary>
    /// Sets the Task start date.
    /// </summary>
    public void SetStartDate(DateTime value)
    {
        _startDate = value;
    }

    /// <summary>
    /// Gets the due date of the Task.
    /// </summary>
    public DateTime GetDueDate()
    {
        return _dueDate;
    }

    /// <summary>
    /// Sets the due date of the Task.
    /// </summary>
    public void SetDueDate(DateTime value)
    {
        _dueDate = value;
    }

    /// <summary>
    /// Gets the completion date of the Task.
    /// </summary>
    public DateTime GetCompleteDate()
    {
        return _completeDate;
    }

    /// <summary>
    /// Sets the completion date of the Task.
    /// </summary>
    public void SetCompleteDate(DateTime value)
    {
        _completeDate = value;
    }

    /// <summary>
    /// Gets the status of the Task.
    /// </summary>
    public EwsTaskStatus GetStatus()
    {
        return _status;
    }

    /// <summary>
    /// Sets the status of the Task.
    /// </summary>
    public void SetStatus(EwsTaskStatus value)
    {
        _status = value;
    }

    /// <summary>
    /// Gets the priority of the Task.
    /// </summary>
    public RenvoNex.Implementation.Messages.MailPriority GetPriority()
    {
        return _importance;
    }

    /// <summary>
    /// Sets the priority of the Task.
    /// </summary>
    public void SetPriority(RenvoNex.Implementation.Messages.MailPriority value)
    {
        _importance = value;
    }

    /// <summary>
    /// Gets the percentage of completion for the task.
    /// </summary>
    public float GetPercentComplete()
    {
        return _percentComplete;
    }

    /// <summary>
    /// Sets the percentage of completion for the task.
    /// </summary>
    public void SetPercentComplete(float value)
    {
        _percentComplete = value;
    }

    /// <summary>
    /// Gets the actual work of the task.
    /// </summary>
    public int GetActualWork()
    {
        return _actualWork;
    }

    /// <summary>
    /// Sets the actual work of the task.
    /// </summary>
    public void SetActualWork(int value)
    {
        _actualWork = value;
    }

    /// <summary>
    /// Gets the total work of the task.
    /// </summary>
    public int GetTotalWork()
    {
        return _totalWork;
    }

    /// <summary>
    /// Sets the total work of the task.
    /// </summary>
    public void SetTotalWork(int value)
    {
        _totalWork = value;
    }

    /// <summary>
    /// Gets the mileage of the task.
    /// </summary>
    public string GetMileage()
    {
        return _mileage;
    }

    /// <summary>
    /// Sets the mileage of the task.
    /// </summary>
    public void SetMileage(string value)
    {
        _mileage = value;
    }

    /// <summary>
    /// Gets the Task body.
    /// </summary>
    public string GetBody()
    {
        return _body;
    }

    /// <summary>
    /// Sets the Task body.
    /// </summary>
    public void SetBody(string value)
    {
        _body = value;
    }

    /// <summary>
    /// Gets the billing information for Task.
    /// </summary>
    public string GetBillingInformation()
    {
        return _billingInformation;
    }

    /// <summary>
    /// Sets the billing information for Task.
    /// </summary>
    public void SetBillingInformation(string value)
    {
        _billingInformation = value;
    }

    /// <summary>
    /// Gets the companies related to the task.
    /// </summary>
    public StringCollection GetCompanies()
    {
        // Returns the stored collection itself, so a caller that edits it changes what `ToWebTask`
        // and `GetChangedFields` will send.
        return _companies;
    }

    /// <summary>
    /// Sets the companies related to the task.
    /// </summary>
    public void SetCompanies(StringCollection value)
    {
        // Accepts null. `ToWebTask` then sends no companies, and `GetChangedFields` emits a delete
        // of the companies field.
        _companies = value;
    }

    /// <summary>
    /// Gets the task recurrence.
    /// </summary>
    public RecurrencePattern GetRecurrence()
    {
        return _recurrence;
    }

    /// <summary>
    /// Sets the task recurrence.
    /// </summary>
    public void SetRecurrence(RecurrencePattern value)
    {
        _recurrence = value;
    }

    /// <summary>
    /// Gets the attachments of the Task.
    /// </summary>
    public AttachmentCollection GetAttachments()
    {
        return _attachments;
    }

    /// <summary>
    /// Sets the attachments of the Task.
    /// </summary>
    public void SetAttachments(AttachmentCollection value)
    {
        _attachments = value;
    }

    /// <summary>
    /// Gets the reminder date of the Task.
    /// </summary>
    public DateTime GetReminderDueBy()
    {
        return _reminderDueBy;
    }

    /// <summary>
    /// Sets the reminder date of the Task.
    /// </summary>
    public void SetReminderDueBy(DateTime value)
    {
        // Passing `DateTime.MinValue` removes the reminder: `ToWebTask` then omits it, and
        // `GetChangedFields` turns the reminder flag off.
        _reminderDueBy = value;
    }

    /// <summary>
    /// Gets whether the Task body is HTML.
    /// </summary>
    public bool GetReminderIsSet()
    {
        return _isHtml;
    }

    /// <summary>
    /// Sets whether the Task body is HTML.
    /// </summary>
    public void SetReminderIsSet(bool value)
    {
        _isHtml = value;
    }

    /// <summary>
    /// Gets the categories of the Task.
    /// </summary>
    public string GetCategories()
    {
        return _categories;
    }

    /// <summary>
    /// Sets the categories of the Task.
    /// </summary>
    public void SetCategories(string value)
    {
        _categories = value;
    }

    /// <summary>
    /// Builds a new `ExchangeItem` on each call. Optional values get their `Specified` flag only
    /// when present. Work, percent complete and status are always marked specified.
    /// </summary>
    internal ExchangeItem ToWebTask()
    {
        ExchangeItem task = new ExchangeItem();
        task.SetConversationTopic(GetSubject());

        // A null or empty body leaves the item without a body object, so no empty body is sent.
        if (!string.IsNullOrEmpty(GetBody()))
        {
            task.SetParentFolderRef(new BodyContent());
            task.GetParentFolderRef().Value = GetBody();
            BodyContent body = task.GetParentFolderRef();
            if (GetReminderIsSet())
                body.BodyType1 = Reference.BodyTypeType.HTML;
            else
                body.BodyType1 = Reference.BodyTypeType.Text;
        }

        task.SetActualWork(GetTotalWork());
        task.ActualWorkSpecified = true;

        task.SetTotalWork(GetActualWork());
        task.TotalWorkSpecified = true;

        task.SetBillingInformation(GetBillingInformation());
        // Copies companies element by element into a new array. A null or empty collection leaves
        // `Companies` unset on the item.
        if (GetCompanies() != null && GetCompanies().Count > 0)
        {
            task.Companies = new string[GetCompanies().Count];
            for (int index = 0; index < GetCompanies().Count; index++)
                task.Companies[index] = GetCompanies()[index];
        }

        // Dates equal to `MinValue` stay unspecified. For example, a default-constructed
        // `TaskMapper` yields an item with no complete, due or start date.
        if (GetCompleteDate() > DateTime.MinValue)
        {
            task.SetCompleteDate(GetCompleteDate());
            task.CompleteDateSpecified = true;
        }

        if (GetDueDate() > DateTime.MinValue)
        {
            task.SetDueDate(GetDueDate());
            task.DueDateSpecified = true;
        }

        if (GetStartDate() > DateTime.MinValue)
        {
            task.SetStartDate(GetStartDate());
            task.StartDateSpecified = true;
        }

        task.SetMileage(GetMileage());
        task.SetPercentComplete(GetPercentComplete());
        task.PercentCompleteSpecified = true;

        // Only `Normal`, `Low` and `High` are mapped. Any other priority leaves
        // `ImportanceSpecified` false, so no importance is sent.
        switch (GetPriority())
        {
            case RenvoNex.Implementation.Messages.MailPriority.Normal:
                task.SetImportance(Reference.ImportanceChoicesType.Normal);
                task.ImportanceSpecified = true;
                break;

            case RenvoNex.Implementation.Messages.MailPriority.Low:
                task.SetImportance(Reference.ImportanceChoicesType.Low);
                task.ImportanceSpecified = true;
                break;

            case RenvoNex.Implementation.Messages.MailPriority.High:
                task.SetImportance(Reference.ImportanceChoicesType.High);
                task.ImportanceSpecified = true;
                break;
        }

        // The rule comes from `BuildRule`, and the range below sets when the recurrence starts and
        // ends. This block reads the due date back from `task`, so it must run after the due date
        // is set above.
        if (GetRecurrence() != null)
        {
            task.SetRecurrence(new Recurrence());
            task.GetRecurrence().Item = GetRecurrence().BuildRule();

            DateTime rangeStart;
            // A due date left unset reads as `MinValue`, so the range starts at `DateTime.Today`
            // instead.
            if (task.GetDueDate() == DateTime.MinValue)
                rangeStart = DateTime.Today;
            else
                rangeStart = task.GetDueDate();

            // The range type is chosen in order. A non-`MinValue` `Until` gives a date range
            // ending then. Otherwise a nonzero interval gives an `OrderedEntry` whose sort order
            // is that interval; for example, interval 3 with no `Until` calls `SetSortOrder(3)`.
            // Otherwise the range has no end.
            if (GetRecurrence().GetUntil() != DateTime.MinValue)
            {
                DateRangeRecurrence range = new DateRangeRecurrence();
                range.EndDate = GetRecurrence().GetUntil();
                range.StartDate = rangeStart;
                task.GetRecurrence().Item1 = range;
            }
            else if (GetRecurrence().GetInterval() != 0)
            {
                OrderedEntry numbered = new OrderedEntry();
                numbered.StartDate = rangeStart;
                numbered.SetSortOrder(GetRecurrence().GetInterval());
                task.GetRecurrence().Item1 = numbered;
            }
            else
            {
                NoEndRange noEnd = new NoEndRange();
                noEnd.StartDate = rangeStart;
                task.GetRecurrence().Item1 = noEnd;
            }
        }

        // Casts back by underlying value, mirroring the cast in the constructor.
        task.SetStatus((Reference.TaskStatusType)GetStatus());
        task.StatusSpecified = true;

        // A reminder is sent only when a due-by time exists. The reminder-set flag and the due-by
        // time are then marked specified together.
        if (GetReminderDueBy() > DateTime.MinValue)
        {
            task.SetReminderIsSet(true);
            task.ReminderIsSetSpecified = true;
            task.ReminderDueBySpecified = true;
            task.SetReminderDueBy(GetReminderDueBy());
        }
        return task;
    }

    /// <summary>
    /// Requires a non-null original. The method builds the full web item once and copies single
    /// values out of it, so each change uses the same conversions as `ToWebTask`, such as body
    /// type, importance mapping and the companies array.
    /// </summary>
    internal BaseItemChange[] GetChangedFields(TaskMapper originalTask)
    {
        if (originalTask == null)
            throw new ArgumentNullException("originalTask");

        ExchangeItem task = ToWebTask();
        // Entries are added in the order the fields are checked below. Most fields add an entry
        // only when they differ from the original.
        List<BaseItemChange> itemChanges = new List<BaseItemChange>();

        if (GetTotalWork() != originalTask.GetTotalWork())
        {
            ExchangeItem changed = new ExchangeItem();
            changed.SetActualWork(task.GetActualWork());
            changed.ActualWorkSpecified = true;
            itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskActualWork, changed));
        }

        if (GetActualWork() != originalTask.GetActualWork())
        {
            ExchangeItem changed = new ExchangeItem();
            changed.SetTotalWork(task.GetTotalWork());
            changed.TotalWorkSpecified = true;
            itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskTotalWork, changed));
        }

        // String `!=` compares contents, but null and empty still differ. For example, original
        // null and current "" produce a delete even though neither holds text.
        if (GetBillingInformation() != originalTask.GetBillingInformation())
        {
            if (string.IsNullOrEmpty(GetBillingInformation()))
            {
                itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.taskBillingInformation));
            }
            else
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetBillingInformation(task.GetBillingInformation());
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskBillingInformation, changed));
            }
        }

        // A change to either the body text or the HTML flag rewrites the body. An empty body
        // becomes a delete; otherwise the body object built by `ToWebTask` is sent again with both
        // text and type.
        if (GetBody() != originalTask.GetBody() || GetReminderIsSet() != originalTask.GetReminderIsSet())
        {
            if (string.IsNullOrEmpty(GetBody()))
            {
                itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.itemBody));
            }
            else
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetParentFolderRef(task.GetParentFolderRef());
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.itemBody, changed));
            }
        }

        // Unlike most fields, recurrence always yields an entry: a set when present, or a delete
        // when null, even if the original had no recurrence either.
        if (GetRecurrence() != null)
        {
            ExchangeItem changed = new ExchangeItem();
            changed.SetRecurrence(task.GetRecurrence());
            itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskRecurrence, changed));
        }
        else
        {
            itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.taskRecurrence));
        }

        // Companies also always yield an entry, regardless of the original: a set with the array
        // from `ToWebTask`, or a delete when there are none.
        if (GetCompanies() != null && GetCompanies().Count >= 1)
        {
            ExchangeItem changed = new ExchangeItem();
            changed.Companies = task.Companies;
            itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskCompanies, changed));
        }
        else
        {
            itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.taskCompanies));
        }

        // Dates are compared exactly, to the tick. A change to `MinValue` deletes the field on the
        // server instead of sending a value.
        if (GetDueDate() != originalTask.GetDueDate())
        {
            if (GetDueDate() == DateTime.MinValue)
            {
                itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.taskDueDate));
            }
            else
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetDueDate(task.GetDueDate());
                changed.DueDateSpecified = true;
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskDueDate, changed));
            }
        }

        if (GetMileage() != originalTask.GetMileage())
        {
            if (string.IsNullOrEmpty(GetMileage()))
            {
                itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.taskMileage));
            }
            else
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetMileage(task.GetMileage());
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskMileage, changed));
            }
        }

        // The float values are compared with exact equality, so any difference in the stored value
        // counts as a change.
        if (GetPercentComplete() != originalTask.GetPercentComplete())
        {
            ExchangeItem changed = new ExchangeItem();
            changed.SetPercentComplete(task.GetPercentComplete());
            changed.PercentCompleteSpecified = true;
            itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskPercentComplete, changed));
        }

        // The new importance is read from the built item, which holds a mapped value only for
        // `Normal`, `Low` or `High`.
        if (GetPriority() != originalTask.GetPriority())
        {
            ExchangeItem changed = new ExchangeItem();
            changed.SetImportance(task.GetImportance());
            changed.ImportanceSpecified = true;
            itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.itemImportance, changed));
        }

        if (GetStatus() != originalTask.GetStatus())
        {
            ExchangeItem changed = new ExchangeItem();
            changed.SetStatus(task.GetStatus());
            changed.StatusSpecified = true;
            itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskStatus, changed));
        }

        if (GetStartDate() != originalTask.GetStartDate())
        {
            if (GetStartDate() == DateTime.MinValue)
            {
                itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.taskStartDate));
            }
            else
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetStartDate(task.GetStartDate());
                changed.StartDateSpecified = true;
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskStartDate, changed));
            }
        }

        if (GetCompleteDate() != originalTask.GetCompleteDate())
        {
            if (GetCompleteDate() == DateTime.MinValue)
            {
                itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.taskCompleteDate));
            }
            else
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetCompleteDate(task.GetCompleteDate());
                changed.CompleteDateSpecified = true;
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.taskCompleteDate, changed));
            }
        }

        // Clearing the reminder sets `ReminderIsSet` to false rather than deleting the due-by
        // time. Setting a reminder sends the due-by time, and adds a second change turning the
        // flag on when the original had none. For example, original `MinValue` and current a real
        // time produce two entries: due-by, then reminder-set true.
        if (GetReminderDueBy() != originalTask.GetReminderDueBy())
        {
            if (GetReminderDueBy() == DateTime.MinValue)
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetReminderIsSet(false);
                changed.ReminderIsSetSpecified = true;
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.itemReminderIsSet, changed));
            }
            else
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetReminderDueBy(task.GetReminderDueBy());
                // In this branch the due-by time is later than `MinValue`, so `ToWebTask` has
                // already set this flag to true.
                changed.ReminderDueBySpecified = task.ReminderDueBySpecified;
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.itemReminderDueBy, changed));
                if (originalTask.GetReminderDueBy() == DateTime.MinValue)
                {
                    ExchangeItem reminderOn = new ExchangeItem();
                    reminderOn.SetReminderIsSet(true);
                    reminderOn.ReminderIsSetSpecified = true;
                    itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.itemReminderIsSet, reminderOn));
                }
            }
        }

        // As with the other text fields, a null or empty subject becomes a delete of the subject
        // field, and any other value is sent as the new subject.
        if (GetSubject() != originalTask.GetSubject())
        {
            if (string.IsNullOrEmpty(GetSubject()))
            {
                itemChanges.Add(CreateDeleteChange(Reference.UnindexedFieldURIType.itemSubject));
            }
            else
            {
                ExchangeItem changed = new ExchangeItem();
                changed.SetConversationTopic(task.GetConversationTopic());
                itemChanges.Add(CreateSetChange(Reference.UnindexedFieldURIType.itemSubject, changed));
            }
        }

        return itemChanges.ToArray();
    }

    /// <summary>
    /// Pairs a field URI path with a partial item that carries only the new value for that field.
    /// The caller must fill the matching property on `item`, and its `Specified` flag where one
    /// exists.
    /// </summary>
    private static ItemChange2 CreateSetChange(Reference.UnindexedFieldURIType field, ExchangeMessage item)
    {
        ItemChange2 itemch = new ItemChange2();
        FieldUriPath path = new FieldUriPath();
        path.FieldURI = field;
        itemch.Item = path;
        itemch.Item1 = item;
        return itemch;
    }

    /// <summary>
    /// A delete needs only the field path. No item value is attached.
    /// </summary>
    private static DeleteItemFieldUpdate CreateDeleteChange(Reference.UnindexedFieldURIType field)
    {
        DeleteItemFieldUpdate itemch = new DeleteItemFieldUpdate();
        FieldUriPath path = new FieldUriPath();
        path.FieldURI = field;
        itemch.Item = path;
        return itemch;
    }
}
