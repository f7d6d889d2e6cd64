/*
 * XML-serializable identifier in the Exchange types namespace for one occurrence of a recurring
 * item, given by the master's id, a change key and the occurrence's index.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[DesignerCategory("code"), DebuggerStepThrough, Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class OccurrenceItemId : BaseEntity
{
    private string recurringMasterIdField;
    private string changeKeyField;
    private int instanceIndexField;

    [XmlAttribute]
    public string RecurringMasterId
    {
        get
        {
            return this.recurringMasterIdField;
        }
        set
        {
            this.recurringMasterIdField = value;
        }
    }

    [XmlAttribute]
    public string ChangeKey
    {
        get
        {
            return this.changeKeyField;
        }
        set
        {
            this.changeKeyField = value;
        }
    }

    /// <summary>
    /// A non-nullable int attribute, so it is written even when left at 0.
    /// </summary>
    [XmlAttribute]
    public int InstanceIndex
    {
        get
        {
            return this.instanceIndexField;
        }
        set
        {
            this.instanceIndexField = value;
        }
    }
}
