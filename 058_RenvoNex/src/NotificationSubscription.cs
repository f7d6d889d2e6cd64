using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal abstract class NotificationSubscription {
	private ItemBaseType[] folderIds;
	private RenvoNex.Implementation.Webservice.Reference.NotificationEventTypeType[] eventTypes;
	private string subscriptionId;
	private bool subscribeToAllFolders;
	private bool subscribeToAllFoldersSpecified;
	[XmlArrayItem("DistinguishedFolderId", typeof(FolderReference), IsNullable = false)]
	[XmlArrayItem("FolderId", typeof(ItemId), IsNullable = false)]
	public ItemBaseType[] FolderIds {
		get {
			return this.folderIds;
		}
		set {
			this.folderIds = value;
		}
	}
	[XmlArrayItem("EventType", IsNullable = false)]
	public RenvoNex.Implementation.Webservice.Reference.NotificationEventTypeType[] EventTypes {
		get {
			return this.eventTypes;
		}
		set {
			this.eventTypes = value;
		}
	}
	public string GetSubscriptionId() {
		return this.subscriptionId;
	}
	public void SetSubscriptionId(string A_0) {
		this.subscriptionId = A_0;
	}
	[XmlAttribute]
	public bool SubscribeToAllFolders {
		get {
			return this.subscribeToAllFolders;
		}
		set {
			this.subscribeToAllFolders = value;
		}
	}
	[XmlIgnore]
	public bool SubscribeToAllFoldersSpecified {
		get {
			return this.subscribeToAllFoldersSpecified;
		}
		set {
			this.subscribeToAllFoldersSpecified = value;
		}
	}
	protected NotificationSubscription() {
	}
}
