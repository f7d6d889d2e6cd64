/*
 * Converts rule conditions between the service RulePredicates object and an editable mapper that
 * keeps them as string collections, mail address collections, enum values and one combined
 * RulePredicateType bit set. The internal constructor reads a RulePredicates, copying each
 * non-null array and folding every Specified/boolean pair into a bit of the set. BuildPredicates
 * walks the same state the other way and produces a new RulePredicates. In between, callers read
 * and replace state through the Get/Set pairs, and whatever the fields hold when BuildPredicates
 * runs is what gets written out.
 */
using System.Collections.Specialized;

using System;

/// <summary>
/// Holds mutable state only: no setter validates its value, so anything stored, null included,
/// reaches BuildPredicates unchanged.
/// </summary>
internal sealed class RulePredicateMapper
{
    /// <summary>
    /// Built from the source's Exceptions member and written back to Exceptions. It stays null when
    /// that member is null or the parameterless constructor is used, and Exceptions is then left
    /// unset.
    /// </summary>
    private SizeRange sizeLimit;
    /// <summary>
    /// Built from the source's Actions member and written back to Actions. Null means Actions is
    /// left unset by BuildPredicates.
    /// </summary>
    private StringMatchSet stringMatches;

    /// <summary>
    /// Bit set of true/false conditions. A paired condition sets either its positive or its
    /// negative bit. SentToMe, NotSentToMe and SentToOrCcMe each have a single bit. The field
    /// starts at the enum's default value, so a fresh mapper carries no conditions.
    /// </summary>
    private RenvoNex.Implementation.Webservice.Data.RulePredicateType predicateFlags;

    /// <summary>
    /// Starts as an empty collection rather than null. This lets the constructor append to it at
    /// once and lets callers add entries without calling a setter. An empty collection is not
    /// written by BuildPredicates.
    /// </summary>
    private StringCollection categories = new StringCollection();

    /// <summary>
    /// Follows the same empty-start rule as categories and maps to the member of the same name in
    /// both directions, as do the collections below.
    /// </summary>
    private StringCollection containsBodyStrings = new StringCollection();

    private StringCollection containsHeaderStrings = new StringCollection();

    private StringCollection containsRecipientStrings = new StringCollection();

    private StringCollection containsSenderStrings = new StringCollection();

    private StringCollection containsSubjectOrBodyStrings = new StringCollection();

    private StringCollection containsSubjectStrings = new StringCollection();

    /// <summary>
    /// Undefined marks "not set". BuildPredicates writes FlaggedForAction and its Specified flag
    /// only when the value differs from Undefined.
    /// </summary>
    private RenvoNex.Implementation.Webservice.Data.FlaggedForAction flaggedForAction = RenvoNex.Implementation.Webservice.Data.FlaggedForAction.Undefined;

    /// <summary>
    /// Holds one RenvoNex.MailAddress per source MailboxAddress, in source order, so
    /// BuildPredicates can rebuild the array by index.
    /// </summary>
    private RenvoNex.MailAddressCollection fromAddresses = new RenvoNex.MailAddressCollection();

    private StringCollection fromConnectedAccounts = new StringCollection();

    /// <summary>
    /// Undefined marks "not set", and Importance is then left out of the built predicates.
    /// </summary>
    private RenvoNex.Implementation.Webservice.Data.ImportanceType importance = RenvoNex.Implementation.Webservice.Data.ImportanceType.Undefined;

    private StringCollection itemClasses = new StringCollection();

    private StringCollection messageClassifications = new StringCollection();

    /// <summary>
    /// Same ordering rule as fromAddresses, mapped to SentToAddresses.
    /// </summary>
    private RenvoNex.MailAddressCollection sentToAddresses = new RenvoNex.MailAddressCollection();

    /// <summary>
    /// Undefined marks "not set", and Sensitivity is then left out of the built predicates.
    /// </summary>
    private RenvoNex.Implementation.Webservice.Data.SensitivityType sensitivity = RenvoNex.Implementation.Webservice.Data.SensitivityType.Undefined;

    // Constructors
    public RulePredicateMapper()
    {
    }

