/*
 * Converts a rule's conditions from a RulePredicates object into an editable form held in this
 * class, and back again. The internal constructor reads each condition it handles from a
 * RulePredicates. It copies string arrays into StringCollections, wraps each Mailbox in a
 * MailAddress, stores unset enum values as -1 and packs each specified yes/no condition into bits
 * of a PredicateFlags value. Callers then read or replace the held values through the Get and Set
 * pairs, which hand out the live collections rather than copies. ToRulePredicates reverses the
 * mapping, writing only values that are present and marking the matching Specified properties
 * true.
 */
using System;
using RenvoNex;
internal sealed class RulePredicatesMapper {
/// <summary>
/// Holds the within-date-range condition; null means no date range is set, and ToRulePredicates
/// then leaves the date range untouched.
/// </summary>
private TimeRange mailboxRestriction;
    
    /// <summary>
    /// Holds the within-size-range condition; null means none is set, handled the same way as the
    /// date range.
    /// </summary>
    private SizeRangeMapper folderRestriction;
    
    /// <summary>
    /// Each two-way condition uses a pair of bits, one for the true answer and one for its Not
    /// form, so a condition that was never specified has neither bit set. SentToMe, NotSentToMe and
    /// SentToOrCcMe have a single bit each, set only for true. Zero means no condition at all.
    /// </summary>
    private PredicateFlags flags;

  /// <summary>
  /// The string lists start empty rather than null, so the constructor can AddRange into them
  /// directly; the setters may still replace them with null, which ToRulePredicates checks for.
  /// </summary>
  private System.Collections.Specialized.StringCollection categories = new System.Collections.Specialized.StringCollection();
  
  private System.Collections.Specialized.StringCollection containsBodyStrings = new System.Collections.Specialized.StringCollection();
  
  private System.Collections.Specialized.StringCollection containsHeaderStrings = new System.Collections.Specialized.StringCollection();
  
  private System.Collections.Specialized.StringCollection containsRecipientStrings = new System.Collections.Specialized.StringCollection();
  
  private System.Collections.Specialized.StringCollection containsSenderStrings = new System.Collections.Specialized.StringCollection();
  
  private System.Collections.Specialized.StringCollection containsSubjectOrBodyStrings = new System.Collections.Specialized.StringCollection();
  
  private System.Collections.Specialized.StringCollection containsSubjectStrings = new System.Collections.Specialized.StringCollection();
  
  /// <summary>
  /// -1 is the marker for "not specified"; the constructor stores it when FlaggedForActionSpecified
  /// is false, and ToRulePredicates writes nothing while it remains.
  /// </summary>
  private FlaggedActionType flaggedForAction = ((FlaggedActionType)(-1));
  
  /// <summary>
  /// Holds MailAddress wrappers built from the source Mailbox entries; ToRulePredicates turns each
  /// back with ToMailbox in the same order.
  /// </summary>
  private RenvoNex.MailAddressCollection fromAddresses = new RenvoNex.MailAddressCollection();
  
  private System.Collections.Specialized.StringCollection fromConnectedAccounts = new System.Collections.Specialized.StringCollection();
  
  /// <summary>
  /// Same -1 "not specified" marker as flaggedForAction, tied to ImportanceSpecified.
  /// </summary>
  private ImportanceLevel importance = ((ImportanceLevel)(-1));
  
  private System.Collections.Specialized.StringCollection itemClasses = new System.Collections.Specialized.StringCollection();
  
  private System.Collections.Specialized.StringCollection messageClassifications = new System.Collections.Specialized.StringCollection();
  
  private RenvoNex.MailAddressCollection sentToAddresses = new RenvoNex.MailAddressCollection();
  
  /// <summary>
  /// Same -1 marker, tied to SensitivitySpecified.
  /// </summary>
  private SensitivityLevel sensitivity = ((SensitivityLevel)(-1));
  
  /// <summary>
  /// Leaves every list empty, the enums at -1, the flags at zero and both ranges null, so
  /// ToRulePredicates on a fresh instance sets no condition.
  /// </summary>
  public RulePredicatesMapper() {
  }

