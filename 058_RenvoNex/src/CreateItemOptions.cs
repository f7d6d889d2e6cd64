using RenvoNex.Implementation.Webservice.Reference;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[XmlType(Namespace="http://schemas.microsoft.com/exchange/services/2006/messages")]
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class CreateItemOptions : ResponseMessageBase
{
    private FolderIdChoice savedItemFolder;
    private ItemBag folderTarget;
    private MessageDispositionType messageDisposition;
    private bool messageDispositionSpecified;
    private CalendarItemCreateOrDeleteOperationType sendMeetingInvitations;
    private bool sendMeetingInvitationsSpecified;

    public FolderIdChoice GetSavedItemFolder()
    {
        return this.savedItemFolder;
    }

    public void SetSavedItemFolder(FolderIdChoice value)
    {
        this.savedItemFolder = value;
    }

    public ItemBag GetFolderTarget()
    {
        return this.folderTarget;
    }

    public void SetFolderTarget(ItemBag value)
    {
        this.folderTarget = value;
    }

    [XmlAttribute]
    public MessageDispositionType MessageDisposition
    {
        get
        {
            return this.messageDisposition;
        }
        set
        {
            this.messageDisposition = value;
        }
    }

    [XmlIgnore]
    public bool MessageDispositionSpecified
    {
        get
        {
            return this.messageDispositionSpecified;
        }
        set
        {
            this.messageDispositionSpecified = value;
        }
    }

    [XmlAttribute]
    public CalendarItemCreateOrDeleteOperationType SendMeetingInvitations
    {
        get
        {
            return this.sendMeetingInvitations;
        }
        set
        {
            this.sendMeetingInvitations = value;
        }
    }

    [XmlIgnore]
    public bool SendMeetingInvitationsSpecified
    {
        get
        {
            return this.sendMeetingInvitationsSpecified;
        }
        set
        {
            this.sendMeetingInvitationsSpecified = value;
        }
    }
}
