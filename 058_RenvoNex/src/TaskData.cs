using System;
using System.ComponentModel;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

/// <summary>
/// Holds the details of a task in outlook.
/// </summary>
internal sealed class TaskData
{
    private string owner;
    private string subject;
    private string category;
    private string location;
    private string comments;
    private int ownership;

    public TaskData()
    {
    }

    internal TaskData(OutlookMessage2 message)
    {
        owner = message.ReadTextByKey(message.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskAssigner));
        subject = message.ReadTextByKey(message.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskAssigner));
        category = message.ReadTextByKey(message.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskLastUser));
        location = message.ReadTextByKey(message.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskLastDelegate));
        comments = message.ReadTextByKey(message.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskOwner));
        message.TryGetInt(message.ReadPropertyLong((EncodingCode)OutlookNamedPropertyId.TaskOwnership), ref ownership);
    }

    /// <summary>
    /// Gets or sets the subject.
    /// </summary>
    /// <value>The subject.</value>
    public string Subject
    {
        get { return subject; }
        set { subject = value; }
    }

    /// <summary>
    /// Gets or sets the task owner.
    /// </summary>
    /// <value>The owner.</value>
    public string Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    /// <summary>
    /// Gets or sets the category.
    /// </summary>
    /// <value>The category.</value>
    public string Category
    {
        get { return category; }
        set { category = value; }
    }

    /// <summary>
    /// Gets or sets the location.
    /// </summary>
    /// <value>The location.</value>
    public string Location
    {
        get { return location; }
        set { location = value; }
    }

    /// <summary>
    /// Gets or sets the comments.
    /// </summary>
    /// <value>The comments.</value>
    public string Comments
    {
        get { return comments; }
        set { comments = value; }
    }

    /// <summary>
    /// Gets or sets the task ownership.
    /// </summary>
    /// <value>The task ownership.</value>
    public OutlookTaskOwnership Ownership
    {
        get
        {
            return (OutlookTaskOwnership)ownership;
        }
        set
        {
            if (Enum.IsDefined(typeof(OutlookTaskOwnership), value))
            {
                ownership = (int)value;
                return;
            }
            throw new InvalidEnumArgumentException("Unexpected enum value");
        }
    }
    // The forms OutlookTask calls (Owner, Delegator, Ownership are kept here). The fields take their
    // values by position as read above: the value of PidLidTaskOwner sits in comments, the value of
    // PidLidTaskAssigner (the delegator, the same id as Delegator) in owner.
    public string GetOwner()
    {
        return comments;
    }

    public void SetOwner(string value)
    {
        comments = value;
    }

    public string GetDelegator()
    {
        return owner;
    }

    public void SetDelegator(string value)
    {
        owner = value;
    }

    public OutlookTaskOwnership GetOwnership()
    {
        return Ownership;
    }

    public void SetOwnership(OutlookTaskOwnership value)
    {
        Ownership = value;
    }
}
