using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[GeneratedCode("xsd", "2.0.50727.42")]
[Serializable]
[DebuggerStepThrough]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages")]
[XmlRoot("UpdateInboxRules", Namespace = "http://schemas.microsoft.com/exchange/services/2006/messages", IsNullable = false)]
[DesignerCategory("code")]
internal class UpdateInboxRulesRequest : AbstractItemBase
{
	[XmlIgnore]
	public bool RemoveOutlookRuleBlobSpecified
	{
		get
		{
			return this.removeOutlookRuleBlobSpecified;
		}
		set
		{
			this.removeOutlookRuleBlobSpecified = value;
		}
	}

	[XmlArrayItem("SetRuleOperation", typeof(SetRuleOperation), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	[XmlArrayItem("CreateRuleOperation", typeof(CreateRuleOperation), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	[XmlArrayItem("DeleteRuleOperation", typeof(DeleteRuleOperation), Namespace = "http://schemas.microsoft.com/exchange/services/2006/types", IsNullable = false)]
	public RuleAction[] Operations
	{
		get
		{
			return this.operations;
		}
		set
		{
			this.operations = value;
		}
	}

	public string GetMailboxAddress()
	{
		return this.mailboxAddress;
	}

	public void SetMailboxAddress(string value)
	{
		this.mailboxAddress = value;
	}

	public bool GetRemoveOutlookRuleBlob()
	{
		return this.removeOutlookRuleBlob;
	}

	public void SetRemoveOutlookRuleBlob(bool value)
	{
		this.removeOutlookRuleBlob = value;
	}

	private string mailboxAddress;

	private bool removeOutlookRuleBlob;

	private bool removeOutlookRuleBlobSpecified;

	private RuleAction[] operations;
}
