using System;
using System.Collections.Specialized;
using RenvoNex;

/// <summary>
/// Editable form of an inbox rule's actions. The constructor reads the wire type and ToRuleActions
/// writes it back out.
/// </summary>
internal sealed class RuleActionModel
{
    /// <summary>
    /// Sentinel meaning "importance not set". Nothing is sent for it, because ToRuleActions emits
    /// MarkImportance only when it differs.
    /// </summary>
    private const TimeOffsetKind UnsetImportance = (TimeOffsetKind)(-1);

    public RuleActionModel() { }

    internal RuleActionModel(RuleActionsType ruleAction)
    {
        if (ruleAction == null)
        {
            throw new ArgumentNullException("ruleAction");
        }
        if (ruleAction.AssignCategories != null)
        {
            this.AssignedCategories.AddRange(ruleAction.AssignCategories);
        }
        // The wire CopyToFolder is stored in MoveToFolderId, and ToRuleActions writes
        // MoveToFolderId back into CopyToFolder, so a round trip keeps each folder in its slot.
        if (ruleAction.CopyToFolder != null && ruleAction.CopyToFolder.Item != null)
        {
            if (ruleAction.CopyToFolder.Item is FolderIdType)
            {
                // The string is later passed to FolderIdParser.ParseFolderId, so it must keep the
                // form that parser accepts.
                MoveToFolderId = ((FolderIdType)ruleAction.CopyToFolder.Item).ToStringPath();
            }
            if (ruleAction.CopyToFolder.Item is DistinguishedFolderIdType)
            {
                // The distinguished name is stored as its enum text, which ParseFolderId reads
                // back case-insensitively.
                MoveToFolderId = ((DistinguishedFolderIdType)ruleAction.CopyToFolder.Item).Id.ToString();
            }
        }
        // An unspecified Delete reads as false, and ToRuleActions always sends it as specified, so
        // after a round trip an absent flag arrives as an explicit false.
        this.Delete = ruleAction.DeleteSpecified && ruleAction.Delete;
        if (ruleAction.ForwardAsAttachmentToRecipients != null)
        {
            foreach (EmailAddressType obj in ruleAction.ForwardAsAttachmentToRecipients)
            {
                ForwardAsAttachmentRecipients.Add(new MailAddress(obj));
            }
        }
        if (ruleAction.ForwardToRecipients != null)
        {
            foreach (EmailAddressType obj in ruleAction.ForwardToRecipients)
            {
                ForwardRecipients.Add(new MailAddress(obj));
            }
        }
        if (ruleAction.RedirectToRecipients != null)
        {
            foreach (EmailAddressType obj in ruleAction.RedirectToRecipients)
            {
                RedirectRecipients.Add(new MailAddress(obj));
            }
        }
        if (ruleAction.SendSMSAlertToRecipients != null)
        {
            foreach (EmailAddressType obj in ruleAction.SendSMSAlertToRecipients)
            {
                SendSmsAlertRecipients.Add(new MailAddress(obj));
            }
        }

        this.MarkAsRead = ruleAction.MarkAsReadSpecified && ruleAction.MarkAsRead;

        // The cast keeps the numeric value of the wire importance, and ToRuleActions casts it back
        // unchanged.
        this.MarkImportance =
            ruleAction.MarkImportanceSpecified ? (TimeOffsetKind)ruleAction.MarkImportance : UnsetImportance;
        // The wire MoveToFolder is stored in CopyToFolderId and written back to MoveToFolder,
        // which mirrors the CopyToFolder mapping above.
        if (ruleAction.MoveToFolder != null && ruleAction.MoveToFolder.Item != null)
        {
            if (ruleAction.MoveToFolder.Item is FolderIdType)
            {
                CopyToFolderId = ((FolderIdType)ruleAction.MoveToFolder.Item).ToStringPath();
            }
            if (ruleAction.MoveToFolder.Item is DistinguishedFolderIdType)
            {
                CopyToFolderId = ((DistinguishedFolderIdType)ruleAction.MoveToFolder.Item).Id.ToString();
            }
        }
        this.PermanentDelete = ruleAction.PermanentDeleteSpecified && ruleAction.PermanentDelete;
        // Only the Id is kept. Any change key on the target folder is not carried over.
        if (ruleAction.TargetFolderId != null)
        {
            TargetFolderId = ruleAction.TargetFolderId.Id;
        }
        this.StopProcessingRules = ruleAction.StopProcessingRulesSpecified && ruleAction.StopProcessingRules;
    }

    public StringCollection AssignedCategories
    {
        get
        {
            return this.categories;
        }
        set
        {
            this.categories = value;
        }
    }

    public string MoveToFolderId
    {
        get
        {
            return this.copyToFolder;
        }
        set
        {
            this.copyToFolder = value;
        }
    }

