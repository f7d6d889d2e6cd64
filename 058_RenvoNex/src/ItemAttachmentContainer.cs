/*
 * Pairs an ItemId with an array of attachments under the messages namespace.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ItemAttachmentContainer : AbstractItemBase
{
	private ItemId itemId;

	private AttachmentBase[] attachments;

	public ItemId GetItemId()
	{
		return this.itemId;
	}

	public void SetItemId(ItemId value)
	{
		this.itemId = value;
	}

	/// <summary>
	/// The element name decides the concrete type: FileAttachment maps to FileAttachmentType and
	/// ItemAttachment to ItemAttachmentType. Both elements sit in the types namespace, although
	/// this class is in the messages namespace.
	/// </summary>
	[XmlArrayItem("FileAttachment", typeof(FileAttachmentType), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false), XmlArrayItem("ItemAttachment", typeof(ItemAttachmentType), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	public AttachmentBase[] Attachments
	{
		get
		{
			return this.attachments;
		}
		set
		{
			this.attachments = value;
		}
	}
}
