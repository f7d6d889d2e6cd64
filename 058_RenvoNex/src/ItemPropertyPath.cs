using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using System.Xml.Serialization;

[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
internal enum ItemPropertyPath {
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:FolderId")]
    OutlookFolderFolderId,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:ParentFolderId")]
    OutlookFolderParentFolderId,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:Name")]
    OutlookFolderName,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:UnreadCount")]
    OutlookFolderUnreadCount,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:TotalCount")]
    OutlookFolderTotalCount,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:ChildFolderCount")]
    OutlookFolderChildFolderCount,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:FolderClass")]
    OutlookFolderFolderClass,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:SearchParameters")]
    OutlookFolderSearchParameters,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:ManagedFolderInformation")]
    OutlookFolderManagedFolderInformation,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:PermissionSet")]
    OutlookFolderPermissionSet,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:EffectiveRights")]
    OutlookFolderEffectiveRights,
    [System.Xml.Serialization.XmlEnumAttribute("outlookFolder:SharingEffectiveRights")]
    OutlookFolderSharingEffectiveRights,
    [System.Xml.Serialization.XmlEnumAttribute("item:ItemId")]
    ItemItemId,
    [System.Xml.Serialization.XmlEnumAttribute("item:ParentFolderId")]
    ItemParentFolderId,
    [System.Xml.Serialization.XmlEnumAttribute("item:ItemClass")]
    ItemItemClass,
    [System.Xml.Serialization.XmlEnumAttribute("item:MimeContent")]
    ItemMimeContent,
    [System.Xml.Serialization.XmlEnumAttribute("item:Attachments")]
    ItemAttachments,
    [System.Xml.Serialization.XmlEnumAttribute("item:Subject")]
    ItemSubject,
    [System.Xml.Serialization.XmlEnumAttribute("item:DateTimeReceived")]
    ItemDateTimeReceived,
    [System.Xml.Serialization.XmlEnumAttribute("item:Size")]
    ItemSize,
    [System.Xml.Serialization.XmlEnumAttribute("item:Categories")]
    ItemCategories,
    [System.Xml.Serialization.XmlEnumAttribute("item:HasAttachments")]
    ItemHasAttachments,
    [System.Xml.Serialization.XmlEnumAttribute("item:ImportanceType")]
    ItemImportanceType,
    [System.Xml.Serialization.XmlEnumAttribute("item:InReplyTo")]
    ItemInReplyTo,
    [System.Xml.Serialization.XmlEnumAttribute("item:InternetMessageHeaders")]
    ItemInternetMessageHeaders,
    [System.Xml.Serialization.XmlEnumAttribute("item:IsAssociated")]
    ItemIsAssociated,
    [System.Xml.Serialization.XmlEnumAttribute("item:IsDraft")]
    ItemIsDraft,
    [System.Xml.Serialization.XmlEnumAttribute("item:IsFromMe")]
    ItemIsFromMe,
    [System.Xml.Serialization.XmlEnumAttribute("item:IsResend")]
    ItemIsResend,
    [System.Xml.Serialization.XmlEnumAttribute("item:IsSubmitted")]
    ItemIsSubmitted,
    [System.Xml.Serialization.XmlEnumAttribute("item:IsUnmodified")]
    ItemIsUnmodified,
    [System.Xml.Serialization.XmlEnumAttribute("item:DateTimeSent")]
    ItemDateTimeSent,
    [System.Xml.Serialization.XmlEnumAttribute("item:DateTimeCreated")]
    ItemDateTimeCreated,
    [System.Xml.Serialization.XmlEnumAttribute("item:Body")]
    ItemBody,
    [System.Xml.Serialization.XmlEnumAttribute("item:ResponseObjects")]
    ItemResponseObjects,
    [System.Xml.Serialization.XmlEnumAttribute("item:Sensitivity")]
    ItemSensitivity,
    [System.Xml.Serialization.XmlEnumAttribute("item:ReminderDueBy")]
    ItemReminderDueBy,
    [System.Xml.Serialization.XmlEnumAttribute("item:ReminderIsSet")]
    ItemReminderIsSet,
    [System.Xml.Serialization.XmlEnumAttribute("item:ReminderMinutesBeforeStart")]
    ItemReminderMinutesBeforeStart,
    [System.Xml.Serialization.XmlEnumAttribute("item:DisplayTo")]
    ItemDisplayTo,
    [System.Xml.Serialization.XmlEnumAttribute("item:DisplayCc")]
    ItemDisplayCc,
    [System.Xml.Serialization.XmlEnumAttribute("item:Culture")]
    ItemCulture,
    [System.Xml.Serialization.XmlEnumAttribute("item:EffectiveRights")]
    ItemEffectiveRights,
    [System.Xml.Serialization.XmlEnumAttribute("item:LastModifiedName")]
    ItemLastModifiedName,
    [System.Xml.Serialization.XmlEnumAttribute("item:LastModifiedTime")]
    ItemLastModifiedTime,
    [System.Xml.Serialization.XmlEnumAttribute("item:ConversationId")]
    ItemConversationId,
    [System.Xml.Serialization.XmlEnumAttribute("item:UniqueBody")]
    ItemUniqueBody,
    [System.Xml.Serialization.XmlEnumAttribute("item:WebClientReadFormQueryString")]
    ItemWebClientReadFormQueryString,
    [System.Xml.Serialization.XmlEnumAttribute("item:WebClientEditFormQueryString")]
    ItemWebClientEditFormQueryString,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:ConversationIndex")]
    MessageImplConversationIndex,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:ConversationTopic")]
    MessageImplConversationTopic,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:InternetMessageId")]
    MessageImplInternetMessageId,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:IsRead")]
    MessageImplIsRead,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:IsResponseRequested")]
    MessageImplIsResponseRequested,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:IsReadReceiptRequested")]
    MessageImplIsReadReceiptRequested,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:IsDeliveryReceiptRequested")]
    MessageImplIsDeliveryReceiptRequested,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:ReceivedBy")]
    MessageImplReceivedBy,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:ReceivedRepresenting")]
    MessageImplReceivedRepresenting,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:References")]
    MessageImplReferences,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:ReplyTo")]
    MessageImplReplyTo,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:From")]
    MessageImplFrom,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:Sender")]
    MessageImplSender,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:ToRecipients")]
    MessageImplToRecipients,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:CcRecipients")]
    MessageImplCcRecipients,
    [System.Xml.Serialization.XmlEnumAttribute("messageImpl:BccRecipients")]
    MessageImplBccRecipients,
    [System.Xml.Serialization.XmlEnumAttribute("meeting:AssociatedCalendarItemId")]
    MeetingAssociatedCalendarItemId,
    [System.Xml.Serialization.XmlEnumAttribute("meeting:IsDelegated")]
    MeetingIsDelegated,
    [System.Xml.Serialization.XmlEnumAttribute("meeting:IsOutOfDate")]
    MeetingIsOutOfDate,
    [System.Xml.Serialization.XmlEnumAttribute("meeting:HasBeenProcessed")]
    MeetingHasBeenProcessed,
    [System.Xml.Serialization.XmlEnumAttribute("meeting:ResponseType")]
    MeetingResponseType,
    [System.Xml.Serialization.XmlEnumAttribute("meetingRequest:MeetingRequestType")]
    MeetingRequestMeetingRequestType,
    [System.Xml.Serialization.XmlEnumAttribute("meetingRequest:IntendedFreeBusyStatus")]
    MeetingRequestIntendedFreeBusyStatus,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:Start")]
    CalendarStart,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:End")]
    CalendarEnd,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:OriginalStart")]
    CalendarOriginalStart,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:IsAllDayEvent")]
    CalendarIsAllDayEvent,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:LegacyFreeBusyStatus")]
    CalendarLegacyFreeBusyStatus,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:Location")]
    CalendarLocation,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:When")]
    CalendarWhen,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:IsMeeting")]
    CalendarIsMeeting,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:IsCancelled")]
    CalendarIsCancelled,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:IsRecurring")]
    CalendarIsRecurring,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:MeetingRequestWasSent")]
    CalendarMeetingRequestWasSent,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:IsResponseRequested")]
    CalendarIsResponseRequested,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:CalendarItemType")]
    CalendarCalendarItemType,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:MyResponseType")]
    CalendarMyResponseType,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:Organizer")]
    CalendarOrganizer,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:RequiredAttendees")]
    CalendarRequiredAttendees,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:OptionalAttendees")]
    CalendarOptionalAttendees,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:Resources")]
    CalendarResources,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:ConflictingMeetingCount")]
    CalendarConflictingMeetingCount,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:AdjacentMeetingCount")]
    CalendarAdjacentMeetingCount,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:ConflictingMeetings")]
    CalendarConflictingMeetings,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:AdjacentMeetings")]
    CalendarAdjacentMeetings,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:Duration")]
    CalendarDuration,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:TimeZone")]
    CalendarTimeZone,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:AppointmentReplyTime")]
    CalendarAppointmentReplyTime,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:AppointmentSequenceNumber")]
    CalendarAppointmentSequenceNumber,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:AppointmentState")]
    CalendarAppointmentState,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:Recurrence")]
    CalendarRecurrence,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:FirstOccurrence")]
    CalendarFirstOccurrence,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:LastOccurrence")]
    CalendarLastOccurrence,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:ModifiedOccurrences")]
    CalendarModifiedOccurrences,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:DeletedOccurrences")]
    CalendarDeletedOccurrences,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:MeetingTimeZone")]
    CalendarMeetingTimeZone,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:ConferenceType")]
    CalendarConferenceType,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:AllowNewTimeProposal")]
    CalendarAllowNewTimeProposal,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:IsOnlineMeeting")]
    CalendarIsOnlineMeeting,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:MeetingWorkspaceUrl")]
    CalendarMeetingWorkspaceUrl,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:NetShowUrl")]
    CalendarNetShowUrl,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:UID")]
    CalendarUid,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:RecurrenceId")]
    CalendarRecurrenceId,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:DateTimeStamp")]
    CalendarDateTimeStamp,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:StartTimeZone")]
    CalendarStartTimeZone,
    [System.Xml.Serialization.XmlEnumAttribute("calendar:EndTimeZone")]
    CalendarEndTimeZone,
    [System.Xml.Serialization.XmlEnumAttribute("task:ActualWork")]
    TaskActualWork,
    [System.Xml.Serialization.XmlEnumAttribute("task:AssignedTime")]
    TaskAssignedTime,
    [System.Xml.Serialization.XmlEnumAttribute("task:BillingInformation")]
    TaskBillingInformation,
    [System.Xml.Serialization.XmlEnumAttribute("task:ChangeCount")]
    TaskChangeCount,
    [System.Xml.Serialization.XmlEnumAttribute("task:Companies")]
    TaskCompanies,
    [System.Xml.Serialization.XmlEnumAttribute("task:CompleteDate")]
    TaskCompleteDate,
    [System.Xml.Serialization.XmlEnumAttribute("task:Contacts")]
    TaskContacts,
    [System.Xml.Serialization.XmlEnumAttribute("task:DelegationState")]
    TaskDelegationState,
    [System.Xml.Serialization.XmlEnumAttribute("task:Delegator")]
    TaskDelegator,
    [System.Xml.Serialization.XmlEnumAttribute("task:DueDate")]
    TaskDueDate,
    [System.Xml.Serialization.XmlEnumAttribute("task:IsAssignmentEditable")]
    TaskIsAssignmentEditable,
    [System.Xml.Serialization.XmlEnumAttribute("task:IsComplete")]
    TaskIsComplete,
    [System.Xml.Serialization.XmlEnumAttribute("task:IsRecurring")]
    TaskIsRecurring,
    [System.Xml.Serialization.XmlEnumAttribute("task:IsTeamTask")]
    TaskIsTeamTask,
    [System.Xml.Serialization.XmlEnumAttribute("task:Mileage")]
    TaskMileage,
    [System.Xml.Serialization.XmlEnumAttribute("task:Owner")]
    TaskOwner,
    [System.Xml.Serialization.XmlEnumAttribute("task:PercentComplete")]
    TaskPercentComplete,
    [System.Xml.Serialization.XmlEnumAttribute("task:Recurrence")]
    TaskRecurrence,
    [System.Xml.Serialization.XmlEnumAttribute("task:StartDate")]
    TaskStartDate,
    [System.Xml.Serialization.XmlEnumAttribute("task:Status")]
    TaskStatus,
    [System.Xml.Serialization.XmlEnumAttribute("task:StatusDescription")]
    TaskStatusDescription,
    [System.Xml.Serialization.XmlEnumAttribute("task:TotalWork")]
    TaskTotalWork,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:AssistantName")]
    ContactsAssistantName,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Birthday")]
    ContactsBirthday,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:BusinessHomePage")]
    ContactsBusinessHomePage,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Children")]
    ContactsChildren,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Companies")]
    ContactsCompanies,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:CompanyName")]
    ContactsCompanyName,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:CompleteName")]
    ContactsCompleteName,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:ContactSource")]
    ContactsContactSource,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Culture")]
    ContactsCulture,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Department")]
    ContactsDepartment,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Name")]
    ContactsName,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:EmailAddresses")]
    ContactsEmailAddresses,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:FileAs")]
    ContactsFileAs,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:FileAsMapping")]
    ContactsFileAsMapping,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Generation")]
    ContactsGeneration,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:GivenName")]
    ContactsGivenName,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:ImAddresses")]
    ContactsImAddresses,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Initials")]
    ContactsInitials,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:JobTitle")]
    ContactsJobTitle,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Manager")]
    ContactsManager,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:MiddleName")]
    ContactsMiddleName,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Mileage")]
    ContactsMileage,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Nickname")]
    ContactsNickname,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:OfficeLocation")]
    ContactsOfficeLocation,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:PhoneNumbers")]
    ContactsPhoneNumbers,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:PostalAddresses")]
    ContactsPostalAddresses,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:PostalAddressIndex")]
    ContactsPostalAddressIndex,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Profession")]
    ContactsProfession,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:SpouseName")]
    ContactsSpouseName,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:Surname")]
    ContactsSurname,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:WeddingAnniversary")]
    ContactsWeddingAnniversary,
    [System.Xml.Serialization.XmlEnumAttribute("contacts:HasPicture")]
    ContactsHasPicture,
    [System.Xml.Serialization.XmlEnumAttribute("distributionlist:Members")]
    DistributionListMembers,
    [System.Xml.Serialization.XmlEnumAttribute("postitem:PostedTime")]
    PostItemPostedTime,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:ConversationId")]
    ConversationConversationId,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:ConversationTopic")]
    ConversationConversationTopic,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:UniqueRecipients")]
    ConversationUniqueRecipients,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalUniqueRecipients")]
    ConversationGlobalUniqueRecipients,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:UniqueUnreadSenders")]
    ConversationUniqueUnreadSenders,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalUniqueUnreadSenders")]
    ConversationGlobalUniqueUnreadSenders,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:UniqueSenders")]
    ConversationUniqueSenders,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalUniqueSenders")]
    ConversationGlobalUniqueSenders,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:LastDeliveryTime")]
    ConversationLastDeliveryTime,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalLastDeliveryTime")]
    ConversationGlobalLastDeliveryTime,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:Categories")]
    ConversationCategories,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalCategories")]
    ConversationGlobalCategories,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:FlagStatus")]
    ConversationFlagStatus,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalFlagStatus")]
    ConversationGlobalFlagStatus,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:HasAttachments")]
    ConversationHasAttachments,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalHasAttachments")]
    ConversationGlobalHasAttachments,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:MessageCount")]
    ConversationMessageCount,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalMessageCount")]
    ConversationGlobalMessageCount,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:UnreadCount")]
    ConversationUnreadCount,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalUnreadCount")]
    ConversationGlobalUnreadCount,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:Size")]
    ConversationSize,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalSize")]
    ConversationGlobalSize,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:ItemClasses")]
    ConversationItemClasses,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalItemClasses")]
    ConversationGlobalItemClasses,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:ImportanceType")]
    ConversationImportanceType,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalImportanceType")]
    ConversationGlobalImportanceType,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:ItemIds")]
    ConversationItemIds,
    [System.Xml.Serialization.XmlEnumAttribute("conversation:GlobalItemIds")]
    ConversationGlobalItemIds,
}
internal enum ServiceOperation {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6,
    Option7,
    Option8,
    Option9,
    Option10,
    Option11,
    Option12,
    Option13,
    Option14,
    Option15,
    Option16,
    // The IMAP reply states: OK, NO, BAD, and Unknown for any other reply (PREAUTH, BYE, data lines; None in the greeting
    // check). OK is 0: ImapFetchParser tests a tagged reply with `Kind() != 0` and ImapListCommand with
    // `Kind() != default(ServiceOperation)` where the other commands test `Kind() != ServiceOperation.Ok`.
    Ok = Option0,
    No = Option1,
    Bad = Option2,
    Unknown = Option3,
    None = Unknown,
}
internal enum SortOrder3 {
    Option0,
    Option1,
    Option2,
    Option3,
}
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ExportFormat3 {
    Option0,
    Option1,
    Option2,
}
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
internal enum ToggleState3 {
    Off,
    On,
}
internal enum SyncState3 {
    Invalid = -1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option0 = 0,
    Option1 = 1,
    Option5 = 5,
    Option6 = 6,
    // The content transfer encodings the attachment code names.
    QuotedPrintable = Option0,
    Base64 = Option1,
    SevenBit = Option2,
    EightBit = Option3,
}
// Event handler delegates of the web-service/session proxies under #if RENVONEX_EWS_EVENTS: their event-argument types are
// declared in no copy and nothing compiled names them.
#if RENVONEX_EWS_EVENTS
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void SessionEventHandler2(object sender, SessionEventArgs2 e);
#endif
internal enum AccessLevel3 : byte {
    Option0,
    Option1,
}
internal interface IMailbocydaRel {
    void SetDisplayName(string value);
    void SetDescription(string value);
    System.Collections.ICollection GetItems();
    System.Collections.ICollection GetAppointments();
    System.Collections.ICollection GetContacts();
    System.Collections.ICollection GetTasks();
    IMailAddress GetSession();
    void SetSession(IMailAddress value);
    void Load(string path);
}
internal enum CachePolicy {
    Option2 = 2,
    Option0 = 0,
    Option4 = 4,
    Option3 = 3,
    Option1 = 1,
}
#if RENVONEX_EWS_EVENTS
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ResponseEventHandler2(object sender, ResponseEventArgs2 e);
#endif
internal enum ReadMode {
    Enabled = 1,
    Disabled = 0,
    // How a secure IMAP connection starts TLS: at once (Ssl) or with the STARTTLS command after the greeting.
    Ssl = Disabled,
    StartTls = Enabled,
}
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum SearchScope4 {
    Option0,
    Option1,
    Option2,
}
internal enum LogLevel2 {
    Option0,
    Option1,
}
internal enum RetryPolicy3 {
    Invalid = -1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option0 = 0,
    Option1 = 1,
    Option5 = 5,
    Option6 = 6,
    // The Content-Transfer-Encoding values the MIME reader and writer name (QEncoding is the "Q" of encoded words).
    Unknown = Invalid,
    Unspecified = Invalid,
    QuotedPrintable = Option0,
    Base64 = Option1,
    SevenBit = Option2,
    EightBit = Option3,
    Binary = Option4,
    UUEncode = Option5,
    UuEncode = Option5,
    BinHex = Option6,
    QEncoding = 7,
}
#if RENVONEX_EWS_EVENTS
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void StatusEventHandler2(object sender, StatusEventArgs2 e);
#endif
internal delegate bool ValidateHandler(string value, int index);
internal enum ConnectionState3 {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6,
}
internal enum PageLayout {
    Option4 = 4,
    Option3 = 3,
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    // TextDecoding's names (assumed: no copy numbers them; 0 stays the cleared state SessionState.Clear sets).
    Base64 = Option1,
    EightBit = Option2,
    Iso2022Jp = Option3,
}
#if RENVONEX_EWS_EVENTS
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ProgressEventHandler3(object sender, ProgressEventArgs3 e);
#endif
internal enum DisplayMode2 {
    Option0,
    Option1,
    Option2,
    // The PST header's bCryptMethod as FileHeader.FileKind() gives it to DataStore ([MS-PST] 2.2.2.6: 0 none,
    // 1 permute, 2 cyclic).
    None = Option0,
    Permute = Option1,
    Cyclic = Option2,
}
internal enum AttributeMask : uint {
    Option301989888 = 301989888u,
    Option234881024 = 234881024u,
    Option218103808 = 218103808u,
    Option251658240 = 251658240u,
    Option268435456 = 268435456u,
    Option285212672 = 285212672u,
    Option0 = 0u,
    Option184549376 = 184549376u,
    Option167772160 = 167772160u,
    Option335544320 = 335544320u,
    Option352321536 = 352321536u,
    Option318767104 = 318767104u,
    Option201326592 = 201326592u,
    Option16777216 = 16777216u,
}
internal interface ICredentialProvider2 {
    SettingEntry GetSetting(string name, System.Net.NetworkCredential credential, object state);
    void Release(object state);
    string GetName();
}
[System.FlagsAttribute()]
internal enum StreamOptions {
    All = 7,
    Option2 = 2,
    Option16 = 16,
    Option8 = 8,
    Option1 = 1,
    None = 0,
    Option4 = 4,
}
internal interface IEndpointProvider {
    LayoutMode Kind { get; }
    ulong Timestamp { get; set; }
}
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ContentKind {
    Option0,
    Option1,
    Option2,
}
[System.FlagsAttribute()]
internal enum ResponseFlags {
    None = 0,
    Option1 = 1,
    Option2 = 2,
    Option4 = 4,
    Option8 = 8,
    Option16 = 16,
    Option32 = 32,
    Option64 = 64,
}
internal enum ImageFormat2 {
    Invalid = -1,
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
}
[System.FlagsAttribute()]
internal enum SubscriptionFlags {
    None = 0,
    Option1 = 1,
    // The one flag ImapFolderImpl's folder export tests: also walk the subfolders.
    IncludeSubFolders = Option1,
}
internal interface IRefreshableStore : CharSink {
    void Refresh();
}
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
internal enum MessageLevel {
    Option0,
    Option1,
    Option2,
}
internal enum StatusCode2 {
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option10 = 10,
    Option11 = 11,
    Option13 = 13,
    Option20 = 20,
    Option31 = 31,
    Option30 = 30,
    Option64 = 64,
    Option72 = 72,
    Option258 = 258,
    Option4098 = 4098,
    Option4099 = 4099,
    Option4100 = 4100,
    Option4101 = 4101,
    Option4102 = 4102,
    Option4103 = 4103,
    Option4116 = 4116,
    Option4127 = 4127,
    Option4126 = 4126,
    Option4160 = 4160,
    Option4168 = 4168,
    Option4354 = 4354,
    // MAPI property types under the names the named-property readers/serializer use (PT_SHORT ..
    // PT_BINARY, and their multi-valued forms); StringValue is the 8-bit string, String UTF-16.
    Short = Option2,
    Integer = Option3,
    Float = Option4,
    Double = Option5,
    Currency = Option6,
    ApplicationTime = Option7,
    Error = Option10,
    Boolean = Option11,
    Object = Option13,
    Int64 = Option20,
    StringValue = Option30,
    String = Option31,
    DateTime = Option64,
    Guid = Option72,
    Binary = Option258,
    ShortArray = Option4098,
    IntegerArray = Option4099,
    FloatArray = Option4100,
    DoubleArray = Option4101,
    CurrencyArray = Option4102,
    ApplicationTimeArray = Option4103,
    Int64Array = Option4116,
    StringValueArray = Option4126,
    StringArray = Option4127,
    DateTimeArray = Option4160,
    GuidArray = Option4168,
    BinaryArray = Option4354,
    // The same MAPI types under the names PropertyReaderFactory and its readers use (the other rendering's).
    Integer16 = Option2,
    Integer32 = Option3,
    Floating32 = Option4,
    Floating64 = Option5,
    FloatingTime = Option7,
    ErrorCode = Option10,
    Integer64 = Option20,
    String8 = Option30,
    Unicode = Option31,
    Time = Option64,
    MultipleInteger16 = Option4098,
    MultipleInteger32 = Option4099,
    MultipleFloating32 = Option4100,
    MultipleFloating64 = Option4101,
    MultipleCurrency = Option4102,
    MultipleFloatingTime = Option4103,
    MultipleInteger64 = Option4116,
    MultipleString8 = Option4126,
    MultipleString = Option4127,
    MultipleTime = Option4160,
    MultipleGuid = Option4168,
    MultipleBinary = Option4354,
}
internal enum PriorityLevel3 {
    Option0,
    Option1,
    Option2,
    // The message priorities the header code names; None means no priority header at all.
    Normal = Option0,
    Low = Option1,
    High = Option2,
    None = -1,
}
[System.FlagsAttribute()]
internal enum FieldFlags {
    Option0 = 0,
    Option1 = 1,
    Option2 = 2,
    Option3 = 3,
    Option4 = 4,
    Option5 = 5,
    Option6 = 6,
    Option7 = 7,
    Option8 = 8,
    Option9 = 9,
    Option10 = 10,
    Option11 = 11,
    Option12 = 12,
    Option13 = 13,
    Option14 = 14,
    Option15 = 15,
    Option16 = 16,
    Option17 = 17,
    Option18 = 18,
    Option19 = 19,
    Option20 = 20,
    Option21 = 21,
    Option22 = 22,
    Option23 = 23,
    Option24 = 24,
    Option25 = 25,
    Option26 = 26,
    Option27 = 27,
    Option28 = 28,
    Option29 = 29,
}
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum TransferMode {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
}
internal interface IMailAddressInfo {
    string DisplayName();
    string Address();
    string Label();
}
[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum ItemKind2 {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6,
    Option7,
    Option8,
    Option9,
    Option10,
    Option11,
    Option12,
    Option13,
    Option14,
    Option15,
    Option16,
    Option17,
    Option18,
}
/// <summary>
/// The token id of a markup token (TextNodeReader.Context): the numbers of the named twin HtmlTokenId
/// (IO/Html/HtmlTokenizerEnums.cs: None 0, EndOfFile 1, Text 2, EncodingChange 3, Tag 4, Restart 5, OverlappedClose 6,
/// OverlappedReopen 7, InjectionBegin 8, InjectionEnd 9); the Tokenizer's names for the last four are CloseNested,
/// RemoveNested, MarkerStart and MarkerEnd. SyncState carries the same numbers (Codec.GetState).
/// </summary>
internal enum Priority2 : byte {
    Option3 = 3,
    Option1 = 1,
    Option0 = 0,
    Option2 = 2,
    None = 0,
    EndOfFile = 1,
    Text = 2,
    EncodingChange = 3,
    Tag = 4,
    Restart = 5,
    CloseNested = 6,
    RemoveNested = 7,
    MarkerStart = 8,
    MarkerEnd = 9,
}
internal enum ZoomLevel2 {
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6,
    Option7,
}
#if RENVONEX_EWS_EVENTS
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ErrorEventHandler3(object sender, ErrorEventArgs3 e);
#endif
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.3053")]
internal delegate void ChangeEventHandler2(object sender, ResponseCompletedEventArgs e);
internal enum PermissionMask2 {
    None = 0,
    Option983 = 983,
    Option215 = 215,
    Option87 = 87,
    Option175 = 175,
    Option47 = 47,
    Option15 = 15,
    Option3 = 3,
    Option5 = 5,
    Option1024 = 1024,
    Option2048 = 2048,
    Option1073741824 = 1073741824,
}
// Named by nothing compiled; its RuleContext is declared in no copy.
#if RENVONEX_UNREFERENCED
internal interface INotificationSink {
    void Subscribe(RuleContext context);
    void Unsubscribe(RuleContext context);
}
#endif
#if RENVONEX_EWS_EVENTS
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
internal delegate void ResultEventHandler2(object sender, ResultEventArgs2 e);
#endif
[System.FlagsAttribute()]
internal enum AccessFlags3 {
    None = 0,
    Option1 = 1,
    Option2 = 2,
}
internal enum Direction2 {
    Option0,
    Option1,
    Option2,
}
