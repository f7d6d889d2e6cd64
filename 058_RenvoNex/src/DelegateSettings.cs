using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Response carrying a mailbox's delegate users and its meeting-request delivery setting.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal class DelegateSettings : ItemResponseBase2
{
    private DelegateUser2[] delegateUsersField;
    private DeliverMeetingRequestsType deliverMeetingRequestsField;
    private bool deliverMeetingRequestsSpecifiedField;

    public DelegateSettings()
    {
    }

    /// <summary>
    /// Each array element is written as a DelegateUser element in the types namespace; null items
    /// are not allowed.
    /// </summary>
    [XmlArrayItem("DelegateUser", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public DelegateUser2[] DelegateUsers
    {
        get
        {
            return this.delegateUsersField;
        }
        set
        {
            this.delegateUsersField = value;
        }
    }

    /// <summary>
    /// The delivery setting is written to XML only when this flag is true, since the enum value
    /// alone cannot say it was left out.
    /// </summary>
    [XmlIgnore]
    public bool DeliverMeetingRequestsSpecified
    {
        get
        {
            return this.deliverMeetingRequestsSpecifiedField;
        }
        set
        {
            this.deliverMeetingRequestsSpecifiedField = value;
        }
    }

    public DeliverMeetingRequestsType DeliverMeetingRequests
    {
        get
        {
            return this.deliverMeetingRequestsField;
        }
        set
        {
            this.deliverMeetingRequestsField = value;
        }
    }

    public DeliverMeetingRequestsType GetDeliverMeetingRequests()
    {
        return this.deliverMeetingRequestsField;
    }

    public void SetDeliverMeetingRequests(DeliverMeetingRequestsType value)
    {
        this.deliverMeetingRequestsField = value;
    }
}
