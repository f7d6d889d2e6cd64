using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using RenvoNex.Outlook;

[GeneratedCode("System.Xml", "2.0.50727.3053")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DesignerCategory("code")]
[DebuggerStepThrough]
[Serializable]
internal class DistinguishedUserId
{
	/// <remarks />
	public string Mailbox
	{
		get
		{
			return this.mailbox;
		}
		set
		{
			this.mailbox = value;
		}
	}

	/// <remarks />
	public string DisplayName
	{
		get
		{
			return this.displayName;
		}
		set
		{
			this.displayName = value;
		}
	}

	/// <remarks />
	public string ExternalId
	{
		get
		{
			return this.externalId;
		}
		set
		{
			this.externalId = value;
		}
	}

	/// <remarks />
	public DistinguishedUserType UserType
	{
		get
		{
			return this.userType;
		}
		set
		{
			this.userType = value;
		}
	}

	/// <remarks />
	[XmlIgnore]
	public bool DistinguishedUserSpecified
	{
		get
		{
			return this.distinguishedUserSpecified;
		}
		set
		{
			this.distinguishedUserSpecified = value;
		}
	}

	/// <remarks />
	public string SipAddress
	{
		get
		{
			return this.sipAddress;
		}
		set
		{
			this.sipAddress = value;
		}
	}

	private string mailbox;

	private string displayName;

	private string externalId;

	private DistinguishedUserType userType;

	private bool distinguishedUserSpecified;

	private string sipAddress;
}
