/*
 * Formats for importing and exporting message objects, each with Msg as its only member at zero, a
 * data type for named properties, and, in the Mapi namespace, the identifiers of named properties.
 * The identifiers fall mostly between 0x8000 and 0x8B05, with a few small values below 0x30.
 */
using System;

namespace RenvoNex.Implementation.Parsing.Outlook.Message
{
    internal enum MessageObjImpInFormat
    {
        Msg
    }

    internal enum MessageObjOutFormat
    {
        Msg
    }

    internal enum NamedPropertyDataType
    {
        /// <summary>
        ///Intype: Outlook.NamedPropertyInfo.DataType;
        ///Value: 0
        ///Comments: Property is a Guid/Numerical Pair
        /// </summary>
        Numerical,
        /// <summary>
        ///Intype: Outlook.NamedPropertyInfo.DataType;
        ///Value: 1
        ///Comments: Property is a Guid/String Pair
        /// </summary>
        String
    }
}

namespace RenvoNex.Implementation.Parsing.Outlook.Mapi
{
    /// <summary>
    /// Members are not in numeric order, as ReminderDelta at 0x8501 follows ReminderSet at 0x8503,
    /// so nothing may rely on declaration order.
    /// </summary>
    internal enum OutlookNamedPropertyId
    {
        //Unofficial
        FileUnder = 0x8005,
        ImAddress = 0x8062,

        FreeBusyLocation = 0x80D8,

        /**
         * Html type
         */
        PidLidHtml = 0x802B,

        /**
         * Addresses of Email Addresses
         */
        Email1EmailAddress = 0x8083,
        /// <summary>
        /// The three Email slots use a 0x10 stride from 0x8080: within each, display name is at +0,
        /// address type at +2, address at +3 and original display name at +4, so Email2AddressType
        /// is 0x8080 + 0x10 + 2 = 0x8092.
        /// </summary>
        Email1DisplayName = 0x8080,
        Email1OriginalDisplayName = 0x8084,
        Email1AddressType = 0x8082,
        Email2DisplayName = 0x8090,
        Email2OriginalDisplayName = 0x8094,
        Email2AddressType = 0x8092,
        Email2EmailAddress = 0x8093,
        Email3DisplayName = 0x80A0,
        Email3OriginalDisplayName = 0x80A4,
        Email3AddressType = 0x80A2,
        Email3EmailAddress = 0x80A3,

        /**
         * Fax of Email Address Properties
         */
        Fax1AddressType = 0x80B2,
        /// <summary>
        /// The Fax slots continue that stride at 0x80B0, 0x80C0 and 0x80D0 with the same +2, +3 and
        /// +4 offsets and no member at +0.
        /// </summary>
        Fax1EmailAddress = 0x80B3,
        Fax1OriginalDisplayName = 0x80B4,
        Fax2AddressType = 0x80C2,
        Fax2EmailAddress = 0x80C3,
        Fax2OriginalDisplayName = 0x80C4,
        Fax3AddressType = 0x80D2,
        Fax3EmailAddress = 0x80D3,
        Fax3OriginalDisplayName = 0x80D4,

        // Contact Address Properties
        WorkAddressStreet = 0x8045,
        /// <summary>
        /// The work address parts take consecutive values 0x8045 to 0x804A, and the whole Home,
        /// Work and Other addresses take 0x801A to 0x801C; the three country codes at 0x80DA to
        /// 0x80DC follow FreeBusyLocation at 0x80D8.
        /// </summary>
        WorkAddressCity = 0x8046,
        WorkAddressState = 0x8047,
        WorkAddressPostalCode = 0x8048,
        WorkAddressCountry = 0x8049,
        WorkAddressCountryCode = 0x80DB,//unofficial
        WorkAddressPostOfficeBox = 0x804A,
        WorkAddress = 0x801B,

        HomeAddressCountryCode = 0x80DA,//unofficial
        HomeAddress = 0x801A,
        OtherAddressCountryCode = 0x80DC,//unofficial
        OtherAddress = 0x801C,
        PostalAddressId = 0x8022,

        // Extended Note Properties
        NoteColor = 0x8B00,
        /// <summary>
        /// Note properties skip 0x8B01: NoteColor is 0x8B00 and the size and position values run
        /// from 0x8B02 to 0x8B05.
        /// </summary>
        NoteWidth = 0x8B02,
        NoteHeight = 0x8B03,
        NoteX = 0x8B04,
        NoteY = 0x8B05,