    /// <summary>
    /// AddRange copies the array elements into this instance's own collections, so later edits to
    /// those collections do not change the source arrays.
    /// </summary>
    internal RulePredicatesMapper(RulePredicates rulePredicates) {
        if ((rulePredicates == null))
        {
            throw new System.ArgumentNullException("rulePredicates");
        }
        // A null array on the source leaves the matching collection empty; an empty array adds
        // nothing, so both cases end up the same.
        if ((rulePredicates.Categories != null)) {
            this.categories.AddRange(rulePredicates.Categories);
        }
        if ((rulePredicates.ContainsBodyStrings != null)) {
            this.containsBodyStrings.AddRange(rulePredicates.ContainsBodyStrings);
        }
        if ((rulePredicates.ContainsHeaderStrings != null)) {
            this.containsHeaderStrings.AddRange(rulePredicates.ContainsHeaderStrings);
        }
        if ((rulePredicates.ContainsRecipientStrings != null)) {
            // Goes through the getter instead of the field; at this point the getter returns the
            // field initialised above, so the effect is identical.
            this.GetContainsRecipientStrings().AddRange(rulePredicates.ContainsRecipientStrings);
        }
        if ((rulePredicates.ContainsSenderStrings != null)) {
            this.GetContainsSenderStrings().AddRange(rulePredicates.ContainsSenderStrings);
        }
        if ((rulePredicates.ContainsSubjectOrBodyStrings != null)) {
            this.GetContainsSubjectOrBodyStrings().AddRange(rulePredicates.ContainsSubjectOrBodyStrings);
        }
        if ((rulePredicates.ContainsSubjectStrings != null)) {
            this.GetContainsSubjectStrings().AddRange(rulePredicates.ContainsSubjectStrings);
        }
        if ((rulePredicates.FromConnectedAccounts != null)) {
            this.GetFromConnectedAccounts().AddRange(rulePredicates.FromConnectedAccounts);
        }
        if ((rulePredicates.ItemClasses != null)) {
            this.GetItemClasses().AddRange(rulePredicates.ItemClasses);
        }
        if ((rulePredicates.MessageClassifications != null)) {
            this.GetMessageClassifications().AddRange(rulePredicates.MessageClassifications);
        }
        // The Specified flag decides whether the value is read at all; when it is false the stored
        // value is the -1 marker whatever GetFlaggedForAction would return. The cast keeps the
        // enum's numeric value.
        this.flaggedForAction = (rulePredicates.FlaggedForActionSpecified ? ((FlaggedActionType)(rulePredicates.GetFlaggedForAction())) : ((FlaggedActionType)(-1)));
        if ((rulePredicates.FromAddresses != null)) {
            // Each Mailbox becomes a new MailAddress, so the list grows by one per entry, in
            // source order.
            foreach (Mailbox a in rulePredicates.FromAddresses) {
                this.fromAddresses.Add(new RenvoNex.MailAddress(a));
            }
        }
        if ((rulePredicates.SentToAddresses != null)) {
            foreach (Mailbox b in rulePredicates.SentToAddresses) {
                this.sentToAddresses.Add(new RenvoNex.MailAddress(b));
            }
        }
        // Importance and sensitivity follow the same pattern as flaggedForAction: an unspecified
        // value becomes -1.
        this.importance = (rulePredicates.ImportanceSpecified ? ((ImportanceLevel)(rulePredicates.GetImportance())) : ((ImportanceLevel)(-1)));
        this.sensitivity = (rulePredicates.SensitivitySpecified ? ((SensitivityLevel)(rulePredicates.GetSensitivity())) : ((SensitivityLevel)(-1)));
        // The range objects are built only when the source has a range; otherwise the fields stay
        // null.
        if ((rulePredicates.GetWithinDateRange() != null)) {
            this.mailboxRestriction = new TimeRange(rulePredicates.GetWithinDateRange());
        }
        if ((rulePredicates.GetWithinSizeRange() != null)) {
            this.folderRestriction = new SizeRangeMapper(rulePredicates.GetWithinSizeRange());
        }
        // For each specified two-way condition exactly one bit of its pair is ORed in. Example:
        // IsApprovalRequestSpecified true and GetIsApprovalRequest false adds NotIsApprovalRequest
        // only; with IsApprovalRequestSpecified false, neither bit is touched.
        if (rulePredicates.IsApprovalRequestSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsApprovalRequest() ? PredicateFlags.IsApprovalRequest : PredicateFlags.NotIsApprovalRequest));
        }
        if (rulePredicates.IsAutomaticForwardSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsAutomaticForward() ? PredicateFlags.IsAutomaticForward : PredicateFlags.NotIsAutomaticForward));
        }
        if (rulePredicates.IsAutomaticReplySpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsAutomaticReply() ? PredicateFlags.IsAutomaticReply : PredicateFlags.NotIsAutomaticReply));
        }
        if (rulePredicates.IsEncryptedSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsEncrypted() ? PredicateFlags.IsEncrypted : PredicateFlags.NotIsEncrypted));
        }
        if (rulePredicates.HasAttachmentsSpecified) {
            this.flags = (this.flags | (rulePredicates.GetHasAttachments() ? PredicateFlags.HasAttachments : PredicateFlags.NotHasAttachments));
        }
        if (rulePredicates.IsMeetingRequestSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsMeetingRequest() ? PredicateFlags.IsMeetingRequest : PredicateFlags.NotIsMeetingRequest));
        }
        if (rulePredicates.IsMeetingResponseSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsMeetingResponse() ? PredicateFlags.IsMeetingResponse : PredicateFlags.NotIsMeetingResponse));
        }
        if (rulePredicates.IsNDRSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsNDR() ? PredicateFlags.IsNDR : PredicateFlags.NotIsNDR));
        }
        // NotSentToMe has no opposite bit: a specified false value adds nothing, so it ends up the
        // same as unspecified.
        if ((rulePredicates.NotSentToMeSpecified && rulePredicates.GetNotSentToMe())) {
            this.flags = (this.flags | PredicateFlags.NotSentToMe);
        }
        if (rulePredicates.IsPermissionControlledSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsPermissionControlled() ? PredicateFlags.IsPermissionControlled : PredicateFlags.NotIsPermissionControlled));
        }
        if (rulePredicates.IsReadReceiptSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsReadReceipt() ? PredicateFlags.IsReadReceipt : PredicateFlags.NotIsReadReceipt));
        }
        if (rulePredicates.SentCcMeSpecified) {
            this.flags = (this.flags | (rulePredicates.GetSentCcMe() ? PredicateFlags.SentCcMe : PredicateFlags.NotSentCcMe));
        }
        if (rulePredicates.SentOnlyToMeSpecified) {
            this.flags = (this.flags | (rulePredicates.GetSentOnlyToMe() ? PredicateFlags.SentOnlyToMe : PredicateFlags.NotSentOnlyToMe));
        }
        // Like NotSentToMe, SentToMe here and SentToOrCcMe below record only a true value.
        if ((rulePredicates.SentToMeSpecified && rulePredicates.GetSentToMe())) {
            this.flags = (this.flags | PredicateFlags.SentToMe);
        }
        if ((rulePredicates.SentToOrCcMeSpecified && rulePredicates.GetSentToOrCcMe())) {
            this.flags = (this.flags | PredicateFlags.SentToOrCcMe);
        }
        if (rulePredicates.IsSignedSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsSigned() ? PredicateFlags.IsSigned : PredicateFlags.NotIsSigned));
        }
        if (rulePredicates.IsVoicemailSpecified) {
            this.flags = (this.flags | (rulePredicates.GetIsVoicemail() ? PredicateFlags.IsVoicemail : PredicateFlags.NotIsVoicemail));
        }
    }
    /// <summary>
    /// Returns the live collection, so adding to it changes what ToRulePredicates later writes.
    /// Every collection getter here works the same way.
    /// </summary>
    public System.Collections.Specialized.StringCollection GetCategories() {
    return this.categories;
  }
  
  /// <summary>
  /// Replaces the collection itself; null is accepted, and ToRulePredicates then leaves Categories
  /// unset. The other collection setters behave alike.
  /// </summary>
  public void SetCategories(System.Collections.Specialized.StringCollection value) {
    this.categories = value;
  }
  
  public System.Collections.Specialized.StringCollection GetContainsBodyStrings() {
    return this.containsBodyStrings;
  }
  
  public void SetContainsBodyStrings(System.Collections.Specialized.StringCollection value) {
    this.containsBodyStrings = value;
  }
  
  public System.Collections.Specialized.StringCollection GetContainsHeaderStrings() {
    return this.containsHeaderStrings;
  }
  
  public void SetContainsHeaderStrings(System.Collections.Specialized.StringCollection value) {
    this.containsHeaderStrings = value;
  }
  
  public System.Collections.Specialized.StringCollection GetContainsRecipientStrings() {
    return this.containsRecipientStrings;
  }
  
  public void SetContainsRecipientStrings(System.Collections.Specialized.StringCollection value) {
    this.containsRecipientStrings = value;
  }
  
  public System.Collections.Specialized.StringCollection GetContainsSenderStrings() {
    return this.containsSenderStrings;
  }
  
  public void SetContainsSenderStrings(System.Collections.Specialized.StringCollection value) {
    this.containsSenderStrings = value;
  }
  
  public System.Collections.Specialized.StringCollection GetContainsSubjectOrBodyStrings() {
    return this.containsSubjectOrBodyStrings;
  }
  
  public void SetContainsSubjectOrBodyStrings(System.Collections.Specialized.StringCollection value) {
    this.containsSubjectOrBodyStrings = value;
  }
  
  public System.Collections.Specialized.StringCollection GetContainsSubjectStrings() {
    return this.containsSubjectStrings;
  }
  
  public void SetContainsSubjectStrings(System.Collections.Specialized.StringCollection value) {
    this.containsSubjectStrings = value;
  }
  
  /// <summary>
  /// Returns -1 cast to FlaggedActionType when no flagged-for-action condition is held.
  /// </summary>
  public FlaggedActionType GetFlaggedForAction() {
    return this.flaggedForAction;
  }
  
  public void SetFlaggedForAction(FlaggedActionType value) {
    this.flaggedForAction = value;
  }
  
  /// <summary>
  /// Returns the live MailAddressCollection; the constructor fills it with one MailAddress per
  /// source Mailbox.
  /// </summary>
  public RenvoNex.MailAddressCollection GetFromAddresses() {
    return this.fromAddresses;
  }
  
  public void SetFromAddresses(RenvoNex.MailAddressCollection value) {
    this.fromAddresses = value;
  }
  
  public System.Collections.Specialized.StringCollection GetFromConnectedAccounts() {
    return this.fromConnectedAccounts;
  }
  
  public void SetFromConnectedAccounts(System.Collections.Specialized.StringCollection value) {
    this.fromConnectedAccounts = value;
  }
  
  public ImportanceLevel GetImportance() {
    return this.importance;
  }
  
  public void SetImportance(ImportanceLevel value) {
    this.importance = value;
  }
  
  public System.Collections.Specialized.StringCollection GetItemClasses() {
    return this.itemClasses;
  }
  
  public void SetItemClasses(System.Collections.Specialized.StringCollection value) {
    this.itemClasses = value;
  }
  
  public System.Collections.Specialized.StringCollection GetMessageClassifications() {
    return this.messageClassifications;
  }
  
  public void SetMessageClassifications(System.Collections.Specialized.StringCollection value) {
    this.messageClassifications = value;
  }
  
  public RenvoNex.MailAddressCollection GetSentToAddresses() {
    return this.sentToAddresses;
  }
  
  public void SetSentToAddresses(RenvoNex.MailAddressCollection value) {
    this.sentToAddresses = value;
  }
  
  public SensitivityLevel GetSensitivity() {
    return this.sensitivity;
  }
  
  public void SetSensitivity(SensitivityLevel value) {
    this.sensitivity = value;
  }
  
  /// <summary>
  /// Returns the value built from the source's within-date-range, or null when there was none.
  /// </summary>
  public TimeRange GetMailboxRestriction() {
    return this.mailboxRestriction;
  }
  
  public void SetMailboxRestriction(TimeRange value) {
    this.mailboxRestriction = value;
  }
  
  /// <summary>
  /// Returns the value built from the source's within-size-range, or null when there was none.
  /// </summary>
  public SizeRangeMapper GetFolderRestriction() {
    return this.folderRestriction;
  }
  
  public void SetFolderRestriction(SizeRangeMapper value) {
    this.folderRestriction = value;
  }
  
  /// <summary>
  /// Returns the packed bit set; to test a two-way condition, mask both of its bits, as
  /// ToRulePredicates does.
  /// </summary>
  public PredicateFlags GetFlags() {
    return this.flags;
  }
  
  /// <summary>
  /// Overwrites the whole bit set; to add or remove a single condition, combine with GetFlags
  /// first.
  /// </summary>
  public void SetFlags(PredicateFlags value) {
    this.flags = value;
  }
  
    /// <summary>
    /// Builds a new RulePredicates on each call from the current state; no field of this instance
    /// is changed.
    /// </summary>
    internal RulePredicates ToRulePredicates() {
        RulePredicates predicates = new RulePredicates();
        // Both null and empty collections are skipped, so the matching property keeps whatever a
        // new RulePredicates holds; an empty array given to the constructor therefore does not
        // come back as an empty array.
        if (((this.GetCategories() != null)
                    && (this.GetCategories().Count > 0))) {
            // The array is sized to Count and filled from index 0, so it holds exactly the
            // collection's strings in order; for example, a collection of three categories gives a
            // three-element array.
            predicates.Categories = new string[this.GetCategories().Count];
            this.GetCategories().CopyTo(predicates.Categories, 0);
        }
        if (((this.GetContainsBodyStrings() != null)
                    && (this.GetContainsBodyStrings().Count > 0))) {
            predicates.ContainsBodyStrings = new string[this.GetContainsBodyStrings().Count];
            this.GetContainsBodyStrings().CopyTo(predicates.ContainsBodyStrings, 0);
        }
        if (((this.GetContainsHeaderStrings() != null)
                    && (this.GetContainsHeaderStrings().Count > 0))) {
            predicates.ContainsHeaderStrings = new string[this.GetContainsHeaderStrings().Count];
            this.GetContainsHeaderStrings().CopyTo(predicates.ContainsHeaderStrings, 0);
        }
        if (((this.GetContainsRecipientStrings() != null)
                    && (this.GetContainsRecipientStrings().Count > 0))) {
            predicates.ContainsRecipientStrings = new string[this.GetContainsRecipientStrings().Count];
            this.GetContainsRecipientStrings().CopyTo(predicates.ContainsRecipientStrings, 0);
        }
        if (((this.GetContainsSenderStrings() != null)
                    && (this.GetContainsSenderStrings().Count > 0))) {
            predicates.ContainsSenderStrings = new string[this.GetContainsSenderStrings().Count];
            this.GetContainsSenderStrings().CopyTo(predicates.ContainsSenderStrings, 0);
        }
        if (((this.GetContainsSubjectOrBodyStrings() != null)
                    && (this.GetContainsSubjectOrBodyStrings().Count > 0))) {
            predicates.ContainsSubjectOrBodyStrings = new string[this.GetContainsSubjectOrBodyStrings().Count];
            this.GetContainsSubjectOrBodyStrings().CopyTo(predicates.ContainsSubjectOrBodyStrings, 0);
        }
        if (((this.GetContainsSubjectStrings() != null)
                    && (this.GetContainsSubjectStrings().Count > 0))) {
            predicates.ContainsSubjectStrings = new string[this.GetContainsSubjectStrings().Count];
            this.GetContainsSubjectStrings().CopyTo(predicates.ContainsSubjectStrings, 0);
        }
        if (((this.GetFromConnectedAccounts() != null)
                    && (this.GetFromConnectedAccounts().Count > 0))) {
            predicates.FromConnectedAccounts = new string[this.GetFromConnectedAccounts().Count];
            this.GetFromConnectedAccounts().CopyTo(predicates.FromConnectedAccounts, 0);
        }
        if (((this.GetItemClasses() != null)
                    && (this.GetItemClasses().Count > 0))) {
            predicates.ItemClasses = new string[this.GetItemClasses().Count];
            this.GetItemClasses().CopyTo(predicates.ItemClasses, 0);
        }
        if (((this.GetMessageClassifications() != null)
                    && (this.GetMessageClassifications().Count > 0))) {
            predicates.MessageClassifications = new string[this.GetMessageClassifications().Count];
            this.GetMessageClassifications().CopyTo(predicates.MessageClassifications, 0);
        }
        // The cast to StepKind keeps the numeric value of the FlaggedActionType, so the value
        // written is the StepKind with the same number.
        if ((this.GetFlaggedForAction() != ((FlaggedActionType)(-1)))) {
            predicates.SetFlaggedForAction(((StepKind)(this.GetFlaggedForAction())));
            predicates.FlaggedForActionSpecified = true;
        }
        // Each MailAddress is turned back into a Mailbox by ToMailbox, at the same index it has in
        // the collection.
        if (((this.GetFromAddresses() != null)
                    && (this.GetFromAddresses().Count > 0))) {
            predicates.FromAddresses = new Mailbox[this.GetFromAddresses().Count];
            for (int i = 0; (i < this.GetFromAddresses().Count); i++) {
                predicates.FromAddresses[i] = this.GetFromAddresses()[i].ToMailbox();
            }
        }
        if (((this.GetSentToAddresses() != null)
                    && (this.GetSentToAddresses().Count > 0))) {
            predicates.SentToAddresses = new Mailbox[this.GetSentToAddresses().Count];
            for (int i = 0; (i < this.GetSentToAddresses().Count); i++) {
                predicates.SentToAddresses[i] = this.GetSentToAddresses()[i].ToMailbox();
            }
        }
        // ImportanceLevel is cast to ImportanceLevel2, and SensitivityLevel to ConnectionState
        // below, by numeric value, as with the flagged action.
        if ((this.GetImportance() != ((ImportanceLevel)(-1)))) {
            predicates.SetImportance(((ImportanceLevel2)(this.GetImportance())));
            predicates.ImportanceSpecified = true;
        }
        if ((this.GetSensitivity() != ((SensitivityLevel)(-1)))) {
            predicates.SetSensitivity(((ConnectionState)(this.GetSensitivity())));
            predicates.SensitivitySpecified = true;
        }
        // Only the range setters are called here; no Specified property is set for the date or
        // size range.
        if ((this.GetMailboxRestriction() != null)) {
            predicates.SetWithinDateRange(this.GetMailboxRestriction().ToDateRange());
        }
        if ((this.GetFolderRestriction() != null)) {
            predicates.SetWithinSizeRange(this.GetFolderRestriction().ToSizeRange());
        }
        // A two-way condition is written when either of its bits is set, and its value is true
        // exactly when the positive bit is present. Example: flags holding only NotHasAttachments
        // give SetHasAttachments(false) with HasAttachmentsSpecified true; with neither bit,
        // HasAttachments stays unspecified. If SetFlags put both bits in, true is written.
        if (((this.GetFlags() & (PredicateFlags.HasAttachments |
                    PredicateFlags.NotHasAttachments))
                    > 0)) {
            predicates.SetHasAttachments((((this.GetFlags() & PredicateFlags.HasAttachments)
                        > 0)));
            predicates.HasAttachmentsSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsApprovalRequest |
                    PredicateFlags.NotIsApprovalRequest))
                    > 0)) {
            predicates.SetIsApprovalRequest((((this.GetFlags() & PredicateFlags.IsApprovalRequest)
                        > 0)));
            predicates.IsApprovalRequestSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsAutomaticForward |
                    PredicateFlags.NotIsAutomaticForward))
                    > 0)) {
            predicates.SetIsAutomaticForward((((this.GetFlags() & PredicateFlags.IsAutomaticForward)
                        > 0)));
            predicates.IsAutomaticForwardSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsAutomaticReply |
                    PredicateFlags.NotIsAutomaticReply))
                    > 0)) {
            predicates.SetIsAutomaticReply((((this.GetFlags() & PredicateFlags.IsAutomaticReply)
                        > 0)));
            predicates.IsAutomaticReplySpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsEncrypted |
                    PredicateFlags.NotIsEncrypted))
                    > 0)) {
            predicates.SetIsEncrypted((((this.GetFlags() & PredicateFlags.IsEncrypted)
                        > 0)));
            predicates.IsEncryptedSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsMeetingRequest |
                    PredicateFlags.NotIsMeetingRequest))
                    > 0)) {
            predicates.SetIsMeetingRequest((((this.GetFlags() & PredicateFlags.IsMeetingRequest)
                        > 0)));
            predicates.IsMeetingRequestSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsMeetingResponse |
                    PredicateFlags.NotIsMeetingResponse))
                    > 0)) {
            predicates.SetIsMeetingResponse((((this.GetFlags() & PredicateFlags.IsMeetingResponse)
                        > 0)));
            predicates.IsMeetingResponseSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsNDR |
                    PredicateFlags.NotIsNDR))
                    > 0)) {
            predicates.SetIsNDR((((this.GetFlags() & PredicateFlags.IsNDR)
                        > 0)));
            predicates.IsNDRSpecified = true;
        }
        // SentToMe and NotSentToMe are each written when their flag is set. Each of these two is
        // only ever written as true.
        if (((this.GetFlags() & PredicateFlags.SentToMe)
                    > 0)) {
            predicates.SetSentToMe(true);
            predicates.SentToMeSpecified = true;
        }
        if (((this.GetFlags() & PredicateFlags.NotSentToMe)
                    > 0)) {
            predicates.SetNotSentToMe(true);
            predicates.NotSentToMeSpecified = true;
        }
        // The remaining pairs, from IsPermissionControlled to IsVoicemail, follow the same two-bit
        // rule as HasAttachments above.
        if (((this.GetFlags() & (PredicateFlags.IsPermissionControlled |
                    PredicateFlags.NotIsPermissionControlled))
                    > 0)) {
            predicates.SetIsPermissionControlled((((this.GetFlags() & PredicateFlags.IsPermissionControlled)
                        > 0)));
            predicates.IsPermissionControlledSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsReadReceipt |
                    PredicateFlags.NotIsReadReceipt))
                    > 0)) {
            predicates.SetIsReadReceipt((((this.GetFlags() & PredicateFlags.IsReadReceipt)
                        > 0)));
            predicates.IsReadReceiptSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.SentCcMe |
                    PredicateFlags.NotSentCcMe))
                    > 0)) {
            predicates.SetSentCcMe((((this.GetFlags() & PredicateFlags.SentCcMe)
                        > 0)));
            predicates.SentCcMeSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.SentOnlyToMe |
                    PredicateFlags.NotSentOnlyToMe))
                    > 0)) {
            predicates.SetSentOnlyToMe((((this.GetFlags() & PredicateFlags.SentOnlyToMe)
                        > 0)));
            predicates.SentOnlyToMeSpecified = true;
        }
        // SentToOrCcMe has a single bit, so like SentToMe it is only ever written as true.
        if (((this.GetFlags() & PredicateFlags.SentToOrCcMe)
                    > 0)) {
            predicates.SetSentToOrCcMe(true);
            predicates.SentToOrCcMeSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsSigned |
                    PredicateFlags.NotIsSigned))
                    > 0)) {
            predicates.SetIsSigned((((this.GetFlags() & PredicateFlags.IsSigned)
                        > 0)));
            predicates.IsSignedSpecified = true;
        }
        if (((this.GetFlags() & (PredicateFlags.IsVoicemail |
                    PredicateFlags.NotIsVoicemail))
                    > 0)) {
            predicates.SetIsVoicemail((((this.GetFlags() & PredicateFlags.IsVoicemail)
                        > 0)));
            predicates.IsVoicemailSpecified = true;
        }
        // Conditions with no value held here are left at the defaults of a new RulePredicates.
        return predicates;
    }
}
