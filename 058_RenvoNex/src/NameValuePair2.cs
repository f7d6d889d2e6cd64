/*
 * Holds one string key and one string value under the Exchange messages namespace. Neither setter
 * checks its argument, so null or empty strings are kept as given.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class NameValuePair2 : AbstractItemBase
{
	private string key;

	private string value;

	public string GetKey()
	{
		return this.key;
	}

	public void SetKey(string value)
	{
		this.key = value;
	}

	public string GetValue()
	{
		return this.value;
	}

	public void SetValue(string value)
	{
		this.value = value;
	}
}
