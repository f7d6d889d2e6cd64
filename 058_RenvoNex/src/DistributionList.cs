using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[Serializable]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[GeneratedCode("System.Xml", "2.0.50727.3053")]
internal class DistributionList : MessageItem
{
	private string displayNameField;

	private string emailAddressField;

	private ContactSourceType contactSourceField;

	private bool contactSourceFieldSpecified;

	private DistributionListMember[] membersField;

	public string GetDisplayName()
	{
		return displayNameField;
	}

	public void SetDisplayName(string value)
	{
		displayNameField = value;
	}

	public string GetEmailAddress()
	{
		return emailAddressField;
	}

	public void SetEmailAddress(string value)
	{
		emailAddressField = value;
	}

	public ContactSourceType GetContactSource()
	{
		return contactSourceField;
	}

	public void SetContactSource(ContactSourceType value)
	{
		contactSourceField = value;
	}

	[XmlIgnore]
	public bool ContactSourceSpecified
	{
		get
		{
			return contactSourceFieldSpecified;
		}
		set
		{
			contactSourceFieldSpecified = value;
		}
	}

	[XmlArrayItem("Member", IsNullable = false)]
	public DistributionListMember[] Members
	{
		get
		{
			return membersField;
		}
		set
		{
			membersField = value;
		}
	}
}
