using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DebuggerStepThrough]
[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DesignerCategory("code")]
internal class BaseFolderIdentifier : IdFormatBase
{
    private string folderId;

    [XmlAttribute]
    public string FolderId
    {
        get
        {
            return this.folderId;
        }
        set
        {
            this.folderId = value;
        }
    }
}
