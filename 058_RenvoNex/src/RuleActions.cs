using System.Xml.Serialization;
using System.Diagnostics;
using System.ComponentModel;
using System;
using System.CodeDom.Compiler;
using RenvoNex.Implementation.Webservice.Reference;

/// <summary>
/// Inbox rule actions sent to the server. Each value-typed action has a matching Specified flag
/// that XmlSerializer consults, so the action is written only when its flag is true.
/// </summary>
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/exchange/services/2006/types")]
[System.ComponentModel.DesignerCategoryAttribute("code")]
internal class RuleActions {
    
    private string[] assignCategoriesField;
    
    private FolderIdChoice copyToFolderField;
    
    private bool deleteField;
    
    private bool deleteFieldSpecified;
    
    private MailboxAddress[] forwardAsAttachmentToRecipientsField;
    
    private MailboxAddress[] forwardToRecipientsField;
    
    private ImportanceChoicesType markImportanceField;
    
    private bool markImportanceFieldSpecified;
    
    private bool markAsReadField;
    
    private bool markAsReadFieldSpecified;
    
    private FolderIdChoice moveToFolderField;
    
    private bool permanentDeleteField;
    
    private bool permanentDeleteFieldSpecified;
    
    private MailboxAddress[] redirectToRecipientsField;
    
    private MailboxAddress[] sendSMSAlertToRecipientsField;
    
    private ItemIdType filterField;
    
    private bool stopProcessingRulesField;
    
    private bool stopProcessingRulesFieldSpecified;
    
    /// <summary>
    /// A null array omits the element entirely, while an empty array writes an empty element.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("String", IsNullable=false)]
    public string[] AssignCategories {
        get {
            return this.assignCategoriesField;
        }
        set {
            this.assignCategoriesField = value;
        }
    }
    
    /// <summary>
    /// This pair reads and writes the copy-to-folder target despite the name; the move target is a
    /// separate field.
    /// </summary>
    public FolderIdChoice GetDeleteAction() {
        return this.copyToFolderField;
    }
    
    public void SetDeleteAction(FolderIdChoice value) {
        this.copyToFolderField = value;
    }
    
    /// <summary>
    /// The flag value alone is ignored on output; DeleteSpecified must also be set or the element
    /// is omitted.
    /// </summary>
    public bool GetDeleteFlag() {
        return this.deleteField;
    }
    
    public void SetDeleteFlag(bool value) {
        this.deleteField = value;
    }
    
    /// <summary>
    /// Kept out of the XML itself; only gates whether the delete element is emitted. Setting a
    /// delete flag of false still requires this to be true to send it.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool DeleteSpecified {
        get {
            return this.deleteFieldSpecified;
        }
        set {
            this.deleteFieldSpecified = value;
        }
    }
    
    /// <summary>
    /// Null entries are not allowed in the array because IsNullable is false.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("Address", IsNullable=false)]
    public MailboxAddress[] ForwardAsAttachmentToRecipients {
        get {
            return this.forwardAsAttachmentToRecipientsField;
        }
        set {
            this.forwardAsAttachmentToRecipientsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Address", IsNullable=false)]
    public MailboxAddress[] ForwardToRecipients {
        get {
            return this.forwardToRecipientsField;
        }
        set {
            this.forwardToRecipientsField = value;
        }
    }
    
    /// <summary>
    /// Importance is an enum, so its default member is indistinguishable from unset without
    /// MarkImportanceSpecified.
    /// </summary>
    public ImportanceChoicesType GetImportance() {
        return this.markImportanceField;
    }
    
    public void SetImportance(ImportanceChoicesType value) {
        this.markImportanceField = value;
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MarkImportanceSpecified {
        get {
            return this.markImportanceFieldSpecified;
        }
        set {
            this.markImportanceFieldSpecified = value;
        }
    }
    
    /// <summary>
    /// Requires MarkAsReadSpecified to be true to reach the server.
    /// </summary>
    public bool GetMarkAsRead() {
        return this.markAsReadField;
    }
    
    public void SetMarkAsRead(bool value) {
        this.markAsReadField = value;
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool MarkAsReadSpecified {
        get {
            return this.markAsReadFieldSpecified;
        }
        set {
            this.markAsReadFieldSpecified = value;
        }
    }
    
    public FolderIdChoice GetMoveAction() {
        return this.moveToFolderField;
    }
    
    public void SetMoveAction(FolderIdChoice value) {
        this.moveToFolderField = value;
    }
    
    /// <summary>
    /// Requires PermanentDeleteSpecified to be true to reach the server.
    /// </summary>
    public bool GetPermanentDelete() {
        return this.permanentDeleteField;
    }
    
    public void SetPermanentDelete(bool value) {
        this.permanentDeleteField = value;
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool PermanentDeleteSpecified {
        get {
            return this.permanentDeleteFieldSpecified;
        }
        set {
            this.permanentDeleteFieldSpecified = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Address", IsNullable=false)]
    public MailboxAddress[] RedirectToRecipients {
        get {
            return this.redirectToRecipientsField;
        }
        set {
            this.redirectToRecipientsField = value;
        }
    }
    
    [System.Xml.Serialization.XmlArrayItemAttribute("Address", IsNullable=false)]
    public MailboxAddress[] SendSMSAlertToRecipients {
        get {
            return this.sendSMSAlertToRecipientsField;
        }
        set {
            this.sendSMSAlertToRecipientsField = value;
        }
    }
    
    public ItemIdType GetFilter() {
        return this.filterField;
    }
    
    public void SetFilter(ItemIdType value) {
        this.filterField = value;
    }
    
    /// <summary>
    /// Requires StopProcessingRulesSpecified to be true to reach the server.
    /// </summary>
    public bool GetStopProcessingRules() {
        return this.stopProcessingRulesField;
    }
    
    public void SetStopProcessingRules(bool value) {
        this.stopProcessingRulesField = value;
    }
    
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool StopProcessingRulesSpecified {
        get {
            return this.stopProcessingRulesFieldSpecified;
        }
        set {
            this.stopProcessingRulesFieldSpecified = value;
        }
    }
}
