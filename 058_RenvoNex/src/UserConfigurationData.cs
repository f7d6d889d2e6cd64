/// <summary>
/// A weekday and a start and end time within that day. No check enforces that the start comes
/// before the end or that either time falls inside one day.
/// </summary>
internal sealed class DayTimeWindow
{
    private global::System.DayOfWeek dayOfWeek;

    private global::System.TimeSpan startTime;

    private global::System.TimeSpan endTime;

    /// <summary>
    /// The public parameterless constructor leaves Sunday with zero start and end times, which is
    /// the default value of each field.
    /// </summary>
    public DayTimeWindow()
    {
    }

    internal DayTimeWindow(global::System.DayOfWeek dayOfWeek, global::System.TimeSpan startTime, global::System.TimeSpan endTime)
    {
        this.dayOfWeek = dayOfWeek;
        this.startTime = startTime;
        this.endTime = endTime;
    }

    public global::System.DayOfWeek GetDayOfWeek()
    {
        return dayOfWeek;
    }

    public global::System.TimeSpan GetStartTime()
    {
        return startTime;
    }

    public global::System.TimeSpan GetEndTime()
    {
        return endTime;
    }
}

// Web-service proxy types named by nothing compiled whose base or member types are declared in no copy, under
// #if RENVONEX_EWS_UNREFERENCED (the web-service client is not on the jobs' paths).
#if RENVONEX_EWS_UNREFERENCED
[global::System.Serializable]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Diagnostics.DebuggerStepThrough]
internal class UserConfigurationData
{
    private ItemShapeType configurationName;

    private ItemIdentifier itemId;

    private DictionaryEntryType[] dictionary;

    private byte[] xmlData;

    private byte[] binaryData;

    public ItemShapeType GetConfigurationName()
    {
        return configurationName;
    }

    public void SetConfigurationName(ItemShapeType value)
    {
        configurationName = value;
    }

    public ItemIdentifier GetItemId()
    {
        return itemId;
    }

    public void SetItemId(ItemIdentifier value)
    {
        itemId = value;
    }

    /// <summary>
    /// Each entry is written as a DictionaryEntry element; null entries are not allowed because
    /// IsNullable is false.
    /// </summary>
    [global::System.Xml.Serialization.XmlArrayItem("DictionaryEntry", IsNullable = false)]
    public DictionaryEntryType[] Dictionary
    {
        get
        {
            return dictionary;
        }
        set
        {
            dictionary = value;
        }
    }

    /// <summary>
    /// Raw bytes that are base64 encoded in the XML. A null array leaves the element out.
    /// </summary>
    [global::System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
    public byte[] XmlData
    {
        get
        {
            return xmlData;
        }
        set
        {
            xmlData = value;
        }
    }

    [global::System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
    public byte[] BinaryData
    {
        get
        {
            return binaryData;
        }
        set
        {
            binaryData = value;
        }
    }

    public UserConfigurationData()
    {
    }
}
#endif

[global::System.Serializable]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class SettingsBase
{
    public SettingsBase()
    {
    }
}

[global::System.Serializable]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ViewSettings : SettingsBase
{
    private bool isActive;

    private string label;

    private bool isHidden;

    public bool GetIsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool GetIsHidden()
    {
        return isHidden;
    }

    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    public ViewSettings()
    {
    }
}

#if RENVONEX_EWS_UNREFERENCED
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
[global::System.ComponentModel.DesignerCategory("code")]
internal class ServiceCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;

    internal ServiceCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    /// <summary>
    /// RaiseExceptionIfNecessary throws the stored exception, or an InvalidOperationException if
    /// the call was cancelled, so the cast below runs only on a completed call. Slot 0 of the
    /// results array carries the return value.
    /// </summary>
    public ItemResult GetResult()
    {
        // This must come before the results array is read, because after a failure or cancellation
        // the array may be null or empty.
        RaiseExceptionIfNecessary();
        return (ItemResult)results[0];
    }
}

[global::System.Serializable]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.Diagnostics.DebuggerStepThrough]
internal class ExportItemsRequest : RequestBase
{
    private ItemIdBase[] itemIds;

