using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

// Web-service proxy types named by nothing compiled whose base or member types are declared in no copy, under
// #if RENVONEX_EWS_UNREFERENCED (the web-service client is not on the jobs' paths).
#if RENVONEX_EWS_UNREFERENCED
/// <summary>
/// Folder details (display name, hidden and visible counts, href, parent name), built either from a
/// web service folder object or from web folder property responses.
/// </summary>
internal class FolderInfo
{
    private string displayName;
    private int hiddenCount;
    private int visibleCount;
    private string href;
    private string parentName;

    public FolderInfo()
    {
    }

    internal FolderInfo(BaseFolder folder)
    {
        this.LoadFrom(folder);
    }

    internal FolderInfo(DavPropStat[] propStats)
    {
        // The argument name reported here is "webDav", not the parameter name.
        if (propStats == null)
        {
            throw new ArgumentNullException("webDav");
        }
        foreach (DavPropStat propStat in propStats)
        {
            // Only property stats whose status ends in "200 OK" and that carry at least one
            // property are read; other stats (such as 404 for unknown properties) are skipped
            // without error. Several matching stats are applied in turn, so a later one overwrites
            // fields set by an earlier one.
            if ((propStat.fnx() != null) && propStat.fnx().EndsWith("200 OK") && (propStat.fnw() != null) && (propStat.fnw().lfa() != null) && (propStat.fnw().lfa().Length > 0))
            {
                this.LoadFromProperties(propStat.fnw().lfa());
            }
        }
    }

    internal FolderInfo(ExchangePropertyName[] properties)
    {
        this.LoadFromProperties(properties);
    }

    public string GetDisplayName()
    {
        return this.displayName;
    }

    public int GetHiddenCount()
    {
        return this.hiddenCount;
    }

    internal int GetVisibleCountInternal()
    {
        return this.visibleCount;
    }

    public int GetVisibleCount()
    {
        return this.visibleCount;
    }

    public string GetHref()
    {
        return this.href;
    }

    public string GetParentName()
    {
        return this.parentName;
    }

    internal void LoadFrom(BaseFolder value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        // A folder without a folder id is rejected, because the href below is always built
        // from that id.
        if (value.GetFolderId() == null)
        {
            throw new ArgumentException();
        }
        // The fields are filled from differently named members: display name from the folder
        // class, hidden count from the child folder count, visible count from the total count,
        // href from the folder id and parent name from the parent folder id.
        this.displayName = value.GetFolderClass();
        this.hiddenCount = value.GetChildFolderCount();
        this.visibleCount = value.GetTotalCount();
        this.href = value.GetFolderId().GetKeyString();
        // A missing parent folder id is allowed and gives an empty parent name instead of null.
        if (value.GetParentFolderId() == null)
        {
            this.parentName = string.Empty;
            return;
        }
        this.parentName = value.GetParentFolderId().GetKeyString();
    }

    /// <summary>
    /// Parses the stored href back into a folder id. The result is null when the parsed id is not
    /// an ItemId.
    /// </summary>
    internal ItemId ResolveFolderId()
    {
        return FolderIdParser.ParseFolderId(this.href) as ItemId;
    }

    /// <summary>
    /// Fills the folder details from a flat list of named properties. Names that are not recognised
    /// are ignored, and a repeated name overwrites the earlier value.
    /// </summary>
    private void LoadFromProperties(ExchangePropertyName[] properties)
    {
        int childCount = 0;
        int objectCount = 0;
        foreach (ExchangePropertyName property in properties)
        {
            if (property.LocalName() == null)
            {
                continue;
            }
            // Property names are matched case-insensitively by lowering the local name; properties
            // with no local name are skipped.
            string name = property.LocalName().ToLower();
            if (name == "displayname")
            {
                this.displayName = property.InnerXml();
            }
            else if (name == "href")
            {
                this.href = property.InnerXml();
            }
            else if (name == "visiblecount")
            {
                // A value that fails to parse leaves the visible count at 0, because TryParse
                // writes 0 to its out argument on failure.
                int.TryParse(property.InnerXml(), out this.visibleCount);
            }
            else if (name == "childcount")
            {
                // Unparsable or absent child and object counts stay 0, which the check after the
                // loop treats as "no child count".
                int.TryParse(property.InnerXml(), out childCount);
            }
            else if (name == "objectcount")
            {
                int.TryParse(property.InnerXml(), out objectCount);
            }
            else if (name == "parentname")
            {
                this.parentName = property.InnerXml();
            }
        }
        // Hidden count is set only when a positive child count was parsed; otherwise it keeps its
        // current value. Example: childcount 7 and objectcount 5 give a hidden count of 2. Nothing
        // stops the result from going negative when objectcount exceeds childcount.
        if (childCount > 0)
        {
            this.hiddenCount = childCount - objectCount;
        }
    }
}
#endif

[DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal class FindCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal FindCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    /// <summary>
    /// Throws the stored exception if the call failed or was cancelled. Otherwise it returns the
    /// first result, cast to its expected type.
    /// </summary>
    public FindResult GetResult()
    {
        base.RaiseExceptionIfNecessary();
        return (FindResult) this.results[0];
    }
}

