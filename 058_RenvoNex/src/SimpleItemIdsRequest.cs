using System.Xml.Serialization;

[System.Serializable]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
internal class SimpleItemIdsRequest : ItemIdsRequest
{
}
