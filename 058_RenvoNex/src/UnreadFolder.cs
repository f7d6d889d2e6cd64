/*
 * Extends FolderBase with a SharingRecipient value and an unread count, each held in a private
 * field behind Get/Set methods that do no checks.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

[Serializable, XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/types"), GeneratedCode("System.Xml", "2.0.50727.3053"), DebuggerStepThrough, DesignerCategory("code")]
internal class UnreadFolder : FolderBase
{
    private SharingRecipient searchInfo;
    private int unreadCount;
    /// <summary>
    /// Independent of unreadCount: SetUnreadCount leaves this flag alone, and XmlIgnore keeps the
    /// flag out of the XML.
    /// </summary>
    private bool unreadCountSpecified;

    [SpecialName]
    public SharingRecipient GetSearchInfo()
    {
        return this.searchInfo;
    }

    [SpecialName]
    public void SetSearchInfo(SharingRecipient value)
    {
        this.searchInfo = value;
    }

    [SpecialName]
    public int GetUnreadCount()
    {
        return this.unreadCount;
    }

    [SpecialName]
    public void SetUnreadCount(int value)
    {
        this.unreadCount = value;
    }

    [XmlIgnore]
    public bool UnreadCountSpecified
    {
        get
        {
            return this.unreadCountSpecified;
        }
        set
        {
            this.unreadCountSpecified = value;
        }
    }
}
