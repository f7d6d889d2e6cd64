/// <summary>
/// Models an inbox rule as a from condition, an exception condition in ToCondition and an action
/// model in ContentCondition, plus name, display text, priority and enabled state. One constructor
/// reads these from a service InboxRule, and four factories build move or delete rules from a
/// sender or from search strings. CreateInboxRule turns the model back into an InboxRule.
/// ToCreateRequest and ToUpdateRequest wrap that InboxRule in a one-operation RuleOperationRequest
/// and differ only in the operation type.
/// </summary>
internal sealed class MailRule
{
    private string name;
    private string displayText;

    /// <summary>
    /// New rules start at priority 1 and enabled, and the InboxRule constructor overwrites both.
    /// </summary>
    private int priority = 1;

    private bool isEnabled = true;

    /// <summary>
    /// Has only a getter and is set only when building from an InboxRule, so rules made by the
    /// factories report false.
    /// </summary>
    private bool isNotSupported;

    /// <summary>
    /// Like isNotSupported, this is false unless it was read from an InboxRule.
    /// </summary>
    private bool isInError;
    private RulePredicatesMapper fromCondition;

    private RulePredicatesMapper toCondition;
    private RuleActionModel contentCondition;
    public MailRule()
    {
    }

    /// <summary>
    /// A null rule throws ArgumentNullException. Null actions, conditions or exceptions leave the
    /// matching model null, and CreateInboxRule then leaves those parts out again.
    /// </summary>
    internal MailRule(InboxRule rule)
    {
        if (rule == null)
        {
            throw new System.ArgumentNullException("rule");
        }
        if (rule.Actions != null)
        {
            contentCondition = new RuleActionModel(rule.Actions);
        }
        if (rule.Conditions != null)
        {
            fromCondition = new RulePredicatesMapper(rule.Conditions);
        }
        displayText = rule.DisplayName;
        if (rule.Exceptions != null)
        {
            toCondition = new RulePredicatesMapper(rule.Exceptions);
        }
        isEnabled = rule.IsEnabled;
        // A flag counts only when its Specified companion is true, so an unsent flag reads as
        // false whatever its value.
        isInError = rule.IsInErrorSpecified && rule.IsInError;
        isNotSupported = rule.IsNotSupportedSpecified && rule.IsNotSupported;
        priority = rule.Priority;
        // RuleId becomes Name, and CreateInboxRule writes Name back as RuleId, so the id survives
        // the round trip.
        name = rule.RuleId;
    }
    
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    
    public string DisplayText
    {
        get { return displayText; }
        set { displayText = value; }
    }
    
