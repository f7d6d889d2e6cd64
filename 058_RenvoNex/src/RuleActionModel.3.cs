/// <summary>
/// Friendly model of an inbox rule's actions that converts to and from the RuleActions wire type.
/// Folders are held as strings in the form FolderIdParser reads.
/// </summary>
internal sealed class RuleActionModel {

    private string copyToFolderField;
    private bool deleteField;
    private bool markAsReadField;
    private string moveToFolderField;
    private bool permanentDeleteField;
    private string itemIdField;
    private bool stopProcessingRulesField;
    /// <summary>
    /// Collections start empty rather than null, so callers can add to them at once; setters may
    /// still replace them with null.
    /// </summary>
    private System.Collections.Specialized.StringCollection assignCategoriesField = new System.Collections.Specialized.StringCollection();
    private RenvoNex.MailAddressCollection forwardAsAttachmentToRecipientsField = new RenvoNex.MailAddressCollection();
    private RenvoNex.MailAddressCollection forwardToRecipientsField = new RenvoNex.MailAddressCollection();
    private RenvoNex.Implementation.Webservice.Data.ImportanceType importanceField = RenvoNex.Implementation.Webservice.Data.ImportanceType.Undefined;
    private RenvoNex.MailAddressCollection redirectToRecipientsField = new RenvoNex.MailAddressCollection();
    private RenvoNex.MailAddressCollection sendSmsAlertToRecipientsField = new RenvoNex.MailAddressCollection();

    public RuleActionModel() {
    }

    /// <summary>
    /// Reads a wire object; any collection the server left out stays empty here rather than
    /// becoming null.
    /// </summary>
    internal RuleActionModel(RuleActions ruleAction) {
        if (ruleAction == null) {
            throw new System.ArgumentNullException("ruleAction");
        }
        if (ruleAction.AssignCategories != null) {
            this.GetAssignCategories().AddRange(ruleAction.AssignCategories);
        }
        // An ItemId folder becomes its key string and a distinguished folder its enum name, both
        // readable again by FolderIdParser. Any other item type leaves the folder null.
        if (ruleAction.GetDeleteAction() != null && ruleAction.GetDeleteAction().Item != null) {
            if (ruleAction.GetDeleteAction().Item is ItemId) {
                this.SetCopyToFolder(((ItemId)ruleAction.GetDeleteAction().Item).GetKeyString());
            }
            if (ruleAction.GetDeleteAction().Item is FolderReference) {
                this.SetCopyToFolder(((FolderReference)ruleAction.GetDeleteAction().Item).Id.ToString());
            }
        }
        // A flag counts only when the server both marked it as specified and set it to true; an
        // unspecified flag reads as false.
        this.SetDelete(ruleAction.DeleteSpecified && ruleAction.GetDeleteFlag());
        if (ruleAction.ForwardAsAttachmentToRecipients != null) {
            foreach (MailboxAddress address in ruleAction.ForwardAsAttachmentToRecipients) {
                this.forwardAsAttachmentToRecipientsField.Add(new RenvoNex.MailAddress(address));
            }
        }
        if (ruleAction.ForwardToRecipients != null) {
            foreach (MailboxAddress address in ruleAction.ForwardToRecipients) {
                this.forwardToRecipientsField.Add(new RenvoNex.MailAddress(address));
            }
        }
        if (ruleAction.RedirectToRecipients != null) {
            foreach (MailboxAddress address in ruleAction.RedirectToRecipients) {
                this.redirectToRecipientsField.Add(new RenvoNex.MailAddress(address));
            }
        }
        if (ruleAction.SendSMSAlertToRecipients != null) {
            foreach (MailboxAddress address in ruleAction.SendSMSAlertToRecipients) {
                this.sendSmsAlertToRecipientsField.Add(new RenvoNex.MailAddress(address));
            }
        }
        this.markAsReadField = ruleAction.MarkAsReadSpecified && ruleAction.GetMarkAsRead();
        // The cast keeps the numeric value, so the two importance enums must keep matching values.
        // Undefined stands for "not specified".
        this.importanceField = ruleAction.MarkImportanceSpecified
            ? (RenvoNex.Implementation.Webservice.Data.ImportanceType)ruleAction.GetImportance()
            : RenvoNex.Implementation.Webservice.Data.ImportanceType.Undefined;
        if (ruleAction.GetMoveAction() != null && ruleAction.GetMoveAction().Item != null) {
            if (ruleAction.GetMoveAction().Item is ItemId) {
                this.SetMoveToFolder(((ItemId)ruleAction.GetMoveAction().Item).GetKeyString());
            }
            if (ruleAction.GetMoveAction().Item is FolderReference) {
                this.SetMoveToFolder(((FolderReference)ruleAction.GetMoveAction().Item).Id.ToString());
            }
        }
        this.permanentDeleteField = ruleAction.PermanentDeleteSpecified && ruleAction.GetPermanentDelete();
        if (ruleAction.GetFilter() != null) {
            this.itemIdField = ruleAction.GetFilter().Id;
        }
        this.stopProcessingRulesField = ruleAction.StopProcessingRulesSpecified && ruleAction.GetStopProcessingRules();
    }

