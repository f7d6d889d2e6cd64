using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
internal class EmptyResponse : ResponseMessageBase2 {
	public EmptyResponse() {
	}
}
