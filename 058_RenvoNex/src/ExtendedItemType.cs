#pragma warning disable
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;


[DesignerCategory("code")]
[DebuggerStepThrough]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[System.Serializable]
internal class ExtendedItemType : ItemTypeBase
{
}
