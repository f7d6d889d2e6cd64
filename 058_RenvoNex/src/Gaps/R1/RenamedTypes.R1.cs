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
// Compound storage entries: ArchiveEntry, IExtendedStore and DottedNameNode (the copy EntryBase2 reads with) name the
// entry interface EntryBase; the twin copy (EntryDescriptor, IStoreReader, QualifiedTypeName) names it IRecordHeader.
global using EntryBase = IRecordHeader;
// The outbound code page detector (counts the characters of a text, then picks a code page that encodes them):
// NCS.c_.cs, PstStore and NodeTable name CharsetResolver TextEncodingHelper.
global using TextEncodingHelper = CharsetResolver;
// The text sink the HTML/RTF readers copy text to: TextNodeReader, PageTable, ChunkDecoder, TextCursor and MarkupWriterBase
// name ITextSink CharSink (same members: IsFull, Write(char[], int, int), Write(int); PieceTable is its twin of TextNodeReader).
global using CharSink = ITextSink;
// The character escaper of the text writers: ElementWriter (and HtmlEscapingWriter.cs) name ICharEscaper EscapeOptions.
global using EscapeOptions = ICharEscaper;
// The .msg time zone record (APPT_TIMEZONEDEF_RECUR): RecurrencePattern2 and AppointmentItem name TimeZoneDefinition
// VTimeZoneRecord (same members: Read = Parse, FromBytes = FromRuleBytes, ZoneName = Get/SetZoneName, WriteTo = WriteComponent,
// ConvertToLocal = ToLocalTime, LoadFrom = CopyFrom; VTimeZoneRecord.cs left out, see RenvoNex.R1.props).
global using VTimeZoneRecord = TimeZoneDefinition;
// The iCalendar VTIMEZONE wrapper: TimeOfDayValue (Essentials.cs), RenvoNex.3.cs and TimeZoneCache name TimeZoneComponent2
// TimeZoneDefinition2 (TimeZoneDefinition2.cs, left out in RenvoNex.csproj, is its copy: ctor from the VTIMEZONE component
// (CalendarDocument = TimeZoneComponent), Id = GetTZId, Default = Instance, GetUtcOffset, SetOffset = UpdateOffset, HasDaylightTime).
// Free since TimeZoneDefinition2.2.cs (a copy of TimeZoneDefinition) is left out.
global using TimeZoneDefinition2 = TimeZoneComponent2;
