/*
 * Carries one conversation message in the Exchange types namespace: its index bytes, subject,
 * sender, display name, read state, posted time, body and reply-to mailbox. The read state and
 * posted time are value types, so neither can be null. Each is paired with a separate Specified
 * flag that records whether it was ever set.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
[Serializable, DebuggerStepThrough, DesignerCategory("code"), GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ConversationItem : MessageItem
{
	private byte[] conversationIndex;

	private string subject;

	private MailboxHolder sender;

	private string displayName;

	private bool isRead;

	private bool isReadSpecified;

	private System.DateTime postedTime;

	private bool postedTimeSpecified;

	private string body;

	private MailboxHolder replyTo;

	/// <summary>
	/// The index is kept as raw bytes and written as base64 text in the XML; a null array leaves it
	/// unset.
	/// </summary>
	[XmlElement(DataType = "base64Binary")]
	public byte[] ConversationIndex
	{
		get
		{
			return this.conversationIndex;
		}
		set
		{
			this.conversationIndex = value;
		}
	}

	public string GetSubject()
	{
		return this.subject;
	}

	public void SetSubject(string value)
	{
		this.subject = value;
	}

	public MailboxHolder GetSender()
	{
		return this.sender;
	}

	public void SetSender(MailboxHolder value)
	{
		this.sender = value;
	}

	public string GetDisplayName()
	{
		return this.displayName;
	}

	public void SetDisplayName(string value)
	{
		this.displayName = value;
	}

	public bool IsRead()
	{
		return this.isRead;
	}

	public void SetRead(bool value)
	{
		this.isRead = value;
	}

	/// <summary>
	/// Set this alongside SetRead, or a false from IsRead cannot be told apart from a read state
	/// that was never given.
	/// </summary>
	[XmlIgnore]
	public bool IsReadSpecified
	{
		get
		{
			return this.isReadSpecified;
		}
		set
		{
			this.isReadSpecified = value;
		}
	}

	public System.DateTime GetPostedTime()
	{
		return this.postedTime;
	}

	public void SetPostedTime(System.DateTime value)
	{
		this.postedTime = value;
	}

	[XmlIgnore]
	public bool PostedTimeSpecified
	{
		get
		{
			return this.postedTimeSpecified;
		}
		set
		{
			this.postedTimeSpecified = value;
		}
	}

	public string GetBody()
	{
		return this.body;
	}

	public void SetBody(string value)
	{
		this.body = value;
	}

	public MailboxHolder GetReplyTo()
	{
		return this.replyTo;
	}

	public void SetReplyTo(MailboxHolder value)
	{
		this.replyTo = value;
	}
}
