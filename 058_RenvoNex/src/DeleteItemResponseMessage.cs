using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("wsdl", "2.0.50727.42")]
[DebuggerStepThrough]
[Serializable]
[DesignerCategory("code")]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class DeleteItemResponseMessage : ResponseMessageBase2
{
}
