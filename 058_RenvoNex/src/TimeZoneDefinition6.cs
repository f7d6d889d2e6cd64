using System;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
internal class TimeZoneDefinition6
{
    private string baseOffsetField;
    private TimeSpecification standardTimeField;
    private TimeSpecification daylightTimeField;
    private string timeZoneNameField;

    [XmlElement(DataType = "duration")]
    public string BaseOffset
    {
        get
        {
            return this.baseOffsetField;
        }
        set
        {
            this.baseOffsetField = value;
        }
    }

    public TimeSpecification GetStandardTime()
    {
        return this.standardTimeField;
    }

    public void SetStandardTime(TimeSpecification value)
    {
        this.standardTimeField = value;
    }

    public TimeSpecification GetDaylightTime()
    {
        return this.daylightTimeField;
    }

    public void SetDaylightTime(TimeSpecification value)
    {
        this.daylightTimeField = value;
    }

    [XmlAttribute]
    public string TimeZoneName
    {
        get
        {
            return this.timeZoneNameField;
        }
        set
        {
            this.timeZoneNameField = value;
        }
    }
}
