/// <summary>
/// Holds an optional permission level for each of six folders: calendar, tasks, inbox, contacts,
/// notes and journal. A value of -1 cast to CompressionLevel marks a level as not set. The internal
/// constructor fills the levels from a DelegatePermissionsType, copying only those whose Specified
/// flag is true. ToPermissionsType goes the other way, setting the flag and value for each level
/// that is set, and returns null when none is. Values cross between CompressionLevel and ViewMode
/// by integer cast, so the unset state round-trips through the Specified flags.
/// </summary>
internal class DelegateFolderPermissions {

    /// <summary>
    /// The value -1 is the "not set" marker for all six fields, so a new instance has no levels and
    /// its ToPermissionsType returns null.
    /// </summary>
    private CompressionLevel calendarPermission = ((CompressionLevel)(-1));

    private CompressionLevel tasksPermission = ((CompressionLevel)(-1));

    private CompressionLevel inboxPermission = ((CompressionLevel)(-1));

    private CompressionLevel contactsPermission = ((CompressionLevel)(-1));

    private CompressionLevel notesPermission = ((CompressionLevel)(-1));

    private CompressionLevel journalPermission = ((CompressionLevel)(-1));

    public DelegateFolderPermissions()
    {
    }
    
    /// <summary>
    /// Reads a level only when its Specified flag is true, so unspecified folders keep -1 and stay
    /// unspecified if the object is converted back.
    /// </summary>
    internal DelegateFolderPermissions(DelegatePermissionsType delegatePermissionsType)
    {
        if ((delegatePermissionsType == null))
        {
            // A null source is rejected up front, before any flag is read.
            throw new System.ArgumentNullException("delegatePermissionsType");
        }
        if (delegatePermissionsType.CalendarFolderPermissionLevelSpecified)
        {
            // The value read through uws is cast straight to CompressionLevel, so its underlying
            // number carries over unchanged; the five blocks below work the same way.
            this.calendarPermission = ((CompressionLevel)(delegatePermissionsType.uws()));
        }
        if (delegatePermissionsType.TasksFolderPermissionLevelSpecified)
        {
            this.tasksPermission = ((CompressionLevel)(delegatePermissionsType.uww()));
        }
        if (delegatePermissionsType.InboxFolderPermissionLevelSpecified)
        {
            this.inboxPermission = ((CompressionLevel)(delegatePermissionsType.uwy()));
        }
        if (delegatePermissionsType.ContactsFolderPermissionLevelSpecified)
        {
            this.contactsPermission = ((CompressionLevel)(delegatePermissionsType.uxb()));
        }
        if (delegatePermissionsType.NotesFolderPermissionLevelSpecified)
        {
            this.notesPermission = ((CompressionLevel)(delegatePermissionsType.uxc()));
        }
        if (delegatePermissionsType.JournalFolderPermissionLevelSpecified)
        {
            this.journalPermission = ((CompressionLevel)(delegatePermissionsType.uxd()));
        }
    }

    /// <summary>
    /// Assigning (CompressionLevel)(-1) through this or any sibling property clears that folder,
    /// and ToPermissionsType then leaves it out.
    /// </summary>
    public CompressionLevel CalendarPermission
    {
        get
        {
            return this.calendarPermission;
        }
        set
        {
            this.calendarPermission = value;
        }
    }

    public CompressionLevel TasksPermission
    {
        get
        {
            return this.tasksPermission;
        }
        set
        {
            this.tasksPermission = value;
        }
    }

    public CompressionLevel InboxPermission
    {
        get
        {
            return this.inboxPermission;
        }
        set
        {
            this.inboxPermission = value;
        }
    }

    public CompressionLevel ContactsPermission
    {
        get
        {
            return this.contactsPermission;
        }
        set
        {
            this.contactsPermission = value;
        }
    }

    public CompressionLevel NotesPermission
    {
        get
        {
            return this.notesPermission;
        }
        set
        {
            this.notesPermission = value;
        }
    }

    public CompressionLevel JournalPermission
    {
        get
        {
            return this.journalPermission;
        }
        set
        {
            this.journalPermission = value;
        }
    }

    /// <summary>
    /// Passing (CompressionLevel)(-1) clears all six levels, after which ToPermissionsType returns
    /// null.
    /// </summary>
    public void SetAllPermissions(CompressionLevel permission)
    {
        this.calendarPermission = permission;
        this.contactsPermission = permission;
        this.inboxPermission = permission;
        this.journalPermission = permission;
        this.notesPermission = permission;
        this.tasksPermission = permission;
    }

    /// <summary>
    /// Builds a result only if at least one level differs from -1. For example, with only the
    /// calendar set, just CalendarFolderPermissionLevelSpecified and its value are written, and the
    /// other five folders are not touched.
    /// </summary>
    internal DelegatePermissionsType ToPermissionsType()
    {
        DelegatePermissionsType result = null;
        if (((this.calendarPermission != ((CompressionLevel)(-1))) 
            || ((this.tasksPermission != ((CompressionLevel)(-1))) 
            || ((this.inboxPermission != ((CompressionLevel)(-1))) 
            || ((this.contactsPermission != ((CompressionLevel)(-1))) 
            || ((this.notesPermission != ((CompressionLevel)(-1))) 
            || (this.journalPermission != ((CompressionLevel)(-1)))))))))
        {
            result = new DelegatePermissionsType();
            if ((this.calendarPermission != ((CompressionLevel)(-1))))
            {
                // Sets the flag together with the value, matching the flags the constructor checks
                // when reading.
                result.CalendarFolderPermissionLevelSpecified = true;
                // Casts to ViewMode by underlying integer, the reverse of the constructor's cast.
                result.uwt(((ViewMode)(this.calendarPermission)));
            }
            if ((this.tasksPermission != ((CompressionLevel)(-1))))
            {
                result.TasksFolderPermissionLevelSpecified = true;
                result.uwx(((ViewMode)(this.tasksPermission)));
            }
            if ((this.inboxPermission != ((CompressionLevel)(-1))))
            {
                result.InboxFolderPermissionLevelSpecified = true;
                result.uwz(((ViewMode)(this.inboxPermission)));
            }
            if ((this.contactsPermission != ((CompressionLevel)(-1))))
            {
                result.ContactsFolderPermissionLevelSpecified = true;
                result.uwu(((ViewMode)(this.contactsPermission)));
            }
            if ((this.notesPermission != ((CompressionLevel)(-1))))
            {
                result.NotesFolderPermissionLevelSpecified = true;
                result.uwv(((ViewMode)(this.notesPermission)));
            }
            if ((this.journalPermission != ((CompressionLevel)(-1))))
            {
                result.JournalFolderPermissionLevelSpecified = true;
                result.uxa(((ViewMode)(this.journalPermission)));
            }
            return result;
        }
        // Returns null rather than an empty object when no folder has a level.
        return null;
    }
}
