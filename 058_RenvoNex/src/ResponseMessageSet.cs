using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[Serializable]
[DebuggerStepThrough]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ResponseMessageSet
{
	[XmlElement("ItemsElementName")]
	[XmlIgnore]
	public OperationKind[] ItemsElementName
	{
		get
		{
			return this.itemsElementName;
		}
		set
		{
			this.itemsElementName = value;
		}
	}

	[XmlElement("ConvertIdResponseMessage", typeof(ConvertIdResponseMessage))]
	[XmlElement("DeleteUserConfigurationResponseMessage", typeof(ResponseBase))]
	[XmlElement("GetAttachmentResponseMessage", typeof(AttachmentsContainer))]
	[XmlElement("FindMailboxStatisticsByKeywordsResponseMessage", typeof(ResponseMessageWithItem))]
	[XmlElement("GetEventsResponseMessage", typeof(GetEventsResponseMessage))]
	[XmlChoiceIdentifier("ItemsElementName")]
	[XmlElement("GetItemResponseMessage", typeof(ItemInfoResponseMessage))]
	[XmlElement("ApplyConversationActionResponseMessage", typeof(ResponseBase))]
	[XmlElement("UploadItemsResponseMessage", typeof(DelegateUserResponse))]
	[XmlElement("CopyFolderResponseMessage", typeof(FolderInfoResponseMessage))]
	[XmlElement("CopyItemResponseMessage", typeof(ItemInfoResponseMessage))]
	[XmlElement("CreateAttachmentResponseMessage", typeof(AttachmentsContainer))]
	[XmlElement("CreateFolderResponseMessage", typeof(FolderInfoResponseMessage))]
	[XmlElement("CreateItemResponseMessage", typeof(ItemInfoResponseMessage))]
	[XmlElement("CreateManagedFolderResponseMessage", typeof(FolderInfoResponseMessage))]
	[XmlElement("CreateUserConfigurationResponseMessage", typeof(ResponseBase))]
	[XmlElement("DeleteAttachmentResponseMessage", typeof(ItemClassInfo))]
	[XmlElement("DeleteFolderResponseMessage", typeof(ResponseBase))]
	[XmlElement("DeleteItemResponseMessage", typeof(ResponseBase))]
	[XmlElement("EmptyFolderResponseMessage", typeof(ResponseBase))]
	[XmlElement("ExpandDLResponseMessage", typeof(ExpandDLResponseMessage))]
	[XmlElement("ExportItemsResponseMessage", typeof(ExportItemsResponseMessage))]
	[XmlElement("FindFolderResponseMessage", typeof(FindFolderResponseMessage))]
	[XmlElement("FindItemResponseMessage", typeof(FindItemResponseMessage))]
	[XmlElement("GetFolderResponseMessage", typeof(FolderInfoResponseMessage))]
	[XmlElement("GetRoomListsResponse", typeof(GetRoomListsResponse))]
	[XmlElement("GetRoomsResponse", typeof(GetRoomsResponse))]
	[XmlElement("GetServerTimeZonesResponseMessage", typeof(GetServerTimeZonesResponseMessage))]
	[XmlElement("GetSharingFolderResponseMessage", typeof(GetSharingFolderResponseMessage))]
	[XmlElement("GetSharingMetadataResponseMessage", typeof(GetSharingMetadataResponseMessage))]
	[XmlElement("GetStreamingEventsResponseMessage", typeof(GetStreamingEventsResponseMessage))]
	[XmlElement("GetUserConfigurationResponseMessage", typeof(GetUserConfigurationResponseMessage))]
	[XmlElement("MoveFolderResponseMessage", typeof(FolderInfoResponseMessage))]
	[XmlElement("MoveItemResponseMessage", typeof(ItemInfoResponseMessage))]
	[XmlElement("RefreshSharingFolderResponseMessage", typeof(RefreshSharingFolderResponseMessage))]
	[XmlElement("ResolveNamesResponseMessage", typeof(ItemResponse2))]
	[XmlElement("SendItemResponseMessage", typeof(ResponseBase))]
	[XmlElement("SendNotificationResponseMessage", typeof(ExtendedResponse))]
	[XmlElement("SubscribeResponseMessage", typeof(TextResponse))]
	[XmlElement("SyncFolderHierarchyResponseMessage", typeof(SyncFolderHierarchyResponseMessage))]
	[XmlElement("SyncFolderItemsResponseMessage", typeof(RangeResponse))]
	[XmlElement("UnsubscribeResponseMessage", typeof(ResponseBase))]
	[XmlElement("UpdateFolderResponseMessage", typeof(FolderInfoResponseMessage))]
	[XmlElement("UpdateItemResponseMessage", typeof(UpdateItemResponseMessage))]
	[XmlElement("UpdateUserConfigurationResponseMessage", typeof(ResponseBase))]
	public ResponseBase[] Items
	{
		get
		{
			return this.items;
		}
		set
		{
			this.items = value;
		}
	}

	private ResponseBase[] items;

	private OperationKind[] itemsElementName;
}
