using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
internal class GetUserOofSettingsRequest : AbstractItemBase {
    
    private FolderIdType settingsField;
    
    public FolderIdType Settings() {
        return this.settingsField;
    }
    
    public void SetItem(FolderIdType value) {
        this.settingsField = value;
    }
}
