using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DesignerCategory("code")]
[DebuggerStepThrough]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class ItemResponseMessage : FieldPathContainer
{
}
