using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DesignerCategory("code")]
[DebuggerStepThrough]
[Serializable]
internal class ChangeEntity : ResponseObject
{
    // Methods
    public ChangeEntity()
    {
    }
}
