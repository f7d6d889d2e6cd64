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
[XmlIncludeAttribute(typeof(TextValue))]
[XmlIncludeAttribute(typeof(DerivedValueType))]
[XmlIncludeAttribute(typeof(TypedValueContainer))]
internal abstract class ServiceObjectBase {
	protected ServiceObjectBase() {
	}
}
