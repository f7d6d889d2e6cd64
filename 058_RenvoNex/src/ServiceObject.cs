using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// Concrete service object with no fields of its own.
/// </summary>
[Serializable, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough]
internal class ServiceObject : ServiceObjectBase
{
    public ServiceObject()
    {
    }
}
