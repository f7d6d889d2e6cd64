/*
 * Holds a meeting's two recipient collections and two flags, either empty or filled from an
 * OutlookMessage2 property stream. The stream constructor decodes the first collection from a
 * binary property through RecipientCollectionReader and takes the second straight from the stream.
 * WriteAttendees later turns that second collection into properties on a CalendarComponent.
 */
using System;
using RenvoNex.Outlook;

internal sealed class MeetingInvite
{
    private OutlookRecipientCollection attendees;
    private OutlookRecipientCollection resources;
    private bool isOrganizer;
    private bool isAllDay;

    public MeetingInvite()
    {
        attendees = new OutlookRecipientCollection();
        resources = new OutlookRecipientCollection();
    }

    internal MeetingInvite(OutlookMessage2 propertiesStream)
    {
        // The property tag is looked up first and then used to fetch the raw bytes. Null or empty
        // bytes give an empty collection instead of being parsed.
        long tag = propertiesStream.ReadPropertyLong(EncodingCode.AppointmentUnsendableRecipients);
        byte[] rec = propertiesStream.GetBytes2(tag);
        attendees = (rec != null) && rec.Length > 0 ? RecipientCollectionReader.ParseRecipients(rec) : new OutlookRecipientCollection();
        tag = propertiesStream.ReadPropertyLong(EncodingCode.AppointmentNotAllowPropose);
        // Only a true result sets the flag; any other result leaves it false.
        isOrganizer = propertiesStream.ReadBool(tag) == true;
        isAllDay = propertiesStream.ReadBool(6488075L) == true;
        resources = propertiesStream.GetRecipients();
    }

    public bool IsReadOnly
    {
        get { return isAllDay; }
        set { isAllDay = value; }
    }

    public bool IsHidden
    {
        get { return isOrganizer; }
        set { isOrganizer = value; }
    }

    public OutlookRecipientCollection Organizers
    {
        get { return resources; }
        set { resources = value; }
    }

    internal OutlookRecipientCollection Recipients
    {
        get { return attendees; }
        set { attendees = value; }
    }

    internal void WriteAttendees(CalendarComponent component)
    {
        PropertyList properties = component.GetProperties();
        // Nothing is written when the collection is null or empty.
        if (resources == null || resources.Count <= 0)
        {
            return;
        }

        foreach (IOutlookRecipient item in resources)
        {
            OutlookRecipient recipient = (OutlookRecipient)item;
            // Each recipient is created with false when the component already has an ORGANIZER
            // property and with true otherwise. The test runs again for every item.
            if (component.FindProperty("ORGANIZER") != null)
            {
                properties.AddProperty(recipient.CreateRecipient(false));
            }
            else
            {
                properties.AddProperty(recipient.CreateRecipient(true));
            }
        }
    }
}
