/*
 * Base for page resources that take a numeric id from the page context when they are constructed.
 * When a subclass reports a resource type, it also gets a name made from that type's alias plus a
 * running count. Subclasses supply their own output through WriteTo.
 */
using System;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

abstract class PdfResource
{
	protected PdfPageContext resourceOwner;

	protected string resourceName;

	private int id;

	public abstract void WriteTo(PdfWriter writer);

	internal PdfResource(PdfPageContext owner)
	{
		resourceOwner = owner;
		id = owner.GetNextId();
		// ResourceType is virtual and is read here before any subclass constructor body runs, so
		// an override must not depend on subclass fields.
		if (HasResourceType)
		{
			resourceName = GenerateName();
		}
	}

	internal int Id
	{
		get
		{
			return id;
		}
	}

	internal string IdText
	{
		get
		{
			return string.Format(id.ToString() + LanvoDex.Actions.PdfNamedAction.GetString("", 6));
		}
	}

	internal bool HasResourceType
	{
		get
		{
			return ResourceType != PdfResourceType.None;
		}
	}

	internal string Name
	{
		get
		{
			return resourceName;
		}
	}

	internal virtual PdfResourceType ResourceType
	{
		get
		{
			return PdfResourceType.None;
		}
	}

	internal virtual string GenerateName()
	{
		if (!HasResourceType)
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.GetString("", 15));
		}
		// The count is taken before the registry adds this resource, so the + 1 gives the next
		// free number. For example, with two patterns already listed, a new one gets the pattern
		// alias followed by 3.
		return ResourceRegistry2.GetKindAlias(ResourceType) + (resourceOwner.GetResources().CountResources(ResourceType) + 1);
	}
}
