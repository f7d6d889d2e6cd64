// Type names the global-namespace Outlook files use for classes declared in a namespace.
global using VersionedPropertyStore = RenvoNex.VersionedPropertyStore;
// TNEF attribute ids and levels: AttributeRecord / TnefMessage.cs name them Win32ErrorCode and MoveDirection.
global using Win32ErrorCode = RenvoNex.Implementation.Messages.TNEFAttributeId;
global using MoveDirection = RenvoNex.Implementation.Messages.TNEFAttributeLevel;
// Compound file directory entries: CompoundDocument, DirectoryEntry and MsgFileWriter name the
// entry type and the red-black colour EntryKind and DirEntryColor.
global using EntryKind = RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryType;
global using DirEntryColor = RenvoNex.Implementation.Parsing.Outlook.Storage.System.DirEntryColor;
// PST import/export options: ImapFolderImpl and the PST restore code name RestoreType TraceFlags.
global using TraceFlags = RenvoNex.Implementation.Parsing.Outlook.Pst.RestoreType;
// Standard pst folders: PstFile names StandardIpmFolder MailboxRight (same members).
global using MailboxRight = RenvoNex.Implementation.Parsing.Outlook.Pst.Messaging.Enums.StandardIpmFolder;
// TnefDocument names the same TNEF enums AttributeTypeToken and AttributeLevel.
global using AttributeTypeToken = RenvoNex.Implementation.Messages.TNEFAttributeId;
global using AttributeLevel = RenvoNex.Implementation.Messages.TNEFAttributeLevel;
