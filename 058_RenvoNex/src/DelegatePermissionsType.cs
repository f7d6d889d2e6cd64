using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class DelegatePermissionsType
{
	private ViewMode calendarFolderPermissionLevelField;

	private bool calendarFolderPermissionLevelFieldSpecified;

	private ViewMode tasksFolderPermissionLevelField;

	private bool tasksFolderPermissionLevelFieldSpecified;

	private ViewMode inboxFolderPermissionLevelField;

	private bool inboxFolderPermissionLevelFieldSpecified;

	private ViewMode contactsFolderPermissionLevelField;

	private bool contactsFolderPermissionLevelFieldSpecified;

	private ViewMode notesFolderPermissionLevelField;

	private bool notesFolderPermissionLevelFieldSpecified;

	private ViewMode journalFolderPermissionLevelField;

	private bool journalFolderPermissionLevelFieldSpecified;

	public ViewMode GetCalendarPermission()
	{
		return calendarFolderPermissionLevelField;
	}

	public void SetCalendarPermission(ViewMode value)
	{
		calendarFolderPermissionLevelField = value;
	}

	[XmlIgnore]
	public bool CalendarFolderPermissionLevelSpecified
	{
		get
		{
			return calendarFolderPermissionLevelFieldSpecified;
		}
		set
		{
			calendarFolderPermissionLevelFieldSpecified = value;
		}
	}

	public ViewMode GetTasksPermission()
	{
		return tasksFolderPermissionLevelField;
	}

	public void SetTasksPermission(ViewMode value)
	{
		tasksFolderPermissionLevelField = value;
	}

	[XmlIgnore]
	public bool TasksFolderPermissionLevelSpecified
	{
		get
		{
			return tasksFolderPermissionLevelFieldSpecified;
		}
		set
		{
			tasksFolderPermissionLevelFieldSpecified = value;
		}
	}

	public ViewMode GetInboxPermission()
	{
		return inboxFolderPermissionLevelField;
	}

	public void SetInboxPermission(ViewMode value)
	{
		inboxFolderPermissionLevelField = value;
	}

	[XmlIgnore]
	public bool InboxFolderPermissionLevelSpecified
	{
		get
		{
			return inboxFolderPermissionLevelFieldSpecified;
		}
		set
		{
			inboxFolderPermissionLevelFieldSpecified = value;
		}
	}

	public ViewMode GetContactsPermission()
	{
		return contactsFolderPermissionLevelField;
	}

	public void SetContactsPermission(ViewMode value)
	{
		contactsFolderPermissionLevelField = value;
	}

	[XmlIgnore]
	public bool ContactsFolderPermissionLevelSpecified
	{
		get
		{
			return contactsFolderPermissionLevelFieldSpecified;
		}
		set
		{
			contactsFolderPermissionLevelFieldSpecified = value;
		}
	}

	public ViewMode GetNotesPermission()
	{
		return notesFolderPermissionLevelField;
	}

	public void SetNotesPermission(ViewMode value)
	{
		notesFolderPermissionLevelField = value;
	}

	[XmlIgnore]
	public bool NotesFolderPermissionLevelSpecified
	{
		get
		{
			return notesFolderPermissionLevelFieldSpecified;
		}
		set
		{
			notesFolderPermissionLevelFieldSpecified = value;
		}
	}

	public ViewMode GetJournalPermission()
	{
		return journalFolderPermissionLevelField;
	}

	public void SetJournalPermission(ViewMode value)
	{
		journalFolderPermissionLevelField = value;
	}

	[XmlIgnore]
	public bool JournalFolderPermissionLevelSpecified
	{
		get
		{
			return journalFolderPermissionLevelFieldSpecified;
		}
		set
		{
			journalFolderPermissionLevelFieldSpecified = value;
		}
	}
}
