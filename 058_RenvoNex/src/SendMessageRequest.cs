[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
internal class SendMessageRequest : AbstractItemBase {
    
    private FolderIdType envelopeField;
    
    private string subjectField;
    
    private string[] recipientsField;
    
    public FolderIdType GetEnvelope() {
        return this.envelopeField;
    }
    
    public void SetEnvelope(FolderIdType value) {
        this.envelopeField = value;
    }
    
    public string GetSubject() {
        return this.subjectField;
    }
    
    public void SetSubject(string value) {
        this.subjectField = value;
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("SmtpAddress", Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public string[] Recipients {
        get {
            return this.recipientsField;
        }
        set {
            this.recipientsField = value;
        }
    }
}
