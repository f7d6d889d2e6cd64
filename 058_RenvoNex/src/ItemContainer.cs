using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemContainer : TaskChange
{
	private ItemBase item1Field;

	[XmlElement("Item", typeof(ItemBase))]
	[XmlElement("DistributionList", typeof(DistributionList))]
	[XmlElement("CalendarItem", typeof(CalendarItem))]
	[XmlElement("Contact", typeof(ContactRecord))]
	[XmlElement("MeetingResponse", typeof(ExtendedPropertyUri))]
	[XmlElement("MeetingRequest", typeof(MeetingRequestItem))]
	[XmlElement("MeetingCancellation", typeof(MeetingCancellationItem))]
	[XmlElement("Task", typeof(TaskData2))]
	[XmlElement("PostItem", typeof(ConversationItem))]
	[XmlElement("message", typeof(EmbeddedMessage))]
	[XmlElement("MeetingMessage", typeof(FieldUriBase))]
	public ItemBase Item1
	{
		get
		{
			return item1Field;
		}
		set
		{
			item1Field = value;
		}
	}
}
