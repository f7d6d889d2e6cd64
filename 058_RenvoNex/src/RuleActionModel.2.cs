/*
 * Holds the actions of a mail rule in a mutable form and converts them to and from the RuleAction
 * wire object. The internal constructor reads a RuleAction: a flag is set only when both its
 * "Specified" marker and its value are true, a folder target becomes a string id, and each mailbox
 * becomes a MailAddress. ToRuleAction reverses this. It writes every boolean with its Specified
 * marker set, and it emits collections, folder targets and the template only when they are
 * non-empty. Importance uses a sentinel of -1 to mean "not set", and that sentinel is carried
 * through both directions.
 */
using System;
using System.Collections.Specialized;
using RenvoNex;

internal sealed class RuleActionModel
{
    /// <summary>
    /// The value -1 is outside the normal enum range, so it marks "no importance". ToRuleAction
    /// then leaves MarkImportanceSpecified false.
    /// </summary>
    private const ImportanceLevel UnsetImportance = (ImportanceLevel)(-1);

    /// <summary>
    /// The collections start empty rather than null. Setters can still replace them with null,
    /// which ToRuleAction checks for.
    /// </summary>
    private StringCollection assignCategories = new StringCollection();
    private MailAddressCollection forwardAsAttachmentTo = new MailAddressCollection();
    private MailAddressCollection forwardTo = new MailAddressCollection();
    private ImportanceLevel importance = UnsetImportance;
    private MailAddressCollection redirectTo = new MailAddressCollection();
    private MailAddressCollection sendSmsAlertTo = new MailAddressCollection();

    //
    // RuleActionModel
    //

    public RuleActionModel()
    {
    }

    /// <summary>
    /// Rejects null, then copies each action kind. Targets and recipients that are absent on the
    /// source leave the defaults in place.
    /// </summary>
    internal RuleActionModel(RuleAction ruleAction)
    {
        if (ruleAction == null)
        {
            throw new ArgumentNullException("ruleAction");
        }
        if (ruleAction.AssignCategories != null)
        {
            // Appends the categories to the collection created by the field initializer.
            this.GetAssignCategories().AddRange(ruleAction.AssignCategories);
        }


        // The target's Item is either a FolderReference, whose id comes from ocq(), or a
        // DistinguishedFolderId, whose enum Id is stored as its name. Any other type leaves the
        // move id null.
        FolderTarget moveTarget = ruleAction.uzj();
        if (moveTarget != null && moveTarget.Item != null)
        {
            object moveFolderItem = moveTarget.Item;
            if (moveFolderItem is FolderReference)
            {
                this.SetMoveToFolderId(((FolderReference)moveFolderItem).ocq());
            }

            object moveDistinguishedItem = moveTarget.Item;
            if (moveDistinguishedItem is DistinguishedFolderId)
            {
                this.SetMoveToFolderId(((DistinguishedFolderId)moveDistinguishedItem).Id.ToString());
            }

        }

        // When DeleteSpecified is false, delete reads as false whatever the value is.
        this.SetDelete(ruleAction.DeleteSpecified && ruleAction.uzk());
        if (ruleAction.ForwardAsAttachmentToRecipients != null)
        {
            foreach (Mailbox current in ruleAction.ForwardAsAttachmentToRecipients)
            {
                // Recipients are wrapped one by one, so the source order is preserved.
                this.forwardAsAttachmentTo.Add(new MailAddress(current));
            }
        }
        if (ruleAction.ForwardToRecipients != null)
        {
            foreach (Mailbox current2 in ruleAction.ForwardToRecipients)
            {
                this.forwardTo.Add(new MailAddress(current2));
            }
        }
        if (ruleAction.RedirectToRecipients != null)
        {
            foreach (Mailbox current3 in ruleAction.RedirectToRecipients)
            {
                this.redirectTo.Add(new MailAddress(current3));
            }
        }
        if (ruleAction.SendSMSAlertToRecipients != null)
        {
            foreach (Mailbox current4 in ruleAction.SendSMSAlertToRecipients)
            {
                this.sendSmsAlertTo.Add(new MailAddress(current4));
            }
        }
        this.markAsRead = (ruleAction.MarkAsReadSpecified && ruleAction.uzt());
        // The cast keeps the numeric value. When importance is unspecified, the field gets the -1
        // sentinel.
        this.importance = (ruleAction.MarkImportanceSpecified ? (ImportanceLevel)ruleAction.uzl() : UnsetImportance);

        FolderTarget copyTarget = ruleAction.uzv();
        if (copyTarget != null && copyTarget.Item != null)
        {
            object copyFolderItem = copyTarget.Item;
            if (copyFolderItem is FolderReference)
            {
                this.SetCopyToFolderId(((FolderReference)copyFolderItem).ocq());
            }

            object copyDistinguishedItem = copyTarget.Item;
            if (copyDistinguishedItem is DistinguishedFolderId)
            {
                this.SetCopyToFolderId(((DistinguishedFolderId)copyDistinguishedItem).Id.ToString());
            }

        }

        this.permanentDelete = (ruleAction.PermanentDeleteSpecified && ruleAction.uzs());


        // The template id is copied only when a reply template item is present.
        ItemIdentifier replyTemplate = ruleAction.uzx();
        if (replyTemplate != null)
        {
            this.templateId = replyTemplate.Id;

        }

        this.stopProcessingRules = (ruleAction.StopProcessingRulesSpecified && ruleAction.uzy());
    }