    public System.Collections.Specialized.StringCollection GetAssignCategories() {
        return this.assignCategoriesField;
    }

    public void SetAssignCategories(System.Collections.Specialized.StringCollection value) {
        this.assignCategoriesField = value;
    }

    public string GetCopyToFolder() {
        return this.copyToFolderField;
    }

    public void SetCopyToFolder(string value) {
        this.copyToFolderField = value;
    }

    public bool GetDelete() {
        return this.deleteField;
    }

    public void SetDelete(bool value) {
        this.deleteField = value;
    }

    public RenvoNex.MailAddressCollection GetForwardAsAttachmentRecipients() {
        return this.forwardAsAttachmentToRecipientsField;
    }

    public void SetForwardAsAttachmentRecipients(RenvoNex.MailAddressCollection value) {
        this.forwardAsAttachmentToRecipientsField = value;
    }

    public RenvoNex.MailAddressCollection GetForwardRecipients() {
        return this.forwardToRecipientsField;
    }

    public void SetForwardRecipients(RenvoNex.MailAddressCollection value) {
        this.forwardToRecipientsField = value;
    }

    public RenvoNex.Implementation.Webservice.Data.ImportanceType GetImportance() {
        return this.importanceField;
    }

    public void SetImportance(RenvoNex.Implementation.Webservice.Data.ImportanceType value) {
        this.importanceField = value;
    }

    public bool GetMarkAsRead() {
        return this.markAsReadField;
    }

    public void SetMarkAsRead(bool value) {
        this.markAsReadField = value;
    }

    public string GetMoveToFolder() {
        return this.moveToFolderField;
    }

    public void SetMoveToFolder(string value) {
        this.moveToFolderField = value;
    }

    public bool GetPermanentDelete() {
        return this.permanentDeleteField;
    }

    public void SetPermanentDelete(bool value) {
        this.permanentDeleteField = value;
    }

    public RenvoNex.MailAddressCollection GetRedirectRecipients() {
        return this.redirectToRecipientsField;
    }

    public void SetRedirectRecipients(RenvoNex.MailAddressCollection value) {
        this.redirectToRecipientsField = value;
    }

    public RenvoNex.MailAddressCollection GetSendSmsAlertRecipients() {
        return this.sendSmsAlertToRecipientsField;
    }

    public void SetSendSmsAlertRecipients(RenvoNex.MailAddressCollection value) {
        this.sendSmsAlertToRecipientsField = value;
    }

    public string GetItemId() {
        return this.itemIdField;
    }

    public void SetItemId(string value) {
        this.itemIdField = value;
    }

    public bool GetStopProcessingRules() {
        return this.stopProcessingRulesField;
    }

    public void SetStopProcessingRules(bool value) {
        this.stopProcessingRulesField = value;
    }

