using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ImAddressEntry {
	private RenvoNex.Implementation.Webservice.Reference.ImAddressKeyType key;
	private string value;
	[XmlAttribute]
	public RenvoNex.Implementation.Webservice.Reference.ImAddressKeyType Key {
		get {
			return this.key;
		}
		set {
			this.key = value;
		}
	}
	[XmlText]
	public string Value {
		get {
			return this.value;
		}
		set {
			this.value = value;
		}
	}
}
