using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemOrFolderReference : TextContainer {

    private System.DateTime lastModifiedTimeField;

    private object itemField;

    private ItemId folderIdField;

    public System.DateTime GetLastModifiedTime() {
        return this.lastModifiedTimeField;
    }

    public void SetLastModifiedTime(System.DateTime value) {
        this.lastModifiedTimeField = value;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ItemId", typeof(ItemIdType))]
    [System.Xml.Serialization.XmlElementAttribute("FolderId", typeof(ItemId))]
    public object Item {
        get {
            return this.itemField;
        }
        set {
            this.itemField = value;
        }
    }

    public ItemId GetFolderId() {
        return this.folderIdField;
    }

    public void SetFolderId(ItemId value) {
        this.folderIdField = value;
    }
}
