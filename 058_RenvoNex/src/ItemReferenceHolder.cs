using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ItemReferenceHolder : ResponseMessageBase {

    private ItemReference3 itemReferenceField;

    public ItemReference3 GetItemReference() {
        return this.itemReferenceField;
    }

    public void SetItemReference(ItemReference3 value) {
        this.itemReferenceField = value;
    }
}
