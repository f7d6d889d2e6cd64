using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[Serializable]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
[DebuggerStepThrough]
internal class BodyPart
{
    // Fields
    private BodyFormat bodyType;
    private string value;

    // Methods
    public BodyPart()
    {
    }

    // Properties
    [XmlAttribute("OutlookType")]
    public BodyFormat BodyType1
    {
        get
        {
            return this.bodyType;
        }
        set
        {
            this.bodyType = value;
        }
    }

    [XmlText]
    public string Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
}
