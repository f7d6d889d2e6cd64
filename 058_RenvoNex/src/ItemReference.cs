using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[GeneratedCode("xsd", "2.0.50727.42")]
internal class ItemReference
{
	private RuleFilterKind itemIdField;

	private ContactField parentFolderIdField;

	private string changeKeyField;

	private string itemNameField;

	public RuleFilterKind GetItemId()
	{
		return itemIdField;
	}

	public void SetItemId(RuleFilterKind value)
	{
		itemIdField = value;
	}

	public ContactField GetParentFolderId()
	{
		return parentFolderIdField;
	}

	public void SetParentFolderId(ContactField value)
	{
		parentFolderIdField = value;
	}

	public string GetChangeKey()
	{
		return changeKeyField;
	}

	public void SetChangeKey(string value)
	{
		changeKeyField = value;
	}

	public string GetItemName()
	{
		return itemNameField;
	}

	public void SetItemName(string value)
	{
		itemNameField = value;
	}
}
