[System.SerializableAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
internal class ItemIdentity : ExchangeEntity {
    
    private int indexField;
    
    private string nameField;
    
    public int GetIndex() {
        return this.indexField;
    }
    
    public void SetIndex(int value) {
        this.indexField = value;
    }
    
    public string GetName() {
        return this.nameField;
    }
    
    public void SetName(string value) {
        this.nameField = value;
    }
}
