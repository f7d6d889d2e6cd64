/*
 * Models a CSS declaration as an ElementCursor node of type Declaration, holding a name, a value
 * and a target string tied to a CssContext. Setters normalise input, so the value and the target
 * are never null after construction. Clone goes back through the context's CreateDeclaration with
 * the current three strings.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;
using System;
using System.Runtime.CompilerServices;

internal class CssDeclaration : ElementCursor
{
	protected internal CssDeclaration(string name, string value, string target, CssContext context) : base(context)
	{
		// SetTarget runs inside the constructor, so a target it rejects makes construction throw
		// ArgumentException.
		this.SetValue(value);
		this.SetTarget(target);
		this.SetName(name);
	}

	[SpecialName]
	public string GetValue()
	{
		return this.value;
	}

	[SpecialName]
	public void SetValue(string value)
	{
		// Null is stored as an empty string, so GetValue never returns null.
		this.value = (value ?? string.Empty);
	}

	public override ElementCursor Clone(bool deep)
	{
		// Builds the copy through the owning context from the current name, value and target,
		// whatever deep is.
		return this.GetContext().CreateDeclaration(this.GetName(), this.GetValue(), this.GetTarget());
	}

	[SpecialName]
	public override string GetDisplayName()
	{
		return this.GetDefaultName();
	}

	[SpecialName]
	public override string GetDefaultName()
	{
		return "color";
	}

	[SpecialName]
	public override NodeType GetNodeType()
	{
		return NodeType.Declaration;
	}

	[SpecialName]
	public string GetTarget()
	{
		return this.target;
	}

	[SpecialName]
	public void SetTarget(string target)
	{
		// Only null, empty or exactly "none" are accepted, and null is stored as empty; any other
		// string, such as "auto", throws ArgumentException.
		if (target == null)
		{
			this.target = string.Empty;
		}
		else if (target.Length == 0 || target == "none")
		{
			this.target = target;
		}
		else
		{
			throw new ArgumentException();
		}
	}

	[SpecialName]
	public string GetName()
	{
		return this.name;
	}

	[SpecialName]
	internal void SetName(string name)
	{
		// Unlike SetValue and SetTarget, this stores null as given.
		this.name = name;
	}

	private string value;

	private string target;

	private string name;
}
