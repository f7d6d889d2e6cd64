using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DesignerCategory("code")]
[GeneratedCode("wsdl", "2.0.50727.42")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[DebuggerStepThrough]
internal class ItemResponseMessage5 : FolderSource
{
}