    /// <summary>
    /// Copies a service RulePredicates into the mapper. Array members that are null leave the
    /// matching collection empty, and entries are appended in array order. Enum members are taken
    /// only when their Specified flag is true; otherwise they get a fixed fallback value.
    /// </summary>
    internal RulePredicateMapper(RulePredicates rulePredicates)
    {
        // Rejected up front because every following step dereferences rulePredicates.
        if (rulePredicates == null)
            throw new ArgumentNullException("rulePredicates");

        // The null check is needed because StringCollection.AddRange throws on a null array. A
        // non-null array, even an empty one, is appended as is.
        if (rulePredicates.Categories != null)
            this.categories.AddRange(rulePredicates.Categories);

        if (rulePredicates.ContainsBodyStrings != null)
            this.containsBodyStrings.AddRange(rulePredicates.ContainsBodyStrings);

        if (rulePredicates.ContainsHeaderStrings != null)
            this.containsHeaderStrings.AddRange(rulePredicates.ContainsHeaderStrings);

        // Goes through the getter, which returns the same field, so this has the same effect as
        // adding to the field directly.
        if (rulePredicates.ContainsRecipientStrings != null)
            this.GetContainsRecipientStrings().AddRange(rulePredicates.ContainsRecipientStrings);

        if (rulePredicates.ContainsSenderStrings != null)
            this.GetContainsSenderStrings().AddRange(rulePredicates.ContainsSenderStrings);

        if (rulePredicates.ContainsSubjectOrBodyStrings != null)
            this.GetContainsSubjectOrBodyStrings().AddRange(rulePredicates.ContainsSubjectOrBodyStrings);

        if (rulePredicates.ContainsSubjectStrings != null)
            this.GetContainsSubjectStrings().AddRange(rulePredicates.ContainsSubjectStrings);

        if (rulePredicates.FromConnectedAccounts != null)
            this.GetFromConnectedAccounts().AddRange(rulePredicates.FromConnectedAccounts);

        if (rulePredicates.ItemClasses != null)
            this.GetItemClasses().AddRange(rulePredicates.ItemClasses);

        if (rulePredicates.MessageClassifications != null)
            this.GetMessageClassifications().AddRange(rulePredicates.MessageClassifications);

        // When FlaggedForActionSpecified is false, the stored value is -1 cast to the enum.
        // Otherwise the service value is carried over by its integer value, so the two enums must
        // agree numerically.
        this.flaggedForAction = (RenvoNex.Implementation.Webservice.Data.FlaggedForAction)(rulePredicates.FlaggedForActionSpecified ? ((int)rulePredicates.FlaggedForAction) : -1);
        // A null array leaves fromAddresses empty; a non-null one is walked in order.
        if (rulePredicates.FromAddresses != null)
        {
            foreach (MailboxAddress a in rulePredicates.FromAddresses)
            {
                // Each service address is wrapped in a new RenvoNex.MailAddress; BuildPredicates
                // turns it back with ToMailboxAddress.
                this.fromAddresses.Add(new RenvoNex.MailAddress(a));
            }
        }

        // Same wrapping as for FromAddresses, in source order.
        if (rulePredicates.SentToAddresses != null)
        {
            foreach (MailboxAddress b in rulePredicates.SentToAddresses)
            {
                this.sentToAddresses.Add(new RenvoNex.MailAddress(b));
            }
        }

        // Same rule as FlaggedForAction: -1 cast to the enum when ImportanceSpecified is false,
        // otherwise the integer value of the service enum.
        this.importance = (RenvoNex.Implementation.Webservice.Data.ImportanceType)(rulePredicates.ImportanceSpecified ? ((int)rulePredicates.Importance) : -1);
        // Same -1 fallback when SensitivitySpecified is false, otherwise the integer value of the
        // service enum.
        this.sensitivity = (RenvoNex.Implementation.Webservice.Data.SensitivityType)(rulePredicates.SensitivitySpecified ? ((int)rulePredicates.Sensitivity) : -1);
        // SizeRange is built from Exceptions, and BuildPredicates writes it back to Exceptions.
        // The pairing must stay the same in both directions for a round trip to hold.
        if (rulePredicates.Exceptions != null)
            this.sizeLimit = new SizeRange(rulePredicates.Exceptions);

        // StringMatchSet is built from Actions and written back to Actions by BuildPredicates.
        if (rulePredicates.Actions != null)
            this.stringMatches = new StringMatchSet(rulePredicates.Actions);

        // The Specified flag decides whether the condition is recorded at all. The boolean next to
        // it chooses the positive or negative bit. Example: IsApprovalRequestSpecified true with
        // MyNameInCcBox false adds IsNotApprovalRequest. BuildPredicates writes MyNameInCcBox back
        // from the same bits, so any change to a pairing needs the matching change there.
        if (rulePredicates.IsApprovalRequestSpecified)
            this.predicateFlags |= (rulePredicates.MyNameInCcBox ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsApprovalRequest : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotApprovalRequest);

        // MyNameInToOrCcBox picks between IsAutomaticForward and IsNotAutomaticForward, and
        // BuildPredicates writes that same member.
        if (rulePredicates.IsAutomaticForwardSpecified)
            this.predicateFlags |= (rulePredicates.MyNameInToOrCcBox ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsAutomaticForward : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotAutomaticForward);

        // IsAutoGenerated picks the automatic-reply bit.
        if (rulePredicates.IsAutomaticReplySpecified)
            this.predicateFlags |= (rulePredicates.IsAutoGenerated ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsAutomaticReply : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotAutomaticReply);

        // IsClassified picks the encrypted bit.
        if (rulePredicates.IsEncryptedSpecified)
            this.predicateFlags |= (rulePredicates.IsClassified ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsEncrypted : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotEncrypted);

        // MyNameInToBox picks between HasAttachments and HasNoAttachments.
        if (rulePredicates.HasAttachmentsSpecified)
            this.predicateFlags |= (rulePredicates.MyNameInToBox ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.HasAttachments : RenvoNex.Implementation.Webservice.Data.RulePredicateType.HasNoAttachments);

        if (rulePredicates.IsMeetingRequestSpecified)
            this.predicateFlags |= (rulePredicates.IsRecurring ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsMeetingRequest : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotMeetingRequest);

        if (rulePredicates.IsMeetingResponseSpecified)
            this.predicateFlags |= (rulePredicates.IsDelegated ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsMeetingResponse : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotMeetingResponse);

        if (rulePredicates.IsNDRSpecified)
            this.predicateFlags |= (rulePredicates.IsOutOfOffice ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNDR : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotNDR);

        // Single-bit condition: the bit is added only when NotSentToMeSpecified and IsExternal are
        // both true. Specified with IsExternal false adds nothing, so BuildPredicates will write
        // neither member afterwards.
        if (rulePredicates.NotSentToMeSpecified && rulePredicates.IsExternal)
            this.predicateFlags |= RenvoNex.Implementation.Webservice.Data.RulePredicateType.NotSentToMe;

        // IsTaskRequest picks the permission-controlled bit.
        if (rulePredicates.IsPermissionControlledSpecified)
            this.predicateFlags |= (rulePredicates.IsTaskRequest ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsPermissionControlled : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotPermissionControlled);

        if (rulePredicates.IsReadReceiptSpecified)
            this.predicateFlags |= (rulePredicates.IsDraft ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsReadReceipt : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotReadReceipt);

        // IsInternal picks the sent-Cc bit.
        if (rulePredicates.SentCcMeSpecified)
            this.predicateFlags |= (rulePredicates.IsInternal ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSentCcMe : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotSentCcMe);

        if (rulePredicates.SentOnlyToMeSpecified)
            this.predicateFlags |= (rulePredicates.IsUnread ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSentOnlyToMe : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotSentOnlyToMe);

        // Single-bit condition like NotSentToMe; here SentToMe needs both SentToMeSpecified and
        // IsSmime.
        if (rulePredicates.SentToMeSpecified && rulePredicates.IsSmime)
            this.predicateFlags |= RenvoNex.Implementation.Webservice.Data.RulePredicateType.SentToMe;

        // Single-bit condition; SentToOrCcMe needs both SentToOrCcMeSpecified and IsMailingList.
        if (rulePredicates.SentToOrCcMeSpecified && rulePredicates.IsMailingList)
            this.predicateFlags |= RenvoNex.Implementation.Webservice.Data.RulePredicateType.SentToOrCcMe;

        if (rulePredicates.IsSignedSpecified)
            this.predicateFlags |= (rulePredicates.IsJournal ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSigned : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotSigned);

        // All bits are ORed into predicateFlags, which starts from its default value, so the order
        // of these checks does not change the result.
        if (rulePredicates.IsVoicemailSpecified)
            this.predicateFlags |= (rulePredicates.IsSharingInvitation ? RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsVoicemail : RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotVoicemail);
    }

