using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

[DesignerCategory("code")]
[Serializable]
[DebuggerStepThrough]
[GeneratedCode("xsd", "2.0.50727.42")]
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class SetRuleOperation : RuleAction
{
	public RuleType GetRule()
	{
		return this.rule;
	}

	public void SetRule(RuleType value)
	{
		this.rule = value;
	}

	private RuleType rule;
}
