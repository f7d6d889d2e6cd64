/// <summary>
/// Holds the settings of one inbox rule: name, description, sender and recipient address sets, a
/// folder action, priority and enabled flag. It converts them to and from RuleType. A builder comes
/// either from an existing RuleType through the internal constructor or from one of four static
/// factories. Each factory fills the sender set and the action and composes a description.
/// CreateMoveRule and CreateDeleteRule then wrap the output of ToRuleType in an
/// UpdateInboxRulesRequest. The first carries a create operation, the second a set operation.
/// </summary>
internal sealed class OutlookRuleBuilder
{
    private string name;

    /// <summary>
    /// 此行动的描述描述性短语形成的动作或执行执行哪些操作的规则。
    /// </summary>
    private string description;

    /// <summary>
    /// This flag and isInError are filled only by the RuleType constructor and have no setters, so
    /// factory-built rules keep false.
    /// </summary>
    private bool isNotSupported;

    private bool isInError;

    /// <summary>
    /// The Containing factories also put their search strings here, not only sender addresses.
    /// </summary>
    private AddressSet fromAddresses;

    private AddressSet toAddresses;

    /// <summary>
    /// When null, ToRuleType adds no actions to the RuleType.
    /// </summary>
    private RuleActionModel folderAction;

    /// <summary>
    /// 的值包含一个整数值，用于确定保存动作的动态序列的序列与另一动作的序列。
    /// </summary>
    private int priority = 1;

