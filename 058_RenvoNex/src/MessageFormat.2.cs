/*
 * Represents one of four message formats as fixed instances built in the static constructor. The
 * constructor is private, so no other instances can be created. Equals and GetHashCode compare by
 * the stored Guid. ToString and GetDescriptor match the four instances by reference and map each
 * one to its name or to its MailMessageSaveType.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class MessageFormat
{
	private Guid id;

	private static MessageFormat mht;

	private static MessageFormat eml;

	private static MessageFormat msg;

	private static MessageFormat emlx;

	[SpecialName]
	public static MessageFormat Eml() => eml;

	[SpecialName]
	public static MessageFormat Emlx() => emlx;

	[SpecialName]
	public static MessageFormat Mht() => mht;

	[SpecialName]
	public static MessageFormat Msg() => msg;

	static MessageFormat()
	{
		eml = new MessageFormat(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE0}"));
		mht = new MessageFormat(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE1}"));
		msg = new MessageFormat(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE2}"));
		emlx = new MessageFormat(Guid.Empty);
	}

	private MessageFormat(Guid value)
	{
		id = value;
	}

	public override bool Equals(object obj)
	{
		// Null and any object that is not a MessageFormat compare unequal.
		MessageFormat other = obj as MessageFormat;
		if (other == null)
		{
			return false;
		}
		return id == other.id;
	}

	public override int GetHashCode()
	{
		return id.GetHashCode();
	}

	public override string ToString()
	{
		// The == comparisons here are reference checks against the four static instances, not
		// calls to Equals.
		if (this == msg)
		{
			return "Msg";
		}
		if (this == eml)
		{
			return "Eml";
		}
		if (this == mht)
		{
			return "Mht";
		}
		if (this == emlx)
		{
			return "Emlx";
		}
		return "[MessageFormat: " + id + "]";
	}

	internal MailMessageSaveType GetDescriptor()
	{
		if (this == msg)
		{
			return MailMessageSaveType.GetMsg();
		}
		if (this == eml)
		{
			return MailMessageSaveType.GetEml();
		}
		if (this == mht)
		{
			return MailMessageSaveType.GetMht();
		}
		if (this == emlx)
		{
			return MailMessageSaveType.GetEmlx();
		}
		// Reached only by an instance that is none of the four statics.
		throw new ArgumentException("Can not convert message");
	}
}
