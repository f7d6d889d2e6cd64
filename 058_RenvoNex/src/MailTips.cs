/*
 * Copies a MailTipsSource into fields once, in the constructor; after that every getter only
 * returns the stored value. Counts and maximum size are copied only when the source marks them as
 * specified, so an unspecified value reads as 0. Address and auto-reply are wrapped only when the
 * source supplies them; otherwise their getters return null.
 */
using System;
using RenvoNex;

internal sealed class MailTips
{
	private MailAddress address;

	private PermissionFlags3 recipient;

	private AutoReplyInfo autoReply;

	private bool isAutoResponse;

	private bool isMailboxFull;

	private string message;

	private uint totalMemberCount;

	private uint externalMemberCount;

	private uint maxMessageSize;

	private bool showsTip;

	private bool isDeliveryRestricted;

	private bool hasRecipientLimit;

	private bool isModerated;

	private bool hasExternalOnly;

	private bool isInvalidRecipient;

	/// <summary>
	/// A null source throws ArgumentNullException before any field is set.
	/// </summary>
	internal MailTips(MailTipsSource mailTips)
	{
		if (mailTips == null)
		{
			throw new ArgumentNullException("mailTips");
		}
		this.message = mailTips.iho();
		this.showsTip = mailTips.ihv();
		// isDeliveryRestricted, isInvalidRecipient, isModerated and isMailboxFull are taken from
		// the source's Specified properties.
		this.isDeliveryRestricted = mailTips.DeliveryRestrictedSpecified;
		this.hasExternalOnly = mailTips.iie();
		this.isInvalidRecipient = mailTips.InvalidRecipientSpecified;
		this.hasRecipientLimit = mailTips.iia();
		this.isModerated = mailTips.IsModeratedSpecified;
		this.isAutoResponse = mailTips.ihr();
		this.isMailboxFull = mailTips.MailboxFullSpecified;
		// When ExternalMemberCountSpecified is false the field keeps 0, so a caller cannot tell
		// "unspecified" from a real zero; the same holds for maxMessageSize and totalMemberCount.
		if (mailTips.ExternalMemberCountSpecified)
		{
			this.externalMemberCount = (uint)mailTips.ihw();
		}
		if (mailTips.MaxMessageSizeSpecified)
		{
			this.maxMessageSize = (uint)mailTips.ihy();
		}
		if (mailTips.ihq() != null)
		{
			this.autoReply = new AutoReplyInfo(mailTips.ihq());
		}
		// The enum cast does not validate, so a value with no defined PermissionFlags3 member is
		// kept as it is.
		this.recipient = (PermissionFlags3)mailTips.ihp();
		// A new MailAddress is built only for a non-null source value; otherwise address stays
		// null.
		if (mailTips.ihn() != null)
		{
			this.address = new MailAddress(mailTips.ihn());
		}
		if (mailTips.TotalMemberCountSpecified)
		{
			this.totalMemberCount = (uint)mailTips.ihu();
		}
	}

	public MailAddress GetAddress()
	{
		return this.address;
	}

	public PermissionFlags3 GetRecipient()
	{
		return this.recipient;
	}

	public AutoReplyInfo GetAutoReply()
	{
		return this.autoReply;
	}

	public bool GetIsAutoResponse()
	{
		return this.isAutoResponse;
	}

	public bool GetIsMailboxFull()
	{
		return this.isMailboxFull;
	}

	public string GetMessage()
	{
		return this.message;
	}

	public uint GetTotalMemberCount()
	{
		return this.totalMemberCount;
	}

	public uint GetExternalMemberCount()
	{
		return this.externalMemberCount;
	}

	public uint GetMaxMessageSize()
	{
		return this.maxMessageSize;
	}

	public bool GetShowsTip()
	{
		return this.showsTip;
	}

	public bool GetIsDeliveryRestricted()
	{
		return this.isDeliveryRestricted;
	}

	public bool GetHasRecipientLimit()
	{
		return this.hasRecipientLimit;
	}

	public bool GetIsModerated()
	{
		return this.isModerated;
	}

	public bool GetHasExternalOnly()
	{
		return this.hasExternalOnly;
	}

	public bool GetIsInvalidRecipient()
	{
		return this.isInvalidRecipient;
	}
}