    /// <summary>
    /// Builds the wire object. A folder string that FolderIdParser cannot read throws
    /// ArgumentException here, not when it was set.
    /// </summary>
    internal RuleActions ToRuleAction() {
        RuleActions ruleAction = new RuleActions();

        // Collections that are null or empty are left null on the wire, so the element is omitted
        // rather than sent empty.
        if (this.GetAssignCategories() != null && this.GetAssignCategories().Count > 0) {
            ruleAction.AssignCategories = new string[this.GetAssignCategories().Count];
            this.GetAssignCategories().CopyTo(ruleAction.AssignCategories, 0);
        }

        if (!string.IsNullOrEmpty(this.GetCopyToFolder())) {
            ruleAction.SetDeleteAction(new FolderIdChoice());
            ruleAction.GetDeleteAction().Item = FolderIdParser.ParseFolderId(this.GetCopyToFolder());
        }

        // Boolean actions are always sent as specified, so false is sent explicitly instead of
        // being left out.
        ruleAction.SetDeleteFlag(this.GetDelete());
        ruleAction.DeleteSpecified = true;

        if (this.GetForwardAsAttachmentRecipients() != null && this.GetForwardAsAttachmentRecipients().Count > 0) {
            ruleAction.ForwardAsAttachmentToRecipients = new MailboxAddress[this.GetForwardAsAttachmentRecipients().Count];
            for (int i = 0; i < this.GetForwardAsAttachmentRecipients().Count; i++) {
                ruleAction.ForwardAsAttachmentToRecipients[i] = this.GetForwardAsAttachmentRecipients()[i].wtq();
            }
        }

        if (this.GetForwardRecipients() != null && this.GetForwardRecipients().Count > 0) {
            ruleAction.ForwardToRecipients = new MailboxAddress[this.GetForwardRecipients().Count];
            for (int i = 0; i < this.GetForwardRecipients().Count; i++) {
                ruleAction.ForwardToRecipients[i] = this.GetForwardRecipients()[i].wtq();
            }
        }

        ruleAction.SetMarkAsRead(this.markAsReadField);
        ruleAction.MarkAsReadSpecified = true;

        // Importance is only sent when it was set, so Undefined never reaches the wire.
        if (this.GetImportance() != RenvoNex.Implementation.Webservice.Data.ImportanceType.Undefined) {
            ruleAction.SetImportance((RenvoNex.Implementation.Webservice.Reference.ImportanceChoicesType)this.GetImportance());
            ruleAction.MarkImportanceSpecified = true;
        }

        if (!string.IsNullOrEmpty(this.GetMoveToFolder())) {
            ruleAction.SetMoveAction(new FolderIdChoice());
            ruleAction.GetMoveAction().Item = FolderIdParser.ParseFolderId(this.GetMoveToFolder());
        }

        ruleAction.SetPermanentDelete(this.GetPermanentDelete());
        ruleAction.PermanentDeleteSpecified = true;

        if (this.GetRedirectRecipients() != null && this.GetRedirectRecipients().Count > 0) {
            ruleAction.RedirectToRecipients = new MailboxAddress[this.GetRedirectRecipients().Count];
            for (int i = 0; i < this.GetRedirectRecipients().Count; i++) {
                ruleAction.RedirectToRecipients[i] = this.GetRedirectRecipients()[i].wtq();
            }
        }

        if (this.GetSendSmsAlertRecipients() != null && this.GetSendSmsAlertRecipients().Count > 0) {
            ruleAction.SendSMSAlertToRecipients = new MailboxAddress[this.GetSendSmsAlertRecipients().Count];
            for (int i = 0; i < this.GetSendSmsAlertRecipients().Count; i++) {
                ruleAction.SendSMSAlertToRecipients[i] = this.GetSendSmsAlertRecipients()[i].wtq();
            }
        }

        // The filter id is sent only when it is non-empty; a null or empty value leaves the filter
        // out.
        if (!string.IsNullOrEmpty(this.GetItemId())) {
            ruleAction.SetFilter(new ItemIdType());
            ruleAction.GetFilter().Id = this.GetItemId();
        }

        ruleAction.SetStopProcessingRules(this.GetStopProcessingRules());
        ruleAction.StopProcessingRulesSpecified = true;
        return ruleAction;
    }
}
