/*
 * Extends ResponseBase with a single ItemClass value, kept in a private field and read or replaced
 * through its get and set method pair.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ItemClassInfo : ResponseBase
{
	private ItemClass itemClass;

	public ItemClass GetItemClass()
	{
		return this.itemClass;
	}

	public void SetItemClass(ItemClass value)
	{
		this.itemClass = value;
	}
}
