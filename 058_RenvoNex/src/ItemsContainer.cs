using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough, XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types"), Serializable, DesignerCategory("code")]
internal class ItemsContainer
{
	private MessageItem[] itemsField;

	[XmlElement("CalendarItem", typeof(CalendarItemEntry)), XmlElement("Contact", typeof(ContactRecord)), XmlElement("DistributionList", typeof(DistributionListItem)), XmlElement("Item", typeof(MessageItem)), XmlElement("Message", typeof(DraftMailItem)), XmlElement("MeetingCancellation", typeof(MeetingCancellationItem)), XmlElement("MeetingMessage", typeof(MeetingMessageItem)), XmlElement("MeetingRequest", typeof(MeetingRequestItem)), XmlElement("MeetingResponse", typeof(MeetingResponseItem)), XmlElement("PostItem", typeof(ConversationItem)), XmlElement("Task", typeof(ExchangeTask))]
	public MessageItem[] Items
	{
		get
		{
			return this.itemsField;
		}
		set
		{
			this.itemsField = value;
		}
	}
}