    //
    // Accessors
    //

    public StringCollection GetAssignCategories()
    {
        return this.assignCategories;
    }

    /// <summary>
    /// Replaces the whole collection rather than copying into it. Later changes made to the passed
    /// collection are therefore seen by this model.
    /// </summary>
    public void SetAssignCategories(StringCollection value)
    {
        this.assignCategories = value;
    }

    public string GetMoveToFolderId()
    {
        return this.moveToFolderId;
    }

    public void SetMoveToFolderId(string value)
    {
        this.moveToFolderId = value;
    }

    public bool GetDelete()
    {
        return this.delete;
    }

    public void SetDelete(bool value)
    {
        this.delete = value;
    }

    public MailAddressCollection GetForwardAsAttachmentTo()
    {
        return this.forwardAsAttachmentTo;
    }

    public void SetForwardAsAttachmentTo(MailAddressCollection value)
    {
        this.forwardAsAttachmentTo = value;
    }

    public MailAddressCollection GetForwardTo()
    {
        return this.forwardTo;
    }

    public void SetForwardTo(MailAddressCollection value)
    {
        this.forwardTo = value;
    }

    public ImportanceLevel GetImportance()
    {
        return this.importance;
    }

    public void SetImportance(ImportanceLevel value)
    {
        this.importance = value;
    }

    public bool GetMarkAsRead()
    {
        return this.markAsRead;
    }

    public void SetMarkAsRead(bool value)
    {
        this.markAsRead = value;
    }

    public string GetCopyToFolderId()
    {
        return this.copyToFolderId;
    }

    public void SetCopyToFolderId(string value)
    {
        this.copyToFolderId = value;
    }

    public bool GetPermanentDelete()
    {
        return this.permanentDelete;
    }

    public void SetPermanentDelete(bool value)
    {
        this.permanentDelete = value;
    }

    public MailAddressCollection GetRedirectTo()
    {
        return this.redirectTo;
    }

    public void SetRedirectTo(MailAddressCollection value)
    {
        this.redirectTo = value;
    }

    public MailAddressCollection GetSendSmsAlertTo()
    {
        return this.sendSmsAlertTo;
    }

    public void SetSendSmsAlertTo(MailAddressCollection value)
    {
        this.sendSmsAlertTo = value;
    }

    public string GetTemplateId()
    {
        return this.templateId;
    }

    public void SetTemplateId(string value)
    {
        this.templateId = value;
    }

    public bool GetStopProcessingRules()
    {
        return this.stopProcessingRules;
    }

    public void SetStopProcessingRules(bool value)
    {
        this.stopProcessingRules = value;
    }


