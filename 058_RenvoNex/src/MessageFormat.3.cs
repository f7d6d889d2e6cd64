/*
 * Closed set of four format values, created only by the static constructor because the instance
 * constructor is private. Equality and hashing go by the stored Guid, and ToMessage maps each
 * value to its MailMessage factory.
 */
using System;

internal sealed class MessageFormat
{
	private Guid id;

	private static MessageFormat mht;

	private static MessageFormat eml;

	private static MessageFormat msg;

	private static MessageFormat emlx;

	static MessageFormat()
	{
		eml = new MessageFormat(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE0}"));
		mht = new MessageFormat(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE1}"));
		msg = new MessageFormat(new Guid("{7829393E-1EVNELIN-4894-A904-D15EC1290AE2}"));
		emlx = new MessageFormat(Guid.Empty);
	}

	private MessageFormat(Guid formatId)
	{
		id = formatId;
	}

	public static MessageFormat Eml
	{
		get
		{
			return eml;
		}
	}

	public static MessageFormat Emlx
	{
		get
		{
			return emlx;
		}
	}

	public static MessageFormat Mht
	{
		get
		{
			return mht;
		}
	}

	public static MessageFormat Msg
	{
		get
		{
			return msg;
		}
	}

	public override bool Equals(object obj)
	{
		// Compares Guids, not references, so any two instances with the same id are equal.
		if (!(obj is MessageFormat other))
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
		// No == operator is declared, so these checks compare references against the four static
		// instances.
		if (this == eml)
		{
			return "Eml";
		}
		if (this == mht)
		{
			return "Mht";
		}
		if (this == msg)
		{
			return "Msg";
		}
		if (this == emlx)
		{
			return "Emlx";
		}
		return "[MessageFormat: " + id + "]";
	}

	internal MailMessage ToMessage()
	{
		if (this == eml)
		{
			return MailMessage.szx();
		}
		if (this == mht)
		{
			return MailMessage.szz();
		}
		if (this == msg)
		{
			return MailMessage.taa();
		}
		if (this == emlx)
		{
			return MailMessage.szy();
		}
		// Any instance that is none of the four static ones ends here.
		throw new ArgumentException("Can not convert message");
	}
}