    // Properties
    public StringCollection GetCategories()
    {
        // Returns the live collection, not a copy, so adding to it changes what BuildPredicates
        // writes.
        return this.categories;
    }

    /// <summary>
    /// Accepts null. BuildPredicates treats null like an empty collection and leaves Categories
    /// unset.
    /// </summary>
    public void SetCategories(StringCollection value)
    {
        this.categories = value;
    }

    public StringCollection GetContainsBodyStrings()
    {
        return this.containsBodyStrings;
    }

    public void SetContainsBodyStrings(StringCollection value)
    {
        this.containsBodyStrings = value;
    }

    public StringCollection GetContainsHeaderStrings()
    {
        return this.containsHeaderStrings;
    }

    public void SetContainsHeaderStrings(StringCollection value)
    {
        this.containsHeaderStrings = value;
    }

    public StringCollection GetContainsRecipientStrings()
    {
        return this.containsRecipientStrings;
    }

    public void SetContainsRecipientStrings(StringCollection value)
    {
        this.containsRecipientStrings = value;
    }

    public StringCollection GetContainsSenderStrings()
    {
        return this.containsSenderStrings;
    }

    public void SetContainsSenderStrings(StringCollection value)
    {
        this.containsSenderStrings = value;
    }

    public StringCollection GetContainsSubjectOrBodyStrings()
    {
        return this.containsSubjectOrBodyStrings;
    }

