/*
 * XML-serializable folder reference in the Exchange types namespace: a distinguished folder name
 * and a change key as attributes, plus a mailbox address.
 */
using RenvoNex.Outlook;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

[DebuggerStepThrough, DesignerCategory("code"), XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), Serializable, GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class FolderReference : ItemBaseType
{
    private MailboxAddress folderField;
    private DistinguishedFolderIdNameType idField;
    private string changeKeyField;

    [System.Runtime.CompilerServices.SpecialName]
    public MailboxAddress GetFolder()
    {
        return this.folderField;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFolder(MailboxAddress value)
    {
        this.folderField = value;
    }

    /// <summary>
    /// As a non-nullable enum with no Specified companion, this attribute is written even when it
    /// still holds its default value.
    /// </summary>
    [XmlAttribute]
    public DistinguishedFolderIdNameType Id
    {
        get
        {
            return this.idField;
        }
        set
        {
            this.idField = value;
        }
    }

    /// <summary>
    /// A null change key leaves the attribute out of the XML.
    /// </summary>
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
}
