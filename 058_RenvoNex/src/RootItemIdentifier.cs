using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class RootItemIdentifier : IdentifiedEntity
{
    private string rootItemId;
    private string rootItemChangeKey;

    [XmlAttribute]
    public string RootItemChangeKey
    {
        get
        {
            return this.rootItemChangeKey;
        }
        set
        {
            this.rootItemChangeKey = value;
        }
    }

    [XmlAttribute]
    public string RootItemId
    {
        get
        {
            return this.rootItemId;
        }
        set
        {
            this.rootItemId = value;
        }
    }
}