    public void SetContainsSubjectOrBodyStrings(StringCollection value)
    {
        this.containsSubjectOrBodyStrings = value;
    }

    public StringCollection GetContainsSubjectStrings()
    {
        return this.containsSubjectStrings;
    }

    public void SetContainsSubjectStrings(StringCollection value)
    {
        this.containsSubjectStrings = value;
    }

    public RenvoNex.Implementation.Webservice.Data.FlaggedForAction GetFlaggedForAction()
    {
        return this.flaggedForAction;
    }

    public void SetFlaggedForAction(RenvoNex.Implementation.Webservice.Data.FlaggedForAction value)
    {
        this.flaggedForAction = value;
    }

    /// <summary>
    /// Returns the live address collection; changes to it show up in the next BuildPredicates call.
    /// </summary>
    public RenvoNex.MailAddressCollection GetFromAddresses()
    {
        return this.fromAddresses;
    }

    public void SetFromAddresses(RenvoNex.MailAddressCollection value)
    {
        this.fromAddresses = value;
    }

    public StringCollection GetFromConnectedAccounts()
    {
        return this.fromConnectedAccounts;
    }

    public void SetFromConnectedAccounts(StringCollection value)
    {
        this.fromConnectedAccounts = value;
    }

    public RenvoNex.Implementation.Webservice.Data.ImportanceType GetImportance()
    {
        return this.importance;
    }

    public void SetImportance(RenvoNex.Implementation.Webservice.Data.ImportanceType value)
    {
        this.importance = value;
    }

    public StringCollection GetItemClasses()
    {
        return this.itemClasses;
    }

    public void SetItemClasses(StringCollection value)
    {
        this.itemClasses = value;
    }

    public StringCollection GetMessageClassifications()
    {
        return this.messageClassifications;
    }

    public void SetMessageClassifications(StringCollection value)
    {
        this.messageClassifications = value;
    }

    public RenvoNex.MailAddressCollection GetSentToAddresses()
    {
        return this.sentToAddresses;
    }

