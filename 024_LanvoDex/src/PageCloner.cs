/*
 * Holds a replaceable Page, forwards color evaluation to it and falls back to a fixed color when
 * none is set.
 */
using System;

internal class PageCloner : CloneSourceBase, ICloneable
{
	private Page page;

	public Page Current
	{
		get
		{
			return page;
		}
		set
		{
			page = value;
		}
	}

	protected override ArgbColor Evaluate(PageContext context)
	{
		if (Current != null)
		{
			return Current.__n6b86b273ff34fce19d6b804e(context, null);
		}
		// Reached when no page is assigned, so evaluation never dereferences null.
		return ArgbColor.aaac;
	}

	public override CloneSourceBase Clone()
	{
		PageCloner clone = new PageCloner();
		if (Current != null)
		{
			clone.Current = Current.__n8527a891e224136950ff32ca();
		}
		// Runs after Current is set, passing the finished clone to the inherited helper.
		__n3fdba35f04dc8c462986c992(clone);
		return clone;
	}

	public override void Assign(Page value)
	{
		Current = value;
	}

	public PageCloner()
	{
	}
}
