using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[SerializableAttribute()]
[DebuggerStepThroughAttribute()]
[DesignerCategoryAttribute("code")]
[XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class TypedValueContainer : ServiceObjectBase {

	private InboxRule typedValueField;
	
	public InboxRule TypedValue {
		get {
			return this.typedValueField;
		}
		set {
			this.typedValueField = value;
		}
	}
}
