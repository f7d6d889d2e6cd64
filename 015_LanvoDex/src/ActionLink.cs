/*
 * Holds a named action and builds its object by passing the name to ActionFactory. Clone copies
 * the name first, then the base state via CopyTo.
 */
using System.Runtime.CompilerServices;

internal partial class ActionLink : ActionBase
{
	public ActionLink()
	{
	}

	public ActionLink(string name)
	{
		this.name = name;
	}

	[SpecialName]
	public string GetName()
	{
		// A null name becomes an empty string, so the factory never receives null.
		if (this.name == null)
		{
			this.name = string.Empty;
		}
		return this.name;
	}

	[SpecialName]
	public void SetName(string name)
	{
		this.name = name;
	}

	protected override Color2 CreateObject(ActionContext context)
	{
		return ActionFactory.Create(this.GetName());
	}

	public override Action Clone()
	{
		ActionLink actionLink = new ActionLink();
		actionLink.SetName(this.GetName());
		this.CopyTo(actionLink);
		return actionLink;
	}
}
