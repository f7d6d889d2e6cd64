using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ItemIdentifier : BaseFolderIdentifier
{
    private string itemId;

    [XmlAttribute]
    public string ItemId
    {
        get
        {
            return this.itemId;
        }
        set
        {
            this.itemId = value;
        }
    }
}
