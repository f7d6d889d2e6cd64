/*
 * Renders a section as one group: BeginGroup with this section's attributes, then each child
 * rendered in enumeration order, then EndGroup.
 */
using System;
using System.Collections;

internal class SectionElement : ElementCollection
{
	internal SectionElement(FormatAttributes attributes)
		: base(attributes)
	{
	}

	internal override void Render(IGraphicsContext context)
	{
		context.BeginGroup(GetAttributes());
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				// Each child must be an ElementCollection, or this cast throws.
				ElementCollection element = (ElementCollection)enumerator.Current;
				element.Render(context);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		context.EndGroup();
	}
}
