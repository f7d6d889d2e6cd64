using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class AttachmentIdsType : ResponseMessageBase {

    private AttachmentType attachmentField;

    private IdentifiedEntity[] attachmentIdsField;

    public AttachmentType GetAttachment() {
        return this.attachmentField;
    }

    public void SetAttachment(AttachmentType value) {
        this.attachmentField = value;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("AttachmentId", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public IdentifiedEntity[] AttachmentIds {
        get {
            return this.attachmentIdsField;
        }
        set {
            this.attachmentIdsField = value;
        }
    }
}
