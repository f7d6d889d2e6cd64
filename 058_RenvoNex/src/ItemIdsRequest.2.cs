using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[DesignerCategory("code")]
[Serializable]
[DebuggerStepThrough]
internal class ItemIdsRequest : RequestBase
{
	public FolderId FolderId
	{
		get
		{
			return this.folderId;
		}
		set
		{
			this.folderId = value;
		}
	}

	/// <remarks />
	[XmlArrayItem("RecurringMasterItemId", typeof(RecurringMasterItemId), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	[XmlArrayItem("OccurrenceItemId", typeof(OccurrenceItemId), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	[XmlArrayItem("ItemId", typeof(ItemIdentifier), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	public ItemIdBase[] ItemIds
	{
		get
		{
			return this.itemIds;
		}
		set
		{
			this.itemIds = value;
		}
	}

	private FolderId folderId;

	private ItemIdBase[] itemIds;
}
