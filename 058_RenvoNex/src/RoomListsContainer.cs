using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Response holding the room lists as address entries.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal class RoomListsContainer : ResponseMessageBase3
{
    private MailboxAddress[] roomListsField;

    public RoomListsContainer()
    {
    }

    /// <summary>
    /// Addresses use the types namespace while the container uses the messages namespace.
    /// </summary>
    [XmlArrayItem("Address", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public MailboxAddress[] RoomLists
    {
        get
        {
            return this.roomListsField;
        }
        set
        {
            this.roomListsField = value;
        }
    }
}
