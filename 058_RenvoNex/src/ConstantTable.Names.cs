// ConstantTable: the property tags the callers name in words. Values: the MAPI property tags
// (PROP_TAG(type, id)) the names stand for; a name ending in A/Ansi is the PT_STRING8 tag and
// W/Unicode the PT_UNICODE one; a plain string name is the PT_STRING8 tag (callers add 1 for Unicode).

internal sealed partial class ConstantTable
{
    // message
    internal const long MessageClass = 0x001A001EL;
    internal const long SubjectA = 0x0037001EL;
    internal const long SubjectW = 0x0037001FL;
    internal const long SubjectAnsi = SubjectA;
    internal const long SubjectUnicode = SubjectW;
    internal const long SubjectPrefixA = 0x003D001EL;
    internal const long SubjectPrefixW = 0x003D001FL;
    internal const long NormalizedSubjectA = 0x0E1D001EL;
    internal const long NormalizedSubjectW = 0x0E1D001FL;
    internal const long ConversationTopicA = 0x0070001EL;
    internal const long ConversationTopicW = 0x0070001FL;
    internal const long BodyA = 0x1000001EL;
    internal const long BodyW = 0x1000001FL;
    internal const long BodyAnsi = BodyA;
    internal const long BodyUnicode = BodyW;
    internal const long Importance = 0x00170003L;
    internal const long RtfCompressed = 0x10090102L;
    // the one-byte stream the template writer stores (the other copy writes its RtfCompressed tag there)
    internal const long BinaryPlaceholder = RtfCompressed;
    internal const long ClientSubmitTime = 0x00390040L;
    internal const long TransportMessageHeaders = 0x007D001EL;
    internal const long HeadersProperty = 0x007D001FL;
    internal const long DisplayToTag = 0x0E04001EL;
    internal const long DisplayCcTag = 0x0E03001EL;
    internal const long DisplayBccTag = 0x0E02001EL;
    internal const long MessageFlags = 0x0E070003L;
    // the long ParseMessage (calendar path) stores as 0 last: its twin OutlookMessage.5.2.cs FromSource
    // writes ConstantHolder.MessageFlags with 0 at the same step ("message flags are always reset to zero")
    internal const long InitialStateTag = MessageFlags;
    internal const long PidTagMessageSize = 0x0E080003L;
    internal const long CreationTime = 0x30070040L;
    internal const long LastModificationTime = 0x30080040L;
    internal const long ReplyTime = 0x00300040L;
    internal const long StartDate = 0x00600040L;
    internal const long EndDate = 0x00610040L;
    internal const long FlagStatus = 0x10900003L;
    internal const long FlagIcon = 0x10950003L;
    internal const long PR_INTERNET_MESSAGE_ID_W = 0x1035001FL;
    internal const long PR_LOCAL_COMMIT_TIME = 0x66090040L;
    // has-attachments flag (the other copy of the message class writes 236650507 here)
    internal const long AttachmentPrefixTag = 0x0E1B000BL;
    // code pages: the message code page, and the internet code page it falls back to
    internal const long CodePageProperty = 0x3FFD0003L;
    internal const long CodePageTag = CodePageProperty;
    internal const long MessageCodePageProperty = CodePageProperty;
    internal const long InternetCodePage = 0x3FDE0003L;
    internal const long FallbackCodePageProperty = InternetCodePage;
    internal const long FallbackCodePageTag = InternetCodePage;
    // the store support mask (265849 Unicode, 134777/3705 ANSI)
    internal const long StoreSupportMask = 0x340D0003L;
    internal const long MessageStateTag = StoreSupportMask;
    internal const long PR_ATTACH_STORAGE_FLAGS = StoreSupportMask;

    // recipients and addresses
    internal const long DisplayName = 0x3001001EL;
    internal const long DisplayNameAnsi = 0x3001001EL;
    internal const long DisplayNameUnicode = 0x3001001FL;
    internal const long AddressType = 0x3002001EL;
    internal const long EmailAddress = 0x3003001EL;
    internal const long EmailAddressUnicode = 0x3003001FL;
    internal const long SearchKey = 0x300B0102L;
    internal const long RecipientType = 0x0C150003L;
    internal const long RowId = 0x30000003L;
    internal const long ObjectType = 0x0FFE0003L;
    internal const long EntryId = 0x0FFF0102L;        // PR_ENTRYID
    // removed from the copy before PstWriter stores a message: its twin PstContainer.InsertMessage removes
    // ConstantHolder.EntryId there (the entry id Recipient.cs builds with BuildMapiEntry, PR_ENTRYID)
    internal const long ExportedTag = EntryId;
    internal const long RecipientKey = 0x0FF90102L;   // PR_RECORD_KEY (the per-recipient record key)