    public bool Delete
    {
        get
        {
            return this.deleteMessage;
        }
        set
        {
            this.deleteMessage = value;
        }
    }
    public MailAddressCollection ForwardAsAttachmentRecipients { get; set; } = new MailAddressCollection();

    public MailAddressCollection ForwardRecipients { get; set; } = new MailAddressCollection();

    public TimeOffsetKind MarkImportance { get; set; } = UnsetImportance;

    public string CopyToFolderId
    {
        get
        {
            return this.moveToFolder;
        }
        set
        {
            this.moveToFolder = value;
        }
    }

    public bool MarkAsRead
    {
        get
        {
            return this.markAsReadFlag;
        }
        set
        {
            this.markAsReadFlag = value;
        }
    }

    public bool PermanentDelete { get; set; } = false;

    public MailAddressCollection RedirectRecipients { get; set; } = new MailAddressCollection();
    public MailAddressCollection SendSmsAlertRecipients { get; set; } = new MailAddressCollection();

    public string TargetFolderId { get; set; } = null;

    public bool StopProcessingRules { get; set; } = false;

    /// <summary>
    /// Builds the wire form. Collections and folder ids are emitted only when they are non-empty,
    /// so an empty value leaves that element out.
    /// </summary>
    internal RuleActionsType ToRuleActions()
    {
        RuleActionsType r = new RuleActionsType();
        // A null collection is treated the same as an empty one, so a setter given null does not
        // throw here.
        if (this.AssignedCategories != null && this.AssignedCategories.Count > 0)
        {
            r.AssignCategories = new string[this.AssignedCategories.Count];
            this.AssignedCategories.CopyTo(r.AssignCategories, 0);
        }
        if (MarkImportance != UnsetImportance)
        {
            r.MarkImportance = (MessageLevel)MarkImportance;
            r.MarkImportanceSpecified = true;
        }
        if (!String.IsNullOrEmpty(MoveToFolderId))
        {
            r.CopyToFolder = new FolderDataInfo();
            // ParseFolderId throws ArgumentException for a string it cannot read, so a bad folder
            // id fails the whole conversion.
            r.CopyToFolder.Item = FolderIdParser.ParseFolderId(MoveToFolderId);
        }
        if (ForwardAsAttachmentRecipients != null && ForwardAsAttachmentRecipients.Count > 0)
        {
            r.ForwardAsAttachmentToRecipients = new EmailAddressType[ForwardAsAttachmentRecipients.Count];
            // Each recipient is converted in place. A null entry in the collection would throw.
            for (int i = 0; i < ForwardAsAttachmentRecipients.Count; i++)
            {
                r.ForwardAsAttachmentToRecipients[i] = ForwardAsAttachmentRecipients[i].ToEmailAddressRecord();
            }
        }
        if (ForwardRecipients != null && ForwardRecipients.Count > 0)
        {
            r.ForwardToRecipients = new EmailAddressType[ForwardRecipients.Count];
            for (int i = 0; i < ForwardRecipients.Count; i++)
            {
                r.ForwardToRecipients[i] = ForwardRecipients[i].ToEmailAddressRecord();
            }
        }
        if (RedirectRecipients != null && RedirectRecipients.Count > 0)
        {
            r.RedirectToRecipients = new EmailAddressType[RedirectRecipients.Count];
            for (int i = 0; i < RedirectRecipients.Count; i++)
            {
                r.RedirectToRecipients[i] = RedirectRecipients[i].ToEmailAddressRecord();
            }
        }
        if (SendSmsAlertRecipients != null && SendSmsAlertRecipients.Count > 0)
        {
            r.SendSMSAlertToRecipients = new EmailAddressType[SendSmsAlertRecipients.Count];
            for (int i = 0; i < SendSmsAlertRecipients.Count; i++)
            {
                r.SendSMSAlertToRecipients[i] = SendSmsAlertRecipients[i].ToEmailAddressRecord();
            }
        }
        if (!String.IsNullOrEmpty(CopyToFolderId))
        {
            r.MoveToFolder = new FolderDataInfo();
            r.MoveToFolder.Item = FolderIdParser.ParseFolderId(CopyToFolderId);
        }
        if (!String.IsNullOrEmpty(TargetFolderId))
        {
            r.TargetFolderId = new ItemId();
            r.TargetFolderId.Id = TargetFolderId;
        }
        // The four flags are always sent with Specified set, so a false value is sent explicitly
        // rather than left out.
        r.Delete = Delete;
        r.DeleteSpecified = true;
        r.MarkAsRead = MarkAsRead;
        r.MarkAsReadSpecified = true;
        r.PermanentDelete = PermanentDelete;
        r.PermanentDeleteSpecified = true;
        r.StopProcessingRules = StopProcessingRules;
        r.StopProcessingRulesSpecified = true;
        return r;
    }

    private StringCollection categories = new StringCollection();
    private string copyToFolder = null;
    private bool deleteMessage = false;
    private string moveToFolder = null;
    private bool markAsReadFlag = false;
}
