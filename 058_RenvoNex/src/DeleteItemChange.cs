using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class DeleteItemChange {
	private ItemId folderId;
	public ItemId GetFolderId() {
		return this.folderId;
	}
	public void SetFolderId(ItemId A_0) {
		this.folderId = A_0;
	}
}
