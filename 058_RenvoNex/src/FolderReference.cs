using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[DesignerCategory("code")]
[DebuggerStepThrough]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class FolderReference : BaseFolderId
{
    // Fields
    private string id;
    private string changeKey;

    // Methods
    public FolderReference()
    {
    }

    internal string BuildKey()
    {
        if (string.IsNullOrEmpty(this.Id))
        {
            return null;
        }
        return string.Format("{0}:{1}{2}", this.Id.Length, this.Id, this.ChangeKey);
    }

    // Properties
    [XmlAttribute]
    public string Id
    {
        get
        {
            return this.id;
        }
        set
        {
            this.id = value;
        }
    }

    [XmlAttribute]
    public string ChangeKey
    {
        get
        {
            return this.changeKey;
        }
        set
        {
            this.changeKey = value;
        }
    }
}
