using System.Security.Permissions;
using System;
using System.Xml.Serialization;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.ComponentModel;

[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemChoice : BaseItemChange
{
    
    private ExchangeMessage _item1;
    
    [System.Xml.Serialization.XmlElementAttribute("CalendarItem", typeof(CalendarItem2))]
    [System.Xml.Serialization.XmlElementAttribute("PostItem", typeof(PostItem))]
    [System.Xml.Serialization.XmlElementAttribute("Contact", typeof(Contact))]
    [System.Xml.Serialization.XmlElementAttribute("MeetingResponse", typeof(MeetingResponse))]
    [System.Xml.Serialization.XmlElementAttribute("message", typeof(Message2))]
    [System.Xml.Serialization.XmlElementAttribute("DistributionList", typeof(DistributionList))]
    [System.Xml.Serialization.XmlElementAttribute("Item", typeof(ExchangeMessage))]
    [System.Xml.Serialization.XmlElementAttribute("MeetingCancellation", typeof(MeetingCancellationMessage))]
    [System.Xml.Serialization.XmlElementAttribute("Task", typeof(ExchangeItem))]
    [System.Xml.Serialization.XmlElementAttribute("MeetingRequest", typeof(MeetingRequest))]
    [System.Xml.Serialization.XmlElementAttribute("MeetingMessage", typeof(MeetingMessage))]
    public ExchangeMessage Item1
    {
        get
        {
            return this._item1;
        }
        set
        {
            this._item1 = value;
        }
    }
}
