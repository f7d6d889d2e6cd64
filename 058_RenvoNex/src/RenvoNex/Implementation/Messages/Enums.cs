/*
 * Enumerations for mail messages: delivery notification and output option flags, validation error
 * kinds, priority and sensitivity, and the attribute identifiers, levels and property types of
 * TNEF data. Priority has Normal as zero and sensitivity has None as zero, so a
 * default-initialized value takes those. Each of the three flag enums keeps None or Default at
 * zero, so an empty set compares equal to that member.
 */
using System;

namespace RenvoNex.Implementation.Messages
{
    [Flags]
    internal enum DeliveryNotificationOptions
    {
        None = 0,
        OnSuccess = 1,
        OnFailure = 2,
        Delay = 4,
        /// <summary>
        /// Never is 0x8000000, a single bit well above the others, so a mask test for it is
        /// unaffected by OnSuccess, OnFailure or Delay.
        /// </summary>
        Never = 0x8000000
    }
    
    internal enum EmlValidationErrorType
    {
        MessageStructureError,
        EmailAddressError,
        TransferEncodingError
    }
    
    [Flags]
    internal enum MailMessageOutParameters
    {
        None = 0,
        WriteHeaderToMht = 1,
        WriteOutlineAttachmentsToMht = 2
    }
    
    internal enum MailPriority
    {
        Normal,
        Low,
        High
    }
    
    internal enum MailSensitivity
    {
        None = 0,
        Normal = 1,
        Personal = 2,
        Private = 3,
        CompanyConfidential = 4
    }
    
    [Flags]
    internal enum MimeOutParameters
    {
        Default = 0,
        SaveBcc = 1,
        RemoveAttachments = 2,
    }
    
    /// <summary>
    /// Each identifier carries one small number in its upper 16 bits and another in its lower 16
    /// bits; for example Subject, 0x00018004, splits into 0x0001 and 0x8004, and From, 0x00008000,
    /// splits into 0 and 0x8000.
    /// </summary>
    internal enum TNEFAttributeId
    {
        TnefVersion = 0x00089006,
        OemCodepage = 0x00069007,
        MessageClass= 0x00078008,
        From        = 0x00008000,
        Subject     = 0x00018004,
        DateSent    = 0x00038005,
        DateRecd    = 0x00038006,
        MessageStatus= 0x00068007,
        MessageId   = 0x00018009,
        Body        = 0x0002800C,
        Priority    = 0x0004800D,
        DateModified= 0x00038020,
        MsgProps    = 0x00069003,
        RecipTable  = 0x00069004,
        OriginalMessageClass= 0x00070600,
        Owner       = 0x00060000,
        SentFor     = 0x00060001,
        Delegate    = 0x00060200,
        DateStart   = 0x00030006,
        DateEnd     = 0x00030007,
        AidOwner    = 0x00050008,
        RequestRes  = 0x00040009,
        AttachData  = 0x0006800F,
        AttachTitle = 0x00018010,
        AttachMetaFile= 0x00068011,
        AttachCreateDate=0x00038012,
        AttachModifyDate=0x00038013,
        AttachTransportFilename = 0x00069001,
        AttachRendData  = 0x00069002,
        Attachment      = 0x00069005
    }
    
    internal enum TNEFAttributeLevel
    {
        Message = 0x01,
        Attachment = 0x02
    }
    
    /// <summary>
    /// Each TypeMV member is its single-value type plus 0x1000, as TypeMVInt32 0x1003 is TypeInt32
    /// 0x0003 plus 0x1000; every single-value member is below 0x1000, so that bit alone marks a
    /// multi-valued type.
    /// </summary>
    internal enum TNEFPropertyType
    {
        TypeUnspecified     = 0x0000,
        TypeNull            = 0x0001,
        TypeInt16           = 0x0002,
        TypeMVInt16         = 0x1002,
        TypeInt32           = 0x0003,
        TypeMVInt32         = 0x1003,
        TypeFlt32           = 0x0004,
        TypeMVFlt32         = 0x1004,
        TypeFlt64           = 0x0005,
        TypeMVFlt64         = 0x1005,
        TypeCurrency        = 0x0006,
        TypeMVCurrency      = 0x1006,
        TypeAppTime         = 0x0007,
        TypeMVAppTime       = 0x1007,
        TypeError           = 0x000A,
        TypeBoolean         = 0x000B,
        TypeObject          = 0x000D,
        TypeInt64           = 0x0014,
        TypeMVInt64         = 0x1014,
        TypeString8         = 0x001E,
        TypeMVString8       = 0x101E,
        TypeUnicode         = 0x001F,
        TypeMVUnicode       = 0x101F,
        TypeSystime         = 0x0040,
        TypeMVSystime       = 0x1040,
        TypeCLSID           = 0x0048,
        TypeMVCLSID         = 0x1048,
        TypeBinary          = 0x0102,
        TypeMVBinary        = 0x1102
    }
}
