/*
 * Holds a named action's target, display name and destination. The display name and destination
 * setters turn null into an empty string. The destination accepts only an empty string or one
 * value returned by PdfNamedAction.b. Clone ignores its deep flag and asks the context to create a
 * new action from the three values.
 */
using LanvoDex;
using System;
using System.Xml.XPath;
internal class NamedAction : ActionBase
{
	private string displayName;

	private string destination;

	private string target;

	protected internal NamedAction(string target, string displayName, string destination, ActionContext context)
		: base(context)
	{
		SetDisplayName(displayName);
		SetDestination(destination);
		SetTarget(target);
	}

	public string GetDisplayName()
	{
		return displayName;
	}

	public void SetDisplayName(string value)
	{
		displayName = value ?? string.Empty;
	}

	public override ActionBase Clone(bool deep)
	{
		return GetContext().CreateNamedAction(GetTarget(), GetDisplayName(), GetDestination());
	}

	public override string GetActionString()
	{
		// The action string is the same text as the type name.
		return GetTypeName();
	}

	public override string GetTypeName()
	{
		int length = 16;
		return LanvoDex.Actions.PdfNamedAction.b("", length);
	}

	public override LanvoDex.General.Paper.Dom.NodeType GetNodeType()
	{
		return LanvoDex.General.Paper.Dom.NodeType.Declaration;
	}

	public string GetDestination()
	{
		return destination;
	}

	public void SetDestination(string value)
	{
		int num2 = 3;
		if (value == null)
		{
			destination = string.Empty;
			return;
		}
		// Any other non-empty destination throws ArgumentException.
		if (value.Length != 0 && value != LanvoDex.Actions.PdfNamedAction.b("", num2))
		{
			throw new ArgumentException();
		}
		destination = value;
	}

	public string GetTarget()
	{
		return target;
	}

	internal void SetTarget(string value)
	{
		// Unlike the other setters, the target is stored as given, including null.
		target = value;
	}
}