        // Extended Appointment Properties
        AppointmentSequence = 0x8201,
        BusyStatus = 0x8205,
        AppointmentAuxiliaryFlags = 0x8207,
        Location = 0x8208,
        AppointmentStartWhole = 0x820D,
        AppointmentEndWhole = 0x820E,
        AppointmentSubType = 0x8215,
        AppointmentStateFlags = 0x8217,
        Recurring = 0x8223,
        /// <summary>
        /// IsRecurring is 0x05 and Recurring is 0x8223, two separate identifiers, so a property
        /// under one value is not found under the other.
        /// </summary>
        IsRecurring = 0x05, //PidLidRecurring
        ClipStart = 0x8235,
        ClipEnd = 0x8236,
        AllAttendeesString = 0x8238,
        ToAttendeesString = 0x823B,
        CcAttendeesString = 0x823C,
        NonSendableTo = 0x8536,
        NonSendableCc = 0x8537,
        NonSendableBcc = 0x8538,
        AppointmentUnsendableRecipients = 0x825D,
        AppointmentNotAllowPropose = 0x825A,
        GlobalObjectId = 0x03,
        CleanGlobalObjectId = 0x23,
        OwnerCriticalChange = 0x1A,
        IsException = 0x0A,
        TimeZoneStruct = 0x8233,
        TimeZoneDescription = 0x8234,
        /// <summary>
        /// The three time zone definitions sit next to one another at 0x825E, 0x825F and 0x8260,
        /// with the recurring one last.
        /// </summary>
        AppointmentTimeZoneDefinitionRecur = 0x8260,
        AppointmentTimeZoneDefinitionStartDisplay = 0x825E,
        AppointmentTimeZoneDefinitionEndDisplay = 0x825F,
        AppointmentRecur = 0x8216,
        ClientIntent = 0x15,
        AppointmentCounterProposal = 0x8257,

        // Reminder Properties
        ReminderSet = 0x8503,
        ReminderDelta = 0x8501,

        // Extended Journal Properties
        LogType = 0x8700,
        LogTypeDesc = 0x8712,
        LogStart = 0x8706,
        LogEnd = 0x8708,
        LogDuration = 0x8707,
        LogFlags = 0x870C,
        LogDocumentSaved = 0x870F,
        LogDocumentRouted = 0x8710,
        LogDocumentPrinted = 0x870E,
        LogDocumentPosted = 0x8711,

        // Task Constants 
        TaskMode = 0x8518,
        /// <summary>
        /// Task values run from 0x8101 to 0x812C with gaps, while TaskMode and TaskGlobalId sit
        /// apart at 0x8518 and 0x8519.
        /// </summary>
        TaskStatus = 0x8101,
        PercentComplete = 0x8102,
        TaskStartDate = 0x8104,
        TaskDueDate = 0x8105,
        TaskResetReminder = 0x8107,
        TaskAccepted = 0x8108,
        TaskDeadOccurrence = 0x8109,
        TaskDateCompleted = 0x810F,
        TaskLastUpdate = 0x8115,
        TaskActualEffort = 0x8110,
        TaskEstimatedEffort = 0x8111,
        TaskVersion = 0x8112,
        TaskState = 0x8113,
        TaskRecurrence = 0x8116,
        TaskAssigners = 0x8117,
        TaskStatusOnComplete = 0x8119,
        TaskHistory = 0x811A,
        TaskUpdates = 0x811B,
        TaskComplete = 0x811C,
        TaskFCreator = 0x811E,
        TaskOwner = 0x811F,
        TaskMultipleRecipients = 0x8120,
        /// <summary>
        /// TaskAssigner shares 0x8121 with Delegator, so the two names are one value: a switch
        /// cannot list both as cases, and turning 0x8121 back into a name may give either.
        /// </summary>
        TaskAssigner = 0x8121,
        TaskLastUser = 0x8122,
        TaskOrdinal = 0x8123,
        TaskLastDelegate = 0x8125,
        TaskFRecurring = 0x8126,
        TaskOwnership = 0x8129,
        TaskAcceptanceState = 0x812A,
        TaskFFixOffline = 0x812C,
        TaskGlobalId = 0x8519,

        //Msg Properties
        Delegator = 0x8121
    };
}