#if RENVONEX_EWS_UNREFERENCED
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class TimeZoneDefinition3
{
    private TimeZoneDefinition[] periods;
    private TimeZoneTransitions[] transitionsGroups;
    private TimeZoneTransitions mainTransitionsGroup;
    private string id;
    private string name;

    public TimeZoneDefinition3()
    {
    }

    public TimeZoneTransitions GetMainTransitionsGroup()
    {
        return this.mainTransitionsGroup;
    }

    public void SetMainTransitionsGroup(TimeZoneTransitions value)
    {
        this.mainTransitionsGroup = value;
    }

    [XmlAttribute]
    public string Id
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    [XmlAttribute]
    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    [XmlArrayItem("Period", IsNullable=false)]
    public TimeZoneDefinition[] Periods
    {
        get
        {
            return this.periods;
        }
        set
        {
            this.periods = value;
        }
    }

    [XmlArrayItem("TransitionsGroup", IsNullable=false)]
    public TimeZoneTransitions[] TransitionsGroups
    {
        get
        {
            return this.transitionsGroups;
        }
        set
        {
            this.transitionsGroups = value;
        }
    }
}

[Serializable, DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class TimeZoneResponseMessage : ResponseMessageBase2
{
    public TimeZoneResponseMessage()
    {
    }
}
#endif

[Serializable, DebuggerStepThrough, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class PayloadHolder
{
    private ItemIdType payload;

    public ItemIdType GetPayload()
    {
        return this.payload;
    }

    public void SetPayload(ItemIdType value)
    {
        this.payload = value;
    }
}

#if RENVONEX_EWS_UNREFERENCED
[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class OofSettingsResponse : ResponseMessageBase
{
    private MailboxInfo mailbox;
    private OofSettings userOofSettings;

    [XmlElement(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public MailboxInfo Mailbox
    {
        get
        {
            return this.mailbox;
        }
        set
        {
            this.mailbox = value;
        }
    }

    [XmlElement(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
    public OofSettings UserOofSettings
    {
        get
        {
            return this.userOofSettings;
        }
        set
        {
            this.userOofSettings = value;
        }
    }
}

[Serializable, DebuggerStepThrough, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class ResolveIdResponse : ResponseMessageBase
{
    private ItemId resolvedId;

    public ItemId GetResolvedId()
    {
        return this.resolvedId;
    }

    public void SetResolvedId(ItemId value)
    {
        this.resolvedId = value;
    }
}

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053"), DesignerCategory("code")]
internal class NamedValue2 : spr1854
{
    private string caption;
    private int ordinal;

    public string GetCaption()
    {
        return this.caption;
    }

    public void SetCaption(string value)
    {
        this.caption = value;
    }

    public int GetOrdinal()
    {
        return this.ordinal;
    }

    public void SetOrdinal(int value)
    {
        this.ordinal = value;
    }
}

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class FilterCondition
{
    private object item;
    /// <summary>
    /// Tells the serializer which element name Item is written as; it must match the runtime type
    /// of Item.
    /// </summary>
    private RenvoNex.Implementation.Webservice.Reference.ItemChoiceType1 itemElementName;

    [XmlChoiceIdentifier("ItemElementName"), XmlElement("AllInternal", typeof(string)), XmlElement("And", typeof(spr10543)), XmlElement("RecipientIs", typeof(spr6321)), XmlElement("True", typeof(string)), XmlElement("SenderDepartments", typeof(spr6478))]
    public object Item
    {
        get
        {
            return this.item;
        }
        set
        {
            this.item = value;
        }
    }

    /// <summary>
    /// Not serialized itself; it selects the element name used for Item.
    /// </summary>
    [XmlIgnore]
    public RenvoNex.Implementation.Webservice.Reference.ItemChoiceType1 ItemElementName
    {
        get
        {
            return this.itemElementName;
        }
        set
        {
            this.itemElementName = value;
        }
    }
}

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class NotificationSet
{
    private string subscriptionId;
    private string watermark;
    private bool moreEvents;
    private bool moreEventsSpecified;
    private TextContainer[] items;
    private ItemsChoiceType[] itemsElementName;

    public string GetSubscriptionId()
    {
        return this.subscriptionId;
    }

    public void SetSubscriptionId(string value)
    {
        this.subscriptionId = value;
    }

    public string GetWatermark()
    {
        return this.watermark;
    }

    public void SetWatermark(string value)
    {
        this.watermark = value;
    }

    public bool GetMoreEvents()
    {
        return this.moreEvents;
    }

    public void SetMoreEvents(bool value)
    {
        this.moreEvents = value;
    }

    /// <summary>
    /// The serializer writes MoreEvents only when this is true.
    /// </summary>
    [XmlIgnore]
    public bool MoreEventsSpecified
    {
        get
        {
            return this.moreEventsSpecified;
        }
        set
        {
            this.moreEventsSpecified = value;
        }
    }

    /// <summary>
    /// Every element in Items is serialized under the name taken from ItemsElementName at the same
    /// index.
    /// </summary>
    [XmlChoiceIdentifier("ItemsElementName"), XmlElement("CopiedEvent", typeof(FolderOrItemReference)), XmlElement("CreatedEvent", typeof(ItemOrFolderReference)), XmlElement("DeletedEvent", typeof(ItemOrFolderReference)), XmlElement("FreeBusyChangedEvent", typeof(ItemOrFolderReference)), XmlElement("ModifiedEvent", typeof(spr168)), XmlElement("MovedEvent", typeof(FolderOrItemReference)), XmlElement("NewMailEvent", typeof(ItemOrFolderReference)), XmlElement("StatusEvent", typeof(TextContainer))]
    public TextContainer[] Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }

    /// <summary>
    /// Each entry gives the element name of the item at the same index in Items, so both arrays
    /// must have the same length and order.
    /// </summary>
    [XmlElement("ItemsElementName"), XmlIgnore]
    public ItemsChoiceType[] ItemsElementName
    {
        get
        {
            return this.itemsElementName;
        }
        set
        {
            this.itemsElementName = value;
        }
    }
}

#endif
[Serializable, DesignerCategory("code"), DebuggerStepThrough, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class ItemBag
{
    private ExchangeMessage[] items;

    /// <summary>
    /// The element name read or written for each item is chosen by its runtime type, so every type
    /// listed here must be distinct.
    /// </summary>
    [XmlElement("AcceptItem", typeof(AcceptAction)), XmlElement("AcceptSharingInvitation", typeof(AcceptSharingInvitation)), XmlElement("CalendarItem", typeof(CalendarItem2)), XmlElement("CancelCalendarItem", typeof(CancelCalendarAction)), XmlElement("Contact", typeof(Contact)), XmlElement("DeclineItem", typeof(DeleteItemResponse2)), XmlElement("DistributionList", typeof(DistributionList)), XmlElement("ForwardItem", typeof(ForwardAction)), XmlElement("Item", typeof(ExchangeMessage)), XmlElement("MeetingCancellation", typeof(MeetingCancellationMessage)), XmlElement("MeetingMessage", typeof(MeetingMessage)), XmlElement("MeetingRequest", typeof(MeetingRequest)), XmlElement("MeetingResponse", typeof(MeetingResponseItem)), XmlElement("PostItem", typeof(PostItem)), XmlElement("PostReplyItem", typeof(PostReplyItem)), XmlElement("RemoveItem", typeof(ExchangeItemType)), XmlElement("ReplyAllToItem", typeof(ReplyAllAction)), XmlElement("ReplyToItem", typeof(ReplyAction)), XmlElement("SuppressReadReceipt", typeof(ExchangeDataType)), XmlElement("Task", typeof(ExchangeItem)), XmlElement("TentativelyAcceptItem", typeof(TentativelyAcceptAction)), XmlElement("message", typeof(Message2))]
    public ExchangeMessage[] Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
}

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class MeetingCancellationMessage : MeetingMessage
{
    public MeetingCancellationMessage()
    {
    }
}

#if RENVONEX_EWS_UNREFERENCED
[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class DomainSettings : ExchangeBaseType
{
    private bool isEnabled;
    private int minimumPriority;
    private int maximumPriority;
    private int currentValue;
    private bool isActive;
    private spr9881[] internalDomains;

    public bool GetIsEnabled()
    {
        return this.isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    public int GetMinimumPriority()
    {
        return this.minimumPriority;
    }

    public void SetMinimumPriority(int value)
    {
        this.minimumPriority = value;
    }

    public int GetMaximumPriority()
    {
        return this.maximumPriority;
    }

    public void SetMaximumPriority(int value)
    {
        this.maximumPriority = value;
    }

    public int GetCurrentValue()
    {
        return this.currentValue;
    }

    public void SetCurrentValue(int value)
    {
        this.currentValue = value;
    }

    public bool GetIsActive()
    {
        return this.isActive;
    }

    public void SetIsActive(bool value)
    {
        this.isActive = value;
    }

    [XmlArrayItem("Domain", IsNullable=false)]
    public spr9881[] InternalDomains
    {
        get
        {
            return this.internalDomains;
        }
        set
        {
            this.internalDomains = value;
        }
    }
}
#endif

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class SyncResponseMessage : ItemBaseType2
{
    public SyncResponseMessage()
    {
    }
}

#if RENVONEX_EWS_UNREFERENCED
[DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Web.Services", "2.0.50727.3053")]
internal class GetCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    internal GetCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    /// <summary>
    /// Throws the stored exception if the call failed or was cancelled. Otherwise it returns the
    /// first result, cast to its expected type.
    /// </summary>
    public spr2293 GetResult()
    {
        base.RaiseExceptionIfNecessary();
        return (spr2293) this.results[0];
    }
}

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), DesignerCategory("code"), DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class EmptyResponseMessage : ResponseMessageBase
{
    public EmptyResponseMessage()
    {
    }
}
#endif
