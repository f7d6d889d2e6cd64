using System.Xml.Serialization;

[System.Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
internal class ItemIdsRequest : AbstractItemBase
{
    private FolderDataInfo folderIdField;

    private BaseItemId[] folderIdsField;

    private bool foldersField;

    private bool foldersFieldSpecified;

    public FolderDataInfo Target() => this.folderIdField;

    public void Target(FolderDataInfo value)
    {
        this.folderIdField = value;
    }

    [System.Xml.Serialization.XmlArrayItemAttribute("RecurringMasterItemId", typeof(RecurringMasterItemId), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("ItemId", typeof(ItemId), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("OccurrenceItemId", typeof(OccurrenceItemId), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public BaseItemId[] ItemIds
    {
        get => this.folderIdsField;
        set => this.folderIdsField = value;
    }

    public bool ReturnNewItemIds() => this.foldersField;
    public void ReturnNewItemIds(bool value)
    {
        this.foldersField = value;
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool ReturnNewItemIdsSpecified
    {
        get => this.foldersFieldSpecified;
        set => this.foldersFieldSpecified = value;
    }
}
