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
internal class UserConfigurationDictionary {
	private RenvoNex.Implementation.Webservice.Reference.UserConfigurationDictionaryObjectTypesType dictionaryType;
	private string[] values;
	public RenvoNex.Implementation.Webservice.Reference.UserConfigurationDictionaryObjectTypesType GetDictionaryType() {
		return this.dictionaryType;
	}
	public void SetDictionaryType(RenvoNex.Implementation.Webservice.Reference.UserConfigurationDictionaryObjectTypesType A_0) {
		this.dictionaryType = A_0;
	}
	[XmlElement("Value")]
	public string[] Value {
		get {
			return this.values;
		}
		set {
			this.values = value;
		}
	}
}