    public void SetSentToAddresses(RenvoNex.MailAddressCollection value)
    {
        this.sentToAddresses = value;
    }

    public RenvoNex.Implementation.Webservice.Data.SensitivityType GetSensitivity()
    {
        return this.sensitivity;
    }

    public void SetSensitivity(RenvoNex.Implementation.Webservice.Data.SensitivityType value)
    {
        this.sensitivity = value;
    }

    /// <summary>
    /// Null means no size condition; the constructor leaves it null unless Exceptions was present.
    /// </summary>
    public SizeRange GetSizeLimit()
    {
        return this.sizeLimit;
    }

    public void SetSizeLimit(SizeRange value)
    {
        this.sizeLimit = value;
    }

    public StringMatchSet GetStringMatches()
    {
        return this.stringMatches;
    }

    public void SetStringMatches(StringMatchSet value)
    {
        this.stringMatches = value;
    }

    public RenvoNex.Implementation.Webservice.Data.RulePredicateType GetPredicateFlags()
    {
        return this.predicateFlags;
    }

    /// <summary>
    /// Replaces the whole bit set. Both bits of a pair may be set here; BuildPredicates then writes
    /// true, because it tests the positive bit.
    /// </summary>
    public void SetPredicateFlags(RenvoNex.Implementation.Webservice.Data.RulePredicateType value)
    {
        this.predicateFlags = value;
    }

