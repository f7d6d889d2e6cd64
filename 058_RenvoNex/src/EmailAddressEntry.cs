/*
 * Holds one address-list entry for XML: four attributes describe the entry and the element's text
 * carries the value itself; XmlSerializer reads and writes it through the public properties, none
 * of which check their input.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class EmailAddressEntry
{
    private AttendeeType key;
    private string name;
    private string routingType;
    private FolderKind mailboxType;
    private bool mailboxTypeSpecified;
    private string textValue;

    [XmlAttribute]
    public AttendeeType Key
    {
        get
        {
            return this.key;
        }
        set
        {
            this.key = value;
        }
    }

    [XmlAttribute]
    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    [XmlAttribute]
    public string RoutingType
    {
        get
        {
            return this.routingType;
        }
        set
        {
            this.routingType = value;
        }
    }

    [XmlAttribute]
    public FolderKind MailboxType
    {
        get
        {
            return this.mailboxType;
        }
        set
        {
            this.mailboxType = value;
        }
    }

    /// <summary>
    /// By XmlSerializer's naming rule, MailboxType is written only while this is true, and reading
    /// sets it when the attribute is present. Without it, a mailbox type equal to the enum's
    /// default could not be told apart from an absent one.
    /// </summary>
    [XmlIgnore]
    public bool MailboxTypeSpecified
    {
        get
        {
            return this.mailboxTypeSpecified;
        }
        set
        {
            this.mailboxTypeSpecified = value;
        }
    }

    /// <summary>
    /// XmlText puts this string in as the element's character content, not as a child element or
    /// attribute.
    /// </summary>
    [XmlText]
    public string Value
    {
        get
        {
            return this.textValue;
        }
        set
        {
            this.textValue = value;
        }
    }
}
