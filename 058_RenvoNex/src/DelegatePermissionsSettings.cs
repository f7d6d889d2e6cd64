using RenvoNex.Implementation.Webservice.Data;
using RenvoNex.Implementation.Webservice.Reference;
using System;

/// <summary>
/// Holds one permission level per delegate folder. NotSpecified means "leave unchanged / not sent",
/// and it is the starting value for all six folders.
/// </summary>
internal class DelegatePermissionsSettings
{
    private FolderPermissionLevel calendarPermission = FolderPermissionLevel.NotSpecified;
    private FolderPermissionLevel tasksPermission = FolderPermissionLevel.NotSpecified;
    private FolderPermissionLevel inboxPermission = FolderPermissionLevel.NotSpecified;
    private FolderPermissionLevel contactsPermission = FolderPermissionLevel.NotSpecified;
    private FolderPermissionLevel notesPermission = FolderPermissionLevel.NotSpecified;
    private FolderPermissionLevel journalPermission = FolderPermissionLevel.NotSpecified;

    public DelegatePermissionsSettings()
    {
    }

    /// <summary>
    /// Copies only the folders whose Specified flag is set. The rest stay NotSpecified, so a round
    /// trip through ToDelegatePermissionsType omits them again.
    /// </summary>
    internal DelegatePermissionsSettings(DelegatePermissionsType delegatePermissionsType)
    {
        // A null argument throws ArgumentNullException rather than yielding all NotSpecified.
        if (delegatePermissionsType != null)
        {
            if (delegatePermissionsType.CalendarFolderPermissionLevelSpecified)
            {
                // The cast relies on the two enums sharing numeric values.
                this.calendarPermission = (FolderPermissionLevel)delegatePermissionsType.pvg();
            }
            if (delegatePermissionsType.InboxFolderPermissionLevelSpecified)
            {
                this.inboxPermission = (FolderPermissionLevel)delegatePermissionsType.pvm();
            }
            if (delegatePermissionsType.TasksFolderPermissionLevelSpecified)
            {
                this.tasksPermission = (FolderPermissionLevel)delegatePermissionsType.pvk();
            }
            if (delegatePermissionsType.ContactsFolderPermissionLevelSpecified)
            {
                this.contactsPermission = (FolderPermissionLevel)delegatePermissionsType.pvp();
            }
            if (delegatePermissionsType.JournalFolderPermissionLevelSpecified)
            {
                this.journalPermission = (FolderPermissionLevel)delegatePermissionsType.pvr();
            }
            if (delegatePermissionsType.NotesFolderPermissionLevelSpecified)
            {
                this.notesPermission = (FolderPermissionLevel)delegatePermissionsType.pvq();
            }
        }
        else
        {
            throw new ArgumentNullException("delegatePermissionsType");
        }
    }

    public FolderPermissionLevel GetCalendarPermission()
    {
        return this.calendarPermission;
    }

    public void SetCalendarPermission(FolderPermissionLevel value)
    {
        this.calendarPermission = value;
    }

    public FolderPermissionLevel GetTasksPermission()
    {
        return this.tasksPermission;
    }

    public void SetTasksPermission(FolderPermissionLevel value)
    {
        this.tasksPermission = value;
    }

    public FolderPermissionLevel GetInboxPermission()
    {
        return this.inboxPermission;
    }

    public void SetInboxPermission(FolderPermissionLevel value)
    {
        this.inboxPermission = value;
    }

    public FolderPermissionLevel GetContactsPermission()
    {
        return this.contactsPermission;
    }

    public void SetContactsPermission(FolderPermissionLevel value)
    {
        this.contactsPermission = value;
    }

    public FolderPermissionLevel GetNotesPermission()
    {
        return this.notesPermission;
    }

    public void SetNotesPermission(FolderPermissionLevel value)
    {
        this.notesPermission = value;
    }

    public FolderPermissionLevel GetJournalPermission()
    {
        return this.journalPermission;
    }

    public void SetJournalPermission(FolderPermissionLevel value)
    {
        this.journalPermission = value;
    }

    /// <summary>
    /// Passing NotSpecified here clears every folder, which makes ToDelegatePermissionsType return
    /// null.
    /// </summary>
    public void SetAllPermissions(FolderPermissionLevel newPermissionLevel)
    {
        this.calendarPermission = newPermissionLevel;
        this.contactsPermission = newPermissionLevel;
        this.inboxPermission = newPermissionLevel;
        this.journalPermission = newPermissionLevel;
        this.notesPermission = newPermissionLevel;
        this.tasksPermission = newPermissionLevel;
    }

    internal DelegatePermissionsType ToDelegatePermissionsType()
    {
        // Returns null when every folder is NotSpecified, so a settings object with nothing set
        // produces no permissions element at all rather than an empty one.
        if (this.calendarPermission == FolderPermissionLevel.NotSpecified
            && this.contactsPermission == FolderPermissionLevel.NotSpecified
            && this.inboxPermission == FolderPermissionLevel.NotSpecified
            && this.journalPermission == FolderPermissionLevel.NotSpecified
            && this.notesPermission == FolderPermissionLevel.NotSpecified
            && this.tasksPermission == FolderPermissionLevel.NotSpecified)
        {
            return null;
        }

        DelegatePermissionsType result = new DelegatePermissionsType();
        // Each folder is emitted only when set, and its Specified flag must be raised too, or the
        // serializer drops the value even though it was assigned.
        if (this.calendarPermission != FolderPermissionLevel.NotSpecified)
        {
            result.CalendarFolderPermissionLevelSpecified = true;
            // The cast maps by underlying numeric value, so FolderPermissionLevel and
            // DelegateFolderPermissionLevelType must keep matching values for every member.
            result.pvh((DelegateFolderPermissionLevelType)this.calendarPermission);
        }
        if (this.contactsPermission != FolderPermissionLevel.NotSpecified)
        {
            result.ContactsFolderPermissionLevelSpecified = true;
            result.pvi((DelegateFolderPermissionLevelType)this.contactsPermission);
        }
        if (this.inboxPermission != FolderPermissionLevel.NotSpecified)
        {
            result.InboxFolderPermissionLevelSpecified = true;
            result.pvn((DelegateFolderPermissionLevelType)this.inboxPermission);
        }
        if (this.journalPermission != FolderPermissionLevel.NotSpecified)
        {
            result.JournalFolderPermissionLevelSpecified = true;
            result.pvo((DelegateFolderPermissionLevelType)this.journalPermission);
        }
        if (this.notesPermission != FolderPermissionLevel.NotSpecified)
        {
            result.NotesFolderPermissionLevelSpecified = true;
            result.pvj((DelegateFolderPermissionLevelType)this.notesPermission);
        }
        if (this.tasksPermission != FolderPermissionLevel.NotSpecified)
        {
            result.TasksFolderPermissionLevelSpecified = true;
            result.pvl((DelegateFolderPermissionLevelType)this.tasksPermission);
        }
        return result;
    }
}
