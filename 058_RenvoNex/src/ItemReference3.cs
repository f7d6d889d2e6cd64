using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemReference3 : FolderIdChoice {
	private string name;
	[XmlAttribute]
	public string Name {
		get {
			return this.name;
		}
		set {
			this.name = value;
		}
	}
}
