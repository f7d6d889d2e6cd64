namespace RenvoNex.Implementation.Webservice.Data {
    using System.Xml.Serialization;

    /// <summary>
    /// Provides the values used for create or update actions.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    internal enum ActionType {
        /// <remarks/>
        CreateNew,
        
        /// <remarks/>
        Update,
        
        /// <remarks/>
        UpdateOrCreate,
    }

    /// <summary>
    /// Provides the values used for the Conversation Action Type.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    internal enum ConversationActionType {
        /// <remarks/>
        AlwaysCategorize,
        
        /// <remarks/>
        AlwaysDelete,
        
        /// <remarks/>
        AlwaysMove,
        
        /// <remarks/>
        Delete,
        
        /// <remarks/>
        Move,
        
        /// <remarks/>
        Copy,
        
        /// <remarks/>
        SetReadState,
    }

    /// <summary>
    /// Provides flag status value for conversations.
    /// </summary>
    internal enum ConversationFlagStatus {
        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Not flagged.
        /// </summary>
        NotFlagged = 0,

        /// <summary>
        /// Flagged.
        /// </summary>
        Flagged = 1,

        /// <summary>
        /// Completed.
        /// </summary>
        Complete = 2,
    }

    /// <summary>
    /// Provides the values used for the Delegate Options.
    /// </summary>
    [System.FlagsAttribute()]
    internal enum DelegateOptions {
        /// <remarks/>
        None,
        
        /// <remarks/>
        ReceiveCopiesOfMeetingMessages,
        
        /// <remarks/>
        ViewPrivateItems,
    }

    /// <summary>
    /// Provides the values used for setting Flag Status.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    internal enum FlagStatusType {
        /// <remarks/>
        NotFlagged,
        
        /// <remarks/>
        Flagged,
        
        /// <remarks/>
        Complete,
    }

    /// <summary>
    /// Provides the values used to indicate Folder Permission Level.
    /// </summary>
    internal enum FolderPermissionLevel {
        /// <summary>
        /// No level is specified.
        /// </summary>
        NotSpecified = -1,

        /// <summary>
        /// No permission level specified.
        /// </summary>
        None = 0,
      
        /// <summary>
        /// Indicates Robvovia permission level.
        /// </summary>
        Robvovia = 2,
      
        /// <summary>
        /// Indicates Author permission level.
        /// </summary>
        Author = 3,
      
        /// <summary>
        /// Indicates Editor permission level.
        /// </summary>
        Editor = 1,
      
        /// <summary>
        /// Indicates Custom permission level.
        /// </summary>
        Custom = 4,
    }

    /// <summary>
    /// Defines message importance values.
    /// </summary>
    internal enum ImportanceType {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Low.
        /// </summary>
        Low = 0,

        /// <summary>
        /// Normal.
        /// </summary>
        Normal,

        /// <summary>
        /// High.
        /// </summary>
        High,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    internal enum RuleFieldURIType {
        /// <remarks/>
        RuleId,
        
        /// <remarks/>
        DisplayName,
        
        /// <remarks/>
        Priority,
        
        /// <summary>
        /// A rule that indicates when the folder rules API does not support the action.
        /// </summary>
        IsNotSupported,
        
        /// <remarks/>
        Actions,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:Categories")]
        ConditionCategories,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:ContainsBodyStrings")]
        ConditionContainsBodyStrings,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:ContainsHeaderStrings")]
        ConditionContainsHeaderStrings,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:ContainsRecipientStrings")]
        ConditionContainsRecipientStrings,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:ContainsSenderStrings")]
        ConditionContainsSenderStrings,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:ContainsSubjectOrBodyStrings")]
        ConditionContainsSubjectOrBodyStrings,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:ContainsSubjectStrings")]
        ConditionContainsSubjectStrings,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:FlaggedForAction")]
        ConditionFlaggedForAction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:FromAddresses")]
        ConditionFromAddresses,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:FromConnectedAccounts")]
        ConditionFromConnectedAccounts,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:HasAttachments")]
        ConditionHasAttachments,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:ImportanceType")]
        ConditionImportance,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsApprovalRequest")]
        ConditionIsApprovalRequest,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsAutomaticForward")]
        ConditionIsAutomaticForward,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsAutomaticReply")]
        ConditionIsAutomaticReply,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsEncrypted")]
        ConditionIsEncrypted,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsMeetingRequest")]
        ConditionIsMeetingRequest,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsMeetingResponse")]
        ConditionIsMeetingResponse,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsNDR")]
        ConditionIsNDR,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsPermissionControlled")]
        ConditionIsPermissionControlled,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsReadReceipt")]
        ConditionIsReadReceipt,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsSigned")]
        ConditionIsSigned,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:IsVoicemail")]
        ConditionIsVoicemail,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:ItemClasses")]
        ConditionItemClasses,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:MessageClassifications")]
        ConditionMessageClassifications,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:NotSentToMe")]
        ConditionNotSentToMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:SentCcMe")]
        ConditionSentCcMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:SentOnlyToMe")]
        ConditionSentOnlyToMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:SentToAddresses")]
        ConditionSentToAddresses,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:SentToMe")]
        ConditionSentToMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:SentToOrCcMe")]
        ConditionSentToOrCcMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:Sensitivity")]
        ConditionSensitivity,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:WithinDateRange")]
        ConditionWithinDateRange,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Condition:WithinSizeRange")]
        ConditionWithinSizeRange,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:Categories")]
        ExceptionCategories,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:ContainsBodyStrings")]
        ExceptionContainsBodyStrings,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:ContainsHeaderStrings")]
        ExceptionContainsHeaderStrings,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:ContainsRecipientStrings")]
        ExceptionContainsRecipientStrings,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:ContainsSenderStrings")]
        ExceptionContainsSenderStrings,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:ContainsSubjectOrBodyStrings")]
        ExceptionContainsSubjectOrBodyStrings,
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:ContainsSubjectStrings")]
        ExceptionContainsSubjectStrings,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:FlaggedForAction")]
        ExceptionFlaggedForAction,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:FromAddresses")]
        ExceptionFromAddresses,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:FromConnectedAccounts")]
        ExceptionFromConnectedAccounts,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:HasAttachments")]
        ExceptionHasAttachments,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:ImportanceType")]
        ExceptionImportance,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsApprovalRequest")]
        ExceptionIsApprovalRequest,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsAutomaticForward")]
        ExceptionIsAutomaticForward,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsAutomaticReply")]
        ExceptionIsAutomaticReply,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsEncrypted")]
        ExceptionIsEncrypted,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsMeetingRequest")]
        ExceptionIsMeetingRequest,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsMeetingResponse")]
        ExceptionIsMeetingResponse,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsNDR")]
        ExceptionIsNDR,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsPermissionControlled")]
        ExceptionIsPermissionControlled,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsReadReceipt")]
        ExceptionIsReadReceipt,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsSigned")]
        ExceptionIsSigned,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:IsVoicemail")]
        ExceptionIsVoicemail,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:ItemClasses")]
        ExceptionItemClasses,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:MessageClassifications")]
        ExceptionMessageClassifications,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:NotSentToMe")]
        ExceptionNotSentToMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:SentCcMe")]
        ExceptionSentCcMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:SentOnlyToMe")]
        ExceptionSentOnlyToMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:SentToAddresses")]
        ExceptionSentToAddresses,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:SentToMe")]
        ExceptionSentToMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:SentToOrCcMe")]
        ExceptionSentToOrCcMe,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:Sensitivity")]
        ExceptionSensitivity,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:WithinDateRange")]
        ExceptionWithinDateRange,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Exception:WithinSizeRange")]
        ExceptionWithinSizeRange,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:AssignCategories")]
        ActionAssignCategories,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:CopyToFolder")]
        ActionCopyToFolder,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:Delete")]
        ActionDelete,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:ForwardAsAttachmentToRecipients")]
        ActionForwardAsAttachmentToRecipients,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:ForwardToRecipients")]
        ActionForwardToRecipients,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:_markImportanceType")]
        ActionMarkImportance,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:MarkAsRead")]
        ActionMarkAsRead,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:MoveToFolder")]
        ActionMoveToFolder,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:PermanentDelete")]
        ActionPermanentDelete,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:RedirectToRecipients")]
        ActionRedirectToRecipients,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:SendSMSAlertToRecipients")]
        ActionSendSMSAlertToRecipients,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:ServerReplyWithMessage")]
        ActionServerReplyWithMessage,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("_methodType:StopProcessingRules")]
        ActionStopProcessingRules,

        /// <remarks/>
        IsEnabled,
        
        /// <remarks/>
        IsInError,
        
        /// <remarks/>
        Conditions,
        
        /// <remarks/>
        Exceptions,
    }

    /// <remarks/>
    [System.FlagsAttribute()]
    internal enum RulePredicateType {
        /// <remarks/>
        None = 0,
        
        /// <remarks/>
        ApprovalRequest = 1,
        
        /// <remarks/>
        NotApprovalRequest = 2,
        
        /// <remarks/>
        AutomaticForward = 4,
        
        /// <remarks/>
        NotAutomaticForward = 8,
        
        /// <remarks/>
        AutomaticReply = 16, // 0x00000010
        
        /// <remarks/>
        NotAutomaticReply = 32, // 0x00000020
        
        /// <remarks/>
        Encrypted = 64, // 0x00000040
        
        /// <remarks/>
        NotEncrypted = 128, // 0x00000080
        
        /// <remarks/>
        MeetingRequest = 256, // 0x00000100
        
        /// <remarks/>
        NotMeetingRequest = 512, // 0x00000200
        
        /// <remarks/>
        MeetingResponse = 1024, // 0x00000400
        
        /// <remarks/>
        NotMeetingResponse = 2048, // 0x00000800
        
        /// <remarks/>
        Ndr = 4096, // 0x00001000
        
        /// <remarks/>
        NotNdr = 8192, // 0x00002000
        
        /// <remarks/>
        PermissionControlled = 16384, // 0x00004000
        
        /// <remarks/>
        NotPermissionControlled = 32768, // 0x00008000
        
        /// <remarks/>
        HasAttachment = 65536, // 0x00010000
        
        /// <remarks/>
        HasNotAttachment = 131072, // 0x00020000
        
        /// <remarks/>
        ReadReceipt = 262144, // 0x00040000
        
        /// <remarks/>
        NotReadReceipt = 524288, // 0x00080000
        
        /// <remarks/>
        Signed = 1048576, // 0x00100000
        
        /// <remarks/>
        NotSigned = 2097152, // 0x00200000
        
        /// <remarks/>
        Voicemail = 4194304, // 0x00400000
        
        /// <remarks/>
        NotVoicemail = 8388608, // 0x00800000
        
        /// <remarks/>
        SentToMe = 16777216, // 0x01000000
        
        /// <remarks/>
        NotSentToMe = 33554432, // 0x02000000
        
        /// <remarks/>
        SentCcMe = 67108864, // 0x04000000
        
        /// <remarks/>
        NotSentCcMe = 134217728, // 0x08000000
        
        /// <remarks/>
        SentOnlyToMe = 268435456, // 0x10000000
        
        /// <remarks/>
        NotSentOnlyToMe = 536870912, // 0x20000000
        
        /// <remarks/>
        SentToOrCcMe = 1073741824, // 0x40000000
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    internal enum RuleValidationErrorCodeType {
        /// <remarks/>
        ADOperationFailure,
        
        /// <remarks/>
        ConnectedAccountNotFound,
        
        /// <remarks/>
        CreateWithRuleId,
        
        /// <remarks/>
        EmptyValueFound,
        
        /// <remarks/>
        DuplicatedPriority,
        
        /// <remarks/>
        DuplicatedOperationOnTheSameRule,
        
        /// <remarks/>
        FolderDoesNotExist,
        
        /// <remarks/>
        InvalidAddress,
        
        /// <remarks/>
        InvalidDateRange,
        
        /// <remarks/>
        InvalidFolderId,
        
        /// <remarks/>
        InvalidSizeRange,
        
        /// <remarks/>
        InvalidValue,
        
        /// <remarks/>
        MessageClassificationNotFound,
        
        /// <remarks/>
        MissingAction,
        
        /// <remarks/>
        MissingParameter,
        
        /// <remarks/>
        MissingRangeValue,
        
        /// <remarks/>
        NotSettable,
        
        /// <remarks/>
        RecipientDoesNotExist,
        
        /// <remarks/>
        RuleNotFound,
        
        /// <remarks/>
        SizeLessThanZero,
        
        /// <remarks/>
        StringValueTooBig,
        
        /// <remarks/>
        UnsupportedAddress,
        
        /// <remarks/>
        UnexpectedError,
        
        /// <remarks/>
        UnsupportedRule,
    }

    /// <summary>
    /// Describes which type of item to search.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    internal enum SearchItemKindType {
        /// <summary>
        /// Search Email.
        /// </summary>
        Email,

        /// <summary>
        /// Search Meetings.
        /// </summary>        
        Meetings,

        /// <summary>
        /// Search Tasks.
        /// </summary>        
        Tasks,

        /// <summary>
        /// Search Notes.
        /// </summary>        
        Notes,

        /// <summary>
        /// Search Docs.
        /// </summary>        
        Docs,

        /// <summary>
        /// Search Journals.
        /// </summary>        
        Journals,

        /// <summary>
        /// Search Contacts.
        /// </summary>
        Contacts,

        /// <summary>
        /// Search IM
        /// </summary>        
        Im,

        /// <summary>
        /// Search Voicemail.
        /// </summary>        
        Voicemail,

        /// <summary>
        /// Search Faxes.
        /// </summary>        
        Faxes,

        /// <summary>
        /// Search Posts.
        /// </summary>        
        Posts,

        /// <summary>
        /// Search RSS Feeds.
        /// </summary>        
        Rssfeeds,
    }

    /// <summary>
    /// Defines sensitivity values.
    /// </summary>
    internal enum SensitivityType {
        /// <summary>
        /// Undefined
        /// </summary>
        Undefined = -1,

        /// <summary>
        /// Normal
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Personal
        /// </summary>
        Personal,

        /// <summary>
        /// Private
        /// </summary>
        Private,

        /// <summary>
        /// Confidential
        /// </summary>
        Confidential,
    }

    /// <summary>
    /// Specifies the tracking report template.
    /// This enumeration is not a part of EWS.
    /// </summary>
    internal enum TrackingReportTemplate
    {
        Summary = 0,

        RecipientPath = 1,
    }
}