    /// <summary>
    /// Builds a fresh RulePredicates from the current state. Null or empty collections leave their
    /// member null. Enums equal to Undefined, and pairs with neither bit set, leave their Specified
    /// flag false. String and address arrays are newly allocated here, so later edits to the
    /// mapper's collections do not alter them.
    /// </summary>
    internal RulePredicates BuildPredicates()
    {
        // Starts from a new object, so any member not written below keeps its default value.
        RulePredicates result = new RulePredicates();

        // Null and empty are treated alike: no array is created, so the service never gets a
        // zero-length array for this member.
        if (this.GetCategories() != null && this.GetCategories().Count > 0)
        {
            result.Categories = new string[this.GetCategories().Count];
            // CopyTo fills from index 0 in collection order. The array was sized from Count just
            // above, so it fits exactly.
            this.GetCategories().CopyTo(result.Categories, 0);
        }

        if (this.GetContainsBodyStrings() != null && this.GetContainsBodyStrings().Count > 0)
        {
            result.ContainsBodyStrings = new string[this.GetContainsBodyStrings().Count];
            this.GetContainsBodyStrings().CopyTo(result.ContainsBodyStrings, 0);
        }

        if (this.GetContainsHeaderStrings() != null && this.GetContainsHeaderStrings().Count > 0)
        {
            result.ContainsHeaderStrings = new string[this.GetContainsHeaderStrings().Count];
            this.GetContainsHeaderStrings().CopyTo(result.ContainsHeaderStrings, 0);
        }

        if (this.GetContainsRecipientStrings() != null && this.GetContainsRecipientStrings().Count > 0)
        {
            result.ContainsRecipientStrings = new string[this.GetContainsRecipientStrings().Count];
            this.GetContainsRecipientStrings().CopyTo(result.ContainsRecipientStrings, 0);
        }

        if (this.GetContainsSenderStrings() != null && this.GetContainsSenderStrings().Count > 0)
        {
            result.ContainsSenderStrings = new string[this.GetContainsSenderStrings().Count];
            this.GetContainsSenderStrings().CopyTo(result.ContainsSenderStrings, 0);
        }

        if (this.GetContainsSubjectOrBodyStrings() != null && this.GetContainsSubjectOrBodyStrings().Count > 0)
        {
            result.ContainsSubjectOrBodyStrings = new string[this.GetContainsSubjectOrBodyStrings().Count];
            this.GetContainsSubjectOrBodyStrings().CopyTo(result.ContainsSubjectOrBodyStrings, 0);
        }

        if (this.GetContainsSubjectStrings() != null && this.GetContainsSubjectStrings().Count > 0)
        {
            result.ContainsSubjectStrings = new string[this.GetContainsSubjectStrings().Count];
            this.GetContainsSubjectStrings().CopyTo(result.ContainsSubjectStrings, 0);
        }

        // The value passes by its underlying integer into FlaggedForActionType, and
        // FlaggedForActionSpecified is set so the member is emitted.
        if (this.GetFlaggedForAction() != RenvoNex.Implementation.Webservice.Data.FlaggedForAction.Undefined)
        {
            result.FlaggedForAction = (RenvoNex.Implementation.Webservice.Data.FlaggedForActionType)this.GetFlaggedForAction();
            result.FlaggedForActionSpecified = true;
        }

        // Skipped when the collection is null or empty, leaving FromAddresses null.
        if (this.GetFromAddresses() != null && this.GetFromAddresses().Count > 0)
        {
            result.FromAddresses = new MailboxAddress[this.GetFromAddresses().Count];
            for (int i = 0; i < this.GetFromAddresses().Count; i++)
            {
                // Converted by index, so position i of the array matches position i of the
                // collection.
                result.FromAddresses[i] = this.GetFromAddresses()[i].ToMailboxAddress();
            }
        }

        if (this.GetFromConnectedAccounts() != null && this.GetFromConnectedAccounts().Count > 0)
        {
            result.FromConnectedAccounts = new string[this.GetFromConnectedAccounts().Count];
            this.GetFromConnectedAccounts().CopyTo(result.FromConnectedAccounts, 0);
        }

        // Importance passes by its underlying integer into ImportanceChoicesType, with
        // ImportanceSpecified set alongside.
        if (this.GetImportance() != RenvoNex.Implementation.Webservice.Data.ImportanceType.Undefined)
        {
            result.Importance = (RenvoNex.Implementation.Webservice.Reference.ImportanceChoicesType)this.GetImportance();
            result.ImportanceSpecified = true;
        }

        // A pair is written when either of its bits is set, and the boolean is true only when the
        // positive bit is among them. Example: flags holding HasNoAttachments alone give
        // MyNameInToBox false with HasAttachmentsSpecified true; flags holding both bits give
        // true.
        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.HasAttachments | RenvoNex.Implementation.Webservice.Data.RulePredicateType.HasNoAttachments)) != 0)
        {
            result.MyNameInToBox = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.HasAttachments) != 0;
            result.HasAttachmentsSpecified = true;
        }

        // The approval-request pair goes back to MyNameInCcBox, mirroring the constructor.
        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsApprovalRequest | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotApprovalRequest)) != 0)
        {
            result.MyNameInCcBox = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsApprovalRequest) != 0;
            result.IsApprovalRequestSpecified = true;
        }

        // The automatic-forward pair goes back to MyNameInToOrCcBox.
        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsAutomaticForward | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotAutomaticForward)) != 0)
        {
            result.MyNameInToOrCcBox = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsAutomaticForward) != 0;
            result.IsAutomaticForwardSpecified = true;
        }

        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsAutomaticReply | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotAutomaticReply)) != 0)
        {
            result.IsAutoGenerated = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsAutomaticReply) != 0;
            result.IsAutomaticReplySpecified = true;
        }

        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsEncrypted | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotEncrypted)) != 0)
        {
            result.IsClassified = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsEncrypted) != 0;
            result.IsEncryptedSpecified = true;
        }

        // The meeting-request pair goes back to IsRecurring.
        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsMeetingRequest | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotMeetingRequest)) != 0)
        {
            result.IsRecurring = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsMeetingRequest) != 0;
            result.IsMeetingRequestSpecified = true;
        }

        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsMeetingResponse | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotMeetingResponse)) != 0)
        {
            result.IsDelegated = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsMeetingResponse) != 0;
            result.IsMeetingResponseSpecified = true;
        }

        // The NDR pair goes back to IsOutOfOffice.
        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNDR | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotNDR)) != 0)
        {
            result.IsOutOfOffice = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNDR) != 0;
            result.IsNDRSpecified = true;
        }

        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsPermissionControlled | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotPermissionControlled)) != 0)
        {
            result.IsTaskRequest = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsPermissionControlled) != 0;
            result.IsPermissionControlledSpecified = true;
        }

        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsReadReceipt | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotReadReceipt)) != 0)
        {
            result.IsDraft = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsReadReceipt) != 0;
            result.IsReadReceiptSpecified = true;
        }

        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSigned | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotSigned)) != 0)
        {
            result.IsJournal = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSigned) != 0;
            result.IsSignedSpecified = true;
        }

        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsVoicemail | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotVoicemail)) != 0)
        {
            result.IsSharingInvitation = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsVoicemail) != 0;
            result.IsVoicemailSpecified = true;
        }

        // The sent-Cc pair goes back to IsInternal, as in the constructor.
        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSentCcMe | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotSentCcMe)) != 0)
        {
            result.IsInternal = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSentCcMe) != 0;
            result.SentCcMeSpecified = true;
        }

        // The sent-only-to-me pair goes back to IsUnread.
        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSentOnlyToMe | RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsNotSentOnlyToMe)) != 0)
        {
            result.IsUnread = (this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.IsSentOnlyToMe) != 0;
            result.SentOnlyToMeSpecified = true;
        }

        // SentToMe and NotSentToMe share a single branch. Each bit that is set is written to its
        // own member.
        if ((this.GetPredicateFlags() & (RenvoNex.Implementation.Webservice.Data.RulePredicateType.SentToMe | RenvoNex.Implementation.Webservice.Data.RulePredicateType.NotSentToMe)) != 0)
        {
            // Only true is ever written in this block; a clear bit leaves IsSmime and
            // SentToMeSpecified at their defaults.
            if ((this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.SentToMe) != 0)
            {
                result.IsSmime = true;
                result.SentToMeSpecified = true;
            }
            if ((this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.NotSentToMe) != 0)
            {
                result.IsExternal = true;
                result.NotSentToMeSpecified = true;
            }
        }

        // SentToOrCcMe has no negative bit, so only the true case can be expressed; otherwise
        // IsMailingList and its Specified flag stay at their defaults.
        if ((this.GetPredicateFlags() & RenvoNex.Implementation.Webservice.Data.RulePredicateType.SentToOrCcMe) != 0)
        {
            result.IsMailingList = true;
            result.SentToOrCcMeSpecified = true;
        }

        // Same null-or-empty rule as the other string collections.
        if (this.GetItemClasses() != null && this.GetItemClasses().Count > 0)
        {
            result.ItemClasses = new string[this.GetItemClasses().Count];
            this.GetItemClasses().CopyTo(result.ItemClasses, 0);
        }

        if (this.GetMessageClassifications() != null && this.GetMessageClassifications().Count > 0)
        {
            result.MessageClassifications = new string[this.GetMessageClassifications().Count];
            this.GetMessageClassifications().CopyTo(result.MessageClassifications, 0);
        }

        // Sensitivity passes by its underlying integer into SensitivityChoicesType; Undefined
        // leaves it out.
        if (this.GetSensitivity() != RenvoNex.Implementation.Webservice.Data.SensitivityType.Undefined)
        {
            result.Sensitivity = (RenvoNex.Implementation.Webservice.Reference.SensitivityChoicesType)this.GetSensitivity();
            result.SensitivitySpecified = true;
        }

        if (this.GetSentToAddresses() != null && this.GetSentToAddresses().Count > 0)
        {
            result.SentToAddresses = new MailboxAddress[this.GetSentToAddresses().Count];
            // Converted by index in collection order, mirroring FromAddresses.
            for (int j = 0; j < this.GetSentToAddresses().Count; j++)
            {
                result.SentToAddresses[j] = this.GetSentToAddresses()[j].ToMailboxAddress();
            }
        }

        // ToWebServiceType produces the service form; a null sizeLimit leaves Exceptions null.
        if (this.GetSizeLimit() != null)
            result.Exceptions = this.GetSizeLimit().ToWebServiceType();

        // A null stringMatches leaves Actions null.
        if (this.GetStringMatches() != null)
            result.Actions = this.GetStringMatches().ToWebServiceType();

        // The mapper keeps no reference to the result, so each call yields a separate object
        // reflecting the state at that moment.
        return result;
    }
}
