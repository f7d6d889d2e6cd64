/*
 * Holds one ItemRef and one FolderRef side by side in the Exchange types namespace. The two are
 * independent, and neither setter checks its value, so either may be null.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemFolderReferences
{
	private ItemRef itemRef;

	private FolderRef folderRef;

	public ItemRef GetItemRef()
	{
		return this.itemRef;
	}

	public void SetItemRef(ItemRef value)
	{
		this.itemRef = value;
	}

	public FolderRef GetFolderRef()
	{
		return this.folderRef;
	}

	public void SetFolderRef(FolderRef value)
	{
		this.folderRef = value;
	}
}
