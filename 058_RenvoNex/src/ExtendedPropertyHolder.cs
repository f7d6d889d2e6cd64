/*
 * Extends ResponseBase with one ExtensionData value, held privately and reached only through its
 * get and set methods, under the Exchange messages namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ExtendedPropertyHolder : ResponseBase
{
	private ExtensionData extensionData;

	public ExtensionData GetExtensionData()
	{
		return this.extensionData;
	}

	public void SetExtensionData(ExtensionData value)
	{
		this.extensionData = value;
	}
}
