using System.Xml.Serialization;

[System.Serializable]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class ItemIdConversionRequest : AbstractItemBase
{
    private FormatSettingsBase[] folderIdsField;

    private ColorScheme itemIdsField;

    [System.Xml.Serialization.XmlArrayItemAttribute("AlternatePublicFolderId", typeof(FolderIdentifier), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("AlternateId", typeof(ArchiveMailboxId), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    [System.Xml.Serialization.XmlArrayItemAttribute("AlternatePublicFolderItemId", typeof(ItemIdentifier), Namespace="http://schemas.microsoft.com/exchange/services/2006/types", IsNullable=false)]
    public FormatSettingsBase[] SourceIds
    {
        get => this.folderIdsField;
        set => this.folderIdsField = value;
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public ColorScheme DestinationFormat
    {
        get => this.itemIdsField;
        set => this.itemIdsField = value;
    }
}
