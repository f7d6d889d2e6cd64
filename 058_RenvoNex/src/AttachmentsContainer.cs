using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
[Serializable]
[DesignerCategory("code")]
internal class AttachmentsContainer : ResponseMessageBase3
{
    private Attachment3[] attachments;

    [XmlArrayItem("FileAttachment", typeof(FileAttachment), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false), XmlArrayItem("ItemAttachment", typeof(ItemAttachment), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public Attachment3[] Attachments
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
