#pragma warning disable
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;


[DebuggerStepThrough]
[System.Serializable]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ExtendedRequestMessage : RequestMessageBase
{
}
