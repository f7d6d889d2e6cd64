using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class CreateItemResponseMessage : ResponseMessageBase2
{
}