    // attachments
    internal const long AttachmentIdProperty = 0x0E210003L;
    internal const long PidTagAttachSize = 0x0E200003L;
    internal const long AttachDataBinary = 0x37010102L;
    internal const long PidTagAttachDataBinary = AttachDataBinary;
    internal const long AttachExtensionAnsi = 0x3703001EL;
    internal const long AttachExtensionUnicode = 0x3703001FL;
    internal const long AttachFileName = 0x3704001EL;
    internal const long AttachFilenameAnsi = 0x3704001EL;
    internal const long AttachFilenameUnicode = 0x3704001FL;
    internal const long AttachMethod = 0x37050003L;
    internal const long AttachLongFilenameAnsi = 0x3707001EL;
    internal const long AttachLongFilenameUnicode = 0x3707001FL;
    internal const long AttachMimeTag = 0x370E001EL;
    internal const long AttachMimeTagA = 0x370E001EL;
    internal const long AttachMimeTagW = 0x370E001FL;
    internal const long AttachContentIdA = 0x3712001EL;
    internal const long AttachContentIdW = 0x3712001FL;
    internal const long PR_ATTACH_CONTENT_ID = 0x3712001EL;
    internal const long AttachFlags = 0x37140003L;
    internal const long AttachNumber = AttachmentIdProperty;
    internal const long AttachRendering = 0x37090102L;
    internal const long AttachTransportName = 0x370C001EL;

    // folders and stores
    internal const long ContainerClassAnsi = 0x3613001EL;
    internal const long ContainerClassUnicode = 0x3613001FL;
    internal const long ContentCount = 0x36020003L;
    internal const long PidTagContentCount = ContentCount;
    internal const long ContentUnreadCount = 0x36030003L;
    internal const long PidTagContentUnreadCount = ContentUnreadCount;
    internal const long Subfolders = 0x360A000BL;
    internal const long PidTagSubfolders = Subfolders;
    internal const long OutboxEntryId = 0x35E20102L;
    internal const long DeletedItemsEntryId = 0x35E30102L;
    internal const long SentItemsEntryId = 0x35E40102L;
    internal const long AppointmentEntryId = 0x36D00102L;
    internal const long ContactEntryId = 0x36D10102L;
    internal const long JournalEntryId = 0x36D20102L;
    internal const long NoteEntryId = 0x36D30102L;
    internal const long TaskEntryId = 0x36D40102L;
    internal const long DraftsEntryId = 0x36D70102L;
    // pst receive folder table (node 1579): the columns PstWriter.WriteMessageProps writes it with -
    // the message class (PT_UNICODE 0x001A001F, PT_STRING8 form for ANSI files) and the folder nid
    // (0x66050003, a 32-bit value per row: the inbox nid, or 290 for the root row); PstFile reads them back.
    internal const long ReceiveMessageClassUnicode = 0x001A001FL;
    internal const long ReceiveMessageClassAnsi = 0x001A001EL;
    internal const long ReceiveFolderNid = 0x66050003L;
    // contact (the work and dates sections, VCardContact/ContactDates, name them so; same tags as the PR_ names)
    internal const long Title = PR_TITLE;
    internal const long CompanyName = PR_COMPANY_NAME;
    internal const long DepartmentName = PR_DEPARTMENT_NAME;
    internal const long OfficeLocation = PR_OFFICE_LOCATION;
    internal const long ManagerName = PR_MANAGER_NAME;
    internal const long AssistantName = PR_ASSISTANT;
    internal const long Profession = PR_PROFESSION;
    internal const long ContactBirthdayProperty = PR_BIRTHDAY;
    internal const long ContactWeddingAnniversaryProperty = PR_WEDDING_ANNIVERSARY;
}
