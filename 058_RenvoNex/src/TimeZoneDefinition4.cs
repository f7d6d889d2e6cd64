/*
 * Describes a time zone as an Id attribute plus a list of transitions.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class TimeZoneDefinition4
{
    private TransitionItem[] items;
    private string id;

    /// <summary>
    /// Each entry's element name follows its runtime type: a SettingEntry2 is written as
    /// RecurringDayTransition, a plain TransitionItem as Transition, and reading maps names back to
    /// types. The other three types must derive from TransitionItem to sit in this array.
    /// </summary>
    [XmlElement("RecurringDayTransition", typeof(SettingEntry2)), XmlElement("RecurringDateTransition", typeof(spr5178)), XmlElement("AbsoluteDateTransition", typeof(spr7625)), XmlElement("Transition", typeof(TransitionItem))]
    public TransitionItem[] Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }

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
}
