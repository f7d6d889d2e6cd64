/*
 * Identifies a user by one string that can appear under any of four element names.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
internal class UserIdentity2
{
    private string item;
    private ImportanceLevel itemElementName;

    /// <summary>
    /// All four choices are strings, so the type cannot pick the name. XmlChoiceIdentifier makes
    /// XmlSerializer write Item under the element named by ItemElementName, and set that field from
    /// the name it reads back.
    /// </summary>
    [XmlElement("PrincipalName", typeof(string)), XmlElement("SID", typeof(string)), XmlElement("SmtpAddress", typeof(string)), XmlElement("PrimarySmtpAddress", typeof(string)), XmlChoiceIdentifier("ItemElementName")]
    public string Item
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

    [XmlIgnore]
    public ImportanceLevel ItemElementName
    {
        get
        {
            return this.itemElementName;
        }
        set
        {
            this.itemElementName = value;
        }
    }
}