    private FolderTarget targetFolderId;

    private bool saveItemToFolder;

    /// <summary>
    /// The XmlSerializer picks the element name from the runtime type of each entry, so every entry
    /// must be one of the three mapped types or serialization fails.
    /// </summary>
    [global::System.Xml.Serialization.XmlArrayItem("OccurrenceItemId", typeof(OccurrenceItemId), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
    [global::System.Xml.Serialization.XmlArrayItem("ItemId", typeof(ItemIdentifier), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
    [global::System.Xml.Serialization.XmlArrayItem("RecurringMasterItemId", typeof(RecurringMasterItemId), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
    public ItemIdBase[] ItemIds
    {
        get
        {
            return itemIds;
        }
        set
        {
            itemIds = value;
        }
    }

    public FolderTarget GetTargetFolderId()
    {
        return targetFolderId;
    }

    public void SetTargetFolderId(FolderTarget value)
    {
        targetFolderId = value;
    }

    /// <summary>
    /// Written as an XML attribute. A bool has no null state, so false is always sent when it is
    /// not set.
    /// </summary>
    [global::System.Xml.Serialization.XmlAttribute]
    public bool SaveItemToFolder
    {
        get
        {
            return saveItemToFolder;
        }
        set
        {
            saveItemToFolder = value;
        }
    }

    public ExportItemsRequest()
    {
    }
}
#endif

#if RENVONEX_EWS_UNREFERENCED
[global::System.Serializable]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[global::System.Diagnostics.DebuggerStepThrough]
internal class Restriction
{
    private SearchExpression item;

    /// <summary>
    /// The element name written depends on the runtime type of Item, and reading maps the element
    /// name back to that type. Each mapped type may appear only once in this list.
    /// </summary>
    [global::System.Xml.Serialization.XmlElement("IsNotEqualTo", typeof(IsNotEqualTo))]
    [global::System.Xml.Serialization.XmlElement("And", typeof(And))]
    [global::System.Xml.Serialization.XmlElement("Contains", typeof(Contains2))]
    [global::System.Xml.Serialization.XmlElement("SearchExpression", typeof(SearchExpression))]
    [global::System.Xml.Serialization.XmlElement("Exists", typeof(FieldPath))]
    [global::System.Xml.Serialization.XmlElement("IsEqualTo", typeof(SimpleFieldPath))]
    [global::System.Xml.Serialization.XmlElement("IsGreaterThan", typeof(IsGreaterThan))]
    [global::System.Xml.Serialization.XmlElement("Not", typeof(NotExpression))]
    [global::System.Xml.Serialization.XmlElement("Excludes", typeof(Excludes))]
    [global::System.Xml.Serialization.XmlElement("IsGreaterThanOrEqualTo", typeof(IsGreaterThanOrEqualTo))]
    [global::System.Xml.Serialization.XmlElement("Or", typeof(ItemBase))]
    [global::System.Xml.Serialization.XmlElement("IsLessThan", typeof(ItemResponseMessage))]
    [global::System.Xml.Serialization.XmlElement("IsLessThanOrEqualTo", typeof(IsLessThanOrEqualTo))]
    public SearchExpression Item
    {
        get
        {
            return item;
        }
        set
        {
            item = value;
        }
    }

    public Restriction()
    {
    }
}
#endif

#if RENVONEX_EWS_UNREFERENCED
[global::System.Serializable]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class ItemResponseMessage3 : BaseItemMessage
{
    public ItemResponseMessage3()
    {
    }
}
#endif

[global::System.Serializable]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.ComponentModel.DesignerCategory("code")]
internal abstract class RecurrenceRangeBase
{
    private global::System.DateTime startDate;

    /// <summary>
    /// Serialized as an xsd:date, so only the date part is sent and any time of day is dropped.
    /// </summary>
    [global::System.Xml.Serialization.XmlElement(DataType = "date")]
    public global::System.DateTime StartDate
    {
        get
        {
            return startDate;
        }
        set
        {
            startDate = value;
        }
    }

    protected RecurrenceRangeBase()
    {
    }
}

#if RENVONEX_EWS_UNREFERENCED
[global::System.Serializable]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[global::System.Diagnostics.DebuggerStepThrough]
internal class RecurrenceSettings : BaseItemType
{
    private RecurrenceType recurrence;

    public RecurrenceType GetRecurrence()
    {
        return recurrence;
    }

    public void SetRecurrence(RecurrenceType value)
    {
        recurrence = value;
    }

    public RecurrenceSettings()
    {
    }
}
#endif

[global::System.Serializable]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class ChangeDescription
{
    private string text;

    private ItemsContainer target;

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public ItemsContainer GetTarget()
    {
        return target;
    }

    public void SetTarget(ItemsContainer value)
    {
        target = value;
    }

    public ChangeDescription()
    {
    }
}

[global::System.Diagnostics.DebuggerStepThrough]
[global::System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "2.0.50727.3053")]
[global::System.ComponentModel.DesignerCategory("code")]
internal class ResponseCompletedEventArgs2 : global::System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;

    internal ResponseCompletedEventArgs2(object[] results, global::System.Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResponseMessage GetResponse()
    {
        // As in the other completion args, a failed or cancelled call throws here before the
        // results array is touched.
        RaiseExceptionIfNecessary();
        return (ResponseMessage)results[0];
    }
}

#if RENVONEX_EWS_UNREFERENCED
[global::System.Serializable]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.ComponentModel.DesignerCategory("code")]
internal class FolderRequest : RequestBase
{
    private ResponseShape shape;

    private BaseFolderId[] folderIds;

    public ResponseShape GetShape()
    {
        return shape;
    }

    public void SetShape(ResponseShape value)
    {
        shape = value;
    }

    /// <summary>
    /// Each entry must be a FolderReference or a DistinguishedFolderId for the serializer to name
    /// its element.
    /// </summary>
    [global::System.Xml.Serialization.XmlArrayItem("FolderId", typeof(FolderReference), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
    [global::System.Xml.Serialization.XmlArrayItem("DistinguishedFolderId", typeof(DistinguishedFolderId), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
    public BaseFolderId[] FolderIds
    {
        get
        {
            return folderIds;
        }
        set
        {
            folderIds = value;
        }
    }

    public FolderRequest()
    {
    }
}

[global::System.Serializable]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class UserPermissionsRequest : BaseUserRequest
{
    private DistinguishedUserId[] userIds;

    private bool includePermissions;

    /// <summary>
    /// Entries are written as UserId elements in the types namespace; null entries are not allowed.
    /// </summary>
    [global::System.Xml.Serialization.XmlArrayItem("UserId", Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
    public DistinguishedUserId[] UserIds
    {
        get
        {
            return userIds;
        }
        set
        {
            userIds = value;
        }
    }

    /// <summary>
    /// Always sent as an attribute; a bool is never left out.
    /// </summary>
    [global::System.Xml.Serialization.XmlAttribute]
    public bool IncludePermissions
    {
        get
        {
            return includePermissions;
        }
        set
        {
            includePermissions = value;
        }
    }

    public UserPermissionsRequest()
    {
    }
}

[global::System.Serializable]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ResponseShape
{
    private BaseShape baseShape;

    private FieldBase[] additionalProperties;

    public BaseShape GetBaseShape()
    {
        return baseShape;
    }

    public void SetBaseShape(BaseShape value)
    {
        baseShape = value;
    }

    /// <summary>
    /// Each entry's element name comes from its runtime type. Entries whose type has no specific
    /// mapping fall back to "Path".
    /// </summary>
    [global::System.Xml.Serialization.XmlArrayItem("FieldURI", typeof(FieldUri), IsNullable = false)]
    [global::System.Xml.Serialization.XmlArrayItem("ExtendedFieldURI", typeof(ExtendedFieldUri), IsNullable = false)]
    [global::System.Xml.Serialization.XmlArrayItem("Path", IsNullable = false)]
    [global::System.Xml.Serialization.XmlArrayItem("IndexedFieldURI", typeof(IndexedFieldUri), IsNullable = false)]
    public FieldBase[] AdditionalProperties
    {
        get
        {
            return additionalProperties;
        }
        set
        {
            additionalProperties = value;
        }
    }

    public ResponseShape()
    {
    }
}

[global::System.Serializable]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[global::System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Diagnostics.DebuggerStepThrough]
internal class FolderResponseMessage : ResponseBase
{
    public FolderResponseMessage()
    {
    }
}

[global::System.Serializable]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class FieldUriOrConstant
{
    private object item;

    /// <summary>
    /// The object must be one of the five mapped types, or the serializer cannot write it.
    /// </summary>
    [global::System.Xml.Serialization.XmlElement("IndexedFieldURI", typeof(IndexedFieldUri))]
    [global::System.Xml.Serialization.XmlElement("ExtendedFieldURI", typeof(ExtendedFieldUri))]
    [global::System.Xml.Serialization.XmlElement("Constant", typeof(ConstantValueType))]
    [global::System.Xml.Serialization.XmlElement("FieldURI", typeof(FieldUri))]
    [global::System.Xml.Serialization.XmlElement("Path", typeof(FieldBase))]
    public object Item
    {
        get
        {
            return item;
        }
        set
        {
            item = value;
        }
    }

    public FieldUriOrConstant()
    {
    }
}
#endif

[global::System.Serializable]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ResponseSerializer : DayPatternBase
{
    /// <summary>
    /// Returns a WeeklyPattern whose count is copied from GetCount() on this instance; each call builds
    /// a new pattern object.
    /// </summary>
    internal override RecurrenceBase Build()
    {
        WeeklyPattern pattern = new WeeklyPattern();
        pattern.SetCount(GetCount());
        return pattern;
    }

    public ResponseSerializer()
    {
    }
}

[global::System.Serializable]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.ComponentModel.DesignerCategory("code")]
internal class NameMapping : PagingBase
{
    private string initialName;

    private string finalName;

    /// <summary>
    /// Sent as an attribute, and omitted when null.
    /// </summary>
    [global::System.Xml.Serialization.XmlAttribute]
    public string InitialName
    {
        get
        {
            return initialName;
        }
        set
        {
            initialName = value;
        }
    }

    [global::System.Xml.Serialization.XmlAttribute]
    public string FinalName
    {
        get
        {
            return finalName;
        }
        set
        {
            finalName = value;
        }
    }

    public NameMapping()
    {
    }
}

[global::System.Serializable]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.CodeDom.Compiler.GeneratedCode("System.Xml", "2.0.50727.3053")]
[global::System.Diagnostics.DebuggerStepThrough]
internal class ConstantValueType
{
    private string value;

    /// <summary>
    /// The constant travels as an attribute string, and whatever parses or formats the value is
    /// outside this class.
    /// </summary>
    [global::System.Xml.Serialization.XmlAttribute]
    public string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }

    public ConstantValueType()
    {
    }
}

[global::System.Serializable]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[global::System.Diagnostics.DebuggerStepThrough]
internal class TextValue : ServiceObjectBase
{
    private string text;

    public string GetText()
    {
        return text;
    }

    public void SetText(string value)
    {
        text = value;
    }

    public TextValue()
    {
    }
}

[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
internal class ResultCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;

    internal ResultCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public ResponseType GetResult()
    {
        // Throws for a failed or cancelled call; results[0] is read only for a successful call.
        RaiseExceptionIfNecessary();
        return (ResponseType)results[0];
    }
}

#if RENVONEX_EWS_UNREFERENCED
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
internal class StatusCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs
{
    private object[] results;

    internal StatusCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public StatusResponse GetStatus()
    {
        // Throws for a failed or cancelled call; results[0] is read only for a successful call.
        RaiseExceptionIfNecessary();
        return (StatusResponse)results[0];
    }
}

[global::System.Serializable]
[global::System.CodeDom.Compiler.GeneratedCode("wsdl", "2.0.50727.42")]
[global::System.Diagnostics.DebuggerStepThrough]
[global::System.ComponentModel.DesignerCategory("code")]
[global::System.Xml.Serialization.XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ItemDataRequest : BaseItemMessage
{
    private ItemIdentifier itemId;

    private byte[] data;

    public ItemIdentifier GetItemId()
    {
        return itemId;
    }

    public void SetItemId(ItemIdentifier value)
    {
        itemId = value;
    }

    /// <summary>
    /// Base64 encoded on the wire. A null array leaves the element out.
    /// </summary>
    [global::System.Xml.Serialization.XmlElement(DataType = "base64Binary")]
    public byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    public ItemDataRequest()
    {
    }
}

/// <summary>
/// Read-only view of a reply body; the only way to fill it is the internal constructor.
/// </summary>
internal sealed class ReplyBodyInfo
{
    private string content;

    private string language;

    /// <summary>
    /// Takes a snapshot of the text and language at construction; later changes to the
    /// LocalizedText are not reflected here.
    /// </summary>
    internal ReplyBodyInfo(LocalizedText replyBody)
    {
        // Null is rejected so that the getters can return the copied values without guarding.
        if (replyBody == null)
        {
            throw new global::System.ArgumentNullException("replyBody");
        }
        content = replyBody.Text;
        language = replyBody.lang;
    }

    public string GetContent()
    {
        return content;
    }

    public string GetLanguage()
    {
        return language;
    }
}
#endif

/// <summary>
/// Holds message size limits as plain ints, with zero meaning no limit on that side. No check keeps
/// the minimum at or below the maximum.
/// </summary>
internal class SizeRangeMapper
{
    private int minimumSize;

    private int maximumSize;

    public SizeRangeMapper()
    {
    }

    /// <summary>
    /// Copies a bound only when its Specified flag is set; an unspecified bound stays at zero,
    /// which ToSizeRange in turn treats as absent, so a round trip keeps unspecified limits
    /// unspecified.
    /// </summary>
    internal SizeRangeMapper(SizeRange sizeRange)
    {
        // A null range is rejected up front instead of being read as "no limits".
        if (sizeRange == null)
        {
            throw new global::System.ArgumentNullException("sizeRange");
        }
        if (sizeRange.MaximumSizeSpecified)
        {
            maximumSize = sizeRange.MaximumSize;
        }
        if (sizeRange.MinimumSizeSpecified)
        {
            minimumSize = sizeRange.MinimumSize;
        }
    }

    public int GetMinimumSize()
    {
        return minimumSize;
    }

    public void SetMinimumSize(int value)
    {
        minimumSize = value;
    }

    public int GetMaximumSize()
    {
        return maximumSize;
    }

    public void SetMaximumSize(int value)
    {
        maximumSize = value;
    }

    /// <summary>
    /// Builds the wire form: a limit is sent only when it is above zero, so zero or a negative
    /// value leaves that limit unspecified rather than sending a zero bound. For example, minimum 0
    /// and maximum 1024 yields a range with only MaximumSize = 1024 marked as specified.
    /// </summary>
    internal SizeRange ToSizeRange()
    {
        SizeRange range = new SizeRange();
        if (GetMaximumSize() > 0)
        {
            range.MaximumSize = GetMaximumSize();
            range.MaximumSizeSpecified = true;
        }
        if (GetMinimumSize() > 0)
        {
            range.MinimumSize = GetMinimumSize();
            range.MinimumSizeSpecified = true;
        }
        return range;
    }
}
