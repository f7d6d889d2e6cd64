using System;
using System.Xml;

[Serializable]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class DictionaryKeyValue
{
    private RecurrenceKind2 m_DistinguishedPropertySetIdField;
    private string[] m_ValueField;

    public RecurrenceKind2 GetValueKind()
    {
        return this.m_DistinguishedPropertySetIdField;
    }

    public void SetValueKind(RecurrenceKind2 value)
    {
        this.m_DistinguishedPropertySetIdField = value;
    }

    [System.Xml.Serialization.XmlElementAttribute("Value")]
    public string[] Value
    {
        get
        {
            return this.m_ValueField;
        }
        set
        {
            this.m_ValueField = value;
        }
    }

}
