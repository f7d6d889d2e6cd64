using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types"), Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
internal class Contains2 : SearchExpression
{
    // Fields
    private FieldBase item;
    private ConstantValueType selector;
    private ContainmentModeType containmentMode;
    private bool containmentModeSpecified;
    private ColumnType containmentComparison;
    private bool containmentComparisonSpecified;

    // Methods
    public Contains2()
    {
    }

    // Properties
    [XmlElement("FieldURI", typeof(FieldUri)), XmlElement("ExtendedFieldURI", typeof(ExtendedFieldUri)), XmlElement("IndexedFieldURI", typeof(IndexedFieldUri))]
    public FieldBase Item
    {
        get
        {
            return this.item;
        }
        set
        {
            this.item = value;
        }
    }

    public ConstantValueType Selector
    {
        get
        {
            return this.selector;
        }
        set
        {
            this.selector = value;
        }
    }

    [XmlAttribute]
    public ContainmentModeType ContainmentMode
    {
        get
        {
            return this.containmentMode;
        }
        set
        {
            this.containmentMode = value;
        }
    }

    [XmlIgnore]
    public bool ContainmentModeSpecified
    {
        get
        {
            return this.containmentModeSpecified;
        }
        set
        {
            this.containmentModeSpecified = value;
        }
    }

    [XmlAttribute]
    public ColumnType ContainmentComparison
    {
        get
        {
            return this.containmentComparison;
        }
        set
        {
            this.containmentComparison = value;
        }
    }

    [XmlIgnore]
    public bool ContainmentComparisonSpecified
    {
        get
        {
            return this.containmentComparisonSpecified;
        }
        set
        {
            this.containmentComparisonSpecified = value;
        }
    }
}
