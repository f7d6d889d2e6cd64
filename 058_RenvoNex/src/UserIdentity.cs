[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
internal class UserIdentity {
    
    private string idField;
    
    private string displayNameField;
    
    private string emailAddressField;
    
    private RenvoNex.Outlook.DistinguishedUserType distinguishedUserField;
    
    private bool distinguishedUserFieldSpecified;
    
    private string annotationField;
    
    public string GetId() {
        return this.idField;
    }
    
    public void SetId(string value) {
        this.idField = value;
    }
    
    public string GetDisplayName() {
        return this.displayNameField;
    }
    
    public void SetDisplayName(string value) {
        this.displayNameField = value;
    }
    
    public string GetEmailAddress() {
        return this.emailAddressField;
    }
    
    public void SetEmailAddress(string value) {
        this.emailAddressField = value;
    }
    
    public RenvoNex.Outlook.DistinguishedUserType GetDistinguishedUser() {
        return this.distinguishedUserField;
    }
    
    public void SetDistinguishedUser(RenvoNex.Outlook.DistinguishedUserType value) {
        this.distinguishedUserField = value;
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DistinguishedUserSpecified {
        get {
            return this.distinguishedUserFieldSpecified;
        }
        set {
            this.distinguishedUserFieldSpecified = value;
        }
    }
    
    public string GetAnnotation() {
        return this.annotationField;
    }
    
    public void SetAnnotation(string value) {
        this.annotationField = value;
    }
}
