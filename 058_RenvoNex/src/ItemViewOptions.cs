using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemViewOptions
{
	private bool deepTraversalField;

	private bool includeHiddenField;

	private bool includeArchivedField;

	private bool includeEmbeddedField;

	private bool includeAttachmentsField;

	private bool includeDeletedField;

	private bool includeSubfoldersField;

	private bool viewPrivateItemsFieldSpecified;

	public bool GetDeepTraversal()
	{
		return deepTraversalField;
	}

	public void SetDeepTraversal(bool value)
	{
		deepTraversalField = value;
	}

	public bool GetIncludeHidden()
	{
		return includeHiddenField;
	}

	public void SetIncludeHidden(bool value)
	{
		includeHiddenField = value;
	}

	public bool GetIncludeArchived()
	{
		return includeArchivedField;
	}

	public void SetIncludeArchived(bool value)
	{
		includeArchivedField = value;
	}

	public bool GetIncludeEmbedded()
	{
		return includeEmbeddedField;
	}

	public void SetIncludeEmbedded(bool value)
	{
		includeEmbeddedField = value;
	}

	public bool GetIncludeAttachments()
	{
		return includeAttachmentsField;
	}

	public void SetIncludeAttachments(bool value)
	{
		includeAttachmentsField = value;
	}

	public bool GetIncludeDeleted()
	{
		return includeDeletedField;
	}

	public void SetIncludeDeleted(bool value)
	{
		includeDeletedField = value;
	}

	public bool GetIncludeSubfolders()
	{
		return includeSubfoldersField;
	}

	public void SetIncludeSubfolders(bool value)
	{
		includeSubfoldersField = value;
	}

	[XmlIgnore]
	public bool ViewPrivateItemsSpecified
	{
		get
		{
			return viewPrivateItemsFieldSpecified;
		}
		set
		{
			viewPrivateItemsFieldSpecified = value;
		}
	}
}