    /// <summary>
    /// Factory-built rules start enabled with priority 1; the RuleType constructor overwrites both.
    /// </summary>
    private bool isEnabled = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="OutlookRuleBuilder"/> class.
    ///             
    /// </summary>
    public OutlookRuleBuilder()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OutlookRuleBuilder"/> class.
    /// 
    ///             
    /// </summary>
    /// <param name="rule">Source rule.
    ///             </param><exception cref="T:System.ArgumentNullException">The <paramref name="rule"/> parameter cannot be null.
    ///             </exception>
    internal OutlookRuleBuilder(RuleType rule)
    {
        if (rule == null)
        {
            throw new System.ArgumentNullException("rule");
        }

        // Each optional part is wrapped only when present, so a missing action or address set
        // stays null here and is left out again by ToRuleType.
        if (rule.ybj() != null)
            this.folderAction = new RuleActionModel(rule.ybj());
        if (rule.ybe() != null)
            this.fromAddresses = new AddressSet(rule.ybe());
        this.description = rule.ybb();
        if (rule.ybi() != null)
            this.toAddresses = new AddressSet(rule.ybi());
        this.isEnabled = rule.yba();
        // Each flag counts only when its Specified companion is true; an unspecified flag reads as
        // false whatever ybg() or ybc() return.
        this.isInError = rule.IsInErrorSpecified && rule.ybg();
        this.isNotSupported = rule.IsNotSupportedSpecified && rule.ybc();
        // Priority and name are copied as they come, replacing the default priority of 1.
        this.priority = rule.ybd();
        this.name = rule.yaz();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return this.name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Name(string value)
    {
        this.name = value;
    }

    /// <summary>此行动的描述描述性短语形成的动作或执行执行哪些操作的规则。</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string Description()
    {
        return this.description;
    }

    /// <summary>此行动的描述描述性短语形成的动作或执行执行哪些操作的规则。</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Description(string value)
    {
        this.description = value;
    }

    /// <summary>该操作的顺序相对于其他操作的启发的值。</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int Priority()
    {
        return this.priority;
    }

    /// <summary>该操作的顺序相对于其他操作的启发的值。</summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Priority(int value)
    {
        this.priority = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsEnabled()
    {
        return this.isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsEnabled(bool value)
    {
        this.isEnabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsNotSupported()
    {
        return this.isNotSupported;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsInError()
    {
        return this.isInError;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AddressSet FromAddresses()
    {
        return this.fromAddresses;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FromAddresses(AddressSet value)
    {
        this.fromAddresses = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AddressSet ToAddresses()
    {
        return this.toAddresses;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ToAddresses(AddressSet value)
    {
        this.toAddresses = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RuleActionModel FolderAction()
    {
        return this.folderAction;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FolderAction(RuleActionModel value)
    {
        this.folderAction = value;
    }

    /// <summary>Create a rule that moves messages from an email address.</summary>
    /// <param name="from">Mail address of sender.
    ///             </param>
    /// <param name="destinationFolderId">EntryID or PR_ENTRYID of destination folder.
    ///             </param>
    public static OutlookRuleBuilder CreateMoveFrom(RenvoNex.MailAddress from, string destinationFolderId)
    {
        if (from == null)
        {
            throw new System.ArgumentNullException("from");
        }


        // Empty is rejected as well as null, since the folder id feeds CopyToFolderId below.
        if (string.IsNullOrEmpty(destinationFolderId))
        {
            throw new System.ArgumentException("destinationFolderId should be specified");
        }

        OutlookRuleBuilder oprOutlookRule = new OutlookRuleBuilder();
        oprOutlookRule.fromAddresses = new AddressSet();
        // The single sender is cast to a MailAddressCollection before being handed to foj.
        oprOutlookRule.fromAddresses.foj((RenvoNex.MailAddressCollection)from);
        oprOutlookRule.folderAction = new RuleActionModel();
        // CopyToFolderId is the only action set; Delete is left at its default.
        oprOutlookRule.folderAction.set_CopyToFolderId(destinationFolderId);
        // Uses the display name, or the address when the display name is null or empty, with no
        // separator. Example: display name "Sales" gives "MoveFromSales".
        oprOutlookRule.description = string.Format("MoveFrom{0}", (object)(string.IsNullOrEmpty(from.DisplayName) ? from.Address : from.DisplayName));
        return oprOutlookRule;
    }

    /// <summary>Create a rule that deletes messages from an email address.</summary>
    /// <param name="from">Mail address of sender.
    ///             </param>
    public static OutlookRuleBuilder CreateDeleteFrom(RenvoNex.MailAddress from)
    {
        if (from == null)
        {
            throw new System.ArgumentNullException("from");
        }


        OutlookRuleBuilder oprOutlookRule = new OutlookRuleBuilder();
        oprOutlookRule.fromAddresses = new AddressSet();
        oprOutlookRule.fromAddresses.foj((RenvoNex.MailAddressCollection)from);
        oprOutlookRule.folderAction = new RuleActionModel();
        // Delete is the only action set, which is why this factory takes no folder id.
        oprOutlookRule.folderAction.set_Delete(true);
        // Same naming rule as CreateMoveFrom, with the prefix DeleteFrom.
        oprOutlookRule.description = string.Format("DeleteFrom{0}", (object)(string.IsNullOrEmpty(from.DisplayName) ? from.Address : from.DisplayName));
        return oprOutlookRule;
    }

    /// <summary>Create a rule that moves messages which contain some strings in subject or sender.</summary>
    /// <param name="searchStrings">Search strings for matching message.
    ///             </param><param name="destinationFolderId">EntryID or PR_ENTRYID of destination folder.
    ///             </param>
    public static OutlookRuleBuilder CreateMoveContaining(string[] searchStrings, string destinationFolderId)
    {
        // Null and zero-length arrays are both rejected; the individual strings are not checked.
        if (searchStrings == null || searchStrings.Length <= 0)
        {
            throw new System.ArgumentException("The search strings should be specified");
        }


        if (string.IsNullOrEmpty(destinationFolderId))
        {
            throw new System.ArgumentException("destinationFolderId should be specified");
        }

        OutlookRuleBuilder oprOutlookRule = new OutlookRuleBuilder();
        oprOutlookRule.fromAddresses = new AddressSet();
        // Search strings go into the same address set that the From factories fill with a sender,
        // so ToRuleType passes them on through foi() like addresses.
        oprOutlookRule.fromAddresses.foj().AddRange(searchStrings);
        oprOutlookRule.folderAction = new RuleActionModel();
        oprOutlookRule.folderAction.set_CopyToFolderId(destinationFolderId);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // Strings are joined with no separator. Example: {"inv", "bill"} gives
        // "MoveContaininginvbill", so different arrays can yield the same description.
        foreach (string str in searchStrings)
            stringBuilder.Append(str);
        oprOutlookRule.description = string.Format("MoveContaining{0}", (object)stringBuilder.ToString());
        return oprOutlookRule;
    }

    /// <summary>Create a rule that deletes messages which contain some strings in subject or sender.</summary>
    /// <param name="searchStrings">Search strings for matching message.
    ///             </param>
    public static OutlookRuleBuilder CreateDeleteContaining(string[] searchStrings)
    {
        if (searchStrings == null || searchStrings.Length <= 0)
        {
            throw new System.ArgumentException("The search strings should be specified");
        }

        OutlookRuleBuilder oprOutlookRule = new OutlookRuleBuilder();
        oprOutlookRule.fromAddresses = new AddressSet();
        // Same sender-set handling as CreateMoveContaining; only the action differs.
        oprOutlookRule.fromAddresses.foj().AddRange(searchStrings);
        oprOutlookRule.folderAction = new RuleActionModel();
        oprOutlookRule.folderAction.set_Delete(true);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        foreach (string str in searchStrings)
            stringBuilder.Append(str);
        // Same concatenation as CreateMoveContaining, with the prefix DeleteContaining.
        oprOutlookRule.description = string.Format("DeleteContaining{0}", (object)stringBuilder.ToString());
        return oprOutlookRule;
    }

    /// <summary>Convert this rule to a UpdateInboxRulesRequest instance that creates it.</summary>
    internal UpdateInboxRulesRequest CreateMoveRule(string mailboxAddress)
    {
        UpdateInboxRulesRequest request = new UpdateInboxRulesRequest();
        // The Specified flag is set alongside the value so the blob-removal setting is marked as
        // present in the request.
        request.SetRemoveOutlookRuleBlob(true);
        request.RemoveOutlookRuleBlobSpecified = true;
        // A null or empty mailbox address leaves the request's mailbox unset.
        if (!string.IsNullOrEmpty(mailboxAddress))
            request.SetMailboxAddress(mailboxAddress);
        CreateRuleOperation operation = new CreateRuleOperation();
        // The request carries exactly one operation, built from the builder's settings at the time
        // of this call.
        operation.bzg(this.ToRuleType());
        request.Operations = new RuleAction[1] { operation };
        return request;
    }

    /// <summary>Convert this rule to a UpdateInboxRulesRequest instance that sets it.</summary>
    internal UpdateInboxRulesRequest CreateDeleteRule(string mailboxAddress)
    {
        UpdateInboxRulesRequest request = new UpdateInboxRulesRequest();
        request.SetRemoveOutlookRuleBlob(true);
        request.RemoveOutlookRuleBlobSpecified = true;
        if (!string.IsNullOrEmpty(mailboxAddress))
            request.SetMailboxAddress(mailboxAddress);
        // Wraps the rule in a SetRuleOperation instead of a CreateRuleOperation; otherwise the
        // request is built the same way as in CreateMoveRule.
        SetRuleOperation operation = new SetRuleOperation();
        operation.SetRule(this.ToRuleType());
        request.Operations = new RuleAction[1] { operation };
        return request;
    }

    /// <summary>Convert this rule to a RuleType instance.</summary>
    /// <returns>A <see cref="RuleType"/> instance.
    ///             </returns>
    private RuleType ToRuleType()
    {
        // Each call builds a fresh RuleType, so builder changes made later affect only requests
        // created afterwards.
        RuleType rule = new RuleType();
        // Action and address sets are copied only when non-null, and the description only when
        // non-empty. Unset parts stay at the RuleType's own defaults.
        if (this.FolderAction() != null)
            rule.ybc(this.FolderAction().ToRuleActions());
        if (this.FromAddresses() != null)
            rule.yba(this.FromAddresses().foi());
        if (!string.IsNullOrEmpty(this.Description()))
            rule.ybc(this.Description());
        if (this.ToAddresses() != null)
            rule.ybc(this.ToAddresses().foi());
        // Enabled flag, priority and name are always written, even when name is null.
        rule.ybe(this.IsEnabled());
        rule.ybc(this.Priority());
        rule.yba(this.Name());
        return rule;
    }
}
