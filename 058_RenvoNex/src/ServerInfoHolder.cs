using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Response that carries a single ItemIdType value through GetServerInfo and SetServerInfo.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages"), GeneratedCode("wsdl", "2.0.50727.42"), DebuggerStepThrough]
internal class ServerInfoHolder : ResponseMessageBase3
{
    private ItemIdType serverInfoField;

    public ServerInfoHolder()
    {
    }

    public ItemIdType GetServerInfo()
    {
        return this.serverInfoField;
    }

    public void SetServerInfo(ItemIdType value)
    {
        this.serverInfoField = value;
    }
}
