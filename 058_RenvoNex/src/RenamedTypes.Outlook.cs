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
// OutlookMessage2.MailConversion.cs, PstStore and NodeTable name CharsetResolver TextEncodingHelper.
global using TextEncodingHelper = CharsetResolver;
// The text sink the HTML/RTF readers copy text to: TextNodeReader, PageTable, ChunkDecoder, TextCursor and MarkupWriterBase
// name ITextSink CharSink (same members: IsFull, Write(char[], int, int), Write(int); PieceTable is its twin of TextNodeReader).
global using CharSink = ITextSink;
// The character escaper of the text writers: ElementWriter (and HtmlEscapingWriter.cs) name ICharEscaper EscapeOptions.
global using EscapeOptions = ICharEscaper;
// The .msg time zone record (APPT_TIMEZONEDEF_RECUR): RecurrencePattern2 and AppointmentItem name TimeZoneDefinition
// VTimeZoneRecord (same members: Read = Parse, FromBytes = FromRuleBytes, ZoneName = Get/SetZoneName, WriteTo = WriteComponent,
// ConvertToLocal = ToLocalTime, LoadFrom = CopyFrom; VTimeZoneRecord.cs left out, see RenvoNex.Outlook.props).
global using VTimeZoneRecord = TimeZoneDefinition;
// The iCalendar VTIMEZONE wrapper: TimeOfDayValue (Essentials.cs), RenvoNex.3.cs and TimeZoneCache name TimeZoneComponent2
// TimeZoneDefinition2 (TimeZoneDefinition2.cs, left out in RenvoNex.csproj, is its copy: ctor from the VTIMEZONE component
// (CalendarDocument = TimeZoneComponent), Id = GetTZId, Default = Instance, GetUtcOffset, SetOffset = UpdateOffset, HasDaylightTime).
// Free, as TimeZoneDefinition2.2.cs (a copy of TimeZoneDefinition) is left out.
global using TimeZoneDefinition2 = TimeZoneComponent2;
// The appointment view of a .msg item: OutlookMessage2.CreateMessageImpl, OutlookAppointment (OutlookContact.cs) and MeetingRequestConverter
// name AppointmentItem AppointmentAdapter (the twin OutlookMessage.2.cs creates AppointmentItem(this) at the same message-class
// checks where OutlookMessage2.FilesAndTnef.cs creates AppointmentAdapter(this)).
global using AppointmentAdapter = AppointmentItem;
// The item views OutlookMessage2.CreateMessageImpl returns (IMailAddressInfo: DisplayName = message class, Address = subject,
// Label = body, as TaskItem/OutlookNote/ActivityItem implement it): the twin OutlookMessage.2.cs returns the same items as
// IAttachmentHost, and AppointmentItem declares that name.
global using IAttachmentHost = IMailAddressInfo;
// The appointment's meeting recipients: AppointmentItem names MeetingInvite (ctor(OutlookMessage2): unsendable-recipient blob,
// PR_RESPONSE_REQUESTED flag, the message's organizer/attendee recipients; WriteAttendees(component) = AttendeeList.WriteTo)
// AttendeeList; OutlookContact.cs reads its response-requested flag (IsReadOnly) as adapter.nqz().wxb()/wxc().
global using AttendeeList = MeetingInvite;
// The pending-whitespace state of the plain-text writers: PieceTable (twin of TextNodeReader) names SyncMode PrintState
// (PendingSpace = Space, PendingLineBreak = LineBreak; SyncMode.cs).
global using PrintState = SyncMode;
// The character category of a text piece (bits 27-29, mask 0x38000000): PieceTable, TextBufferCursor and FormulaParser
// name RunTextType TokenFlags (FormulaParser writes Space 0x08000000 / NonSpace 0x30000000; TextBufferCursor's whitespace
// bound is 0x20000000 = LastWhitespace; TextNodeReader's twin FlagMask has the same values).
global using TokenFlags = RenvoNex.Implementation.IO.RunTextType;
// The .msg property serializers of the pst message model (MsgPropertyWriter, PropertySerializerFactory and the serializers
// in the global namespace) name the RenvoNex-namespace classes without the namespace.
global using PropertySerializer = RenvoNex.PropertySerializer;
global using MultiValuePropertySerializer = RenvoNex.MultiValuePropertySerializer;
// The tokenizer state a text piece table carries (Host / Context): PieceTable names TextNodeReader's Priority2 ParseMode -
// their producers set it at the same steps (FormulaParser `state.Host = (ParseMode)5` / DocumentWriter2
// `state.Context = (Priority2)5`; TemplateParser2 Restart/TagStart..Complete/Dissolve/PCData/Tag where its twin Tokenizer
// sets Priority2.EndOfFile/MarkerStart..End/CloseNested/RemoveNested/Text/Tag).
global using ParseMode = Priority2;
// LimitedTextWriter.2's base: the text sink (its twin LimitedTextWriter.cs derives from IRefreshableStore : CharSink =
// ITextSink; PieceTable/TextNodeReader pass it where an ITextSink is taken). Members in LimitedTextWriter.TextSink.cs.
global using TextWriterBase = ITextSink;
// The converter setting key: CharStreamWriter sends Dispatch(OptionKey.Encoding, enc) where its twin EncodingStreamWriter.cs
// sends Notify(ExportFormat.Encoding, enc) at the same step; IDispatcher (Interfaces.3.cs) takes it. ExportFormat (Enums.cs)
// holds the names (InputEncoding/OutputEncoding/..., Encoding = OutputEncoding).
global using OptionKey = ExportFormat;
// The converter's failure exception: StreamTextReader throws DecodingException("Transform Failure.", ex) when the grown
// char buffer cannot be allocated, where its twin BufferedTextReader throws CodecException("Transform Failure.", ex) at
// the same step; CodecException.cs (message / message+inner ctors) is the only copy declared.
global using DecodingException = CodecException;
// The PST ROOT record's fAMapValid byte ([MS-PST] 2.2.2.5): TreeNode (FileHeader.2.cs PropertyStore, the other rendering of the ROOT
// record PageInfo) holds it as EntryDetails, read as (EntryDetails)reader.ReadByte() and tested against Invalid/Valid in
// PageFile.cs, exactly as DataStore does with PageInfo.AMapValid of type DisplayMode (Enums.cs, three values 0..2).
global using EntryDetails = DisplayMode;
// BaseItemId (ItemId.cs's base) = ItemBaseType: FolderIdParser returns an ItemId as ItemBaseType, so the two names are the
// one abstract folder-reference base of the web-service proxy (BaseFolderIdType, ItemBaseType.cs).
global using BaseItemId = ItemBaseType;
// Contact = ContactRecord: the web-service contact item (ContactItemType) under the two names of the proxy's renderings
// (RenvoNex.4.2.cs / ContactItem.cs say Contact, ItemsContainer and the contact sections ContactRecord), both the
// "Contact" element of an item list.
global using Contact = ContactRecord;
// AttachmentParser = AttachmentInfo: the stored-attachment summary (id, file name, size) that the WebDAV client fills
// with AttachmentParser.TryParse(DavResponse, out AttachmentParser) and the EWS adapter with the (attachment, out ..)
// form - AttachmentInfo's two TryParse overloads (FolderEntry response / AttachmentBase); ExtendedProperties lists them.
global using AttachmentParser = AttachmentInfo;
// ExchangeMessage = MessageItem: the web-service ItemType under RenvoNex.4.2.cs's name - its item list ExchangeMessage[]
// Items lists the same item elements ("Contact" -> Contact, "CalendarItem", "DistributionList", ...) as ItemsContainer's
// MessageItem[] Items (MessageItem.cs).
global using ExchangeMessage = MessageItem;
// EncryptionMode = VisibilityLevel: in the compiled pst code (BlockReference, LocatorRecord, FileHeader.2.cs CurrentFormat) it is the
// file format, Unicode (64-bit ids, LocatorRecord's "x64" layout) or Ansi (32-bit), exactly VisibilityLevel's two values.
global using EncryptionMode = VisibilityLevel;
// BaseFolderId = ItemBaseType: FolderRequest's folder ids (BaseFolderId[]) are the same abstract folder-reference base
// (BaseFolderIdType) that Type.cs's BaseFolderIds (ItemBaseType[]) and FolderIdParser name ItemBaseType.
global using BaseFolderId = ItemBaseType;
// AttendeeType / FolderKind: EmailAddressEntry.cs (the web-service e-mail dictionary entry) names its Key and MailboxType
// attribute types so; they are the schema's EmailAddressKeyType (EmailAddress1..3, what every contact reader switches on)
// and MailboxTypeType (Webservice/Reference/MailboxTypeType.cs). Nothing else names either.
global using AttendeeType = RenvoNex.Implementation.Webservice.Reference.EmailAddressKeyType;
global using FolderKind = RenvoNex.Implementation.Webservice.Reference.MailboxTypeType;
// Contact model: ContactAdapter = ContactItem (OutlookMessage2.CreateMessageImpl and OutlookContact make
// it from an OutlookMessage2, as AppointmentAdapter = AppointmentItem); ContactItem's own section names for the sections of the
// compiled rendering: NameSection = ContactName (ContactName.2.cs), PersonalSection = VCardContact2 (its fields by tag are exactly
// the personal list), DateSection = ContactDates; its property bag PropertyBag2 = LongKeyDictionary (tag -> property value, the
// MapiProperty/PropertyValue renderings) and its vCard document VCardDocument = HeaderList (the list of VCardProperty lines).
global using ContactAdapter = ContactItem;
global using NameSection = ContactName;
global using PersonalSection = VCardContact2;
global using DateSection = ContactDates;
global using PropertyBag2 = LongKeyDictionary;
global using VCardDocument = HeaderList;
// DraftMailItem = EmbeddedMessage and DistributionListItem = DistributionList: ItemsContainer's names for the "message" and
// "DistributionList" item elements, which ItemContainer.cs / ItemChoice.cs (the other renderings) give as EmbeddedMessage /
// DistributionList; MailMessage2.4.2's BuildOutlookItem builds a DraftMailItem exactly as MailMessage2.MimeConversion.cs's ApplyTnefMessage
// builds its EmbeddedMessage (MIME text base64, message class, recipients with SMTP routing).
global using DraftMailItem = EmbeddedMessage;
global using DistributionListItem = DistributionList;
// RenvoNex.4.2.cs's ItemBag names the same item elements as ItemsContainer under its own type names (CalendarItem ->
// CalendarItem2, MeetingMessage -> MeetingMessage, MeetingRequest -> MeetingRequest, PostItem -> PostItem, Task -> ExchangeItem,
// message -> Message2; ItemChoice.cs, left out, uses the same set): one class each. Its MeetingCancellationMessage (: MeetingMessage)
// is the cancellation class ItemsContainer names MeetingCancellationItem.
global using CalendarItem2 = CalendarItemEntry;
global using MeetingMessage = MeetingMessageItem;
global using MeetingRequest = MeetingRequestItem;
global using PostItem = ConversationItem;
global using ExchangeItem = ExchangeTask;
global using Message2 = EmbeddedMessage;
global using MeetingCancellationItem = MeetingCancellationMessage;
// EWS proxy: BaseEntity = ItemIdBase (BaseItemIdType): OccurrenceItemId (OccurrenceItemIdType), the left-out
// RootItemReference (RootItemIdType) derive from it and ItemOperationRequest/ItemChange3 hold item ids as BaseEntity, as
// ExportItemsRequest holds them as ItemIdBase. FolderIdChoice = FolderTarget (TargetFolderIdType): ItemReference3 and
// ItemShapeType are the same UserConfigurationNameType (a Name attribute over the target folder id) over the two names, and the
// left-out RuleActions/CreateItemOptions/UpdateItemRequest (FolderIdChoice) and RuleActionModel.2 (FolderTarget) hold the
// copy/move/saved-item target folder under either name.
global using BaseEntity = ItemIdBase;
global using FolderIdChoice = FolderTarget;
// SMTP authentication: OAuth2Mechanism adds ISaslMechanism to OAuth2MechanismBase (an ICredentialProvider2), and SmtpTransport
// lists it among its AuthMethod[] defaults; AuthMethod / IImapExtension / Authenticator are already this one SASL mechanism
// interface (RenamedTypes.Mime.cs), so ISaslMechanism is it too (re-listing the base's interface).
global using ISaslMechanism = ICredentialProvider2;
