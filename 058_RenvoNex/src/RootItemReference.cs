using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Attribute-only reference to a root item by its id and change key.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal class RootItemReference : BaseEntity
{
    private string rootItemIdField;
    private string rootItemChangeKeyField;

    public RootItemReference()
    {
    }

    [XmlAttribute]
    public string RootItemChangeKey
    {
        get
        {
            return this.rootItemChangeKeyField;
        }
        set
        {
            this.rootItemChangeKeyField = value;
        }
    }

    [XmlAttribute]
    public string RootItemId
    {
        get
        {
            return this.rootItemIdField;
        }
        set
        {
            this.rootItemIdField = value;
        }
    }
}
