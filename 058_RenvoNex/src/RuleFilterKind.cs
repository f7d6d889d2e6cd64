using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("xsd", "2.0.50727.42")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal enum RuleFilterKind
{
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    [XmlEnum("Condition:Categories")]
    ConditionCategories = 5,
    [XmlEnum("Condition:ContainsBodyStrings")]
    ConditionContainsBodyStrings = 6,
    [XmlEnum("Condition:ContainsHeaderStrings")]
    ConditionContainsHeaderStrings = 7,
    [XmlEnum("Condition:ContainsRecipientStrings")]
    ConditionContainsRecipientStrings = 8,
    [XmlEnum("Condition:ContainsSenderStrings")]
    ConditionContainsSenderStrings = 9,
    [XmlEnum("Condition:ContainsSubjectOrBodyStrings")]
    ConditionContainsSubjectOrBodyStrings = 10,
    [XmlEnum("Condition:ContainsSubjectStrings")]
    ConditionContainsSubjectStrings = 11,
    [XmlEnum("Condition:FlaggedForAction")]
    ConditionFlaggedForAction = 12,
    [XmlEnum("Condition:FromAddresses")]
    ConditionFromAddresses = 13,
    [XmlEnum("Condition:FromConnectedAccounts")]
    ConditionFromConnectedAccounts = 14,
    [XmlEnum("Condition:HasAttachments")]
    ConditionHasAttachments = 15,
    [XmlEnum("Condition:ImportanceType")]
    ConditionImportanceType = 16,
    [XmlEnum("Condition:IsApprovalRequest")]
    ConditionIsApprovalRequest = 17,
    [XmlEnum("Condition:IsAutomaticForward")]
    ConditionIsAutomaticForward = 18,
    [XmlEnum("Condition:IsAutomaticReply")]
    ConditionIsAutomaticReply = 19,
    [XmlEnum("Condition:IsEncrypted")]
    ConditionIsEncrypted = 20,
    [XmlEnum("Condition:IsMeetingRequest")]
    ConditionIsMeetingRequest = 21,
    [XmlEnum("Condition:IsMeetingResponse")]
    ConditionIsMeetingResponse = 22,
    [XmlEnum("Condition:IsNDR")]
    ConditionIsNDR = 23,
    [XmlEnum("Condition:IsPermissionControlled")]
    ConditionIsPermissionControlled = 24,
    [XmlEnum("Condition:IsReadReceipt")]
    ConditionIsReadReceipt = 25,
    [XmlEnum("Condition:IsSigned")]
    ConditionIsSigned = 26,
    [XmlEnum("Condition:IsVoicemail")]
    ConditionIsVoicemail = 27,
    [XmlEnum("Condition:ItemClasses")]
    ConditionItemClasses = 28,
    [XmlEnum("Condition:MessageClassifications")]
    ConditionMessageClassifications = 29,
    [XmlEnum("Condition:NotSentToMe")]
    ConditionNotSentToMe = 30,
    [XmlEnum("Condition:SentCcMe")]
    ConditionSentCcMe = 31,
    [XmlEnum("Condition:SentOnlyToMe")]
    ConditionSentOnlyToMe = 32,
    [XmlEnum("Condition:SentToAddresses")]
    ConditionSentToAddresses = 33,
    [XmlEnum("Condition:SentToMe")]
    ConditionSentToMe = 34,
    [XmlEnum("Condition:SentToOrCcMe")]
    ConditionSentToOrCcMe = 35,
    [XmlEnum("Condition:Sensitivity")]
    ConditionSensitivity = 36,
    [XmlEnum("Condition:WithinDateRange")]
    ConditionWithinDateRange = 37,
    [XmlEnum("Condition:WithinSizeRange")]
    ConditionWithinSizeRange = 38,
    [XmlEnum("Exception:Categories")]
    ExceptionCategories = 39,
    [XmlEnum("Exception:ContainsBodyStrings")]
    ExceptionContainsBodyStrings = 40,
    [XmlEnum("Exception:ContainsHeaderStrings")]
    ExceptionContainsHeaderStrings = 41,
    [XmlEnum("Exception:ContainsRecipientStrings")]
    ExceptionContainsRecipientStrings = 42,
    [XmlEnum("Exception:ContainsSenderStrings")]
    ExceptionContainsSenderStrings = 43,
    [XmlEnum("Exception:ContainsSubjectOrBodyStrings")]
    ExceptionContainsSubjectOrBodyStrings = 44,
    [XmlEnum("Exception:ContainsSubjectStrings")]
    ExceptionContainsSubjectStrings = 45,
    [XmlEnum("Exception:FlaggedForAction")]
    ExceptionFlaggedForAction = 46,
    [XmlEnum("Exception:FromAddresses")]
    ExceptionFromAddresses = 47,
    [XmlEnum("Exception:FromConnectedAccounts")]
    ExceptionFromConnectedAccounts = 48,
    [XmlEnum("Exception:HasAttachments")]
    ExceptionHasAttachments = 49,
    [XmlEnum("Exception:ImportanceType")]
    ExceptionImportanceType = 50,
    [XmlEnum("Exception:IsApprovalRequest")]
    ExceptionIsApprovalRequest = 51,
    [XmlEnum("Exception:IsAutomaticForward")]
    ExceptionIsAutomaticForward = 52,
    [XmlEnum("Exception:IsAutomaticReply")]
    ExceptionIsAutomaticReply = 53,
    [XmlEnum("Exception:IsEncrypted")]
    ExceptionIsEncrypted = 54,
    [XmlEnum("Exception:IsMeetingRequest")]
    ExceptionIsMeetingRequest = 55,
    [XmlEnum("Exception:IsMeetingResponse")]
    ExceptionIsMeetingResponse = 56,
    [XmlEnum("Exception:IsNDR")]
    ExceptionIsNDR = 57,
    [XmlEnum("Exception:IsPermissionControlled")]
    ExceptionIsPermissionControlled = 58,
    [XmlEnum("Exception:IsReadReceipt")]
    ExceptionIsReadReceipt = 59,
    [XmlEnum("Exception:IsSigned")]
    ExceptionIsSigned = 60,
    [XmlEnum("Exception:IsVoicemail")]
    ExceptionIsVoicemail = 61,
    [XmlEnum("Exception:ItemClasses")]
    ExceptionItemClasses = 62,
    [XmlEnum("Exception:MessageClassifications")]
    ExceptionMessageClassifications = 63,
    [XmlEnum("Exception:NotSentToMe")]
    ExceptionNotSentToMe = 64,
    [XmlEnum("Exception:SentCcMe")]
    ExceptionSentCcMe = 65,
    [XmlEnum("Exception:SentOnlyToMe")]
    ExceptionSentOnlyToMe = 66,
    [XmlEnum("Exception:SentToAddresses")]
    ExceptionSentToAddresses = 67,
    [XmlEnum("Exception:SentToMe")]
    ExceptionSentToMe = 68,
    [XmlEnum("Exception:SentToOrCcMe")]
    ExceptionSentToOrCcMe = 69,
    [XmlEnum("Exception:Sensitivity")]
    ExceptionSensitivity = 70,
    [XmlEnum("Exception:WithinDateRange")]
    ExceptionWithinDateRange = 71,
    [XmlEnum("Exception:WithinSizeRange")]
    ExceptionWithinSizeRange = 72,
    [XmlEnum("_methodType:AssignCategories")]
    MethodAssignCategories = 73,
    [XmlEnum("_methodType:CopyToFolder")]
    MethodCopyToFolder = 74,
    [XmlEnum("_methodType:Delete")]
    MethodDelete = 75,
    [XmlEnum("_methodType:ForwardAsAttachmentToRecipients")]
    MethodForwardAsAttachmentToRecipients = 76,
    [XmlEnum("_methodType:ForwardToRecipients")]
    MethodForwardToRecipients = 77,
    [XmlEnum("_methodType:_markImportanceType")]
    MethodMarkImportanceType = 78,
    [XmlEnum("_methodType:MarkAsRead")]
    MethodMarkAsRead = 79,
    [XmlEnum("_methodType:MoveToFolder")]
    MethodMoveToFolder = 80,
    [XmlEnum("_methodType:PermanentDelete")]
    MethodPermanentDelete = 81,
    [XmlEnum("_methodType:RedirectToRecipients")]
    MethodRedirectToRecipients = 82,
    [XmlEnum("_methodType:SendSMSAlertToRecipients")]
    MethodSendSMSAlertToRecipients = 83,
    [XmlEnum("_methodType:ServerReplyWithMessage")]
    MethodServerReplyWithMessage = 84,
    [XmlEnum("_methodType:StopProcessingRules")]
    MethodStopProcessingRules = 85,
    Value86 = 86,
    Value87 = 87,
    Value88 = 88,
    Value89 = 89,
}
