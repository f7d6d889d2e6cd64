namespace RenvoNex.Implementation.Webservice.Reference {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum AffectedTaskOccurrencesType {
        /// <remarks/>
        AllOccurrences,
        
        /// <remarks/>
        SpecifiedOccurrenceOnly,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum AggregateType {
        /// <remarks/>
        Minimum,
        
        /// <remarks/>
        Maximum,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum BodyTypeResponseType {
        /// <remarks/>
        Best,
        
        /// <remarks/>
        HTML,
        
        /// <remarks/>
        Text,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum CalendarItemUpdateOperationType {
        /// <remarks/>
        SendToNone,
        
        /// <remarks/>
        SendOnlyToAll,
        
        /// <remarks/>
        SendOnlyToChanged,
        
        /// <remarks/>
        SendToAllAndSaveCopy,
        
        /// <remarks/>
        SendToChangedAndSaveCopy,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum CalendarPermissionLevelType {
        /// <remarks/>
        None,
        
        /// <remarks/>
        Owner,
        
        /// <remarks/>
        PublishingEditor,
        
        /// <remarks/>
        Editor,
        
        /// <remarks/>
        PublishingAuthor,
        
        /// <remarks/>
        Author,
        
        /// <remarks/>
        NoneditingAuthor,
        
        /// <remarks/>
        Robvovia,
        
        /// <remarks/>
        Contributor,
        
        /// <remarks/>
        FreeBusyTimeOnly,
        
        /// <remarks/>
        FreeBusyTimeAndSubjectAndLocation,
        
        /// <remarks/>
        Custom,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum CalendarPermissionReadAccessType {
        /// <remarks/>
        None,
        
        /// <remarks/>
        TimeOnly,
        
        /// <remarks/>
        TimeAndSubjectAndLocation,
        
        /// <remarks/>
        FullDetails,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum ConnectionFailureCauseType {
        /// <remarks/>
        None,
        
        /// <remarks/>
        UserBusy,
        
        /// <remarks/>
        NoAnswer,
        
        /// <remarks/>
        Unavailable,
        
        /// <remarks/>
        Other,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.SerializableAttribute()]
    internal enum ConnectionStatusType {
        /// <remarks/>
        OK,
        
        /// <remarks/>
        Closed,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum ContactSourceType {
        /// <remarks/>
        ActiveDirectory,
        
        /// <remarks/>
        Store,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum ContainmentComparisonType {
        /// <remarks/>
        Exact,
        
        /// <remarks/>
        IgnoreCase,
        
        /// <remarks/>
        IgnoreNonSpacingCharacters,
        
        /// <remarks/>
        Loose,
        
        /// <remarks/>
        IgnoreCaseAndNonSpacingCharacters,
        
        /// <remarks/>
        LooseAndIgnoreCase,
        
        /// <remarks/>
        LooseAndIgnoreNonSpace,
        
        /// <remarks/>
        LooseAndIgnoreCaseAndIgnoreNonSpace,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum ContainmentModeType {
        /// <remarks/>
        FullString,

        /// <remarks/>
        Prefixed,
        
        /// <remarks/>
        Substring,
        
        /// <remarks/>
        PrefixOnWords,
        
        /// <remarks/>
        ExactPhrase,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum DayOfWeekIndexType {
        /// <remarks/>
        First,
        
        /// <remarks/>
        Second,
        
        /// <remarks/>
        Third,
        
        /// <remarks/>
        Fourth,
        
        /// <remarks/>
        Last,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum DelegateFolderPermissionLevelType {
        /// <remarks/>
        None,
        
        /// <remarks/>
        Editor,
        
        /// <remarks/>
        Robvovia,
        
        /// <remarks/>
        Author,
        
        /// <remarks/>
        Custom,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [System.SerializableAttribute()]
    internal enum DeliverMeetingRequestsType {
        /// <remarks/>
        DelegatesOnly,
        
        /// <remarks/>
        DelegatesAndMe,
        
        /// <remarks/>
        DelegatesAndSendInformationToMe,

        /// <remarks/>
        NoForward,
    }
}
