using System;
using System.Xml.Serialization;

/// <remarks/>

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ItemOperationRequest : ResponseMessageBase {
    private BaseEntity[] itemIds;

    private FolderIdChoice itemShape;
    private bool saveItemToFolder;

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("ItemId", typeof(ItemIdType), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("OccurrenceItemId", typeof(OccurrenceItemId), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("RecurringMasterItemId", typeof(OccurrenceItemId2), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public BaseEntity[] ItemIds {
        get {
            return this.itemIds;
        }
        set {
            this.itemIds = value;
        }
    }

    /// <remarks/>
    public FolderIdChoice ItemShape() {
        return this.itemShape;
    }

    /// <remarks/>
    public void SetItemShape(FolderIdChoice shape) {
        this.itemShape = shape;
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool SaveItemToFolder {
        get {
            return this.saveItemToFolder;
        }
        set {
            this.saveItemToFolder = value;
        }
    }
}
