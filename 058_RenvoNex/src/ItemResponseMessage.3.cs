using System;
using System.Xml.Serialization;
using System.Diagnostics;
using RenvoNex.Implementation.Webservice;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ItemResponseMessage : ResponseMessageBase2 {
}
