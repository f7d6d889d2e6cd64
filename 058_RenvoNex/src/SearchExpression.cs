[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
internal class SearchExpression {
    
    private object[] itemsField;
    
    private ReminderKind[] itemsElementNameField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("AllInternal", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("SenderDepartments", typeof(DepartmentFilter))]
    [System.Xml.Serialization.XmlElementAttribute("RecipientIs", typeof(RecipientFilter))]
    [System.Xml.Serialization.XmlElementAttribute("True", typeof(string))]
    [System.Xml.Serialization.XmlElementAttribute("And", typeof(SearchExpression))]
    [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
    public object[] Items {
        get {
            return this.itemsField;
        }
        set {
            this.itemsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
    public ReminderKind[] ItemsElementName {
        get {
            return this.itemsElementNameField;
        }
        set {
            this.itemsElementNameField = value;
        }
    }
}