    //
    // Private fields
    //

    private string moveToFolderId;
    private bool delete;
    private bool markAsRead;
    private string copyToFolderId;
    private bool permanentDelete;
    private string templateId;
    private bool stopProcessingRules;

    //
    // Internal methods
    //

    internal RuleAction ToRuleAction()
    {
        // Booleans are always written as specified. A model read from a RuleAction where a flag
        // was unspecified therefore comes back with that flag explicitly false.
        RuleAction action = new RuleAction();
        if (this.GetAssignCategories() != null && this.GetAssignCategories().Count > 0)
        {
            action.AssignCategories = new string[this.GetAssignCategories().Count];
            this.GetAssignCategories().CopyTo(action.AssignCategories, 0);
        }
        // A null or empty id adds no copy target. Otherwise FolderIdParser turns the string back
        // into a folder id object.
        if (!string.IsNullOrEmpty(this.GetCopyToFolderId()))
        {
            action.uzp(new FolderTarget());
            action.uzv().Item = FolderIdParser.ParseFolderId(this.GetCopyToFolderId());
        }
        if (!string.IsNullOrEmpty(this.GetMoveToFolderId()))
        {
            action.uzi(new FolderTarget());
            action.uzj().Item = FolderIdParser.ParseFolderId(this.GetMoveToFolderId());
        }
        action.uzl(this.GetDelete());
        action.DeleteSpecified = true;
        if (this.GetForwardAsAttachmentTo() != null && this.GetForwardAsAttachmentTo().Count > 0)
        {
            action.ForwardAsAttachmentToRecipients = new Mailbox[this.GetForwardAsAttachmentTo().Count];
            for (int i = 0; i < this.GetForwardAsAttachmentTo().Count; i++)
            {
                // tk() converts each MailAddress back to a Mailbox at the same index.
                action.ForwardAsAttachmentToRecipients[i] = this.GetForwardAsAttachmentTo()[i].tk();
            }
        }
        if (this.GetForwardTo() != null && this.GetForwardTo().Count > 0)
        {
            action.ForwardToRecipients = new Mailbox[this.GetForwardTo().Count];
            for (int j = 0; j < this.GetForwardTo().Count; j++)
            {
                action.ForwardToRecipients[j] = this.GetForwardTo()[j].tk();
            }
        }
        // Importance is written only when it is not the -1 sentinel. The cast keeps the number, so
        // level 2 becomes ImportanceLevel2 value 2.
        if (this.GetImportance() != UnsetImportance)
        {
            action.uzi((ImportanceLevel2)this.GetImportance());
            action.MarkImportanceSpecified = true;
        }
        action.uzu(this.markAsRead);
        action.MarkAsReadSpecified = true;
        action.uzh(this.GetPermanentDelete());
        action.PermanentDeleteSpecified = true;
        if (this.GetRedirectTo() != null && this.GetRedirectTo().Count > 0)
        {
            action.RedirectToRecipients = new Mailbox[this.GetRedirectTo().Count];
            for (int k = 0; k < this.GetRedirectTo().Count; k++)
            {
                action.RedirectToRecipients[k] = this.GetRedirectTo()[k].tk();
            }
        }
        if (this.GetSendSmsAlertTo() != null && this.GetSendSmsAlertTo().Count > 0)
        {
            action.SendSMSAlertToRecipients = new Mailbox[this.GetSendSmsAlertTo().Count];
            for (int l = 0; l < this.GetSendSmsAlertTo().Count; l++)
            {
                action.SendSMSAlertToRecipients[l] = this.GetSendSmsAlertTo()[l].tk();
            }
        }
        // A template item is emitted only for a non-empty id. Otherwise the reply template stays
        // unset.
        if (!string.IsNullOrEmpty(this.GetTemplateId()))
        {
            action.uzi(new ItemIdentifier());
            action.uzx().Id = this.GetTemplateId();
        }
        action.uzq(this.GetStopProcessingRules());
        action.StopProcessingRulesSpecified = true;
        return action;
    }
}