    public int Priority
    {
        get { return priority; }
        set { priority = value; }
    }
    
    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }
    
    public bool IsNotSupported
    {
        get { return isNotSupported; }
    }
    
    public bool IsInError
    {
        get { return isInError; }
    }
    
    public RulePredicatesMapper FromCondition
    {
        get { return fromCondition; }
        set { fromCondition = value; }
    }
    
    public RulePredicatesMapper ToCondition
    {
        get { return toCondition; }
        set { toCondition = value; }
    }
    
    public RuleActionModel ContentCondition
    {
        get { return contentCondition; }
        set { contentCondition = value; }
    }
    
    /// <summary>
    /// Throws for a null sender or an empty folder id. The sender is converted to an address
    /// collection for the from condition, and the action is set through SetCopyToFolderId.
    /// </summary>
    public static MailRule CreateMoveFromRule(RenvoNex.MailAddress from, string destinationFolderId)
    {
        if (from == null)
        {
            throw new System.ArgumentNullException("from");
        }
        if (string.IsNullOrEmpty(destinationFolderId))
        {
            throw new System.ArgumentException("destinationFolderId should be specified");
        }
        MailRule rule = new MailRule();
        rule.fromCondition = new RulePredicatesMapper();
        rule.fromCondition.SetFromAddresses((RenvoNex.MailAddressCollection)from);
        rule.contentCondition = new RuleActionModel();
        rule.contentCondition.SetCopyToFolderId(destinationFolderId);
        // Uses the display name when one is present and the address otherwise. An empty display
        // name with address "X" gives "MoveFromX".
        rule.displayText = string.Format("MoveFrom{0}", string.IsNullOrEmpty(from.DisplayName) ? from.Address : from.DisplayName);
        return rule;
    }
    
    /// <summary>
    /// Builds the same from condition as CreateMoveFromRule, but the action is delete and no folder
    /// is needed.
    /// </summary>
    public static MailRule CreateDeleteFromRule(RenvoNex.MailAddress from)
    {
        if (from == null)
        {
            throw new System.ArgumentNullException("from");
        }
        MailRule rule = new MailRule();
        rule.fromCondition = new RulePredicatesMapper();
        rule.fromCondition.SetFromAddresses((RenvoNex.MailAddressCollection)from);
        rule.contentCondition = new RuleActionModel();
        rule.contentCondition.SetDelete(true);
        rule.displayText = string.Format("DeleteFrom{0}", string.IsNullOrEmpty(from.DisplayName) ? from.Address : from.DisplayName);
        return rule;
    }
    
    /// <summary>
    /// Throws when the array is null or empty or when the folder id is null or empty. Every search
    /// string is added to the subject-or-body match list.
    /// </summary>
    public static MailRule CreateMoveContainingRule(string[] searchStrings, string destinationFolderId)
    {
        if (searchStrings == null || searchStrings.Length <= 0)
        {
            throw new System.ArgumentException("The search strings should be specified");
        }
        if (string.IsNullOrEmpty(destinationFolderId))
        {
            throw new System.ArgumentException("destinationFolderId should be specified");
        }
        MailRule rule = new MailRule();
        rule.fromCondition = new RulePredicatesMapper();
        rule.fromCondition.GetContainsSubjectOrBodyStrings().AddRange(searchStrings);
        rule.contentCondition = new RuleActionModel();
        rule.contentCondition.SetCopyToFolderId(destinationFolderId);
        // Joins the strings with no separator, so {"a", "b"} gives "MoveContainingab".
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (string searchString in searchStrings)
        {
            builder.Append(searchString);
        }
        rule.displayText = string.Format("MoveContaining{0}", builder.ToString());
        return rule;
    }
    
    /// <summary>
    /// The delete counterpart of CreateMoveContainingRule, with the same check on the search
    /// strings.
    /// </summary>
    public static MailRule CreateDeleteContainingRule(string[] searchStrings)
    {
        if (searchStrings == null || searchStrings.Length <= 0)
        {
            throw new System.ArgumentException("The search strings should be specified");
        }
        MailRule rule = new MailRule();
        rule.fromCondition = new RulePredicatesMapper();
        rule.fromCondition.GetContainsSubjectOrBodyStrings().AddRange(searchStrings);
        rule.contentCondition = new RuleActionModel();
        rule.contentCondition.SetDelete(true);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (string searchString in searchStrings)
        {
            builder.Append(searchString);
        }
        rule.displayText = string.Format("DeleteContaining{0}", builder.ToString());
        return rule;
    }
    
    internal RuleOperationRequest ToCreateRequest(string mailboxSmtpAddress)
    {
        RuleOperationRequest request = new RuleOperationRequest();
        // The Specified flag must be set as well, or RemoveOutlookRuleBlob would not be sent with
        // the request.
        request.RemoveOutlookRuleBlob = true;
        request.RemoveOutlookRuleBlobSpecified = true;
        // A null or empty mailbox address leaves MailboxSmtpAddress unset.
        if (!string.IsNullOrEmpty(mailboxSmtpAddress))
        {
            request.MailboxSmtpAddress = mailboxSmtpAddress;
        }
        // The single operation is a TypedValueContainer that carries the freshly built InboxRule.
        TypedValueContainer operation = new TypedValueContainer();
        operation.TypedValue = CreateInboxRule();
        request.Operations = new ServiceObjectBase[1];
        request.Operations[0] = operation;
        return request;
    }
    
    internal RuleOperationRequest ToUpdateRequest(string mailboxSmtpAddress)
    {
        RuleOperationRequest request = new RuleOperationRequest();
        request.RemoveOutlookRuleBlob = true;
        request.RemoveOutlookRuleBlobSpecified = true;
        if (!string.IsNullOrEmpty(mailboxSmtpAddress))
        {
            request.MailboxSmtpAddress = mailboxSmtpAddress;
        }
        // Differs from ToCreateRequest only here: the InboxRule goes into the Rule property of a
        // DerivedValueType.
        DerivedValueType operation = new DerivedValueType();
        operation.Rule = CreateInboxRule();
        request.Operations = new ServiceObjectBase[1];
        request.Operations[0] = operation;
        return request;
    }
    
    /// <summary>
    /// Builds a new InboxRule from the current properties on each call. Null conditions and actions
    /// and empty display text are left unset, while IsEnabled, Priority and RuleId are always
    /// written.
    /// </summary>
    private InboxRule CreateInboxRule()
    {
        InboxRule rule = new InboxRule();
        if (ContentCondition != null)
        {
            rule.Actions = ContentCondition.ToRuleAction();
        }
        if (FromCondition != null)
        {
            rule.Conditions = FromCondition.ToRulePredicates();
        }
        if (!string.IsNullOrEmpty(DisplayText))
        {
            rule.DisplayName = DisplayText;
        }
        if (ToCondition != null)
        {
            rule.Exceptions = ToCondition.ToRulePredicates();
        }
        rule.IsEnabled = IsEnabled;
        rule.Priority = Priority;
        rule.RuleId = Name;
        return rule;
    }
}
